/*
 * Bodies and responses for product registration calls. The check body sends a serial and a
 * hardware id and reads back exists. The register body adds contact and location fields. Its
 * response type has no properties, so the caller can tell success only from the status code.
 * SerialRespModel holds a separate pair of flags.
 */
namespace TELVAREN.Web.Flow.ApiModels
{
    public class IsProductRegisteredReqBody
    {
        public string productSerial { get; set; }
        public string hardwareId { get; set; }
    }

    public class TPIsProductRegisteredRespModel
    {
        public bool exists { get; set; }
    }

    public class ProductRegisterRequestBody
    {
        public string productSerial { get; set; }
        public string hardwareId { get; set; }
        public string name { get; set; }
        public string company { get; set; }
        public string emailId { get; set; }
        public string phoneNumber { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string country { get; set; }
    }

    public class TPProductRegisterRespModel
    {
    }

    public class SerialRespModel
    {
        public bool isRegistered { get; set; }
        public bool showMessageOnFail { get; set; }
    }
}
