/*
 * Holds an image search reply as a list of items, each with a title string and a link string.
 */
using System.Collections.Generic;

namespace TELVAREN.NUI.ScratchPad.Converters.GoogleSearch.GoogleImages
{
    public class GoogleImageResult
    {
        public List<GoogleImageItem> items { get; set; }
    }

    public class GoogleImageItem
    {
        public string title { get; set; }
        public string link { get; set; }
    }
}
