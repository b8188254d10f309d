/*
 * The result of an API call: a success flag plus the parsed body, which the caller casts back to
 * its type.
 */
namespace TELVAREN.Web.Flow.ApiUtils
{
    public class ExtendedAPIResponse
    {
        public bool IsSuccessStatusCode { get; set; }
        public object Content { get; set; }
    }
}
