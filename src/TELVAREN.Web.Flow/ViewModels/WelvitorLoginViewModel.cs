/*
 * Routes every API call of this module through one shared, lazily created HttpClient. Each public
 * method picks an HTTP method, a relative path and an optional JSON body and token, and passes
 * them to Send with the response type to parse. Send returns an ExtendedAPIResponse instead of
 * throwing for HTTP error statuses. changeHttpClient replaces the client and can attach the stored
 * access token as a default header, so it must run after AccessToken is set for that token to be
 * sent.
 */
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using TELVAREN.Web.Flow.ApiModels;
using TELVAREN.Web.Flow.ApiUtils;

namespace TELVAREN.Web.Flow.ViewModels
{
    public static class WelvitorLoginViewModel
    {
        /// <summary>
        /// Shared by all calls; it stays null until Send or changeHttpClient creates it.
        /// </summary>
        private static HttpClient client;

        public static void changeHttpClient(bool withToken)
        {
            // A missing WelvitorApiUrl setting makes the Uri constructor throw. Relative paths are
            // resolved against this base by URI rules, so a base without a trailing slash loses
            // its last path segment.
            client = new HttpClient { BaseAddress = new Uri(ConfigurationManager.AppSettings["WelvitorApiUrl"]) };
            if (withToken)
            {
                // The token string is copied into the header now; a later change to AccessToken is
                // not seen until this method runs again.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", WelvitorAcademyViewModel.AccessToken);
            }
        }

        public static Task<ExtendedAPIResponse> validateUserLogin(string user, string pwd, string role)
        {
            // The anonymous object is serialised to email, password and role fields.
            return Send<WelvitorLoginResponse>(HttpMethod.Post, "auth/login", new { email = user, password = pwd, role }, null);
        }

        public static Task<ExtendedAPIResponse> addWhiteBoard(string token, AddWhiteBoardRequest request)
        {
            return Send<WelvitorAddWhiteBoardResponse>(HttpMethod.Post, "whiteboard", request, token);
        }

        public static Task<ExtendedAPIResponse> deleteWhiteBoard(string token, string classId, string flowId, string instituteId)
        {
            // Null arguments become empty query values, and each value is percent-encoded; for
            // example, a class id of "a b" becomes a%20b.
            return Send<WelvitorDeleteWhiteBoardResponse>(HttpMethod.Delete, "whiteboard?classId=" + Uri.EscapeDataString(classId ?? "") + "&flowId=" + Uri.EscapeDataString(flowId ?? "") + "&instituteId=" + Uri.EscapeDataString(instituteId ?? ""), null, token);
        }

        public static Task<ExtendedAPIResponse> generateQrCode()
        {
            return Send<QrCodeResponse>(HttpMethod.Post, "auth/qr", new { }, null);
        }

        public static Task<ExtendedAPIResponse> getQrCodeStatus(string code)
        {
            // Code is not null-guarded, so a null code throws ArgumentNullException right away.
            // The throw comes from this call itself, not from the returned task.
            return Send<WelvitorLoginResponse>(HttpMethod.Get, "auth/qr/" + Uri.EscapeDataString(code), null, null);
        }

        public static Task<ExtendedAPIResponse> startLiveSession(string token, string flowId, string liveType)
        {
            return Send<LiveSessionResponse>(HttpMethod.Post, "live/start", new { flow_id = flowId, type = liveType }, token);
        }

        public static Task<ExtendedAPIResponse> postFlowEvent(string flowId, FlowEvent flowEvent)
        {
            // A null flowId throws in the same way before any request is built.
            return Send<FlowEventsResponse>(HttpMethod.Post, "flow/" + Uri.EscapeDataString(flowId), flowEvent, null);
        }

        public static Task<ExtendedAPIResponse> getFlowEvents(string flowId, string userId, int since)
        {
            // The since value is appended as a plain integer, so 5 gives &since=5.
            return Send<FlowEventsResponse>(HttpMethod.Get, "flow/" + Uri.EscapeDataString(flowId) + "?userId=" + Uri.EscapeDataString(userId ?? "") + "&since=" + since, null, null);
        }

        internal static async Task<ExtendedAPIResponse> Send<T>(HttpMethod method, string path, object body, string token)
        {
            if (client == null)
            {
                // A lazily created client has no default token; per-call tokens are added to each
                // request below.
                changeHttpClient(false);
            }
            var request = new HttpRequestMessage(method, path);
            if (body != null)
            {
                // With a null body, as for the GET and DELETE calls here, no content is sent.
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            }
            if (token != null)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    // The body is read for any status but parsed only on success, so a failed call
                    // has null Content.
                    string json = await response.Content.ReadAsStringAsync();
                    return new ExtendedAPIResponse
                    {
                        IsSuccessStatusCode = response.IsSuccessStatusCode,
                        Content = response.IsSuccessStatusCode ? JsonConvert.DeserializeObject<T>(json) : null
                    };
                }
            }
            catch (HttpRequestException)
            {
                // Only HttpRequestException becomes a failed result. Other exceptions, such as a
                // timeout's TaskCanceledException or a JSON parsing error, reach the awaiting
                // caller.
                return new ExtendedAPIResponse { IsSuccessStatusCode = false };
            }
        }
    }
}
