/*
 * Request and response shapes for QR-code login, starting a live session and exchanging flow
 * events. A FlowEvent carries a kind plus user and pointer data. FlowEventsResponse holds a seq
 * number and a list of events. Each property name decides the JSON field it maps to.
 */
using System.Collections.Generic;

namespace TELVAREN.Web.Flow.ApiModels
{
    public class QrCodeResponse
    {
        public string code { get; set; }
    }

    public class LiveSessionResponse
    {
        public string joinUrl { get; set; }
    }

    public class FlowEvent
    {
        public string kind { get; set; }
        public string userId { get; set; }
        public string name { get; set; }
        public string color { get; set; }
        public double mouseX { get; set; }
        public double mouseY { get; set; }
    }

    public class FlowEventsResponse
    {
        public int seq { get; set; }
        public List<FlowEvent> events { get; set; }
    }
}
