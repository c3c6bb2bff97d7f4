using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Shared helpers: the object tree, arrays, conversions, files, random values and times. Times are server milliseconds
/// since 1970-01-01 (PlayerData.SystemTime); dates are read in the server's zone (PlayerData.SystemTimeArea, ms).
/// </summary>
public class GlobalTools
{
    #region Object tree
    // Puts child under parent. retainTF keeps the child's local position, rotation and scale; otherwise it sits at the
    // parent's origin. fixTF brackets the reparenting with TransformFixer.
    public static void AddChild(Transform parent, Transform child, bool retainTF = false, bool fixTF = false)
    {
        Vector3 pos = child.localPosition;
        Quaternion rot = child.localRotation;
        Vector3 scale = child.localScale;
        if (fixTF)
        {
            TransformFixer.BeginFix(parent);
        }
        child.parent = parent;
        if (retainTF)
        {
            child.localPosition = pos;
            child.localRotation = rot;
            child.localScale = scale;
        }
        else
        {
            child.localPosition = Vector3.zero;
            child.localRotation = Quaternion.identity;
            child.localScale = Vector3.one;
        }
        if (fixTF)
        {
            TransformFixer.EndFix();
        }
    }

    // The first descendant of that name, depth first; null if none.
    public static Transform FindChild(Transform root, string name)
    {
        for (int i = 0; i < root.childCount; i++)
        {
            Transform child = root.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
            Transform found = FindChild(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    // Every child of that name; with recursive, every descendant.
    public static List<Transform> FindChildList(Transform root, string name, bool recursive = false)
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < root.childCount; i++)
        {
            Transform child = root.GetChild(i);
            if (child.name == name)
            {
                list.Add(child);
            }
            if (recursive)
            {
                list.AddRange(FindChildList(child, name, true));
            }
        }
        return list;
    }

    // Destroys the children of root, except those named keepName.
    public static void RemoveChildren(Transform root, string keepName = null)
    {
        for (int i = root.childCount - 1; i >= 0; i--)
        {
            Transform child = root.GetChild(i);
            if (keepName != null && child.name == keepName)
            {
                continue;
            }
            child.parent = null;
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }
    #endregion

    #region Arrays and conversions
    public static bool FindInArray(int[] array, int value)
    {
        return GetIndexInArray(array, value) >= 0;
    }

    public static int GetIndexInArray(int[] array, int value)
    {
        return array == null ? -1 : Array.IndexOf(array, value);
    }

    public static Vector3 Float3ToVector3(float[] f)
    {
        return new Vector3(f[0], f[1], f[2]);
    }

    // The server's json keys are strings; the game reads them as ints.
    public static Dictionary<int, T> ConvDicToDic<T>(Dictionary<string, T> dic)
    {
        Dictionary<int, T> ret = new Dictionary<int, T>();
        if (dic != null)
        {
            foreach (KeyValuePair<string, T> kv in dic)
            {
                ret[int.Parse(kv.Key)] = kv.Value;
            }
        }
        return ret;
    }

    public static string GetDamadgeString(long damage)
    {
        return damage.ToString();
    }
    #endregion

    #region Random
    public static bool RandomBool()
    {
        return UnityEngine.Random.Range(0, 2) == 0;
    }

    public static void RandomOrderList<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T tmp = list[i];
            list[i] = list[j];
            list[j] = tmp;
        }
    }

    public static Vector3 RandomVector(float range)
    {
        return new Vector3(UnityEngine.Random.Range(-range, range), UnityEngine.Random.Range(-range, range), UnityEngine.Random.Range(-range, range));
    }

    public static Vector3 RandomVectorXZ(float range)
    {
        return new Vector3(UnityEngine.Random.Range(-range, range), 0, UnityEngine.Random.Range(-range, range));
    }
    #endregion

    #region Files
    // null when the file is not there.
    public static string ReadFromFile(string path)
    {
        return File.Exists(path) ? File.ReadAllText(path) : null;
    }

    public static List<string> ReadLinesFromFile(string path)
    {
        return File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
    }

    public static void WriteToFile(string path, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        File.WriteAllText(path, text);
    }

    public static void WriteLinesToFile(string path, List<string> lines)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        File.WriteAllLines(path, lines.ToArray());
    }
    #endregion

    #region Time
    static DateTime ToDate(long ms)
    {
        return new DateTime(1970, 1, 1, 0, 0, 0).AddMilliseconds((double)ms).AddMilliseconds((double)PlayerData.SystemTimeArea);
    }

    static long ToMs(DateTime date)
    {
        return (long)(date - new DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds - PlayerData.SystemTimeArea;
    }

    public static long GetNowTime()
    {
        return PlayerData.SystemTime;
    }

    // now plus the given span, in ms.
    public static long GetTicksFromNow(int year, int month, int day, int hour, int minute, int second)
    {
        return GetTicksFromTime(GetNowTime(), year, month, day, hour, minute, second);
    }

    public static long GetTicksFromTime(long time, int year, int month, int day, int hour, int minute, int second)
    {
        return ToMs(ToDate(time).AddYears(year).AddMonths(month).AddDays(day).AddHours(hour).AddMinutes(minute).AddSeconds(second));
    }

    // Whole minutes (seconds) from now until time; negative once time has passed.
    public static int GetSpanTimeMin(long time)
    {
        return (int)((time - GetNowTime()) / 60000);
    }

    public static int GetSpanTimeSec(long time)
    {
        return (int)((time - GetNowTime()) / 1000);
    }

    // The game day starts at 5:00: the start of the game day the time falls in.
    public static long GetCreateTimeFrom5(long time)
    {
        DateTime date = ToDate(time).AddHours(-5);
        return ToMs(date.Date.AddHours(5));
    }

    public static string GetDate(long time)
    {
        return ToDate(time).ToString("yyyy-MM-dd");
    }

    public static int GetDayHour(long time)
    {
        return ToDate(time).Hour;
    }

    // [day of month, hour, minute, second]
    public static List<int> GetDayHourMinSec(long time)
    {
        DateTime date = ToDate(time);
        return new List<int>() { date.Day, date.Hour, date.Minute, date.Second };
    }

    public static List<int> GetYearMonthDayHourMinSec(long time)
    {
        DateTime date = ToDate(time);
        return new List<int>() { date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second };
    }

    // [year, month, day]
    public static List<int> GetMonthAndDay(long time)
    {
        DateTime date = ToDate(time);
        return new List<int>() { date.Year, date.Month, date.Day };
    }

    public static List<int> GetNowMonthAndDay()
    {
        return GetMonthAndDay(GetNowTime());
    }

    public static DayOfWeek GetDayOfWeek(long time)
    {
        return ToDate(time).DayOfWeek;
    }

    public static DayOfWeek GetNowDayOfWeek()
    {
        return GetDayOfWeek(GetNowTime());
    }

    // A span of ms as [days, hours, minutes, seconds].
    public static List<int> FormatTime4(long span)
    {
        TimeSpan t = TimeSpan.FromMilliseconds(Math.Max(0, span));
        return new List<int>() { t.Days, t.Hours, t.Minutes, t.Seconds };
    }

    // A span of ms as "hh:mm:ss" (hours may pass 24).
    public static string FormatTime(long span)
    {
        TimeSpan t = TimeSpan.FromMilliseconds(Math.Max(0, span));
        return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)t.TotalHours, t.Minutes, t.Seconds);
    }

    public static string FormatTime2(long span)
    {
        return FormatTime(span);
    }

    // A span of ms as "d:hh:mm:ss", the days left out when none.
    public static string FormatTime3(double span)
    {
        List<int> t = FormatTime4((long)span);
        string hms = string.Format("{0:D2}:{1:D2}:{2:D2}", t[1], t[2], t[3]);
        return t[0] > 0 ? t[0] + ":" + hms : hms;
    }

    public static string GetPassTime(long span)
    {
        return FormatTime3(span);
    }
    #endregion
}
