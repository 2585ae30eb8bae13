/*
 * Shows and hides panels that are direct children of this object, found by name, and records the
 * depth each was last shown at so that the highest shown depth can be read.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UI根节点：面板是它的子节点，以面板名查找
/// </summary>
public class UIManager : MonoBehaviour
{
	public static UIManager instance;

	/// <summary>
	/// 提示文字
	/// </summary>
	public UILabel labTip;

	private Dictionary<string, int> depths = new Dictionary<string, int>();

	void Awake()
	{
		instance = this;
	}

	public void ShowPanel(string name, int depth)
	{
		depths[name] = depth;
		GetPanel(name).SetActive(true);
	}

	public GameObject GetPanel(string name)
	{
		return transform.Find(name).gameObject;
	}

	/// <summary>
	/// 显示中的面板的最高深度
	/// </summary>
	public int GetTopPanelZ()
	{
		int top = 0;
		foreach (KeyValuePair<string, int> pair in depths)
		{
			// Panels hidden since they were shown keep their recorded depth but are skipped; the
			// result is 0 when no recorded panel is shown.
			if (GetPanel(pair.Key).activeSelf && pair.Value > top)
			{
				top = pair.Value;
			}
		}
		return top;
	}

	public void HidePanel(string name, bool flag)
	{
		GetPanel(name).SetActive(false);
	}

	public void showAlertTip(string text)
	{
		labTip.text = text;
	}
}
