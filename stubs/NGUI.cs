// Stand-in for NGUI (global namespace), which can't be had here: blank widgets that hold what the module sets,
// and tweens that only keep time: once the duration has passed in frames they stop and run onFinished.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text;
}

public class UISprite : MonoBehaviour
{
	public string spriteName;
	public int width = 100;
	public int height = 100;

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	/// <summary>
	/// There is no atlas here, so the size stays.
	/// </summary>
	public void MakePixelPerfect()
	{
	}
}

public class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	private float elapsed;

	public void ResetToBeginning()
	{
		elapsed = 0;
	}

	public void PlayForward()
	{
		enabled = true;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed >= duration)
		{
			enabled = false;
			foreach (EventDelegate callback in onFinished.ToArray())
			{
				callback.Execute();
			}
		}
	}
}

public class TweenScale : UITweener
{
}

public class TweenPosition : UITweener
{
}

public class TweenAlpha : UITweener
{
}

public class EventDelegate
{
	private MonoBehaviour target;
	private string methodName;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public void Execute()
	{
		target.Call(methodName);
	}
}
