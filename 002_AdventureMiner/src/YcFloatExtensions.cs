using System;
 
public static class YcFloatExtensions {
    /// <summary>
    /// float value to timer value 
    /// </summary>
    /// <param name="that">Time</param>
    /// <returns>
    /// 00:00:00
    /// minute : second : hundredths of a second
    /// </returns>
    public static string ToStringTime(this float that) {
        var _time = TimeSpan.FromSeconds(that);

        // Hours are dropped. For example, 3725.5 seconds gives "02:05:50".
        return _time.Minutes.ToString("00") + ":" + _time.Seconds.ToString("00") + ":" + (_time.Milliseconds / 10).ToString("00");
    }
}
