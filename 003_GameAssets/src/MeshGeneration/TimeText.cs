/*
 * Formats a count of seconds as text, either clock-style with an optional day prefix or as hours,
 * minutes and seconds each followed by a localized short unit.
 */
using System;
using UnityEngine;
using Game;

namespace MeshGeneration
{
public class TimeText
{
    public TimeText()
    {
    }

    /// <summary>
    /// Print time in format d:hh:mm:ss
    /// </summary>
    /// <param name="seconds">The time in seconds</param>
    /// <param name="delimiter">Symbol that separate hours and minutes</param>
    /// <returns>String in timeformat</returns>
    public static string FormatDuration(int seconds, string delimiter = ":", string postfixDays = null)
    {
		postfixDays = postfixDays ?? (LocalizedStrings.DateShortDaysText() + " ");
        string timeStr = "";

        // Days appear only when nonzero, and hours appear when nonzero or after days, unpadded;
        // minutes and seconds always use two digits. Example: 90061 is 1 day, 1 hour, 1 minute and
        // 1 second, giving 1, the day postfix, then 1:01:01.
        int day = Mathf.FloorToInt(seconds / (60f * 60 * 24));
        if (day > 0) {
            timeStr = (day.ToString() + postfixDays);
        }
        seconds -= day * 60 * 60 * 24;

        int hour = Mathf.FloorToInt(seconds / (60f * 60));
        if (hour > 0 || timeStr != "") {
            timeStr += (hour.ToString() + delimiter);
        }
        seconds -= hour * (60 * 60);

        int min = Mathf.FloorToInt(seconds / 60f);
        timeStr +=  (min).ToString("D2") + delimiter;
        seconds -= min * 60;

        timeStr += (seconds).ToString("D2");

        return timeStr;
    }

    /// <summary>
    /// Negative input gets the localized minus prefix and is formatted by magnitude. There is no
    /// day unit, so 90000 reads as 25 hours. Each part appears only when nonzero and ends with a
    /// space, so 0 yields an empty string; 3725 gives 1 hour, 2 minutes, 5 seconds.
    /// </summary>
    public static string FormatDurationWords( int startTime )
    {
        string str = "";
		if (startTime < 0) {
			str += LocalizedStrings.DateMinusText() + " ";
			startTime = -startTime;
		}
        int tt = Mathf.FloorToInt(startTime / 3600f);
        if (tt > 0) {
            str += tt + " " + LocalizedStrings.DateShortHoursText() + " ";
        }
        startTime -= 3600 * tt;
        tt = Mathf.FloorToInt(startTime / 60f);
        if (tt > 0)
        {
            str += tt + " " + LocalizedStrings.DateShortMinutesText() + " ";
        }
        startTime -= 60 * tt;
        if (startTime > 0)
        {
            str += startTime + " " + LocalizedStrings.DateShortSecondsText() + " ";
        }
        return str;
    }
}
}
