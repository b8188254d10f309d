/*
 * Sends product registration checks and registrations as JSON POSTs through the shared client's
 * Send, with no per-request token. Whether a bearer header goes out therefore depends on the last
 * changeHttpClient call.
 */
using System.Net.Http;
using System.Threading.Tasks;
using TELVAREN.Web.Flow.ApiModels;
using TELVAREN.Web.Flow.ApiUtils;

namespace TELVAREN.Web.Flow.ViewModels
{
    public class TutorPlusRegisterViewModel
    {
        public Task<ExtendedAPIResponse> IsProductRegistered(IsProductRegisteredReqBody body)
        {
            return WelvitorLoginViewModel.Send<TPIsProductRegisteredRespModel>(HttpMethod.Post, "product/is-registered", body, null);
        }

        public Task<ExtendedAPIResponse> registerProduct(ProductRegisterRequestBody body)
        {
            return WelvitorLoginViewModel.Send<TPProductRegisterRespModel>(HttpMethod.Post, "product/register", body, null);
        }
    }
}
