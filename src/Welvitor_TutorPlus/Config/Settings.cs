/*
 * Reads an app setting by key, giving an empty string when the key is absent.
 */
using System.Configuration;

namespace TELVAREN.NUI.ScratchPad.Config
{
    public static class Settings
    {
        public static string Get(string key)
        {
            return ConfigurationManager.AppSettings[key] ?? "";
        }
    }
}
