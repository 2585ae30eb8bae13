/*
 * Parses configuration rows whose strings hold id_count entries with an optional level.
 * OpenEggPriceCfg turns its two price strings into Items, and OpenEggItem turns a comma-separated
 * content list into reward Items. The loader fills both, and Parse must run before their items are
 * read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OpenEggPriceCfg
{
    public int type = 0;// 两种类型 0 普通锅 1 珍藏锅
	public string priceInNormal = "1_20";// 普通锅 
	public string priceInSuper = "1_160";// 珍藏锅 

	public Item superPrice; 
	public Item normalPrice;
	
	/// <summary>
	/// 解析字符串为ITEM对象列表
	/// </summary>
	public void Parse()
	{
        // The loaded price strings are overwritten here; the choice depends on whether the
        // ConstPrice item's pay config has a positive money price.
        int priceId = ItemManager.instance.GetItem(ItemID.ConstPrice).price;
        PayConfigItem item = PayConfigManager.getPayConfig(priceId);
        if (item.priceInMoney > 0)
        {
			priceInNormal = "1_20";
			priceInSuper = "1_160";
        }
        else
        {
			priceInNormal = "2_60000";
			priceInSuper = "2_140000";
        }

		int itemID;
		int num;
		string[] s = priceInNormal.Split('_');		
		int.TryParse(s[0], out itemID);
		int.TryParse(s[1], out num);
		// An id that is zero, negative or unparsable gives a placeholder Item with itemId -1 that
		// carries only the amount.
		if (itemID <= 0)
		{
			normalPrice = new Item();
			normalPrice.itemId = -1;
			normalPrice.Count = num;
		}
		else
		{
			normalPrice = ItemManager.instance.CloneItem(itemID, num);
		}
		
		s = priceInSuper.Split('_');
		int.TryParse(s[0], out itemID);
		int.TryParse(s[1], out num);
		if (itemID <= 0)
		{
			superPrice = new Item();
			superPrice.itemId = -1;
			superPrice.Count = num;
		}
		else
		{
			superPrice = ItemManager.instance.CloneItem(itemID, num);
		}
	}
}

/// <summary>
/// 开蛋物品类
/// </summary>
public class OpenEggItem
{
	public int id = 0;
	public int itemId = 0;// 物品ID
	public int type = 0;
	public string content = "1_1";// 1个 1级部队
	public List<Item> items = new List<Item>();

	public List<Item> Items
	{
		get
		{
			return items;
		}
	}

	/// <summary>
	/// 随机打乱顺序
	/// </summary>
	/// <returns></returns>
	public List<Item> getItems()
	{
		int count = items.Count;
		// Ten random pair swaps reorder the stored list in place, and the same list is returned.
		for (int i = 0; i < 10; i++)
		{
			int index1 = UnityEngine.Random.Range(0, count);
			int index2 = UnityEngine.Random.Range(0, count);
			Item item1 = items[index1];
			Item item2 = items[index2];
			items[index1] = item2;
			items[index2] = item1;
		}
		return items;
	}

	/// <summary>
	/// 解析字符串为ITEM对象列表
	/// </summary>
	public void Parse()
	{
		string[] rets = content.Split(',');
		int size = rets.Length;
		int iID = -1;
		for (int i = 0; i < size; i++)
		{
			// Entries whose id fails to parse or is not positive are skipped, and a missing level
			// becomes 0; "3_2_1,0_5" yields one item with id 3, count 2 and level 1.
			string[] d = rets[i].Split('_');
			if (int.TryParse(d[0], out iID))
			{
				if (iID > 0)
				{
                    int count;
                    int.TryParse(d[1], out count);
                    Item item = ItemManager.instance.CloneItem(iID, count);
                    
                    int level = 0;
                    if (d.Length >= 3)
                    {
                        int.TryParse(d[2], out level);
                    }
					item.Level = level;
					items.Add(item);
				}
			}
		}
	}
}
