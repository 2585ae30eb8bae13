/*
 * Lazy singleton that loads the egg reward table and the price table. It indexes rewards by source
 * type and item id, and keeps a per-pair cursor in player storage so that successive opens step
 * through the configured entries. Initialize must run first, because it stores the object returned
 * by Inf and loads both tables. Rows with a negative item id are filed under -1, the pool that
 * GetSingleItem draws from.
 */
using UnityEngine;
using System.Collections.Generic;

public class OpenEggManager
{
	private const string OpenEggCfgName = "openEggCfg";
	private const string OpenEggPriceCfgName = "openEggPriceCfg";

	private OpenEggInf mInf;

	private static OpenEggManager instance;
	/// <summary>
	/// Maps type to item id to entries in config order; the cursor selects one entry.
	/// </summary>
	private Dictionary<int, Dictionary<int, List<OpenEggItem>>> items = new Dictionary<int, Dictionary<int, List<OpenEggItem>>>();
	private Dictionary<int, OpenEggPriceCfg> priceMap = new Dictionary<int, OpenEggPriceCfg>();

	private OpenEggManager()
	{
	}

	public static OpenEggManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new OpenEggManager();
			}
			return instance;
		}
	}
	
	public void Initialize(OpenEggInf inf)
	{
		mInf = inf;
		LoadConfig();
	}

	public OpenEggInf Inf
	{
		get
		{
			return mInf;
		}
	}
	
	/// <summary>
	/// 解析数据
	/// </summary>
	private void LoadConfig()
	{
		List<OpenEggItem> itemList = new List<OpenEggItem>();
		FileUtil.loadConfig(OpenEggCfgName, ref itemList, OnCfgUpdate, false);
		// The old index is cleared only when the new load returned rows, so an empty load keeps
		// the previous data.
		if (itemList != null && itemList.Count > 0)
		{
			items.Clear();
			int size = itemList.Count;
			for (int i = 0; i < size; i++)
			{
				OpenEggItem item = itemList[i];
				item.Parse();
				// 如果为始终可能值，则itemId不读取
				if (item.itemId < 0)
				{
					item.itemId = -1;
				}
				
				if (!items.ContainsKey(item.type))
				{
					items.Add(item.type, new Dictionary<int, List<OpenEggItem>>());
				}
				
				if (!items[item.type].ContainsKey(item.itemId))
				{
					items[item.type].Add(item.itemId, new List<OpenEggItem>());
				}
				
				items[item.type][item.itemId].Add(item);
			}
		}

		List<OpenEggPriceCfg> priceList = new List<OpenEggPriceCfg> ();
		FileUtil.loadConfig(OpenEggPriceCfgName,ref priceList,OnCfgUpdate,false);
		if (priceList != null && priceList.Count > 0)
		{
			priceMap.Clear();
			int size = priceList.Count;
			for (int i = 0; i < size; i++)
			{
				OpenEggPriceCfg priceCfg = priceList[i];
				priceCfg.Parse();
				// Add throws on a repeated type, so each price row needs a distinct type.
				priceMap.Add(priceCfg.type,priceCfg);
			}
		}
	}

	// 当配置文件更新时，调用
	private void OnCfgUpdate(string cfgName)
	{
		// Only the reward table name triggers a reload, and the reload rereads both tables.
		if (cfgName == OpenEggCfgName)
		{
			LoadConfig();
		}
	}

	/// <summary>
	/// 根据来源和物品ID获取库中数据
	/// </summary>
	/// <returns>The open egg item.</returns>
	/// <param name="from">From.</param>
	/// <param name="itemId">Item identifier.</param>
	public OpenEggItem GetOpenEggItem(OpenEggFrom from, int itemId)
	{
		// Throws KeyNotFoundException when the pair is absent; ValidateOpenEggParam checks for
		// that.
		return items[(int)from][itemId][GetCursor(from, itemId)];
	}
	
	/// <summary>
	/// 判断是否拥有指定类型和指定的物品
	/// </summary>
	/// <returns><c>true</c>, if open egg param was validated, <c>false</c> otherwise.</returns>
	/// <param name="from">From.</param>
	/// <param name="itemId">Item identifier.</param>
	public bool ValidateOpenEggParam(OpenEggFrom from, int itemId)
	{
		return items.ContainsKey((int)from) && items[(int)from].ContainsKey(itemId);
	}
	
	/// <summary>
	/// 每开完一个蛋就游标加一
	/// </summary>
	/// <param name="from">From.</param>
	/// <param name="itemId">Item identifier.</param>
	public void AddCursor(OpenEggFrom from, int itemId)
	{
		// The key contains the enum name and the item id. The stored value keeps growing, and
		// GetCursor wraps it.
		PlayerUtils.Save("open_egg_cursor_" + from + "__" + itemId + "____", GetCursor(from, itemId) + 1);
	}
	
	/// <summary>
	/// 获取游标
	/// </summary>
	/// <returns>The cursor.</returns>
	/// <param name="from">From.</param>
	/// <param name="itemId">Item identifier.</param>
	public int GetCursor(OpenEggFrom from, int itemId)
	{
		// The stored count modulo the number of entries; 7 opens over 3 entries give cursor 1.
		return PlayerUtils.GetInt("open_egg_cursor_" + from + "__" + itemId + "____", 0) % items[(int)from][itemId].Count;
	}
	
	/// <summary>
	/// 获取单一物品
	/// </summary>
	/// <returns>The single item.</returns>
	/// <param name="from">From.</param>
	public Item GetSingleItem(OpenEggFrom from)
	{
		// The Level values from the first entry of the -1 pool, together with a roll in 0 to 99,
		// go to GetIDByRateArray, and the returned index selects the item.
		int rate = Random.Range(0, 100);
		int size = items[(int)from][-1][0].items.Count;
		int[] levels = new int[size];
		for (int i = 0; i < size; i++)
		{
			Item item = items[(int)from][-1][0].items[i];
			levels[i] = item.Level;
		}
		
		int index = GameUtil.GetIDByRateArray(levels, rate);
		return items[(int)from][-1][0].items[index];
	}

	/// <summary>
	/// 获取某个开蛋窗口的补充信息
	/// 
	/// 如：兑换价格
	/// </summary>
	/// <returns>The price.</returns>
	/// <param name="from">From.</param>
	public OpenEggPriceCfg GetPrice(OpenEggFrom from)
	{
		// Throws for a source without a price row.
		return priceMap[(int)from];
	}

	/// <summary>
	/// 创建默认配置文件
	/// </summary>
	public static void CreateDefaultCfg()
	{
		// Writes placeholder rows that carry the fields' default values; the two price rows take types 0 and 1.
		List<OpenEggPriceCfg> priceList = new List<OpenEggPriceCfg>();
		priceList.Add(new OpenEggPriceCfg());
		priceList.Add(new OpenEggPriceCfg { type = 1 });
		FileUtil.writeConfigToFile(OpenEggPriceCfgName, priceList, false);
		
		List<OpenEggItem> itemList = new List<OpenEggItem>();
		itemList.Add(new OpenEggItem());
		itemList.Add(new OpenEggItem());
		itemList.Add(new OpenEggItem());
		itemList.Add(new OpenEggItem());
		FileUtil.writeConfigToFile(OpenEggCfgName, itemList, false);
	}
}
