using UnityEngine;

namespace VELMENEX.APP
{
	public class Api
	{
		public static void Quit()
		{
			// Outside Android this goes to Application.Quit, which has no effect in the editor.
			if (Application.platform != RuntimePlatform.Android)
			{
				Application.Quit();
				return;
			}
			AndroidJavaClass androidJavaClass = new AndroidJavaClass("tj.APP.ExApi");
			androidJavaClass.CallStatic("Quit");
		}

		public static string companyName
		{
			get
			{
				string result;
				// Off Android the result is string.Empty rather than null, so callers can
				// concatenate it or test its length without a null check.
				if (Application.platform != RuntimePlatform.Android)
				{
					result = string.Empty;
				}
				else
				{
					AndroidJavaClass androidJavaClass = new AndroidJavaClass("tj.APP.ExApi");
					result = androidJavaClass.CallStatic<string>("CompanyName", new object[0]);
				}
				return result;
			}
		}

		public static string productName
		{
			get
			{
				string result;
				if (Application.platform != RuntimePlatform.Android)
				{
					result = string.Empty;
				}
				else
				{
					AndroidJavaClass androidJavaClass = new AndroidJavaClass("tj.APP.ExApi");
					result = androidJavaClass.CallStatic<string>("ProductName", new object[0]);
				}
				return result;
			}
		}

		public static string packageName
		{
			get
			{
				string result;
				if (Application.platform != RuntimePlatform.Android)
				{
					result = string.Empty;
				}
				else
				{
					AndroidJavaClass androidJavaClass = new AndroidJavaClass("tj.APP.ExApi");
					result = androidJavaClass.CallStatic<string>("PackageName", new object[0]);
				}
				return result;
			}
		}

		public static string versionName
		{
			get
			{
				string result;
				if (Application.platform != RuntimePlatform.Android)
				{
					result = string.Empty;
				}
				else
				{
					AndroidJavaClass androidJavaClass = new AndroidJavaClass("tj.APP.ExApi");
					result = androidJavaClass.CallStatic<string>("VersionName", new object[0]);
				}
				return result;
			}
		}

		public static int versionCode
		{
			get
			{
				int result;
				if (Application.platform != RuntimePlatform.Android)
				{
					// 0 here means no version code is available.
					result = 0;
				}
				else
				{
					AndroidJavaClass androidJavaClass = new AndroidJavaClass("tj.APP.ExApi");
					result = androidJavaClass.CallStatic<int>("VersionCode", new object[0]);
				}
				return result;
			}
		}

		public static string channel
		{
			get
			{
				string result;
				if (Application.platform != RuntimePlatform.Android)
				{
					// A non-empty fallback, so editor builds still get a channel value that they
					// can compare against.
					result = "test";
				}
				else
				{
					AndroidJavaClass androidJavaClass = new AndroidJavaClass("tj.APP.ExApi");
					result = androidJavaClass.CallStatic<string>("Channel", new object[0]);
				}
				return result;
			}
		}

		public static void UserAgreement()
		{
			// Off Android, opens a fixed page in the default browser through Application.OpenURL.
			if (Application.platform != RuntimePlatform.Android)
			{
				Application.OpenURL("www.baidu.com");
			}
			else
			{
				AndroidJavaClass androidJavaClass = new AndroidJavaClass("tj.APP.ExApi");
				androidJavaClass.CallStatic("UserAgreement");
			}
		}

		public static void PrivacyPolicy()
		{
			if (Application.platform != RuntimePlatform.Android)
			{
				Application.OpenURL("www.baidu.com");
			}
			else
			{
				AndroidJavaClass androidJavaClass = new AndroidJavaClass("tj.APP.ExApi");
				androidJavaClass.CallStatic("PrivacyPolicy");
			}
		}
	}
}
