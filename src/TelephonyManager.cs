/*
 * Wraps the Android phone system service, which is fetched through Unity's current activity when
 * the object is built, so it can only be constructed inside a running Android player.
 */
using UnityEngine;

public class TelephonyManager
{
        private AndroidJavaObject telephonyManager;
        
		private AndroidJavaClass UnityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        private AndroidJavaObject currentActivity{
            get{
                return UnityPlayerClass.GetStatic<AndroidJavaObject> ("currentActivity");
            }
        }

        public TelephonyManager(){
            telephonyManager = currentActivity.Call<AndroidJavaObject>("getSystemService","phone");
        }
        // <uses-permission android:name="android.permission.READ_PHONE_STATE" />
        public string getDeviceId(){
            return telephonyManager.Call<string>("getDeviceId");
        }
    }
