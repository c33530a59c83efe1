/*
 * Coordinates popups through one static queue shared by all instances. Showing a popup adds it to
 * the queue, and hiding removes it. Either change re-runs onChangePopupQueue, which lets at most
 * one waiting popup appear, and only if its level is above every visible one. The Animator's
 * "FadeType" and "Show" parameters drive the transitions. A sibling "Overlay" is then placed just
 * below the topmost visible popup at the end of the frame, or hidden when the queue is empty.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace QuizMaker
{
	public class Popup : MonoBehaviour
	{
		/// <summary>
		/// The queue is static, so it is shared across popups and keeps the order of ShowPopup
		/// calls.
		/// </summary>
		private static LinkedList<Popup> popupsQueue;
		private static RectTransform overlay;

		/// <summary>
		/// True if some popup is displaying at the moment
		/// </summary>
		public static bool IsSomethingOn { get { return popupsQueue != null && popupsQueue.Count > 0; } }

		private bool isEnabled;
		private Animator animator;
		[SerializeField]
		private int popupLevel;
		[SerializeField]
		private PopupAnimationType fadeInType;
		[SerializeField]
		private PopupAnimationType fadeOutType;

		public System.Action OnFadeIn;
		public System.Action OnFadeOut;

		protected virtual void Awake()
		{
			if (popupsQueue == null)
			{
				popupsQueue = new LinkedList<Popup>();
			}
			if (overlay == null ||
				overlay.gameObject == null)
			{
				// The popup must have a parent, because the overlay is looked up among its
				// siblings.
				overlay = transform.parent.Find("Overlay") as RectTransform;
			}
			animator = GetComponent<Animator>();
			// Every popup starts hidden. This also re-runs the queue check.
			InstantHidePopup();
		}

		protected virtual void Start()
		{
		}

		protected virtual void OnDestroy()
		{
			popupsQueue.Remove(this);
		}

		public virtual void ShowPopup()
		{
			// Duplicates are ignored, so a second ShowPopup call doesn't queue the popup again.
			if (!popupsQueue.Contains(this))
			{
				popupsQueue.AddLast(this);
				onChangePopupQueue(this);
			}
		}

		public virtual void InstantHidePopup()
		{
			isEnabled = false;
			// The fade type is forced to 0 here instead of using fadeOutType.
			if (animator != null) playAnimation(false, 0);
			if (popupsQueue.Contains(this))
			{
				popupsQueue.Remove(this);
			}
			onChangePopupQueue(this);
		}

		private void playAnimation(bool show, int fadeType = -1)
		{
			if (fadeType < 0)
				fadeType = show ? (int)fadeInType : (int)fadeOutType;
			if (show) gameObject.SetActive(true);
			animator.SetInteger("FadeType", fadeType);
			animator.SetBool("Show", show);
		}

		/// <summary>
		/// Сalled after the play of the closing animation. 
		/// Check if have not popped up during the closing animation.
		/// </summary>
		private void Event_setActive()
		{
			if (!isEnabled)
			{
				gameObject.SetActive(false);
				gameObject.transform.SetAsFirstSibling();
			}
		}

		public virtual void HidePopup()
		{
			// A popup that is queued but not yet shown skips all of this and stays in the queue.
			if (isEnabled)
			{
				isEnabled = false;
				playAnimation(false);
				if (popupsQueue.Contains(this))
				{
					popupsQueue.Remove(this);
				}
				onChangePopupQueue(this);

				if (OnFadeOut != null) OnFadeOut();
			}
		}

		private static void onChangePopupQueue(Popup context)
		{
			// For example, with a visible level-1 popup and hidden queued popups of levels 1 then
			// 2, maxLevel is 1. The level-2 popup shows, and the level-1 one waits because the
			// level must be strictly greater.
			int maxLevel = 0;
			foreach (var p in popupsQueue)
			{
				if (p.isEnabled && p.popupLevel > maxLevel)
				{
					maxLevel = p.popupLevel;
				}
			}
			foreach (var p in popupsQueue)
			{
				if (!p.isEnabled && p.popupLevel > maxLevel)
				{
					p.isEnabled = true;
					p.transform.SetAsLastSibling();
					p.playAnimation(true);
					if (p.OnFadeIn != null) p.OnFadeIn();
					// The break means only one popup is revealed per queue change.
					break;
				}
			}
			// StartCoroutine needs an active object, so an inactive context skips the overlay
			// update.
			if (context.isActiveAndEnabled)
			{
				context.StartCoroutine(updateOverlay());
			}
		}

		/// <summary>
		/// move overlay one level lower than the last enabled popup
		/// </summary>
		private static IEnumerator updateOverlay()
		{
			// Waiting lets this frame's sibling reorders and activations settle first.
			yield return new WaitForEndOfFrame();
			if (overlay != null)
			{
				if (IsSomethingOn)
				{
					overlay.gameObject.SetActive(true);
					overlay.offsetMin = overlay.offsetMax = Vector2.zero;
					for (LinkedListNode<Popup> iterator = popupsQueue.Last; iterator != null; iterator = iterator.Previous)
					{
						if (iterator.Value.isEnabled)
						{
							overlay.SetSiblingIndex(iterator.Value.transform.GetSiblingIndex() - 1);
							break;
						}

					}
				}
				else
				{
					overlay.gameObject.SetActive(false);
				}
			}
		}
	}
}
