/*
 * Runs the egg-opening panel. Show opens the panel through UIManager and then calls ShowPage on
 * the static instance assigned in Awake. ShowPage checks the parameters, loads the egg and price
 * rows, subscribes to item count changes and refreshes the price, currency and icon displays.
 * Pressing an egg goes through OnGetEgg, which either spends coins or diamonds or starts a
 * PaymentManager purchase whose success callback calls Retry. A successful payment runs OpenEgg,
 * which builds the reward list, grants and logs the rewards, and hands them to EggRewardUI;
 * OnClose removes the listener that ShowPage added.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 玩家可通过「开彩蛋」的方式，获取动物、炮台、宝石、道具，坐骑的碎片
/// </summary>
public class OpenEggUI : MonoBehaviour
{
    /// <summary>
    /// The same name is passed to UIManager.ShowPanel and HidePanel.
    /// </summary>
    public static string Name = "OpenEggUI";

    /// <summary>
    /// 钻石数量
    /// </summary>
    public UILabel diamondNum;

    /// <summary>
    /// 金币数量
    /// </summary>
    public UILabel coinNum;

    /// <summary>
    /// 普通碎片的花费
    /// </summary>
    public OpenEggUIPriceUI mPayNormal;

    /// <summary>
    /// 高级碎片的花费
    /// </summary>
    public OpenEggUIPriceUI mPaySuper;

    /// <summary>
    /// 实例
    /// </summary>
    public static OpenEggUI instance;

    /// <summary>
    /// 金蛋按钮
    /// </summary>
    public GameObject normalEgg;

    /// <summary>
    /// 银蛋按钮
    /// </summary>
    public GameObject superEgg;

    public OpenEggShowIcon myIconShow;

    public GameObject rlReward;

    public UILabel labRewardName;

    /// <summary>
    /// 价格模板
    /// </summary>
    private OpenEggPriceCfg mPrice;

    /// <summary>
    /// 本次数据
    /// </summary>
    private OpenEggItem mData;

    /// <summary>
    /// 来源
    /// </summary>
    public OpenEggFrom mOpenEggFrom;

    /// <summary>
    /// 当前显示的参数
    /// </summary>
    private OpenEggParam mParam;

    private void Awake()
    {
        // The most recently awakened panel becomes the static instance that Show and other callers
        // reach.
        instance = this;
    }

    public static void Show(OpenEggFrom from, OpenEggParam param, int depth = 0)
    {
        UIManager.instance.ShowPanel(Name, depth);
        instance.ShowPage(from, param);
    }

    /// <summary>
    /// Passed to EggRewardUI.Show as the reward center; it stays zero unless it is set in the
    /// inspector or from outside.
    /// </summary>
    public Vector3 openEggCenter = Vector3.zero;

    /// <summary>
    /// RefreshPrice rebuilds both configs on every ShowPage, and OnGetEgg and OpenEgg read them, so
    /// they are null until a page has been shown.
    /// </summary>
    private PayConfigItem configNormal;

    private PayConfigItem configSuper;

    private void ShowPage(OpenEggFrom from, OpenEggParam param)
    {
        // These are stored before validation, so mParam is the same object whose ids may be reset
        // to -1 below, and only the local from changes while mOpenEggFrom keeps the value passed
        // in.
        mOpenEggFrom = from;
        mParam = param;

        //检查是否已经解锁 检查是否在可操作状态下
        if (!OpenEggManager.Instance.ValidateOpenEggParam(from, param.itemId))
        {
            from = OpenEggFrom.NONE;
            param.itemId = -1;
            param.fragmentId = -1;
            param.fragmentNums = -1;
        }

        // A fragment name takes precedence over the item name; ids of 0 or less, including the -1
        // reset, hide the reward row.
        if (param.fragmentId > 0)
        {
            rlReward.SetActive(true);
            labRewardName.text = ItemManager.instance.GetItem(param.fragmentId).name;
        }
        else if (param.itemId > 0)
        {
            rlReward.SetActive(true);
            labRewardName.text = ItemManager.instance.GetItem(param.itemId).name;
        }
        else
        {
            rlReward.SetActive(false);
        }

        mData = OpenEggManager.Instance.GetOpenEggItem(from, param.itemId);

        mPrice = OpenEggManager.Instance.GetPrice(from);

        //监听事件
        GameEventDispatcher.addListener("ItemCountChangeEvent", OnItemCountChanged);

        RefreshPrice();
        RefreshCurrency();

        PlayIconChange();
    }

    /// <summary>
    /// 刷新购买面板的价格显示
    /// </summary>
    private void RefreshPrice()
    {
        // Each price maps onto one field by its itemId: 0 or less means real money, Coin means
        // coins, and any other item is treated as diamonds. priceInLess repeats the currency
        // count. For example, superPrice {itemId Coin, Count 300} gives priceInCoin 300,
        // priceInLess 300 and priceInMoney 0.
        configNormal = new PayConfigItem();
        if (mPrice.normalPrice.itemId <= 0)
        {
            configNormal.priceInMoney = mPrice.normalPrice.Count;
        }
        else if (mPrice.normalPrice.itemId == (int)ItemID.Coin)
        {
            configNormal.priceInCoin = mPrice.normalPrice.Count;
            configNormal.priceInLess = mPrice.normalPrice.Count;
        }
        else
        {
            configNormal.priceInDiamond = mPrice.normalPrice.Count;
            configNormal.priceInLess = mPrice.normalPrice.Count;
        }
        configSuper = new PayConfigItem();
        if (mPrice.superPrice.itemId <= 0)
        {
            configSuper.priceInMoney = mPrice.superPrice.Count;
        }
        else if (mPrice.superPrice.itemId == (int)ItemID.Coin)
        {
            configSuper.priceInCoin = mPrice.superPrice.Count;
            configSuper.priceInLess = mPrice.superPrice.Count;
        }
        else
        {
            configSuper.priceInDiamond = mPrice.superPrice.Count;
            configSuper.priceInLess = mPrice.superPrice.Count;
        }
        RefreshPay(configNormal, mPayNormal);
        RefreshPay(configSuper, mPaySuper);
    }

    private void RefreshPay(PayConfigItem payItem, OpenEggUIPriceUI ui)
    {
        // RefreshPrice sets at most one of the three prices, so the first positive one picks the
        // row; a currency price with a count of 0 falls through to the money row.
        if (payItem.priceInCoin > 0)
        {
            ui.rlPay1.SetActive(true);
            ui.rlPayNormal.SetActive(false);
            ui.labPrice.text = "" + payItem.priceInCoin;
            ui.spCurrency.spriteName = ItemManager.instance.GetItem(ItemID.Coin).spriteName;
        }
        else if (payItem.priceInDiamond > 0)
        {
            ui.rlPay1.SetActive(true);
            ui.rlPayNormal.SetActive(false);
            ui.labPrice.text = "" + payItem.priceInDiamond;
            ui.spCurrency.spriteName = ItemManager.instance.GetItem(ItemID.Diamond).spriteName;
        }
        else
        {
            ui.rlPay1.SetActive(false);
            ui.rlPayNormal.SetActive(true);
            ui.labNormal.text = "" + payItem.priceInMoney + "  元";
        }
    }

    public void PlayIconChange()
    {
        // Shows the entry at startIcon with its stored size and restarts both tweens, then draws
        // indexes until one differs from the current one, so two calls in a row never show the
        // same entry.
        myIconShow.icon.spriteName = myIconShow.iconNames[myIconShow.startIcon].iconName;
        myIconShow.icon.SetDimensions((int)myIconShow.iconNames[myIconShow.startIcon].size.x, (int)myIconShow.iconNames[myIconShow.startIcon].size.y);
        myIconShow.tweenPosition.ResetToBeginning();
        myIconShow.tweenPosition.PlayForward();
        myIconShow.tweenAlpha.ResetToBeginning();
        myIconShow.tweenAlpha.PlayForward();
        int rdm;
        do
        {
            rdm = UnityEngine.Random.Range(0, myIconShow.iconNames.Count);
        } while (rdm == myIconShow.startIcon);
        myIconShow.startIcon = rdm;
    }

    public void OnClose()
    {
        GameEventDispatcher.removeListener("ItemCountChangeEvent", OnItemCountChanged);
        UIManager.instance.HidePanel(Name, false);
    }

    /// <summary>
    /// 购买金色碎片
    /// </summary>
    public void OnNormalEgg()
    {
        // Sets numInTip to 5 on an existing reward panel before each opening; this is skipped when
        // no reward panel exists yet.
        if(EggRewardUI.instance != null)
            EggRewardUI.instance.numInTip = 5;

        OnGetEgg(EggType.Normal);
    }
    public void OnSuperEgg()
    {
        if (EggRewardUI.instance != null)
            EggRewardUI.instance.numInTip = 5;

        OnGetEgg(EggType.Advanced);
    }

    /// <summary>
    /// Remembers the last requested egg type so that Retry and OpenEgg act on it; eggId keeps the
    /// pay-reason id that is sent with the collect log.
    /// </summary>
    private EggType preType;

    private int eggId;

    public void Retry(bool force = false)
    {
        OnGetEgg(preType, force);
    }

    public void OnGetEgg(EggType eggType, bool force = false)
    {
        // Set before any payment starts, so a purchase callback's Retry repeats the same egg type.
        preType = eggType;
        //使用支付道具的方式来，非流程支付
        // Encodes source and egg type into one id, e.g. source 2 with Advanced (1) gives 2*2+1+1 =
        // 6; every source and type pair maps to a distinct value.
        int payreasonId = (int)mOpenEggFrom * 2 + (int)eggType + 1;
        eggId = payreasonId;
        LogSender.SaveIntentPayInfo(PayReason.OpenEgg, (int)SummaryID.OpenEgg, payreasonId, (int)mOpenEggFrom, PayPos.Shop, "");
        int count = 0;
        CallBack_Void call;
        PayConfigItem paySlot = null;
        if (EggType.Normal == eggType)
        {
            paySlot = configNormal;
            call = OnNormalEgg;
        }
        else
        {
            paySlot = configSuper;
            call = OnSuperEgg;
        }
        // Coin is tried before diamond. When UseItem returns true, the egg opens at once; when it
        // returns false, control falls through to the purchase paths below.
        ItemID itemType = ItemID.NONE;
        if (paySlot.priceInCoin > 0)
        {
            itemType = ItemID.Coin;
            count = paySlot.priceInCoin;
        }
        else if (paySlot.priceInDiamond > 0)
        {
            itemType = ItemID.Diamond;
            count = paySlot.priceInDiamond;
        }
        // Only Coin or Diamond reach here.
        if (itemType > ItemID.NONE)
        {
            if (ItemManager.instance.UseItem(itemType, count))
            {
                PlayOpenAnim(eggType);
                return;
            }
        }
        // A money-priced egg starts a purchase first, with 1 for Normal and 2 for Advanced; its
        // success callback calls Retry(true), and force then opens the egg without charging again.
        if (paySlot.priceInMoney>0)
        {
            if (force)
            {
                PlayOpenAnim(eggType);
            }
            else
            {
                PaymentManager.instance.StartBuyItem(-1, (int)SummaryID.OpenEgg, eggType == EggType.Normal ? 1 : 2, OnBuyEggResult);
            }
            return;
        }
        // Example: a diamond price of 50 that UseItem rejects has priceInMoney 0, so this requests
        // 50 diamonds, and on success Retry attempts UseItem again.
        PaymentManager.instance.StartBuyItem(-1,(int)itemType,paySlot.priceInLess, OnBuyCurrencyResult);
    }

    /// <summary>
    /// A failed egg purchase is ignored; a successful one reopens through Retry with force set.
    /// </summary>
    private void OnBuyEggResult(bool flag,int param1,int param2)
    {
        if (flag)
        {
            Retry(true);
        }
    }

    /// <summary>
    /// After currency is bought, Retry runs without force, so the price goes through UseItem again.
    /// </summary>
    private void OnBuyCurrencyResult(bool flag,int param,int param2)
    {
        if (flag)
        {
            Retry();
        }
    }

    public void PlayOpenAnim(EggType type)
    {
        GameObject go;
        if (EggType.Normal == type)
        {
            go = normalEgg;
        }
        else
        {
            go = superEgg;
        }
        // OpenEgg hides this button while it builds the rewards and shows it again at the end.
        OpenEgg(go.transform);
    }

    /// <summary>
    /// 打开蛋
    /// </summary>
    /// <param name="eggTr"></param>
    private void OpenEgg(Transform eggTr)
    {
        eggTr.gameObject.SetActive(false);

        List<Item> random = new List<Item>();
        PayConfigItem payConfig;
        int length;
        #region 分成两个显示
        // Normal draws one item from GetSingleItem. Advanced copies the stored row, pads it to 10
        // with single fragments of mParam.fragmentId at random positions, then calls AddCursor for
        // this source and item; for example, a row of 7 gets 3 fragments, and a row of 10 or more
        // gets none.
        if (preType == EggType.Normal)
        {
            payConfig = configNormal;
            random.Add(OpenEggManager.Instance.GetSingleItem(mOpenEggFrom));
        }
        else
        {
            payConfig = configSuper;
            // getItems returns the stored list, so a copy is padded and the stored row keeps its size.
            random = new List<Item>(OpenEggManager.Instance.GetOpenEggItem(mOpenEggFrom, mParam.itemId).getItems());
            length = random.Count;
            for (int i = length; i < 10; i ++ )
            {
                Item item = ItemManager.instance.CloneItem(mParam.fragmentId, 1);
                item.Count = 1;
                random.Insert(UnityEngine.Random.Range(0, random.Count), item);
            }
            OpenEggManager.Instance.AddCursor(mOpenEggFrom, mParam.itemId);
        }
        #endregion
        length = random.Count;
        for (int i = 0; i < length; i++)
        {
            Item item = random[i];
            // Entries with itemId -1 stand for the page's own item and are rewritten to
            // mParam.itemId before they are granted.
            if (item.itemId == -1)
            {
                item.itemId = mParam.itemId;
            }
            ItemManager.instance.AddItem(item.itemId, item.Count);
        }

        // eggId was set by the OnGetEgg call that led here.
        AldeniaManager.instance.logSender.SendCollectInfo(random,eggId);

        //显示给玩家
        EggRewardUI.Show(mOpenEggFrom, configNormal, configSuper, random, mParam, openEggCenter, RefreshThis, preType == EggType.Advanced);

        eggTr.gameObject.SetActive(true);

    }

    /// <summary>
    /// Passed to EggRewardUI.Show as its callback; it does nothing.
    /// </summary>
    public void RefreshThis()
    {
    }

    #region 货币

    private void RefreshCurrency()
    {
        // Both labels read counts from ItemManager, and OnItemCountChanged calls this again
        // whenever coins or diamonds change.
        diamondNum.text = ItemManager.instance.GetItem(ItemID.Diamond).Count.ToString();
        coinNum.text = ItemManager.instance.GetItem(ItemID.Coin).Count.ToString();
    }

    public void ShowShop()
    {
        // Delegates to the OpenEggInf implementation held by OpenEggManager.
        OpenEggManager.Instance.Inf.ShowShop();
    }
    #endregion

    private void OnItemCountChanged(object sender, GameEvent evt)
    {
        // The cast expects every ItemCountChangeEvent to carry this type; only coin and diamond
        // changes refresh the labels.
        ItemCountChangeEvent e = (ItemCountChangeEvent)evt;
        if (e.itemId == ItemID.Coin
            || e.itemId == ItemID.Diamond)
        {
            RefreshCurrency();
        }
    }
}

/// <summary>
/// 用于统一管理OpenEgg的相关UI
/// </summary>
[System.Serializable]
public class OpenEggUIPriceUI
{
    /// <summary>
    /// RefreshPay shows rlPay1, with labPrice and spCurrency, for a coin or diamond price, or
    /// rlPayNormal, with labNormal, for a money price.
    /// </summary>
    public GameObject rlContent;
    //价格
    public GameObject rlPay1;
    public UILabel labPrice;
    public UILabel labNote;
    public UISprite spCurrency;


    public GameObject rlPayNormal;
    public UILabel labNormal;

}

/// <summary>
/// 展示滚动图标的数据
/// </summary>
[System.Serializable]
public class OpenEggShowIcon
{
    public UISprite icon;
    public TweenPosition tweenPosition;
    public TweenAlpha tweenAlpha;
    /// <summary>
    /// Index into iconNames of the entry shown on the next PlayIconChange, which then replaces it
    /// with a different index.
    /// </summary>
    public int startIcon;
    public List<IconMessages> iconNames;
}

/// <summary>
/// 图标信息
/// </summary>
[System.Serializable]
public class IconMessages
{
    public string iconName;
    /// <summary>
    /// Width and height are truncated to int when passed to SetDimensions.
    /// </summary>
    public Vector2 size;
}
