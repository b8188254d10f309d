/*
 * Enumerations for a live session: its two session types, room statuses, commands sent to the
 * room, and the device kinds those commands concern. Values are the default zero-based integers in
 * declaration order, so inserting a member shifts the number of every member after it. This
 * matters wherever these values are stored or sent as numbers.
 */
namespace TELVAREN.WPF.Controls.Dialogs
{
    public enum KGoLiveType
    {
        GO_LIVE_AUDIO_TUTORING,
        GO_LIVE_VIRTUAL_TUTORING
    }

    public enum KGoLiveRoomStatus
    {
        CONFERENCE_READY,
        MIC_ENABLED,
        MIC_DISABLED,
        CAM_ENABLED,
        CAM_DISABLED,
        SCREENSHARE_ENABLED,
        SCREENSHARE_DISABLED,
        TAB_SWITCHED_VIDEO,
        TAB_SWITCHED_USERS,
        TAB_SWITCHED_CHAT,
        AUDIO_TUTORING_EXPIRED,
        VIRTUAL_TUTORING_EXPIRED,
        GOT_NEW_MESSAGE
    }

    public enum LiveRoomEmitArg
    {
        ENABLE_MICROPHONE,
        DISABLE_MICROPHONE,
        ENABLE_GLOBAL_MICROPHONE,
        DISABLE_GLOBAL_MICROPHONE,
        ENABLE_WEBCAM,
        DISABLE_WEBCAM,
        ENABLE_COLLABORATION,
        DISABLE_COLLABORATION,
        ENABLE_SCREENSHARE,
        DISABLE_SCREENSHARE,
        VIDEO_TABCHANGE,
        USERS_TABCHANGE,
        CHAT_TABCHANGE
    }

    public enum LiveRoomDeviceType
    {
        MICROPHONE,
        SCREENSHARE,
        WEBCAM,
        TABCHANGE,
        GLOBAL_COLLAB,
        GLOBAL_MIC,
        USER_MIC,
        USER_DRAWING_ACCESS
    }
}
