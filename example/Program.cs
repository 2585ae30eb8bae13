// The start: does Unity's part and no more. It builds the scene that the prefabs would give, from blank widgets,
// opens the egg window as a game screen would, presses the buttons named in its arguments, lets the frames pass
// and prints the screen after each press.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	static GameObject root;

	static Dictionary<string, Action> buttons = new Dictionary<string, Action>
	{
		{ "normal", () => OpenEggUI.instance.OnNormalEgg() },
		{ "super", () => OpenEggUI.instance.OnSuperEgg() },
		{ "shop", () => OpenEggUI.instance.ShowShop() },
		{ "close", () => OpenEggUI.instance.OnClose() },
		{ "reward-normal", () => EggRewardUI.instance.OnNormalEgg() },
		{ "reward-advanced", () => EggRewardUI.instance.OnAdvancedEgg() },
		{ "reward-retry", () => EggRewardUI.instance.ReTry() },
		{ "reward-close", () => EggRewardUI.instance.OnClose() },
	};

	public static int Main(string[] args)
	{
		if (args.Length < 6)
		{
			Console.WriteLine("usage: from itemId fragmentId fragmentNums isOnlyOnce reason [button[:seconds]]...");
			Console.WriteLine("buttons: " + string.Join(" ", buttons.Keys));
			return 1;
		}
		BuildScene();
		Open(Enum.Parse<OpenEggFrom>(args[0]), int.Parse(args[1]), int.Parse(args[2]), int.Parse(args[3]),
			bool.Parse(args[4]), Enum.Parse<OpenEggParam.OpenEggReason>(args[5]));
		Print("open");
		for (int i = 6; i < args.Length; i++)
		{
			string[] press = args[i].Split(':');
			Press(press[0], press.Length > 1 ? float.Parse(press[1]) : 30);
			Print(args[i]);
		}
		return 0;
	}

	/// <summary>
	/// Opens the egg window as a game screen would; canContinue reads the fragments the player holds.
	/// </summary>
	public static OpenEggParam Open(OpenEggFrom from, int itemId, int fragmentId, int fragmentNums, bool isOnlyOnce, OpenEggParam.OpenEggReason reason)
	{
		OpenEggParam param = new OpenEggParam(itemId, fragmentId, fragmentNums, isOnlyOnce, reason);
		param.canContinue = () => (int)(param.fragmentId <= 0 ? OpenEggParam.OpenEggStatus.非兑换模式
			: ItemManager.instance.GetItem(param.fragmentId).Count < param.fragmentNums ? OpenEggParam.OpenEggStatus.缺少碎片
			: OpenEggParam.OpenEggStatus.碎片已满);
		OpenEggUI.Show(from, param);
		return param;
	}

	/// <summary>
	/// Calls what the button's click calls, then lets the seconds pass in frames.
	/// </summary>
	public static void Press(string button, float seconds)
	{
		buttons[button]();
		Time.Pass(seconds);
	}

	/// <summary>
	/// Builds the scene anew: the UI root with its managers and tip label, the panels with a blank widget for each
	/// field, inactive until shown, and the prefabs, kept apart under an inactive holder.
	/// </summary>
	public static GameObject BuildScene()
	{
		Object.Destroy(root);
		root = new GameObject("UIRoot");
		root.SetActive(false);
		GameObject prefabs = Child(root.transform, "prefabs");
		prefabs.SetActive(false);

		Fill(root.AddComponent<UIManager>(), root.transform);
		root.AddComponent<ItemManager>();
		OpenEggInfImpl inf = root.AddComponent<OpenEggInfImpl>();
		inf.modelPrefab = Child(prefabs.transform, "model");
		Fill(inf, root.transform);

		OpenEggUI eggUI = Panel(OpenEggUI.Name).AddComponent<OpenEggUI>();
		eggUI.myIconShow = new OpenEggShowIcon();
		eggUI.myIconShow.iconNames = new List<IconMessages>();
		foreach (string icon in new string[] { "icon_pet", "icon_turret", "icon_gem" })
		{
			IconMessages message = new IconMessages();
			message.iconName = icon;
			message.size = new Vector2(120, 120);
			eggUI.myIconShow.iconNames.Add(message);
		}
		Fill(eggUI, eggUI.transform);

		EggRewardUI rewardUI = Panel(EggRewardUI.Name).AddComponent<EggRewardUI>();
		RewardPanelConfig config = rewardUI.mRewardPanel = new RewardPanelConfig();
		config.hiddenInGet = new GameObject[] { Child(rewardUI.transform, "arrow"), Child(rewardUI.transform, "btnCancel"), Child(rewardUI.transform, "btnOk") };
		config.advancePanel = Child(rewardUI.transform, "advancePanel");
		config.advanceTween = config.advancePanel.AddComponent<TweenScale>();
		config.item_one = Child(rewardUI.transform, "item_one");
		config.item_one.AddComponent<TweenScale>();
		Child(config.item_one.transform, "labNum").AddComponent<UILabel>();
		Child(config.item_one.transform, "spLogo").AddComponent<UISprite>();
		rewardUI.endPos = new List<Vector3>();
		for (int i = 0; i < 10; i++)
		{
			rewardUI.endPos.Add(new Vector3(-240 + 120 * (i % 5), i < 5 ? 80 : -80, 0));
		}
		GameObject model = Child(prefabs.transform, "EggRewardItem");
		LTSlideScaleAnima anima = model.AddComponent<LTSlideScaleAnima>();
		EggRewardItem item = model.AddComponent<EggRewardItem>();
		item.anima = anima;
		item.effect1 = Child(prefabs.transform, "effect1");
		item.effect2 = Child(prefabs.transform, "effect2");
		Fill(item, model.transform);
		rewardUI.EggRewardItemModel = model;
		Fill(rewardUI, rewardUI.transform);

		Panel(OpenEggInfImpl.ShopName);
		root.SetActive(true);
		return root;
	}

	static GameObject Child(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	static GameObject Panel(string name)
	{
		GameObject panel = Child(root.transform, name);
		panel.SetActive(false);
		return panel;
	}

	/// <summary>
	/// Gives each empty field that the inspector would set a blank object of its type, named for the field. A widget
	/// goes under the rl* object before it, as the prefabs group them.
	/// </summary>
	static void Fill(object owner, Transform parent)
	{
		Transform group = parent;
		foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type type = field.FieldType;
			object value = field.GetValue(owner);
			if (field.IsDefined(typeof(HideInInspector), false))
			{
				continue;
			}
			if (value == null && type == typeof(GameObject))
			{
				value = Child(parent, field.Name);
			}
			else if (value == null && type == typeof(Transform))
			{
				value = Child(parent, field.Name).transform;
			}
			else if (value == null && typeof(Component).IsAssignableFrom(type))
			{
				value = Child(group, field.Name).AddComponent(type);
			}
			else if (value == null && typeof(Object).IsAssignableFrom(type))
			{
				Object asset = (Object)Activator.CreateInstance(type);
				asset.name = field.Name;
				value = asset;
			}
			else if (type.Namespace == null && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false))
			{
				value = value ?? Activator.CreateInstance(type);
				Fill(value, Child(parent, field.Name).transform);
			}
			field.SetValue(owner, value);
			if (value is GameObject)
			{
				group = field.Name.StartsWith("rl") ? ((GameObject)value).transform : parent;
			}
		}
	}

	/// <summary>
	/// Prints every active object, with its label's text or its sprite's name.
	/// </summary>
	public static void Print(string step)
	{
		Console.WriteLine("== screen after " + step);
		Print(root.transform, "");
	}

	static void Print(Transform tr, string indent)
	{
		if (!tr.gameObject.activeSelf)
		{
			return;
		}
		UILabel label = tr.GetComponent<UILabel>();
		UISprite sprite = tr.GetComponent<UISprite>();
		Console.WriteLine(indent + tr.gameObject.name + (label != null ? ": " + label.text : sprite != null ? ": [" + sprite.spriteName + "]" : ""));
		for (int i = 0; i < tr.childCount; i++)
		{
			Print(tr.GetChild(i), indent + "  ");
		}
	}
}
