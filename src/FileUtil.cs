/*
 * Reads and writes config lists as indented JSON files, named after the config, in the
 * streaming-assets folder. loadConfig registers the config's update callback, and
 * writeConfigToFile calls it after writing, so only configs loaded earlier are notified.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

/// <summary>
/// 读写 StreamingAssets 下的 json 配置，写入后通知该配置的更新回调
/// </summary>
public class FileUtil
{
	private static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

	private static Dictionary<string, CallBack_Void_S> updateCallbacks = new Dictionary<string, CallBack_Void_S>();

	/// <summary>
	/// A missing or empty file leaves the list as it is.
	/// </summary>
	public static void loadConfig<T>(string name, ref List<T> list, CallBack_Void_S onUpdate, bool flag)
	{
		// Registering before the read keeps the callback even when the file is missing; a later
		// load of the same name replaces it, null included.
		updateCallbacks[name] = onUpdate;
		string path = Path.Combine(Application.streamingAssetsPath, name + ".json");
		string text = File.Exists(path) ? File.ReadAllText(path) : "";
		if (text.Trim().Length > 0)
		{
			list = JsonSerializer.Deserialize<List<T>>(text, options);
		}
	}

	public static void writeConfigToFile<T>(string name, List<T> list, bool flag)
	{
		Directory.CreateDirectory(Application.streamingAssetsPath);
		File.WriteAllText(Path.Combine(Application.streamingAssetsPath, name + ".json"), JsonSerializer.Serialize(list, options));
		CallBack_Void_S onUpdate;
		if (updateCallbacks.TryGetValue(name, out onUpdate) && onUpdate != null)
		{
			onUpdate(name);
		}
	}
}
