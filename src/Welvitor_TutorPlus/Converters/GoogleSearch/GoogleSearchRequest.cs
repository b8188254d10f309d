/*
 * Builds an image search URL by appending the escaped key, engine id, image type and query to
 * serviceUrl; for example, a query of red car becomes q=red%20car.
 */
using System;

namespace TELVAREN.NUI.ScratchPad.Converters.GoogleSearch
{
    public static class GoogleSearchRequest
    {
        public static string ImageQuery(string serviceUrl, string key, string engineId, string query)
        {
            return serviceUrl + "?key=" + Uri.EscapeDataString(key) + "&cx=" + Uri.EscapeDataString(engineId) + "&searchType=image&q=" + Uri.EscapeDataString(query);
        }
    }
}
