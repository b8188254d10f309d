/*
 * Holds fixed lookup tables that translate live-session enum values into string names.
 * LiveTypeDict covers the two tutoring modes, LiveRoomStatusDict covers room status changes,
 * LiveRoomEmitArgDict covers requested actions, and LiveRoomEvtDict covers device toggles and tab
 * changes. The tables are static and shared, so changing a string affects every caller.
 */
using System.Collections.Generic;

namespace TELVAREN.WPF.Controls.Dialogs
{
    public static class KGoLive
    {
        /// <summary>
        /// Looking up a value that has no entry through the indexer throws KeyNotFoundException, so
        /// a new enum member needs an entry here.
        /// </summary>
        public static Dictionary<KGoLiveType, string> LiveTypeDict = new Dictionary<KGoLiveType, string>()
        {
            { KGoLiveType.GO_LIVE_AUDIO_TUTORING, "AUDIO_TUTORING" },
            { KGoLiveType.GO_LIVE_VIRTUAL_TUTORING, "VIRTUAL_TUTORING" }
        };

        /// <summary>
        /// Some strings differ from the enum names: MIC_ENABLED maps to "MICROPHONE_ENABLED" and
        /// TAB_SWITCHED_CHAT to "SWITCHED_TO_CHAT_TAB", so convert through this table rather than
        /// ToString().
        /// </summary>
        public static Dictionary<KGoLiveRoomStatus, string> LiveRoomStatusDict = new Dictionary<KGoLiveRoomStatus, string>()
        {
            { KGoLiveRoomStatus.CONFERENCE_READY, "CONFERENCE_READY" },
            { KGoLiveRoomStatus.MIC_ENABLED, "MICROPHONE_ENABLED" },
            { KGoLiveRoomStatus.MIC_DISABLED, "MICROPHONE_DISABLED" },
            { KGoLiveRoomStatus.CAM_ENABLED, "WEBCAM_ENABLED" },
            { KGoLiveRoomStatus.CAM_DISABLED, "WEBCAM_DISABLED" },
            { KGoLiveRoomStatus.SCREENSHARE_ENABLED, "SCREEN_SHARE_ENABLED" },
            { KGoLiveRoomStatus.SCREENSHARE_DISABLED, "SCREEN_SHARE_DISABLED" },
            { KGoLiveRoomStatus.TAB_SWITCHED_VIDEO, "SWITCHED_TO_VIDEO_TAB" },
            { KGoLiveRoomStatus.TAB_SWITCHED_USERS, "SWITCHED_TO_USERS_TAB" },
            { KGoLiveRoomStatus.TAB_SWITCHED_CHAT, "SWITCHED_TO_CHAT_TAB" },
            { KGoLiveRoomStatus.AUDIO_TUTORING_EXPIRED, "AUDIO_TUTORING_EXPIRED" },
            { KGoLiveRoomStatus.VIRTUAL_TUTORING_EXPIRED, "VIRTUAL_TUTORING_EXPIRED" },
            { KGoLiveRoomStatus.GOT_NEW_MESSAGE, "GOT_NEW_MESSAGE" }
        };

        /// <summary>
        /// Names diverge here too; for example, ENABLE_SCREENSHARE becomes "ENABLE_SCREEN_SHARE"
        /// and CHAT_TABCHANGE becomes "CHAT_TAB".
        /// </summary>
        public static Dictionary<LiveRoomEmitArg, string> LiveRoomEmitArgDict = new Dictionary<LiveRoomEmitArg, string>()
        {
            { LiveRoomEmitArg.ENABLE_MICROPHONE, "ENABLE_MICROPHONE" },
            { LiveRoomEmitArg.DISABLE_MICROPHONE, "DISABLE_MICROPHONE" },
            { LiveRoomEmitArg.ENABLE_GLOBAL_MICROPHONE, "ENABLE_GLOBAL_MICROPHONE" },
            { LiveRoomEmitArg.DISABLE_GLOBAL_MICROPHONE, "DISABLE_GLOBAL_MICROPHONE" },
            { LiveRoomEmitArg.ENABLE_WEBCAM, "ENABLE_WEBCAM" },
            { LiveRoomEmitArg.DISABLE_WEBCAM, "DISABLE_WEBCAM" },
            { LiveRoomEmitArg.ENABLE_COLLABORATION, "ENABLE_COLLABORATION" },
            { LiveRoomEmitArg.DISABLE_COLLABORATION, "DISABLE_COLLABORATION" },
            { LiveRoomEmitArg.ENABLE_SCREENSHARE, "ENABLE_SCREEN_SHARE" },
            { LiveRoomEmitArg.DISABLE_SCREENSHARE, "DISABLE_SCREEN_SHARE" },
            { LiveRoomEmitArg.VIDEO_TABCHANGE, "VIDEO_TAB" },
            { LiveRoomEmitArg.USERS_TABCHANGE, "USERS_TAB" },
            { LiveRoomEmitArg.CHAT_TABCHANGE, "CHAT_TAB" }
        };

        /// <summary>
        /// Seven of the eight values end in "_TO"; USER_DRAWING_ACCESS maps to
        /// "TOGGLE_DRAWING_ACCESS" without it.
        /// </summary>
        public static Dictionary<LiveRoomDeviceType, string> LiveRoomEvtDict = new Dictionary<LiveRoomDeviceType, string>()
        {
            { LiveRoomDeviceType.MICROPHONE, "TOGGLE_MICROPHONE_TO" },
            { LiveRoomDeviceType.SCREENSHARE, "TOGGLE_SCREEN_SHARE_TO" },
            { LiveRoomDeviceType.WEBCAM, "TOGGLE_WEBCAM_TO" },
            { LiveRoomDeviceType.TABCHANGE, "CHANGE_TAB_TO" },
            { LiveRoomDeviceType.GLOBAL_COLLAB, "TOGGLE_COLLABORATION_TO" },
            { LiveRoomDeviceType.GLOBAL_MIC, "TOGGLE_GLOBAL_MIROPHONE_TO" },
            { LiveRoomDeviceType.USER_MIC, "TOGGLE_USER_MICROPHONE_TO" },
            { LiveRoomDeviceType.USER_DRAWING_ACCESS, "TOGGLE_DRAWING_ACCESS" }
        };
    }
}
