/*
 * Shares cursor positions on a published board by polling the cloud. A timer calls Poll every 300
 * ms. Poll first posts the latest local cursor, if one is waiting, and then fetches events newer
 * than the last sequence number. Fetched "leave" events raise UserChangedEvent, and every other
 * kind raises CursorUpdateEvent. Both run from the timer's callback path rather than the UI
 * thread. Dispose stops the timer and posts a leave event for this user.
 */
using log4net;
using System;
using System.Threading;
using TELVAREN.Web.Flow.ApiModels;
using TELVAREN.Web.Flow.ViewModels;
using TELVAREN.WPF.Controls.JSONParser;

namespace TELVAREN.NUI.ScratchPad.OpenLive
{
    public class FlowManager : IDisposable
    {
        protected static readonly ILog log = LogManager.GetLogger(typeof(FlowManager));
        /// <summary>
        /// Cursor colours; each user gets one chosen from the hash of the user id.
        /// </summary>
        private static readonly string[] Colors = { "#FFE53935", "#FF1E88E5", "#FF43A047", "#FFFB8C00", "#FF8E24AA" };
        private const int PollInterval = 300;
        private readonly string _userId;
        private readonly string _userName;
        private readonly Timer _timer;
        /// <summary>
        /// Holds only the newest unsent position. UpdateCursor overwrites it, so moves made between
        /// two polls are dropped except the last.
        /// </summary>
        private FlowEvent _cursor;
        /// <summary>
        /// Sequence number from the last response, sent back so the server returns only newer
        /// events.
        /// </summary>
        private int _seq;
        /// <summary>
        /// 0 or 1 flag that keeps timer ticks from running overlapping polls.
        /// </summary>
        private int _polling;

        public event EventHandler<MousePointerElements> CursorUpdateEvent;
        public event EventHandler<UserChangedElements> UserChangedEvent;

        public FlowManager(string flowId, string userId, string userName)
        {
            FlowId = flowId;
            _userId = userId;
            _userName = userName;
            // A due time of 0 makes the first poll run immediately.
            _timer = new Timer(state => Poll(), null, 0, PollInterval);
        }

        public string FlowId { get; }

        public void UpdateCursor(double x, double y)
        {
            // Colour index is |hash| mod 5. For example, a hash of -7 gives 7 % 5 = 2, the green
            // entry. A null user id is hashed as an empty string.
            _cursor = new FlowEvent { kind = "cursor", userId = _userId, name = _userName, color = Colors[Math.Abs((_userId ?? "").GetHashCode()) % Colors.Length], mouseX = x, mouseY = y };
        }

        private async void Poll()
        {
            // If the previous poll is still awaiting the network, this tick is skipped entirely.
            if (Interlocked.Exchange(ref _polling, 1) == 1)
            {
                return;
            }
            try
            {
                // Taking and clearing the cursor in one atomic step means a position set while the
                // post is in flight is kept for the next tick.
                FlowEvent cursor = Interlocked.Exchange(ref _cursor, null);
                if (cursor != null)
                {
                    await WelvitorLoginViewModel.postFlowEvent(FlowId, cursor);
                }
                var response = await WelvitorLoginViewModel.getFlowEvents(FlowId, _userId, _seq);
                // Any other content leaves _seq unchanged and raises no events.
                if (response.Content is FlowEventsResponse flow)
                {
                    _seq = flow.seq;
                    foreach (FlowEvent e in flow.events)
                    {
                        if (e.kind == "leave")
                        {
                            UserChangedEvent?.Invoke(this, new UserChangedElements { UserId = e.userId, Name = e.name, Color = e.color });
                        }
                        else
                        {
                            CursorUpdateEvent?.Invoke(this, new MousePointerElements { UserId = e.userId, Name = e.name, Color = e.color, MouseX = e.mouseX, MouseY = e.mouseY });
                        }
                    }
                }
            }
            catch (Exception error)
            {
                log.Error("FlowManager: " + error.Message);
            }
            finally
            {
                // Runs on success and on error alike, so one failed request never blocks later
                // polls.
                Interlocked.Exchange(ref _polling, 0);
            }
        }

        public void Dispose()
        {
            _timer.Dispose();
            // The leave post is started without being awaited.
            WelvitorLoginViewModel.postFlowEvent(FlowId, new FlowEvent { kind = "leave", userId = _userId, name = _userName });
        }
    }
}
