/*
 * Static mode flags, written by the menu and read by players and stations.
 */
using UnityEngine;

public class Settings
{
	public static bool CoopEnabled = true;
	public static bool MinigamesEnabled = true;
}
