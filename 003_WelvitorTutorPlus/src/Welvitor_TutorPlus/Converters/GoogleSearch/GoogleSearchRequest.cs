using System;

namespace TELVAREN.NUI.ScratchPad.Converters.GoogleSearch
{
    public class GoogleSearchRequest
    {
        public GoogleSearchRequest(string serviceUrl, string key, string engineId)
        {
            ServiceUrl = serviceUrl;
            Key = key;
            EngineId = engineId;
        }

        public string ServiceUrl { get; }
        public string Key { get; }
        public string EngineId { get; }

        public string ImageQuery(string query)
        {
            return ServiceUrl + "?key=" + Uri.EscapeDataString(Key) + "&cx=" + Uri.EscapeDataString(EngineId) + "&searchType=image&q=" + Uri.EscapeDataString(query);
        }
    }
}
