/*
 * Stretches its rect to fill its anchor area and makes sure a CanvasGroup exists. It then shows or
 * hides itself by fading that group's alpha in a coroutine. The fade field keeps only one fade
 * running at a time, and a fade to 0 ends by deactivating the object. The Insta methods set alpha
 * and active state at once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace QuizMaker
{
	public class Panel : MonoBehaviour
	{
		private CanvasGroup canvasGroup;
		private Coroutine fade;

		protected virtual void Awake()
		{
			var rt = transform as RectTransform;
			// Zero offsets make the rect match its anchors exactly, so with stretched anchors it
			// fills the parent.
			rt.offsetMax = rt.offsetMin = Vector2.zero;
			canvasGroup = GetComponent<CanvasGroup>();
			if (canvasGroup == null)
			{
				canvasGroup = gameObject.AddComponent<CanvasGroup>();
			}
		}

		protected virtual void OnDestroy()
		{
		}

		public virtual void Hide()
		{
			// A coroutine cannot start on an inactive object, so an already hidden panel is left
			// as it is.
			if (gameObject.activeInHierarchy)
			{
				if (fade != null)
				{
					StopCoroutine(fade);
				}
				fade = StartCoroutine(fadeCoroutine(0));
			}
		}

		public virtual void InstaHide()
		{
			canvasGroup.alpha = 0;
			gameObject.SetActive(false);
		}

		public virtual void Show()
		{
			// Activation comes first because the fade coroutine needs an active object to run on.
			gameObject.SetActive(true);
			if (fade != null)
			{
				StopCoroutine(fade);
			}
			fade = StartCoroutine(fadeCoroutine(1));
		}

		public virtual void InstaShow()
		{
			canvasGroup.alpha = 1;
			gameObject.SetActive(true);
		}

		private IEnumerator fadeCoroutine(float targetAlpha)
		{
			float direction = Mathf.Sign(targetAlpha - canvasGroup.alpha);
			float fadeSpeed = 3;
			while (canvasGroup.alpha != targetAlpha)
			{
				// Min clamps the last step so alpha lands exactly on the target and the loop ends.
				// At 60 fps each step is about 0.05, so a full fade takes about a third of a
				// second.
				canvasGroup.alpha += Mathf.Min(Time.deltaTime * fadeSpeed, Mathf.Abs(targetAlpha - canvasGroup.alpha)) * direction;
				yield return null;
			}
			canvasGroup.alpha = targetAlpha;
			if (targetAlpha == 0)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
