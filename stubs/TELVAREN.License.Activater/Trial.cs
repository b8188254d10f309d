// Stand-in for the licence library's trial: the trial runs from the first start recorded on this machine.
using Microsoft.Win32;
using System;
using System.Globalization;

namespace TELVAREN.License.Activater.Activation
{
    public static class Trial
    {
        private const string TrialKey = @"Software\TELVAREN\TutorPlus\Trial";

        public static bool IsTrial()
        {
            return !Activation.IsProductActivated;
        }

        public static bool IsExpired(int days, out int daysLeft)
        {
            DateTime firstStart = FirstStart();
            DateTime now = DateTime.UtcNow;
            if (now < firstStart)
            {
                throw new InvalidOperationException("The system clock is set before the first start of the trial");
            }
            daysLeft = Math.Max(0, days - (int)(now - firstStart).TotalDays);
            return daysLeft == 0;
        }

        private static DateTime FirstStart()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(TrialKey))
            {
                if (key.GetValue("FirstStart") is string recorded)
                {
                    return DateTime.Parse(recorded, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                }
                DateTime now = DateTime.UtcNow;
                key.SetValue("FirstStart", now.ToString("o", CultureInfo.InvariantCulture));
                return now;
            }
        }
    }
}
