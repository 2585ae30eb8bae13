/*
 * Holds the item table loaded from itemCfg, keyed by id, where each row also carries the player's
 * count and level. Lookups create a missing row on demand, so any id resolves. Count changes
 * through UseItem and AddItem dispatch an ItemCountChangeEvent; level changes raise no event.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 物品表及玩家的持有数量，读取配置 itemCfg
/// </summary>
public class ItemManager : MonoBehaviour
{
	public static ItemManager instance;

	private Dictionary<int, Item> items = new Dictionary<int, Item>();

	void Awake()
	{
		instance = this;
		List<Item> list = new List<Item>();
		FileUtil.loadConfig("itemCfg", ref list, null, false);
		foreach (Item item in list)
		{
			// A later row with the same id replaces the earlier one.
			items[item.itemId] = item;
		}
	}

	public Item GetItem(ItemID id)
	{
		return GetItem((int)id);
	}

	/// <summary>
	/// An id with no row gets a bare row of that id, held zero times.
	/// </summary>
	public Item GetItem(int id)
	{
		Item item;
		if (!items.TryGetValue(id, out item))
		{
			item = new Item();
			item.itemId = id;
			items.Add(id, item);
		}
		return item;
	}

	/// <summary>
	/// 复制物品，数量为count
	/// </summary>
	public Item CloneItem(int id, int count)
	{
		// Fields are copied one by one, so the clone shares no state with the table row, and
		// changing its Count leaves the player's count alone.
		Item row = GetItem(id);
		Item item = new Item();
		item.itemId = row.itemId;
		item.name = row.name;
		item.spriteName = row.spriteName;
		item.price = row.price;
		item.Level = row.Level;
		item.Count = count;
		return item;
	}

	public bool UseItem(ItemID id, int count)
	{
		return UseItem((int)id, count);
	}

	/// <summary>
	/// 消耗物品，持有不足时不消耗并返回false
	/// </summary>
	public bool UseItem(int id, int count)
	{
		Item item = GetItem(id);
		if (item.Count < count)
		{
			return false;
		}
		item.Count -= count;
		OnCountChanged(id);
		return true;
	}

	public void AddItem(int id, int count)
	{
		GetItem(id).Count += count;
		OnCountChanged(id);
	}

	public void UpgradeItem(int id, int levels)
	{
		GetItem(id).Level += levels;
	}

	private void OnCountChanged(int id)
	{
		ItemCountChangeEvent evt = new ItemCountChangeEvent();
		evt.itemId = (ItemID)id;
		GameEventDispatcher.dispatchEvent("ItemCountChangeEvent", this, evt);
	}
}
