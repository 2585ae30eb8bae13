/*
 * Plays an entry animation in frames. Once timeToShow has passed, the first frame snaps the object
 * to startPos at zero scale and reports the start. Later frames accelerate it toward endPos while
 * scaling it up, then report the finish and stop. Only reset loads startSpeed into the running
 * speed.
 */
using UnityEngine;

/// <summary>
/// 动画事件：target 动画，intro 是否为进场，finish 是否已结束
/// </summary>
public delegate void LTAnimationCallback(LTAnimation target, bool intro, bool finish);

public class LTAnimation : MonoBehaviour
{
	public LTAnimationCallback callback;
}

/// <summary>
/// 进场动画：等待timeToShow后，从startPos滑到endPos，速度从startSpeed起每秒增加accelerate，同时从0缩放到1
/// </summary>
public class LTSlideScaleAnima : LTAnimation
{
	public float timeToShow;
	public Vector3 startPos;
	public Vector3 endPos;
	public float startSpeed;
	public float accelerate;

	private bool playing = false;
	private bool moving = false;
	private float waited;
	private float speed;
	private float moved;

	public void reset()
	{
		playing = false;
		moving = false;
		waited = 0;
		moved = 0;
		speed = startSpeed;
	}

	public void startIntro(bool flag)
	{
		gameObject.SetActive(true);
		playing = true;
	}

	void Update()
	{
		if (!playing)
		{
			return;
		}
		waited += Time.deltaTime;
		if (waited < timeToShow)
		{
			return;
		}
		if (!moving)
		{
			moving = true;
			transform.localPosition = startPos;
			transform.localScale = Vector3.zero;
			callback(this, true, false);
			return;
		}
		speed += accelerate * Time.deltaTime;
		moved += speed * Time.deltaTime;
		float distance = Vector3.Distance(startPos, endPos);
		// Progress is the distance moved over the full distance, capped at 1, and a zero distance
		// gives 1 at once instead of dividing by zero; for example, points 5 apart with 2.5 moved
		// give the halfway point and scale 0.5.
		float progress = moved < distance ? moved / distance : 1;
		transform.localPosition = Vector3.Lerp(startPos, endPos, progress);
		transform.localScale = Vector3.one * progress;
		if (progress >= 1)
		{
			playing = false;
			callback(this, true, true);
		}
	}
}
