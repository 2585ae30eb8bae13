/*
 * One reward tile in the egg-opening result. BindData fills the tile's icon and count and leaves
 * it hidden at zero scale. ShowAnima sets up the attached slide-scale animation to fly the tile
 * from a start point to its target. When the intro starts, the animation callback spawns the
 * arrival effects, so BindData must run before ShowAnima because the effect handler reads the
 * bound item's Level.
 */
using UnityEngine;

public class EggRewardItem : MonoBehaviour
{
	public UISprite spBg;
	public UISprite spLogo;
	public UILabel labNum;
	public LTSlideScaleAnima anima;
	
	public GameObject effect3;

	public Transform effectContainer;
	public GameObject effect1;
	public GameObject effect2;

	public Item item;

	void Awake()
	{
		anima = GetComponent<LTSlideScaleAnima>();
		anima.callback += onAnimaEvent;
	}

	public void BindData(Item item)
	{
		this.item = item;
		spLogo.spriteName = item.spriteName;
		
		//设置图片大小
		spLogo.MakePixelPerfect();
		// MakePixelPerfect restores the native size, which is then scaled to 85 high with the
		// aspect kept; a native 100 by 50 sprite becomes 170 by 85.
		spLogo.SetDimensions((int)(85.0f / spLogo.height * spLogo.width), 85);

		// A zero or negative count still shows as x1.
		if (item.Count > 0)
		{
			labNum.text = "x" + item.Count;
		}
		else
		{
			labNum.text = "x1";
		}
		transform.localScale = Vector3.zero;
		this.gameObject.SetActive(false);
	}

	public void ShowAnima(Vector3 from, Vector3 to, float speed, float accelerate, float delay)
	{
		gameObject.transform.localPosition = to;
		anima.timeToShow = delay;
		anima.startPos = from;
		anima.endPos = to;
		anima.startSpeed = speed;
		anima.accelerate = accelerate;
		anima.reset();
		anima.startIntro(false);
	}

	public void onAnimaEvent(LTAnimation target, bool intro, bool finish)
	{
		if (intro && !finish)
		{
			GameObject obj = Instantiate(effect1);
			obj.transform.parent = effectContainer;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			if (item.Level > 0)
			{
				GameObject obj1 = Instantiate(effect2);
				obj1.transform.parent = effectContainer;
				obj1.transform.localPosition = Vector3.zero;
				obj1.transform.localScale = Vector3.one;
				effect3.SetActive(true);
			}
			else
			{
				effect3.SetActive(false);
			}
		}
	}
}
