using UnityEngine;

/// <summary>
/// Works the platform out from the engine's platform, the device and the screen size. Phones of the
/// three fixed sizes are Mobile (480x320), MobileRetina (960x640) and MobileSixteenByNine (1136x640)
/// on iOS and Android alike.
/// </summary>
public static class Platforms
{
	public static Platform platform
	{
		get
		{
			if(IsiOS || IsAndroid) {
				return MobilePlatform();
			}
			if(Application.platform == RuntimePlatform.WindowsPlayer) {
				return Platform.Windows;
			}
			if(Application.platform == RuntimePlatform.OSXPlayer) {
				return Platform.Mac;
			}
			return Platform.Standalone;
		}
	}
	
	static Platform MobilePlatform()
	{
		if(ScreenEx.width == 480 && ScreenEx.height == 320) return Platform.Mobile;
		if(ScreenEx.width == 960 && ScreenEx.height == 640) return Platform.MobileRetina;
		if(ScreenEx.width == 1136 && ScreenEx.height == 640) return Platform.MobileSixteenByNine;
		
		if(IsAndroid) {
			if(IsAspect(4f / 3f)) return Platform.TabletFourByThree;
			if(IsAspect(16f / 10f)) return Platform.TabletSixteenByTen;
			return Platform.AndroidNormal;
		}
		
		if(ScreenEx.width == 1024 && ScreenEx.height == 768) return Platform.iPad;
		if(ScreenEx.width == 2048 && ScreenEx.height == 1536) return Platform.iOSHD;
		return Platform.iOS;
	}
	
	public static bool IsiOS
	{
		get { return Application.platform == RuntimePlatform.IPhonePlayer; }
	}
	
	public static bool IsAndroid
	{
		get { return Application.platform == RuntimePlatform.Android; }
	}
	
	/// <summary>
	/// A phone or tablet with less than 1 GB of memory.
	/// </summary>
	public static bool IsMobileSlow
	{
		get { return (IsiOS || IsAndroid) && SystemInfo.systemMemorySize < 1024; }
	}
	
	public static bool IsMobileSixteenByNine
	{
		get { return (IsiOS || IsAndroid) && IsAspect(16f / 9f); }
	}
	
	public static bool IsMobileFiveByThree
	{
		get { return (IsiOS || IsAndroid) && IsAspect(5f / 3f); }
	}
	
	public static bool IsMobileSeventeenByTen
	{
		get { return (IsiOS || IsAndroid) && IsAspect(17f / 10f); }
	}
	
	public static bool IsMobileSixteenByTen
	{
		get { return (IsiOS || IsAndroid) && IsAspect(16f / 10f); }
	}
	
	static bool IsAspect(float aspect)
	{
		return Mathf.Abs((float)ScreenEx.width / ScreenEx.height - aspect) < 0.01f;
	}
}
