/*
 * Drives the egg window through the example program's helpers and checks balances, labels and
 * panels after each press. The constructor resets the config path, the saved prefs and the billing
 * answer, then rebuilds the scene, which recreates the managers. Prices, rewards and starting
 * balances come from the config files shipped in the streaming-assets folder, so the expected
 * numbers depend on those files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The module keeps static state: the tests run one at a time, each on the example's scene built anew.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class OpenEggTests
{
	/// <summary>
	/// Captured once, when the class is first used, so that tests which point the path at a
	/// temporary folder can have it restored.
	/// </summary>
	static readonly string shipped = Application.streamingAssetsPath;

	public OpenEggTests()
	{
		Application.streamingAssetsPath = shipped;
		PlayerPrefs.DeleteAll();
		PaymentManager.instance.answerPaid = false;
		Program.BuildScene();
	}

	static ItemManager Items
	{
		get { return ItemManager.instance; }
	}

	static RewardPanelConfig Panel
	{
		get { return EggRewardUI.instance.mRewardPanel; }
	}

	static bool Shown(string panel)
	{
		return UIManager.instance.GetPanel(panel).activeSelf;
	}

	static string Logged(Action action)
	{
		// Swaps standard output for a string writer because Debug.Log writes to the console here;
		// the finally block restores it even when the action throws.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString();
	}

	[Fact]
	public void WindowShowsRewardPricesAndBalancesAndFallsBackToNone()
	{
		Program.Open(OpenEggFrom.装备, 102, 1102, 30, false, OpenEggParam.OpenEggReason.升级物品);
		OpenEggUI ui = OpenEggUI.instance;
		Assert.Equal("黄金战甲碎片", ui.labRewardName.text);
		Assert.Equal("60000", ui.mPayNormal.labPrice.text);
		Assert.Equal("140000", ui.mPaySuper.labPrice.text);
		Assert.Equal("icon_coin", ui.mPaySuper.spCurrency.spriteName);
		Assert.Equal("100", ui.diamondNum.text);
		Assert.Equal("300000", ui.coinNum.text);

		// An item with no open-egg row is expected to make both parameter ids fall back to -1 and
		// to hide the reward row.
		OpenEggParam param = Program.Open(OpenEggFrom.装备, 999, 1102, 30, false, OpenEggParam.OpenEggReason.升级物品);
		Assert.Equal(-1, param.itemId);
		Assert.Equal(-1, param.fragmentId);
		Assert.False(ui.rlReward.activeSelf);
	}

	[Fact]
	public void NormalEggTakesItsPriceAndShowsOneReward()
	{
		Program.Open(OpenEggFrom.炮台, 101, 1101, 30, false, OpenEggParam.OpenEggReason.解锁物品);
		List<Item> rewards = OpenEggManager.Instance.GetOpenEggItem(OpenEggFrom.炮台, -1).items;
		// Counts are read before the press so the single reward shown can be checked as added on
		// top of what was already held.
		List<int> before = rewards.ConvertAll(item => Items.GetItem(item.itemId).Count);
		Program.Press("normal", 30);

		Assert.Equal(240000, Items.GetItem(ItemID.Coin).Count);
		Assert.Equal("240000", OpenEggUI.instance.coinNum.text);
		Item reward = rewards.Find(item => item.name == Panel.petName.text);
		Assert.Equal(before[rewards.IndexOf(reward)] + reward.Count, Items.GetItem(reward.itemId).Count);
		Assert.True(Panel.oneRewardPanel.activeSelf);
		Assert.Equal("X" + reward.Count, Panel.item_one.transform.Find("labNum").GetComponent<UILabel>().text);
		Assert.False(Panel.hiddenInGet[1].activeSelf);
	}

	[Fact]
	public void ShortBalanceAsksBillingAndOpensOnlyWhenPaid()
	{
		Program.Open(OpenEggFrom.炮台, 101, 1101, 30, false, OpenEggParam.OpenEggReason.解锁物品);
		// This leaves 50000 of the 300000 coins, below the 60000 normal price, so the press has to
		// go to billing.
		Items.UseItem(ItemID.Coin, 250000);
		Assert.Contains("StartBuyItem(-1, 2, 60000): unpaid", Logged(() => Program.Press("normal", 30)));
		Assert.Equal(50000, Items.GetItem(ItemID.Coin).Count);
		Assert.False(Shown(EggRewardUI.Name));

		PaymentManager.instance.answerPaid = true;
		Assert.Contains("StartBuyItem(-1, 2, 60000): paid", Logged(() => Program.Press("normal", 30)));
		Assert.Equal(50000, Items.GetItem(ItemID.Coin).Count);
		Assert.True(Shown(EggRewardUI.Name));

		// A money price: the advanced egg is bought as product 2 and opens without charging again.
		Item money = new Item();
		money.itemId = -1;
		money.Count = 6;
		OpenEggManager.Instance.GetPrice(OpenEggFrom.炮台).superPrice = money;
		Program.Open(OpenEggFrom.炮台, 101, 1101, 30, false, OpenEggParam.OpenEggReason.解锁物品);
		Assert.Equal("6  元", OpenEggUI.instance.mPaySuper.labNormal.text);
		int fragments = Items.GetItem(1101).Count;
		Assert.Contains("StartBuyItem(-1, " + (int)SummaryID.OpenEgg + ", 2): paid", Logged(() => Program.Press("super", 30)));
		Assert.Equal(50000, Items.GetItem(ItemID.Coin).Count);
		Assert.Equal(fragments + 9, Items.GetItem(1101).Count);
	}

	[Fact]
	public void AdvancedEggFliesInTenRewardsAndCountsMissingFragments()
	{
		Program.Open(OpenEggFrom.炮台, 101, 1101, 30, false, OpenEggParam.OpenEggReason.解锁物品);
		List<Item> row = OpenEggManager.Instance.GetOpenEggItem(OpenEggFrom.炮台, 101).items;
		Program.Press("super", 30);

		// 300000 coins less the 140000 advanced price.
		Assert.Equal(160000, Items.GetItem(ItemID.Coin).Count);
		Assert.Equal(3, row.Count);
		// 2 fragments in the row, and 7 more pad its 3 rewards to 10.
		Assert.Equal(29, Items.GetItem(1101).Count);
		// One open is expected to move the cursor for this source and item from 0 to 1.
		Assert.Equal(1, OpenEggManager.Instance.GetCursor(OpenEggFrom.炮台, 101));
		Transform views = EggRewardUI.instance.rewardContainer;
		Assert.Equal(10, views.childCount);
		for (int i = 0; i < 10; i++)
		{
			// After 30 seconds, each of the ten views is expected to have finished its slide into
			// its endPos slot at full scale.
			Assert.Equal(EggRewardUI.instance.endPos[i], views.GetChild(i).localPosition);
			Assert.Equal(Vector3.one, views.GetChild(i).localScale);
		}
		// 29 fragments held of the 30 needed gives the one-short message.
		Assert.Equal("还差1个碎片，即可获得", Panel.advanceMessage.text);
		Assert.Equal("雷霆炮台", Panel.rewardContiner.GetChild(0).gameObject.name);
	}

	[Fact]
	public void CloseIsRefusedBeforeTheEndAndExchangesFullFragments()
	{
		Program.Open(OpenEggFrom.炮台, 101, 1101, 30, false, OpenEggParam.OpenEggReason.解锁物品);
		Program.Press("super", 30);
		// The first close, right after the advanced press, is expected to be refused with a tip
		// and leave the panel up; the second, after 30 more seconds, goes through.
		Program.Press("reward-advanced", 1);
		Program.Press("reward-close", 30);
		Assert.Equal("别着急哦，就快结束了~~~~", UIManager.instance.labTip.text);
		Assert.True(Shown(EggRewardUI.Name));

		int fragments = Items.GetItem(1101).Count;
		Program.Press("reward-close", 0);
		// Closing is expected to exchange a full set of 30 fragments for one item 101.
		Assert.Equal(fragments - 30, Items.GetItem(1101).Count);
		Assert.Equal(1, Items.GetItem(101).Count);
		Assert.Equal("已成功兑换雷霆炮台", UIManager.instance.labTip.text);
		Assert.False(Shown(EggRewardUI.Name));
		Assert.False(Shown(OpenEggUI.Name));

		// Tops up the 160000 coins left over so that another advanced egg can be afforded.
		Items.AddItem((int)ItemID.Coin, 280000);
		Program.Open(OpenEggFrom.装备, 102, 1102, 30, false, OpenEggParam.OpenEggReason.升级物品);
		Program.Press("super", 30);
		Assert.True(Panel.getRewardResultPanel.activeSelf);
		Assert.Equal("黄金战甲", Panel.petName.text);
		Program.Press("reward-close", 0);
		Assert.Equal(2, Items.GetItem(102).Level);
		Assert.Equal("已成功升级黄金战甲", UIManager.instance.labTip.text);

		bool result = false;
		Items.AddItem(1102, 30);
		OpenEggParam param = Program.Open(OpenEggFrom.装备, 102, 1102, 30, false, OpenEggParam.OpenEggReason.升级物品);
		// With OnResult set, the close is expected to report success through it while the level
		// stays at 2.
		param.OnResult = ok => result = ok;
		Program.Press("super", 30);
		Program.Press("reward-close", 0);
		Assert.True(result);
		Assert.Equal(2, Items.GetItem(102).Level);
	}

	[Fact]
	public void LaterShowsHideLeftOverViewsAndMoreFragmentsThanNeededReachTheResult()
	{
		Program.Open(OpenEggFrom.炮台, 101, 1101, 30, false, OpenEggParam.OpenEggReason.解锁物品);
		List<Item> row = OpenEggManager.Instance.GetOpenEggItem(OpenEggFrom.炮台, 101).items;
		// Eight extra rewards make the row 3 + 8 = 11, one more than ten views, and an eleventh
		// endPos slot is added to match.
		for (int i = 0; i < 8; i++)
		{
			row.Add(Items.CloneItem(201, 1));
		}
		UIManager.instance.GetPanel(EggRewardUI.Name).GetComponent<EggRewardUI>().endPos.Add(Vector3.zero);
		Program.Press("super", 30);
		Program.Press("reward-close", 0);
		Items.AddItem((int)ItemID.Coin, 200000);

		// The next row brings 3 + 7 fragments: 32 held of 30.
		Program.Open(OpenEggFrom.炮台, 101, 1101, 30, false, OpenEggParam.OpenEggReason.解锁物品);
		Program.Press("super", 30);
		Transform views = EggRewardUI.instance.rewardContainer;
		// The next, shorter show leaves the eleventh view from the first show hidden.
		Assert.False(views.GetChild(10).gameObject.activeSelf);
		Assert.True(Panel.getRewardResultPanel.activeSelf);

		Program.Press("reward-normal", 30);
		// The normal egg uses only one view, so the second is expected to be hidden.
		Assert.False(views.GetChild(1).gameObject.activeSelf);
	}

	[Fact]
	public void ShopShowsTheShopPanelAndCloseHidesTheWindow()
	{
		Program.Open(OpenEggFrom.NONE, -1, -1, 0, false, OpenEggParam.OpenEggReason.NONE);
		Program.Press("shop", 1);
		Assert.True(Shown(OpenEggInfImpl.ShopName));
		Program.Press("close", 1);
		Assert.False(Shown(OpenEggUI.Name));
	}

	[Fact]
	public void ConfigLoadsReloadsFollowsTheMoneySettingAndDefaultsLoadBack()
	{
		OpenEggManager manager = OpenEggManager.Instance;
		Assert.Equal((int)ItemID.Coin, manager.GetPrice(OpenEggFrom.NONE).normalPrice.itemId);
		Assert.True(manager.ValidateOpenEggParam(OpenEggFrom.炮台, 101));

		string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		Directory.CreateDirectory(folder);
		foreach (string file in Directory.GetFiles(shipped))
		{
			File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
		}
		// Replacing payCfg with a single money-price row and rebuilding is expected to switch the
		// 炮台 normal price to diamonds and its advanced price to 160.
		File.WriteAllText(Path.Combine(folder, "payCfg.json"), "[{ \"id\": 1, \"priceInMoney\": 6 }]");
		Application.streamingAssetsPath = folder;
		Program.BuildScene();
		Assert.Equal((int)ItemID.Diamond, manager.GetPrice(OpenEggFrom.炮台).normalPrice.itemId);
		Assert.Equal(160, manager.GetPrice(OpenEggFrom.炮台).superPrice.Count);

		OpenEggItem row = new OpenEggItem();
		row.itemId = 555;
		row.type = 1;
		// writeConfigToFile calls the callback registered for openEggCfg, and the manager is then
		// expected to hold only the new row, with no rebuild.
		FileUtil.writeConfigToFile("openEggCfg", new List<OpenEggItem> { row }, false);
		Assert.True(manager.ValidateOpenEggParam(OpenEggFrom.装备, 555));
		Assert.False(manager.ValidateOpenEggParam(OpenEggFrom.炮台, 101));

		OpenEggManager.CreateDefaultCfg();
		manager.Initialize(manager.Inf);
		Assert.True(manager.ValidateOpenEggParam(OpenEggFrom.NONE, 0));
		Assert.Equal(1, manager.GetPrice(OpenEggFrom.装备).type);
		// The temporary folder is deleted, and the next test's constructor restores the shipped
		// path.
		Directory.Delete(folder, true);
	}

	[Fact]
	public void RateArrayPicksTheSpanThatHoldsTheRoll()
	{
		int[] rates = { 30, 50, 20 };
		Assert.Equal(0, GameUtil.GetIDByRateArray(rates, 0));
		Assert.Equal(0, GameUtil.GetIDByRateArray(rates, 29));
		Assert.Equal(1, GameUtil.GetIDByRateArray(rates, 30));
		Assert.Equal(1, GameUtil.GetIDByRateArray(rates, 79));
		Assert.Equal(2, GameUtil.GetIDByRateArray(rates, 80));
		Assert.Equal(2, GameUtil.GetIDByRateArray(rates, 99));
	}

	[Fact]
	public void CursorWrapsPerSourceAndItem()
	{
		OpenEggManager manager = OpenEggManager.Instance;
		// 炮台 and item 101 have two rows: one add moves to the row with id 5, and a second wraps
		// back to cursor 0 and the row with id 4. Other sources and items keep their own cursor at
		// 0.
		manager.AddCursor(OpenEggFrom.炮台, 101);
		Assert.Equal(5, manager.GetOpenEggItem(OpenEggFrom.炮台, 101).id);
		Assert.Equal(0, manager.GetCursor(OpenEggFrom.炮台, -1));
		Assert.Equal(0, manager.GetCursor(OpenEggFrom.装备, 102));
		manager.AddCursor(OpenEggFrom.炮台, 101);
		Assert.Equal(0, manager.GetCursor(OpenEggFrom.炮台, 101));
		Assert.Equal(4, manager.GetOpenEggItem(OpenEggFrom.炮台, 101).id);
	}

	[Fact]
	public void ParseSkipsBadIdsAndDefaultsTheLevelToZero()
	{
		OpenEggItem row = new OpenEggItem();
		// Of the five entries, the ids x, 0 and -3 are dropped; a missing third field leaves the
		// level at 0, and the name comes from the item table.
		row.content = "x_1,0_2,-3_1,201_2,202_1_7";
		row.Parse();
		Assert.Equal(2, row.items.Count);
		Assert.Equal(201, row.items[0].itemId);
		Assert.Equal(2, row.items[0].Count);
		Assert.Equal(0, row.items[0].Level);
		Assert.Equal("加速道具", row.items[1].name);
		Assert.Equal(7, row.items[1].Level);
	}
}
