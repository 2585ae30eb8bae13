/*
 * Shows the result of opening eggs. Show resets the panels, stores the prices and parameters,
 * binds one tile per reward and starts the animation 0.1 s later. A single reward plays a scale
 * tween in a fixed slot. Several rewards fly out one after another: each finished intro launches
 * the next through onAnimaEvent, and after the last one PlayPetTween runs, followed by
 * PlayGetReward. RewardPanelConfig holds the panel widgets and reads shared state back through the
 * static instance. HideReward closes everything and calls OnEnd, which performs the exchange, when
 * closeAfterAnima and isSuper are both set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class RewardPanelConfig
{
	public GameObject advancePanel;
	public TweenScale advanceTween;
	public UILabel advanceMessage;
	public Transform rewardContiner;
	public GameObject getRewardResultPanel;
	public UILabel petName;
	public UILabel buttonLabel;

	public GameObject oneRewardPanel;

	public GameObject report;
	public UILabel numberInReport;
	public UILabel numberInTip;
	public GameObject redPoint;

	public GameObject rlPaySuperInNormal;
	public UILabel labSuperEggPriceInNormal;
    public UISprite spSuperEggPriceInNormal;
	public GameObject item_one;

	public GameObject[] hiddenInGet;

	public TweenScale magicTween;


	/// <summary>
	/// Init clears this and PlayPetTween or ShowOneTween sets it; OnClose refuses to close while it
	/// is false.
	/// </summary>
	public bool isPlayEnd = false;

	private OpenEggParam mParam;

	public void Init(OpenEggParam param)
	{
		mParam = param;
		isPlayEnd = false;
	}

	public void Reset(bool isOne)
	{
		advanceTween.onFinished.Clear();
		// Clear runs before Add so that repeated shows do not stack handlers; each finish of the
		// advance tween calls PlayGetReward once.
		advanceTween.onFinished.Add(new EventDelegate(EggRewardUI.instance, "PlayGetReward"));

		advancePanel.SetActive(false);

		getRewardResultPanel.SetActive(false);
		oneRewardPanel.SetActive(false);

		report.SetActive(false);

		// A single reward re-shows only the first element, so hiddenInGet needs at least one
		// entry; otherwise every element is shown.
		int count = isOne ? 1 : hiddenInGet.Length;

		// The single-reward slot is disabled and hidden so that a previous show's tween state does
		// not appear.
		var tween = item_one.GetComponent<TweenScale>();
		tween.enabled = false;
		item_one.SetActive(false);
		
		redPoint.SetActive(false);

		for (int i = 0; i < count; i++)
		{
			hiddenInGet [i].SetActive (true);
		}
	}

	public void PlayPetTween()
	{
		isPlayEnd = true;

		// In preview mode the advance panel is skipped, and only indices 1 and 2, which StartAnima
		// hid, come back.
		if (EggRewardUI.instance.isGetBeforePay)
		{
			hiddenInGet [1].SetActive (true);
			hiddenInGet [2].SetActive (true);
		}
		else
		{
			// ResetToBeginning before PlayForward replays the scale from its start value on every
			// show.
			advanceTween.ResetToBeginning();
			advancePanel.SetActive(true);
			advanceTween.PlayForward();

			// The display model is created once per show and kept until HideReward destroys it.
			if(EggRewardUI.instance.objRewardShown == null)
			{
				EggRewardUI.instance.objRewardShown = OpenEggManager.Instance.Inf.GetShowModel(
					EggRewardUI.instance.from, mParam.itemId, rewardContiner);
			}
			// While fragments are missing, show the remainder and restore the buttons. At zero or
			// below, PlayGetReward switches to the result panel once the tween finishes.
			if (EggRewardUI.instance.numOfNeed > 0)
			{
				advanceMessage.text = "还差" + EggRewardUI.instance.numOfNeed + "个碎片，即可获得";
				
				hiddenInGet [1].SetActive (true);
				hiddenInGet [2].SetActive (true);
			}
			else
			{
				advanceMessage.text = "";
			}
		}
	}

	public void ShowOneTween(Item item)
	{
		isPlayEnd = true;

		// The handler is replaced rather than added to, so ShowOneFinish fires once per play. The
		// children are found by the names labNum and spLogo, so the prefab must keep those names.
		var tween = item_one.GetComponent<TweenScale>();
		tween.onFinished.Clear();
		tween.onFinished.Add(new EventDelegate(EggRewardUI.instance, "ShowOneFinish"));
		tween.ResetToBeginning();
		item_one.SetActive(true);
		
		item_one.transform.Find("labNum").GetComponent<UILabel>().text = "X" + item.Count;
		item_one.transform.Find("spLogo").GetComponent<UISprite>().spriteName = item.spriteName;
		tween.PlayForward();
	}
}

/// <summary>
/// 开蛋的结果界面
/// 
/// 有几个概念：
/// 1. preview:未选择状态时，显示的内容 -- 因为这些内容相对固定，可以在编辑器下初始化
/// 2. panel:显示动画内容 -- 这个很难固定，必须在Show中动态控制
/// 3. choosen:领取的宠物显示 -- 为了方便，尽可能初始化固定，显示由动画内容复制
/// 4. report:炫耀 -- 必须动态刷新：数字，头像
/// 
/// 还可以把动态控制分为两类：
/// 1. 显隐 -- 当位置确定时，就是显隐
/// 2. 刷新 -- 当内容变动时，就只能是刷新的
/// 
///
/// 记住，这个无法控制位置，必须用动画将自身放到指定位置，这样可以显隐在自己的控制之内
/// </summary>
public class EggRewardUI : MonoBehaviour
{
	public const string Name = "EggRewardUIV2";
	
	/// <summary>
	/// Set in Awake and read statically by Show and by RewardPanelConfig.
	/// </summary>
	public static EggRewardUI instance;

	public RewardPanelConfig mRewardPanel;
	
	public GameObject rlPay;
	public UILabel labPrice;
	public UISprite spPriceLogo;

	public GameObject rlPayNormal;
	public UILabel labPriceSuper;
	public UISprite spPriceLogoSuper;
	private PayConfigItem payConfigSuper;
	private PayConfigItem payConfigNormal;

	private OpenEggParam mParam;
	public int speedAddRate = 400;
	public int accelerateAddRate = 1000;
	/// <summary>
	/// Start point of every tile's flight; Show sets its z to 0.
	/// </summary>
	private Vector3 center;
	public float startSpeed = 100;
	public float startAccelerate = 200;

	[HideInInspector]
	public GameObject objRewardShown;
	[HideInInspector]
	public int numOfNeed = 0;
	[HideInInspector]
	public OpenEggFrom from;
	[HideInInspector]
	public bool isGetBeforePay;

	private bool isSuper=false;//是否是珍藏锅

	[HideInInspector]
	public int numInTip = 5;


	private CallBack_Void onCloseCallback;
	
	void Awake()
	{
		instance = this;
	}

	static public void Show(OpenEggFrom from, PayConfigItem configNormal,
	                        PayConfigItem configSuper, List<Item> items, OpenEggParam param, Vector3 center,CallBack_Void onCloseCallback,bool isSuper)
	{
		center.z = 0;
		
		// The panel is opened 500 above the current top panel only when it is missing or inactive;
		// a repeat Show on an open panel reuses it.
		if (instance==null ||!instance.gameObject.activeSelf)
			UIManager.instance.ShowPanel(EggRewardUI.Name, UIManager.instance.GetTopPanelZ() + 500);

		// The full Reset runs on every show, so nothing of the previous show's panels stays.
		instance.Reset(items.Count==1);
		instance.onCloseCallback = onCloseCallback;
		
		instance.isSuper = isSuper;
		instance.ShowPage(from, configNormal,configSuper, items, param,center);
	}

	// 显示部分内容处理
	private void Reset(bool isOne)
	{
		
		mRewardPanel.Reset(isOne);
		
		rewardContainer.gameObject.SetActive(true);
	}

	// 显示和初始化
	private void ShowPage(OpenEggFrom from, PayConfigItem configNormal,
	                      PayConfigItem configSuper, List<Item> items, OpenEggParam param, Vector3 center)
	{
		this.from = from;
		this.center = center;
		payConfigNormal = configNormal;
		payConfigSuper = configSuper;
		mParam = param;
		// Init clears isPlayEnd, so closing is blocked until the new animation reaches its end.
		mRewardPanel.Init (mParam);
		ShowEggReward(items);
	}


	public Transform rewardContainer;
	public GameObject EggRewardItemModel;

	public GameObject rlReward;
	
	public List<Vector3> endPos;

	int size = 0;
	List<Item> items;

	void ShowEggReward(List<Item> items)
	{
		this.items = items;

		// A coin price takes precedence over a diamond price; when neither is positive the pay row
		// is hidden.
		if (payConfigNormal.priceInCoin > 0)
		{
			rlPay.SetActive(true);
			spPriceLogo.spriteName = ItemManager.instance.GetItem(ItemID.Coin).spriteName;
			labPrice.text = payConfigNormal.priceInCoin.ToString();
		}
		else if (payConfigNormal.priceInDiamond > 0)
		{
			rlPay.SetActive(true);
			spPriceLogo.spriteName = ItemManager.instance.GetItem(ItemID.Diamond).spriteName;
			labPrice.text = payConfigNormal.priceInDiamond.ToString();
		}
		else
		{
			rlPay.SetActive(false);
		}

        // A super price is shown in the super pay row when isSuper is set, and otherwise in the
        // row inside the reward panel. With no super price, both rows are hidden.
        if (payConfigSuper.priceInCoin > 0)
        {
			if(isSuper){
            rlPayNormal.SetActive(true);
		
            spPriceLogoSuper.spriteName = ItemManager.instance.GetItem(ItemID.Coin).spriteName;
            labPriceSuper.text = payConfigSuper.priceInCoin.ToString();
			}else{
				mRewardPanel.rlPaySuperInNormal.SetActive(true);
				mRewardPanel.spSuperEggPriceInNormal.spriteName = ItemManager.instance.GetItem(ItemID.Coin).spriteName;
				mRewardPanel.labSuperEggPriceInNormal.text = payConfigSuper.priceInCoin.ToString();
			}
        }
        else if (payConfigSuper.priceInDiamond > 0)
        {
			if(isSuper){
            rlPayNormal.SetActive(true);
			
            spPriceLogoSuper.spriteName = ItemManager.instance.GetItem(ItemID.Diamond).spriteName;
            labPriceSuper.text = payConfigSuper.priceInDiamond.ToString();
			}else{
				mRewardPanel.rlPaySuperInNormal.SetActive(true);
				mRewardPanel.spSuperEggPriceInNormal.spriteName = ItemManager.instance.GetItem(ItemID.Diamond).spriteName;
				mRewardPanel.labSuperEggPriceInNormal.text = payConfigSuper.priceInDiamond.ToString();
			}
        }
        else
        {
			mRewardPanel.rlPaySuperInNormal.SetActive(false);
            rlPayNormal.SetActive(false);
        }

		rlReward.SetActive(true);

		size = items.Count;


		// isMultiReward gates onAnimaEvent, so only multi-item shows chain item animations.
		if (items.Count > 1)
		{
			isMultiReward = true;
		}
		else
		{
			isMultiReward = false;
		}

		//创建宠物 -- 初始在隐藏态
		for (int i = 0; i < size; i++)
		{
			Item item = items[i];
			EggRewardItem script;
			
			//重用
			if (scripts.Count > i)
			{
				script = scripts[i];
			}
			else
			{
				//新窗
				GameObject obj = Instantiate(EggRewardItemModel);
				obj.name="item-"+i;
				script = obj.GetComponent<EggRewardItem>();
				
				obj.transform.parent = rewardContainer;
				obj.transform.localScale = Vector3.one;
				
				scripts.Add(script);
				// Each new tile's animation also reports to this screen's onAnimaEvent, which
				// launches the next tile.
				script.anima.callback += onAnimaEvent;
			}
			
			script.BindData(item);
			script.gameObject.SetActive(false);
		}
		// Views left over from a larger earlier show are hidden.
		for (int i = size; i < scripts.Count; i++)
		{
			scripts[i].gameObject.SetActive(false);
		}
		
		//根据显隐状态来更改隐藏的显示部分 -- 显示部分是指：箭头，取消按钮，确定按钮。。。

		//正常
		OpenEggParam.OpenEggStatus status = (OpenEggParam.OpenEggStatus)mParam.canContinue.Invoke();
		if (status != OpenEggParam.OpenEggStatus.非兑换模式 || mParam.isOnlyOnce)
		{
			if (mParam.isOnlyOnce)
			{
				if(isSuper){
					// For a one-off open, only the super variant marks the show to exchange on
					// close. numOfNeed is 0, so PlayGetReward switches to the result panel.
					closeAfterAnima = true;
				}else{
					closeAfterAnima = false;
				}
				numOfNeed = 0;
			}
			else
			{
				Item fragment = ItemManager.instance.GetItem(mParam.fragmentId);
				if (status == OpenEggParam.OpenEggStatus.碎片已满)
				{
					closeAfterAnima = true;
				}
				else
				{
					closeAfterAnima = false;
				}

				// The result is zero or negative when enough fragments are held; 10 needed with 12
				// held gives -2.
				numOfNeed = mParam.fragmentNums - fragment.Count;
			}
			isGetBeforePay = false;
		}
		else// 预览
		{
			isGetBeforePay = true;
			closeAfterAnima = false;
			numOfNeed = 0;
		}


		//0.1秒以后开始蛋动画
		this.Invoke("StartAnima", 0.1f);
	}


	private List<EggRewardItem> scripts = new List<EggRewardItem>();

	/// <summary>
	/// Set when closing should perform the exchange. HideReward acts on it only when isSuper is
	/// also set.
	/// </summary>
	private bool closeAfterAnima = false;
	/// <summary>
	/// Index of the next tile to launch: -1 marks the single-reward path, and 1 marks the start of
	/// the chain.
	/// </summary>
	private int nextId = -1;

	//开始动画
	public void StartAnima()
	{
		OpenEggManager.Instance.Inf.PlaySuper ();

		if (size == 1)
		{
            //设置UI元素
			nextId = -1;

            mRewardPanel.getRewardResultPanel.SetActive(false);
            mRewardPanel.oneRewardPanel.SetActive(true);
            mRewardPanel.petName.text = scripts[0].item.name;

            //设置箭头	
            for (int i = 1; i < mRewardPanel.hiddenInGet.Length; i++)
			{
                mRewardPanel.hiddenInGet[i].SetActive(false);
			}

			if( mRewardPanel.numberInReport != null )
			{
				mRewardPanel.numberInReport.text = numInTip.ToString();
			}

            // Invoke finds showOneTween by name, so renaming the method breaks this path.
            this.Invoke("showOneTween", 0.2f);
        }
		else
		{
			nextId = 1;
			// The first tile starts at full scale after a 0.05 s delay; each later tile is
			// launched from onAnimaEvent.
			scripts[0].gameObject.transform.localScale = Vector3.one;
            // Reset(false) shows every element again, and the lines below hide indices 1 and 2
            // until PlayPetTween.
            mRewardPanel.Reset(false);
			//分两次动画
			scripts[0].ShowAnima(center, endPos[nextId - 1], startSpeed, startAccelerate, 0.05f);
			
			mRewardPanel.hiddenInGet[1].SetActive(false);
			mRewardPanel.hiddenInGet[2].SetActive(false);
		}
	}

	public void showOneTween()
	{ 
		mRewardPanel.ShowOneTween(scripts[0].item);
	}

	public void HideReward()
	{
		// The exchange in OnEnd runs before the tiles are hidden and the panel is closed.
		if (closeAfterAnima&&isSuper)
		{
			OnEnd();
		}
		int count = scripts.Count;
		for (int i = 0; i < count; i++)
		{
			scripts[i].gameObject.SetActive(false);
		}
		
        //隐藏掉rlReward
		rlReward.SetActive(false);
		UIManager.instance.HidePanel(Name, false);

        mRewardPanel.magicTween.enabled = false;
        mRewardPanel.magicTween.transform.localScale = Vector3.one;
        mRewardPanel.magicTween.ResetToBeginning();

		if(onCloseCallback!=null) {  
			onCloseCallback.Invoke ();
		}

		//防止出现内存泄露，及时销毁
		Destroy(objRewardShown);
	}
	
	//确定按钮
	public void OnNormalEgg()
	{
		mRewardPanel.magicTween.enabled = false;
		mRewardPanel.magicTween.transform.localScale = Vector3.one;
		mRewardPanel.magicTween.ResetToBeginning();

		if (numInTip < 9)
		{
			numInTip++;
		}
		OpenEggUI.instance.OnGetEgg(EggType.Normal, false);
	}
	
	public void OnAdvancedEgg()
	{
		// The super open is deferred by 0.2 s through Invoke by method name.
		this.Invoke("OnSuperEgg", 0.2f);
	}
	
	private void OnSuperEgg()
	{
		OpenEggUI.instance.OnSuperEgg();
	}

	//重回按钮
	public void ReTry()
	{
		OpenEggUI.instance.Retry(false);
	}

	//关闭按钮
	public void OnClose ()
	{
		Debug.LogError("rlPay == " + rlPay);
		// Closing is refused with a tip until PlayPetTween or ShowOneTween has set isPlayEnd.
		if (!mRewardPanel.isPlayEnd)
        {
            UIManager.instance.showAlertTip("别着急哦，就快结束了~~~~");
            return;
        }

        HideReward();
	}

	// 关闭界面最终结果
	private void OnEnd()
	{
		
		
		// 从碎片兑换时，消耗碎片
		if (!mParam.isOnlyOnce)
		{
			ItemManager.instance.UseItem(mParam.fragmentId, mParam.fragmentNums);
		}
		
		Item item = ItemManager.instance.GetItem(mParam.itemId);
		
		// The statistics calls receive a one-count clone rather than the held item.
		Item loggedItem = ItemManager.instance.CloneItem(item.itemId, 1);
		// 兑换对象
		switch (mParam.reason)
		{
		case OpenEggParam.OpenEggReason.解锁物品:
			// A result callback, when given, replaces the direct grant of one unit.
			if (mParam.OnResult != null)
			{
				mParam.OnResult(true);
			}
			else
			{
				ItemManager.instance.AddItem(item.itemId, 1);
			}
			
			UIManager.instance.showAlertTip("已成功兑换" + item.name);
			
			// 上传统计
			AldeniaManager.instance.logSender.SendCollectInfo(loggedItem, 9);
			break;
		
		case OpenEggParam.OpenEggReason.升级物品:
			if(mParam.OnResult!=null){
				mParam.OnResult(true);
			}else{
				ItemManager.instance.UpgradeItem(item.itemId, 1);
			}
			UIManager.instance.showAlertTip("已成功升级" + item.name);
			
			// 上传统计
			AldeniaManager.instance.logSender.SendCollectInfo(loggedItem, -9);
			break;
		}
		
		// The egg-opening screen is closed as well.
		UIManager.instance.HidePanel(OpenEggUI.Name, false);
	}

	bool isMultiReward = false;

	public void onAnimaEvent(LTAnimation target, bool intro, bool finish)
	{
		// Single rewards ignore tile callbacks, and only a finished intro advances the chain.
		if (!isMultiReward)
			return;

		if (intro && finish)
		{
			OpenEggManager.Instance.Inf.PlayOneShot();
			// With 3 rewards, tile 0 ends and tile 1 starts (nextId becomes 2), then tile 1 ends
			// and tile 2 starts (nextId becomes 3). When tile 2 ends, nextId equals size, so
			// PlayAfterTweenOver runs 0.2 s later.
			if (nextId > 0 && nextId < size)
			{
				scripts[nextId].ShowAnima(center, endPos[nextId], startSpeed, startAccelerate, 0.05f);
				nextId++;
			}
			else
			{
				//最后一个蛋的动画播放结束后，延时另一段时间
				this.Invoke("PlayAfterTweenOver", 0.2f);
			}
		}
	}

	private void PlayAfterTweenOver()
	{
		mRewardPanel.PlayPetTween();
	}

	//蛋的动画播放完毕后
	public void PlayGetReward()
	{
		Debug.LogError(numOfNeed + "__" + mParam.isOnlyOnce);

		// Runs when advanceTween finishes. With nothing missing, or more held than needed, it switches
		// to the result panel and marks the show so closing performs the exchange.
		if (numOfNeed <= 0 || mParam.isOnlyOnce)
		{
			closeAfterAnima = true;

			// Every element is hidden, including index 0, which Reset always shows again.
			foreach (var go in mRewardPanel.hiddenInGet)
			{
				go.SetActive(false);
			}

			mRewardPanel.getRewardResultPanel.SetActive(true);
			mRewardPanel.oneRewardPanel.SetActive(false);
			mRewardPanel.petName.text = ItemManager.instance.GetItem(mParam.itemId).name;
		}
	}

	public void ShowOneFinish()
	{
		OpenEggManager.Instance.Inf.PlayOneShot();
	}
}
