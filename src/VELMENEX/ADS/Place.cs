namespace VELMENEX.ADS
{
	/// <summary>
	/// Banner positions, with the same values as TJAds.Place, which is cast to this by number.
	/// </summary>
	public enum Place
	{
		LEFT = 3,
		RIGHT = 5,
		CENTER = 0x11,
		TOP = 0x30,
		BOTTOM = 0x50,
	}
}
