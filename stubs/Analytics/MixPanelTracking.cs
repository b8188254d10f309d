// Stand-in for the Mixpanel analytics service: each tracked event is written to the log.
using log4net;

namespace TELVAREN.WPF.Controls
{
    public static class MixPanelTracking
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(MixPanelTracking));

        public static void Track(string eventName)
        {
            log.Info("MixPanel: " + eventName);
        }
    }
}
