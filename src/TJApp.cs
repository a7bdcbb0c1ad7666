/*
 * Static facade that forwards Quit and channel to VELMENEX.APP.Api. ShowToast calls an Android
 * helper class; elsewhere it only logs the message.
 */
using Newtonsoft.Json;
using UnityEngine;

public static class TJApp
{
	public static void Quit()
	{
		VELMENEX.APP.Api.Quit();
	}
    
	public static string channel
	{
		get
		{
			return VELMENEX.APP.Api.channel;
        }
    }
    
	public static void ShowToast(string msg)
	{
		if (Application.platform == RuntimePlatform.Android) {
			using (var cls = new AndroidJavaClass("tj.tools.unity.AppHelper")) {
                cls.CallStatic("ShowToast", msg);
			}
			return;
        }
        Debug.Log("ShowToast = " + msg);
	}
}
