/*
 * Static facade for ads. Each parameterless method builds a default TJAds.Param and passes it to
 * its overload. The overload forwards to VELMENEX.ADS.Api, and the show and remove overloads log a
 * warning first. tags is read from the Android side as JSON, and freeAd is kept in PlayerPrefs.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public static class TJAds
{
    public enum Tag
    {
        none = 0,
        channel,
        gdt,
        ttad,
    }

    /// <summary>
    /// These numbers reach the Java side unchanged: the Param.place setter casts them to
    /// VELMENEX.ADS.Place, and Param2Json then casts that to int, so BOTTOM is sent as 0x50.
    /// </summary>
    public enum Place
    {
        LEFT = 3,
        RIGHT = 5,
        CENTER = 0x11,
        TOP = 0x30,
        BOTTOM = 0x50,
    }

    public class Param : VELMENEX.ADS.Param
	{
        public Param() { }

		/// <summary>
		/// Hides the base cbi field. If the field holds null or a different type, a new
		/// CallbackInfo is stored before returning, so callers get a usable instance.
		/// </summary>
		public new CallbackInfo cbi
		{
			get
			{
				if (!(base.cbi is CallbackInfo)) {
					base.cbi = new CallbackInfo ();
				}
				return base.cbi as CallbackInfo;
			}
		}

        /// <summary>
        /// Setter only: it casts the value and writes the hidden base field.
        /// </summary>
        public new Place place
        {
            set
            {
                base.place = (VELMENEX.ADS.Place)value;
            }
        }
    }

    public static void ShowBanner ()
	{
		var p = new Param ();
		p.place = TJAds.Place.BOTTOM;
		ShowBanner (p);
	}

	public static void ShowBanner (Param param)
	{
		Debug.LogWarning ("TJAds.ShowBanner");
		VELMENEX.ADS.Api.ShowBanner (param);
    }

	public static void RemoveBanner ()
	{
		RemoveBanner (new Param ());
	}

	public static void RemoveBanner (Param param)
	{
		Debug.LogWarning ("TJAds.RemoveBanner");
		VELMENEX.ADS.Api.RemoveBanner (param);
    }

	public static bool NormalReady ()
	{
		return NormalReady (new Param ());
	}

	public static bool NormalReady (Param param)
	{
		return VELMENEX.ADS.Api.NormalReady (param);
	}

	public static void ShowNormal ()
	{
		ShowNormal (new Param ());
	}

	public static void ShowNormal (Param param)
	{
		Debug.LogWarning ("TJAds.ShowNormal");
		VELMENEX.ADS.Api.ShowNormal (param);
	}

	public static bool RewardReady ()
	{
		return RewardReady (new Param ());
	}

	public static bool RewardReady (Param param)
	{
		return VELMENEX.ADS.Api.RewardReady (param);
	}

	public static void ShowReward ()
	{
		ShowReward (new Param ());
	}

	public static void ShowReward (Param param)
	{
		Debug.LogWarning ("TJAds.ShowReward");
		VELMENEX.ADS.Api.ShowReward (param);
    }

    /// <summary>
    /// Each read makes a new JNI class handle and deserializes the JSON text that ADTags returns;
    /// off Android it returns a new empty list.
    /// </summary>
    public static List<Tag> tags
	{
		get
		{
			if (Application.platform == RuntimePlatform.Android) {
				using var cls = new AndroidJavaClass("tj.ADS.ExApi");
				var list = cls.CallStatic<string>("ADTags");
				Debug.Log("ADTags = " + list);
				return JsonConvert.DeserializeObject<List<Tag>>(list);
			}
			return new List<Tag>();
		}
	}

	/// <summary>
	/// Stored as "True" or "False" text. A missing key reads as true, and text that bool.Parse
	/// can't read throws FormatException.
	/// </summary>
	public static bool freeAd
	{
		get
		{
			return bool.Parse(PlayerPrefs.GetString("TJAds.freeAd", bool.TrueString));
		}
		set
		{
            PlayerPrefs.SetString("TJAds.freeAd", value.ToString());
		}
	}
}
