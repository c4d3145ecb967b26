// STAND-IN for the Steamworks.NET namespace: SteamGamer.cs imports it and uses none of its types.
namespace Steamworks
{
	public static class SteamAPI { }
}
