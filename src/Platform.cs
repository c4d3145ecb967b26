/// <summary>
/// The platforms and screen classes the game tells apart. Platforms.platform picks one of them.
/// </summary>
public enum Platform
{
	Standalone,
	Windows,
	Mac,
	iOS,
	iPhone4,
	iPhone5,
	iPad,
	iOSHD,
	iTunes,
	Android,
	AndroidNormal,
	Nook,
	Mobile,
	MobileRetina,
	MobileSixteenByNine,
	TabletFourByThree,
	TabletSixteenByTen
}
