using System;

/// <summary>
/// The game's clock. Until the server's time arrives (custom message 1003, read by
/// CorrectLocalTime) it is the machine's; after that it is the server's, and CorrectionTime tells
/// the listeners. Seconds are UTC seconds since 1970, ticks are milliseconds since 1970.
/// </summary>
public class GameDefine
{
    /// <summary>
    /// Seconds in a minute, an hour, a day.
    /// </summary>
    public class Number
    {
        public const int SECOND_FOR_1_MIN = 60;
        public const int SECOND_FOR_1_HOUR = 3600;
        public const int SECOND_FOR_1_DAY = 86400;
    }

    public const int HOUR_SECONE_NUM = 3600;

    /// <summary>
    /// Called each time the server's time has been taken over.
    /// </summary>
    public static UserDelegate CorrectionTime = new UserDelegate();

    /// <summary>
    /// True once the server's time has been taken over.
    /// </summary>
    public static bool SynTimer;

    static long mlTickOffset;
    static long mlSecondOffset;
    /// <summary>
    /// The server's local time minus UTC, in seconds.
    /// </summary>
    static long mlServerZone = (long)TimeZoneInfo.Local.BaseUtcOffset.TotalSeconds;

    static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Forgets the server's time of an earlier session.
    /// </summary>
    public static void Init()
    {
        SynTimer = false;
        mlTickOffset = 0;
        mlSecondOffset = 0;
    }

    /// <summary>
    /// Asks the server for its time; the answer arrives through CorrectLocalTime.
    /// </summary>
    public static void GetServerTime(bool bForce)
    {
        if (bForce || !SynTimer)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GET_SERVERTIME);
        }
    }

    /// <summary>
    /// Takes over the server's time: lServerTicks in milliseconds, lServerSeconds in seconds, and
    /// lServerZone the server's local time minus UTC in seconds (0 when the server sends none).
    /// </summary>
    public static void CorrectLocalTime(long lServerTicks, long lServerSeconds, long lServerZone)
    {
        long localTicks = LocalTicks();
        mlTickOffset = lServerTicks > 0 ? lServerTicks - localTicks : 0;
        mlSecondOffset = lServerSeconds > 0 ? lServerSeconds - localTicks / 1000 : mlTickOffset / 1000;
        mlServerZone = lServerZone;
        SynTimer = true;
        CorrectionTime.ExecuteCalls();
    }

    /// <summary>
    /// The server's time in milliseconds. Before the server's time has arrived, a non-zero
    /// lReference (the time a record was stamped with) stands for now, so the record counts from
    /// its full length.
    /// </summary>
    public static long ServerNowTicks(long lReference = 0)
    {
        if (!SynTimer && lReference > 0)
        {
            return lReference;
        }
        return LocalTicks() + mlTickOffset;
    }

    /// <summary>
    /// The server's time in seconds.
    /// </summary>
    public static uint GetUTCTime()
    {
        return (uint)(LocalTicks() / 1000 + mlSecondOffset);
    }

    /// <summary>
    /// The server's time in seconds, as GetUTCTime.
    /// </summary>
    public static long GetTotleSeconds()
    {
        return LocalTicks() / 1000 + mlSecondOffset;
    }

    /// <summary>
    /// The server's time as a date of this machine's time zone.
    /// </summary>
    public static DateTime GetLocalDataTime()
    {
        return ConvertSecsToDateTime(GetUTCTime());
    }

    /// <summary>
    /// The server's time as a date of the server's time zone.
    /// </summary>
    public static DateTime GetServerLocalDataTime()
    {
        return new DateTime(EPOCH.AddSeconds(GetUTCTime() + mlServerZone).Ticks, DateTimeKind.Unspecified);
    }

    /// <summary>
    /// Seconds since midnight of GetLocalDataTime.
    /// </summary>
    public static int GetLocalTotleSecond()
    {
        DateTime now = GetLocalDataTime();
        return now.Hour * Number.SECOND_FOR_1_HOUR + now.Minute * Number.SECOND_FOR_1_MIN + now.Second;
    }

    /// <summary>
    /// UTC seconds to a date of this machine's time zone.
    /// </summary>
    public static DateTime ConvertSecsToDateTime(long lSeconds)
    {
        return EPOCH.AddSeconds(lSeconds).ToLocalTime();
    }

    /// <summary>
    /// UTC seconds to their date, "yyyy-MM-dd".
    /// </summary>
    public static string ConvertSecsToDay(long lSeconds)
    {
        return ConvertSecsToDateTime(lSeconds).ToString("yyyy-MM-dd");
    }

    /// <summary>
    /// UTC seconds to their time of day, "HH:mm:ss".
    /// </summary>
    public static string ConverLocSecsToTime(long lSeconds)
    {
        return ConvertSecsToDateTime(lSeconds).ToString("HH:mm:ss");
    }

    /// <summary>
    /// A length of time: under an hour in minutes and seconds, "mm:ss" (57 gives "00:57"), from an
    /// hour on in hours and minutes, "HH:mm" (a time of day, 50700, gives "14:05").
    /// </summary>
    public static string ConvertSecsToMinute(long lSeconds)
    {
        if (lSeconds < 3600) return ConvertSecsToTime(lSeconds);
        return ConvertSecsToHourAndMinutes(lSeconds);
    }

    /// <summary>
    /// A length of time in hours and minutes, "HH:mm", however short.
    /// </summary>
    public static string ConvertSecsToHourAndMinutes(long lSeconds)
    {
        if (lSeconds < 0) lSeconds = 0;
        return string.Format("{0:00}:{1:00}", lSeconds / 3600, lSeconds % 3600 / 60);
    }

    /// <summary>
    /// A length of time in minutes and seconds, "mm:ss" (minutes may pass 59).
    /// </summary>
    public static string ConvertSecsToTime(long lSeconds)
    {
        if (lSeconds < 0) lSeconds = 0;
        return string.Format("{0:00}:{1:00}", lSeconds / 60, lSeconds % 60);
    }

    /// <summary>
    /// A length of time in hours, minutes and seconds, "HH:mm:ss".
    /// </summary>
    public static string ConvertSecsToHours(long lSeconds)
    {
        if (lSeconds < 0) lSeconds = 0;
        return string.Format("{0:00}:{1:00}:{2:00}", lSeconds / 3600, lSeconds % 3600 / 60, lSeconds % 60);
    }

    /// <summary>
    /// A countdown in minutes and seconds, "mm:ss".
    /// </summary>
    public static string ConvertCountDownToMinute(long lSeconds)
    {
        return ConvertSecsToTime(lSeconds);
    }

    /// <summary>
    /// A countdown to the second, "HH:mm:ss".
    /// </summary>
    public static string ConvertCountDownToSecond(long lSeconds)
    {
        return ConvertSecsToHours(lSeconds);
    }

    /// <summary>
    /// Splits a length of seconds into days, hours, minutes and seconds; a negative length gives
    /// zeros.
    /// </summary>
    public static void ConvertSecondToDate(long lSeconds, ref int iDay, ref int iHour, ref int iMinute, ref int iSecond)
    {
        if (lSeconds < 0) lSeconds = 0;
        iDay = (int)(lSeconds / Number.SECOND_FOR_1_DAY);
        iHour = (int)(lSeconds % Number.SECOND_FOR_1_DAY / Number.SECOND_FOR_1_HOUR);
        iMinute = (int)(lSeconds % Number.SECOND_FOR_1_HOUR / Number.SECOND_FOR_1_MIN);
        iSecond = (int)(lSeconds % Number.SECOND_FOR_1_MIN);
    }

    static long LocalTicks()
    {
        return (long)(DateTime.UtcNow - EPOCH).TotalMilliseconds;
    }
}
