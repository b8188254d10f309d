/*
 * Looks up localized strings by key from the assembly's embedded resources, using the UI culture
 * read once when the class first initializes; any lookup exception yields an empty string.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace TELVAREN.NUI.ScratchPad.Language
{
    public static class LangSource
    {
        public static readonly CultureInfo Culture = CultureInfo.CurrentUICulture;
        private static readonly ResourceManager ResMan = new ResourceManager("TELVAREN.NUI.ScratchPad.Lang", Assembly.GetExecutingAssembly());

        public static string Get(string key)
        {
            try
            {
                // GetString returns null rather than throwing when the key is missing, so callers
                // can still get null here.
                return ResMan.GetString(key, Culture);
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
