/*
 * Supplies the open-egg module with its sound, model and shop hooks from the UI root; Awake
 * registers this object with OpenEggManager.Instance.
 */
using UnityEngine;

/// <summary>
/// 游戏对OpenEggInf的实现，挂在UI根节点上，Awake时启动开蛋模块
/// </summary>
public class OpenEggInfImpl : MonoBehaviour, OpenEggInf
{
	/// <summary>
	/// 商店面板
	/// </summary>
	public const string ShopName = "ShopUI";

	public AudioSource audioSource;
	public AudioClip oneShotClip;
	public AudioClip superClip;

	/// <summary>
	/// 展示模型的预制体
	/// </summary>
	public GameObject modelPrefab;

	void Awake()
	{
		OpenEggManager.Instance.Initialize(this);
	}

	public void PlayOneShot()
	{
		audioSource.PlayOneShot(oneShotClip);
	}

	public void PlaySuper()
	{
		audioSource.PlayOneShot(superClip);
	}

	public GameObject GetShowModel(OpenEggFrom from, int itemId, Transform container)
	{
		GameObject model = Instantiate(modelPrefab);
		model.name = ItemManager.instance.GetItem(itemId).name;
		model.transform.parent = container;
		model.transform.localPosition = Vector3.zero;
		model.transform.localScale = Vector3.one;
		return model;
	}

	public void ShowShop()
	{
		// The shop's depth is 100 above the highest depth among the shown panels, or 100 when none
		// of them has a recorded depth.
		UIManager.instance.ShowPanel(ShopName, UIManager.instance.GetTopPanelZ() + 100);
	}
}
