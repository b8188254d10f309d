/*
 * Response shapes for a login call: a wrapper whose publics field holds tokens, ids and a first
 * name. Json.NET binds fields by these property names, so renaming one breaks parsing.
 */
namespace TELVAREN.Web.Flow.ApiModels
{
    public class WelvitorLoginResponse
    {
        public WelvitorLoginRespModel publics { get; set; }
    }

    public class WelvitorLoginRespModel
    {
        public string accessToken { get; set; }
        public string notificationToken { get; set; }
        public string instituteWelvitorId { get; set; }
        public string welvitor_id { get; set; }
        public string first_name { get; set; }
    }
}
