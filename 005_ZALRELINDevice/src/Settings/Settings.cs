/*
 * Describes the phone's ringtone choices as three settable names, reached from device settings
 * through SoundSetting and written back by ISoundSetting's write sync.
 */
using System;

namespace ZALRELIN.Device
{
    /// <summary>The phone's ringtone choices; Save writes them.</summary>
    public interface ISoundSetting : IMobileWriteSync
    {
        string CallRingtone { get; set; }

        string ReminderAlertRingtone { get; set; }

        string CalendarAlartRingtone { get; set; }
    }

    public interface IDeviceSettings
    {
        ISoundSetting SoundSetting { get; }
    }
}
