/*
 * Formats second counts as display strings: padded clock text, stacked hour, minute and second
 * lines, or one count with a unit word. Fractions of a second are floored away.
 */
using UnityEngine;

public static  class TimeUtils
{
    public static int daySeconds  = 86400;
    public static int hourSeconds = 3600;
    public static int minSeconds  = 60;

    public static string ConvertTimeToString(float seconds)
    {
        return ConvertTimeToString(seconds, false);
    }

    /// <summary>
    /// Hours are not capped at 24, since hr divides the full total. 90061.5 seconds gives 25 : 01 :
    /// 01, or 25h 01m 01s with text separators.
    /// </summary>
    public static string ConvertTimeToString(float seconds, bool useTextSeparater)
    {
        int hr;
        int min;
        int sec = 0;

        string hrSeparator  = (useTextSeparater)? "h " : " : ";
        string minSeparator = (useTextSeparater)? "m " : " : ";
        string secSeparator = (useTextSeparater)? "s"  : string.Empty;

        {
            hr  = (int)Mathf.Floor(seconds / hourSeconds);
            min = (int)Mathf.Floor((seconds % hourSeconds) / minSeconds);
            sec = (int)Mathf.Floor(((seconds % daySeconds)% hourSeconds) % minSeconds);
        }

        // Each part below 10 gets one leading zero, so 5 becomes 05 while 25 stays 25.
        return (hr  < 10 ? "0":string.Empty) + hr  + hrSeparator 
            + (min < 10 ? "0":string.Empty) + min + minSeparator 
            + (sec < 10 ? "0":string.Empty) + sec + secSeparator;
    }

    /// <summary>
    /// Never pads, and drops the hour line when hours are zero. 3725 seconds gives 1H, 2M and 5S on
    /// three lines; 125 gives 2M and 5S on two.
    /// </summary>
    public static string GetHoursMinsString(float seconds)
    {
        int hr;
        int min;
        int sec = 0;

        string ret = string.Empty;
        string hrSeparator  = "H";
        string minSeparator = "M";
        string secSeparator = "S";

        hr  = (int)Mathf.Floor(seconds / hourSeconds);
        min = (int)Mathf.Floor((seconds % hourSeconds) / minSeconds);
        sec = (int)Mathf.Floor(((seconds % daySeconds)% hourSeconds) % minSeconds);

        if (hr == 0)
        {
            ret = min + minSeparator + "\n" + sec + secSeparator;
        }
        else
        {
            ret = hr  + hrSeparator + "\n" + min + minSeparator + "\n" +sec + secSeparator;
        }

        return ret;
    }

    /// <summary>
    /// Picks the largest unit the value reaches. Minutes truncate while hours round up, and counts
    /// above 1 take the plural. 150 gives 2 and Mins, 60 gives 1 and Min, and 0 gives 0 and Second.
    /// </summary>
    public static string GetTimeString(int seconds)
    {
        int count;
        string unit = string.Empty;

        if (seconds >= hourSeconds)
        {
            // Rounds up, so 5400 seconds gives 2 Hours.
            count = (int)Mathf.Ceil(seconds/(float)hourSeconds);
            if (count > 1)
            {
                unit = "Hours";
            }
            else
            {
                unit = "Hour";
            }
        }
        else if (seconds >= minSeconds)
        {
            count = seconds/minSeconds;
            if(count > 1)
            {
                unit = "Mins";
            }
            else
            {
                unit = "Min";
            }
        }
        else
        {
            count = seconds;
            if(count > 1)
            {
                unit = "Seconds";
            }
            else
            {
                unit = "Second";
            }
        }

        return count.ToString() + "\n" + unit;
    }
}
