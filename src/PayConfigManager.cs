/*
 * Looks up a pay config by id and reads payCfg from disk on every call; an unknown id or a missing
 * file gives null.
 */
using System.Collections.Generic;

/// <summary>
/// 支付配置
/// </summary>
public class PayConfigItem
{
	public int id;
	public int priceInMoney;
	public int priceInCoin;
	public int priceInDiamond;
	public int priceInLess;
}

public class PayConfigManager
{
	private const string PayCfgName = "payCfg";

	public static PayConfigItem getPayConfig(int id)
	{
		List<PayConfigItem> list = new List<PayConfigItem>();
		FileUtil.loadConfig(PayCfgName, ref list, null, false);
		return list.Find(item => item.id == id);
	}
}
