/*
 * Holds a player's 64-bit Steam ID as plain data.
 */
using UnityEngine;
using Steamworks;

public class SteamGamer {
	public ulong SteamID;
}
