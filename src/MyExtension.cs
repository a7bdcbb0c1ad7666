/*
 * Static helpers: a dictionary lookup that falls back to the default value, euler-angle wrapping,
 * direction-to-angle conversion, abbreviated number and distance text, random picks without
 * repeating a position, and probability-weighted booleans.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class MyExtension {
    /// <summary>
    /// Returns default(Tvalue), such as 0 or null, when the key is absent, so a missing key looks
    /// the same as a stored default.
    /// </summary>
    public static Tvalue TryGetValue<Tkey, Tvalue>(this Dictionary<Tkey, Tvalue> dic, Tkey key) {
        Tvalue res;
        dic.TryGetValue(key, out res);
        return res;
    }

    /// <summary>
    /// Takes 360 off each component above 180, so 270 becomes -90. Exactly 180 stays, and values
    /// above 540 still end above 180.
    /// </summary>
    public static Vector3 ClampAngle180(this Vector3 angle) {
        if (angle.x > 180)
            angle.x -= 360;
        if (angle.z > 180)
            angle.z -= 360;
        if (angle.y > 180)
            angle.y -= 360;
        return angle;
    }

    public static Vector3 ForwardToAngle(this Vector3 angle) {
        // A zero vector has no direction to look along, so it is returned unchanged.
        if (angle == Vector3.zero)
            return angle;
        else
            return Quaternion.LookRotation(angle).eulerAngles;
    }


    /// <summary>
    /// Uses the largest threshold that is reached, stepping by factors of 1000 up to 10^27 ("ae").
    /// For example, 1,234,567 with fixNum 2 becomes "1.23m". Below 1000 it rounds to a whole
    /// number, so 999.6 gives "1000", and negative values also take this path.
    /// </summary>
    public static string FormatNum(decimal coin, int fixNum) {
        var fix = "f" + fixNum.ToString();
        if (coin >= 1000000000000000000000000000m) {
            return (coin / 1000000000000000000000000000m).ToString(fix) + "ae";
        }
        if (coin >= 1000000000000000000000000m) {
            return (coin / 1000000000000000000000000m).ToString(fix) + "ad";
        }
        if (coin >= 1000000000000000000000m) {
            return (coin / 1000000000000000000000m).ToString(fix) + "ac";
        }
        if (coin >= 1000000000000000000) {
            return (coin / 1000000000000000000).ToString(fix) + "ab";
        }
        if (coin >= 1000000000000000) {
            return (coin / 1000000000000000).ToString(fix) + "aa";
        }
        if (coin >= 1000000000000) {
            return (coin / 1000000000000).ToString(fix) + "t";
        }
        if (coin >= 1000000000) {
            return (coin / 1000000000).ToString(fix) + "b";
        }
        if (coin >= 1000000) {
            return (coin / 1000000).ToString(fix) + "m";
        }
        if (coin >= 1000) {
            return (coin / 1000).ToString(fix) + "k";
        }
        return coin.ToString("0");
    }

    /// <summary>
    /// Below 1000 it gives whole metres, so 999.4 becomes "999m". Otherwise it gives kilometres to
    /// two places, so 1500 becomes "1.50km".
    /// </summary>
    public static string DistanceToString(float roadlength) {
        var disStr = string.Empty;
        if (roadlength < 1000) {
            disStr = roadlength.ToString("f0") + "m";
        }
        else {
            disStr = (roadlength / 1000).ToString("f2") + "km";
        }
        return disStr;
    }

    /// <summary>
    /// 随机获取--范围是[数据来源长度],比如[0-10]
    /// </summary>
    /// <returns>随机选出的元素列表.</returns>
    /// <param name="source">Source.</param>
    /// <param name="num">获取的个数.</param>
    public static List<T> GetRandomList<T>(List<T> source, int num) {
        // Works on a copy so source is left unchanged. Each picked position is removed, so no
        // position is picked twice. num must not exceed source.Count, because indexing the emptied
        // copy throws.
        List<T> listRandoms = new List<T>(source);
        List<T> newList = new List<T>();
        for (int i = 0; i < num; i++) {
            int index = UnityEngine.Random.Range(0, listRandoms.Count);
            newList.Add(listRandoms[index]);
            listRandoms.RemoveAt(index);
        }
        return newList;
    }


    /// <summary>
    /// 按概率取布尔值
    /// </summary>
    /// <param name="value">Value.</param>
    public static bool GetBool(float value=0.5f)
    {
        // One shared System.Random, so calls in quick succession do not repeat a time seed. value
        // is the probability of returning true, and values of 1 or more always return true.
        return GetBool(random, value);
    }

    static readonly System.Random random = new System.Random();

    /// <summary>
    /// NextDouble returns a value in [0, 1), so a value of 0 or less never returns true, and 0.3
    /// returns true about 30% of the time.
    /// </summary>
    public static bool GetBool(this System.Random random, float value=0.5f)
    {
        return random.NextDouble() < value;
    }
}
