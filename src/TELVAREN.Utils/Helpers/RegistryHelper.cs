/*
 * Stores product settings as string values under one per-user registry key and reads the
 * organisation name back. Save creates the key when it is missing, and GetOrgName returns null
 * when the key or the value is absent or is not a string.
 */
using Microsoft.Win32;

namespace TELVAREN.Utils.Helpers
{
    public static class RegistryHelper
    {
        private const string ProductKey = @"Software\TELVAREN\TutorPlus";

        public static void SaveProductSerialNo(string serialNo)
        {
            Save("ProductSerialNo", serialNo);
        }

        public static void SaveOrgName(string orgName)
        {
            Save("OrgName", orgName);
        }

        public static string GetOrgName()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ProductKey))
            {
                return key?.GetValue("OrgName") as string;
            }
        }

        private static void Save(string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ProductKey))
            {
                // A null value is written as an empty string, because SetValue throws
                // ArgumentNullException for null.
                key.SetValue(name, value ?? "");
            }
        }
    }
}
