/*
 * Stores and reads int values by key in PlayerPrefs; a key that was never saved gives the default.
 */
using UnityEngine;

/// <summary>
/// 玩家本地存档
/// </summary>
public class PlayerUtils
{
	public static void Save(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}
}
