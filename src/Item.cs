/// <summary>
/// 物品ID
/// </summary>
public enum ItemID
{
	NONE = 0,
	Diamond = 1,// 钻石
	Coin = 2,// 金币
	ConstPrice = 3,// price 为开蛋所用的支付配置ID
}

/// <summary>
/// 物品：在物品表中时，Count 为玩家的持有数量
/// </summary>
public class Item
{
	public int itemId;
	public string name;
	public string spriteName;
	public int price;

	public int Count { get; set; }

	public int Level { get; set; }
}
