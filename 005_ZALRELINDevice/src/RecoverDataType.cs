namespace ZALRELIN.Device
{
    /// <summary>
    /// 苹果设备存储数据的map(字典)的key类型.
    /// </summary>
    public enum RecoverDataType
    {
        /// <summary>
        /// SE_NONE is 0 and the rest number upward in declared order. Inserting a member shifts
        /// every later value.
        /// </summary>
        SE_NONE = 0,
        SE_Contact, //ab
        SE_Message, //sms
        SE_CallHistory,  //call log
        SE_CalendarReminder, //calendar
        SE_Notes,   //notes
        SE_SafariBookmark, //bookmark and history
        SE_VoiceEmail, // voicemail 
        SE_WhatsappMessage, // whatsappMessage
        SE_VoiceMemo, //voiceMemo,or recordings
        SE_PhotoStream, //photo stream
        SE_CameraRoll, //camera roll
        SE_MsgAttachment, //message attachment
        SE_WhatsappAttachment, //whatsapp attachment
        SE_Photos, //photo library
        SE_Music //audio, or music
    }
}
