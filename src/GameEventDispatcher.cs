/*
 * Keeps a static list of listeners for each event name and calls them in the order they were added
 * when an event of that name is dispatched; a listener added twice is called twice.
 */
using System.Collections.Generic;

public class GameEvent
{
}

/// <summary>
/// 物品数量变化，以 "ItemCountChangeEvent" 发出
/// </summary>
public class ItemCountChangeEvent : GameEvent
{
	public ItemID itemId;
}

/// <summary>
/// 按名称派发游戏事件
/// </summary>
public class GameEventDispatcher
{
	private static Dictionary<string, List<CallBack_Void_OE>> listeners = new Dictionary<string, List<CallBack_Void_OE>>();

	public static void addListener(string name, CallBack_Void_OE listener)
	{
		if (!listeners.ContainsKey(name))
		{
			listeners.Add(name, new List<CallBack_Void_OE>());
		}
		listeners[name].Add(listener);
	}

	public static void removeListener(string name, CallBack_Void_OE listener)
	{
		if (listeners.ContainsKey(name))
		{
			listeners[name].Remove(listener);
		}
	}

	public static void dispatchEvent(string name, object sender, GameEvent evt)
	{
		if (listeners.ContainsKey(name))
		{
			// Iterating a copy lets a listener add or remove listeners during dispatch without
			// breaking the loop; such changes take effect from the next dispatch.
			foreach (CallBack_Void_OE listener in listeners[name].ToArray())
			{
				listener(sender, evt);
			}
		}
	}
}
