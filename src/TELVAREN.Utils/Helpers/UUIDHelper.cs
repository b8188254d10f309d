/*
 * Returns a per-machine identifier. On Windows this is the MachineGuid registry value; elsewhere
 * it is the trimmed text of /etc/machine-id. Each path falls back to the machine name when its
 * source is missing.
 */
using Microsoft.Win32;
using System;
using System.IO;

namespace TELVAREN.Utils.Helpers
{
    public static class UUIDHelper
    {
        private const string MachineIdFile = "/etc/machine-id";

        public static string GetUniqueId()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // The 64-bit view is opened explicitly so a 32-bit process reads this key rather
                // than its redirected copy.
                using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
                {
                    return key?.GetValue("MachineGuid") as string ?? Environment.MachineName;
                }
            }
            return File.Exists(MachineIdFile) ? File.ReadAllText(MachineIdFile).Trim() : Environment.MachineName;
        }
    }
}
