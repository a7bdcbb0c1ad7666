// Stand-in for the BelviNia rating plug-in: an app store's rating page cannot be opened here, so
// opening it is logged.
using UnityEngine;

namespace BelviNia.Rate
{
	public static class RateApp
	{
		/// <summary>The store whose rating page opens.</summary>
		public enum Channel { haoyou }

		public static void OpenRatePage (Channel channel)
		{
			Debug.Log ("RateApp: rating page of " + channel + " opened");
		}
	}
}
