/*
 * Decides whether the current Android device counts as a tablet or a phone from its physical
 * screen size and returns the label, also saving it in PlayerPrefs under "deviceType".
 */
using UnityEngine;

public static class DeviceManager
{
	public static string GetDeviceType()
	{

		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		
		AndroidJavaObject metrics = new AndroidJavaObject("android.util.DisplayMetrics");
		
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject WM = currentActivity.Call<AndroidJavaObject>("getWindowManager");
		AndroidJavaObject def = WM.Call<AndroidJavaObject>("getDefaultDisplay");
		
		def.Call("getMetrics", metrics);
		int metricsheight = metrics.Get<int>("heightPixels");
		int metricswidth = metrics.Get<int>("widthPixels");
		float xdpi = metrics.Get<float>("xdpi");
		float ydpi = metrics.Get<float>("ydpi");
		
		
		
		// Dividing pixels by dots per inch gives each side in inches, for example 1080 px at 480
		// dpi is 2.25 in.
		float xInches = metricswidth/xdpi;
		float yInches = metricsheight/ydpi;
		
		
		float trueScreenInches = Mathf.Sqrt((xInches*xInches)+ (yInches*yInches));
		
		Debug.Log("ANDROID SCREEN SIZE: "+trueScreenInches+", graphics memory: " + SystemInfo.graphicsMemorySize + ", device memory: " + SystemInfo.systemMemorySize );
		Debug.Log("ANDROID PIXEL SIZE: "+metricsheight+" x "+metricswidth);
		string device = "IPHONE";
		
		// "IPAD" (stored as 0) needs a diagonal of at least 6.9 inches and at least 719 pixels on
		// both sides; anything else is "IPHONE" (stored as 1).
		if (trueScreenInches >= 6.9 && metricsheight >= 719 && metricswidth >= 719)
		{
			device = "IPAD";
			PlayerPrefs.SetInt("deviceType",0);
		}
		else
		{
			device = "IPHONE";
			PlayerPrefs.SetInt("deviceType",1);
		}
		
		return device;
	}
}
