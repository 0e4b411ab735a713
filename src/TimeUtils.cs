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

    public static string ConvertTimeToString(float seconds, bool useTextSeparater)
    {
        int hr;
        int min;
        int sec = 0;

        string ret = string.Empty;

        string hrSeparator  = (useTextSeparater)? "h " : " : ";
        string minSeparator = (useTextSeparater)? "m " : " : ";
        string secSeparator = (useTextSeparater)? "s"  : string.Empty;

        {
            // Hours are not wrapped at 24, so 90000 seconds gives 25 hours, not 1 hour.
            hr  = (int)Mathf.Floor(seconds / hourSeconds);
            min = (int)Mathf.Floor((seconds % hourSeconds) / minSeconds);
            // The extra modulo by daySeconds changes nothing after modulo by hourSeconds. 3725.9
            // seconds gives hr 1, min 2, sec 5, so "01 : 02 : 05".
            sec = (int)Mathf.Floor(((seconds % daySeconds)% hourSeconds) % minSeconds);
        }

        // Each part is padded to two digits only below 10, so 100 hours prints as "100".
        ret = (hr  < 10 ? "0":string.Empty) + hr  + hrSeparator 
            + (min < 10 ? "0":string.Empty) + min + minSeparator 
            + (sec < 10 ? "0":string.Empty) + sec + secSeparator;

        return ret;
    }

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

        // With no whole hour the hour part is left out, so 125 seconds gives "2M\n5S".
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

    public static string GetTimeString(int seconds)
    {
        int integer;
        string tempString = string.Empty;
        string result = string.Empty;

        if (seconds >= hourSeconds)
        {
            // Rounds up, so 5400 seconds gives 2 Hours.
            integer = (int)Mathf.Ceil(seconds/(float)hourSeconds);
            if (integer > 1)
            {
                tempString = "Hours";
            }
            else
            {
                tempString = "Hour";
            }
        }
        else if (seconds >= minSeconds)
        {
            // Truncates, so 119 seconds gives "1\nMin".
            integer = seconds/minSeconds;
            if(integer > 1)
            {
                tempString = "Mins";
            }
            else
            {
                tempString = "Min";
            }
        }
        else
        {
            // Zero and negative counts take the singular, as in "0\nSecond".
            integer = seconds;
            if(integer > 1)
            {
                tempString = "Seconds";
            }
            else
            {
                tempString = "Second";
            }
        }

        result = integer.ToString() + "\n" + tempString;

        return result;
    }
}
