/*
 * Extension methods on GameObject and RectTransform that wrap LeanTween scale and move tweens.
 * Each call starts its tweens and returns at once. Optional callbacks run from LeanTween's
 * completion handlers, and a null callback is skipped. Nothing here cancels tweens, so the
 * ping-pong variants keep running until something else stops them.
 */
using System;
using UnityEngine;
public static class GameObjectAnimation
{
	/// <summary>
	/// Starts two elastic scale tweens on the same object: one toward the given scale over 0.8 s,
	/// and one toward 0.7 on x and y over 0.9 s that begins 0.12 s later.
	/// </summary>
	public static void BoundTop(this GameObject obj, Vector3 scale)
	{
		LeanTween.scale(obj, scale, 0.8f).setEase(LeanTweenType.easeOutElastic);
		LeanTween.scale(obj, new Vector3(0.7f, 0.7f, 1f), 0.9f).setEase(LeanTweenType.easeOutElastic).setOnComplete(delegate
		{
		}).setDelay(0.12f);
	}
	/// <summary>
	/// Grows to 1.2 on x and y over 1 s, then loops elastically in ping-pong between 1.2 and 1 for
	/// as long as the tween lives; z stays at 1.
	/// </summary>
	public static void Bound(this GameObject obj)
	{
		LeanTween.scale(obj, new Vector3(1.2f, 1.2f, 1f), 1f).setEase(LeanTweenType.easeInSine).setOnComplete(delegate
		{
			LeanTween.scale(obj, new Vector3(1f, 1f, 1f), 1f).setEase(LeanTweenType.easeOutElastic).setLoopPingPong();
		});
	}
	public static void AnimationBounce(this GameObject button, Action action)
	{
		// While any tween is already running on the button, the action runs at once and no new
		// bounce is stacked, so rapid taps still get their action.
		if (LeanTween.isTweening(button))
		{
			if (action != null)
			{
				action();
			}
			return;
		}
		// Pops to 1.3 in 0.1 s, then settles elastically to 1 over 0.6 s; the action runs only
		// after both, about 0.7 s after the call.
		LeanTween.scale(button, new Vector3(1.3f, 1.3f, 1.3f), 0.1f).setEase(LeanTweenType.easeOutQuad).setOnComplete(delegate
		{
			LeanTween.scale(button, new Vector3(1f, 1f, 1f), 0.6f).setEase(LeanTweenType.easeOutElastic).setOnComplete(delegate
			{
				if (action != null)
				{
					action();
				}
			});
		});
	}
	/// <summary>
	/// Same steps and numbers as Bound.
	/// </summary>
	public static void BumBum(this GameObject obj)
	{
		LeanTween.scale(obj, new Vector3(1.2f, 1.2f, 1f), 1f).setEase(LeanTweenType.easeInSine).setOnComplete(delegate
		{
			LeanTween.scale(obj, new Vector3(1f, 1f, 1f), 1f).setEase(LeanTweenType.easeOutElastic).setLoopPingPong();
		});
	}
	public static void MoveToPingPong(this GameObject gameObject_, Vector3 position_, float time = 1f, LeanTweenType easeType = LeanTweenType.linear, Action oncompleted = null)
	{
		// Tweens the world position and loops in ping-pong between the start and target positions.
		LeanTween.move(gameObject_, position_, time).setEase(easeType).setOnComplete(delegate
		{
			if (oncompleted != null)
			{
				oncompleted();
			}
		}).setLoopPingPong();
	}
	public static void MoveToLocalPingPong(this GameObject gameObject_, Vector3 position_, float time = 1f, LeanTweenType easeType = LeanTweenType.linear, Action oncompleted = null)
	{
		// Same as MoveToPingPong but on the local position, relative to the parent.
		LeanTween.moveLocal(gameObject_, position_, time).setEase(easeType).setOnComplete(delegate
		{
			if (oncompleted != null)
			{
				oncompleted();
			}
		}).setLoopPingPong();
	}
	public static void MoveTo(this GameObject gameObject_, Vector3 position_, float time = 1f, LeanTweenType easeType = LeanTweenType.linear, Action oncompleted = null)
	{
		LeanTween.move(gameObject_, position_, time).setEase(easeType).setOnComplete(delegate
		{
			if (oncompleted != null)
			{
				oncompleted();
			}
		});
	}
	public static void MoveToLocal(this GameObject gameObject_, Vector3 position_, float time = 1f, LeanTweenType easeType = LeanTweenType.linear, Action oncompleted = null)
	{
		LeanTween.moveLocal(gameObject_, position_, time).setEase(easeType).setOnComplete(delegate
		{
			if (oncompleted != null)
			{
				oncompleted();
			}
		});
	}
	public static void ScaleTo(this GameObject gameObject_, Vector3 scale_, float time, LeanTweenType easeType, Action oncompleted = null)
	{
		LeanTween.scale(gameObject_, scale_, time).setEase(easeType).setOnComplete(delegate
		{
			if (oncompleted != null)
			{
				oncompleted();
			}
		});
	}
	public static void ScaleTo(this GameObject gameObject_, Vector3 scale_, float time, LeanTweenType easeType, float time_delay, Action oncompleted = null)
	{
		// The delay comes after the ease type in this overload, so the callback runs about
		// time_delay plus time after the call.
		LeanTween.scale(gameObject_, scale_, time).setEase(easeType).setOnComplete(delegate
		{
			if (oncompleted != null)
			{
				oncompleted();
			}
		}).setDelay(time_delay);
	}
	public static void MoveTo(this RectTransform recttransform, Vector2 position_, float time, LeanTweenType easeType, Action oncompleted)
	{
		// The Vector2 target widens to a Vector3 with z 0 when passed to LeanTween.
		LeanTween.move(recttransform, position_, time).setEase(easeType).setOnComplete(delegate
		{
			if (oncompleted != null)
			{
				oncompleted();
			}
		});
	}
	/// <summary>
	/// Unlike the GameObject ScaleTo overload, the delay here comes before the ease type in the
	/// parameter list.
	/// </summary>
	public static void MoveTo(this RectTransform recttransform, Vector2 position_, float time, float time_delay, LeanTweenType easeType, Action oncompleted)
	{
		LeanTween.move(recttransform, position_, time).setEase(easeType).setOnComplete(delegate
		{
			if (oncompleted != null)
			{
				oncompleted();
			}
		}).setDelay(time_delay);
	}
	public static void MoveToLocal(this RectTransform recttransform, Vector2 position_, float time, LeanTweenType easeType, Action oncompleted)
	{
		// Tweens through the GameObject, so this moves the transform's local position instead of
		// using the RectTransform overload.
		LeanTween.moveLocal(recttransform.gameObject, position_, time).setEase(easeType).setOnComplete(delegate
		{
			if (oncompleted != null)
			{
				oncompleted();
			}
		});
	}
}
