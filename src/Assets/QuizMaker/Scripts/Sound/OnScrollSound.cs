/*
 * Adds up how far the ScrollRect's content moves, measured in content units, and calls
 * SoundManager.ScrollSound each time the running total reaches 750, then resets the total to zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuizMaker.Sound
{
	public class OnScrollSound : MonoBehaviour
	{
		private ScrollRect scroll;
		private float offset;
		private float prevScrollValue;

		#region Methods

		private void Start ()
		{
			scroll = GetComponent<ScrollRect>();
			if (scroll != null)
			{
				scroll.onValueChanged.AddListener(onValueChanged);
			}
		}

		private void onValueChanged(Vector2 val)
		{
			var scroll_val = scroll.vertical? val.y : val.x;
			// Positions at or beyond the ends (0 or 1) are skipped, so neither the travel total
			// nor the previous value changes there.
			if (scroll_val > 0f && scroll_val < 1f)
			{
				var scrollAxis = scroll.vertical? scroll.content.rect.height : scroll.content.rect.width;
				var scrollTravelled = Mathf.Abs(scroll_val - prevScrollValue);
				// A normalized change times the content size gives the distance: a 0.25 change on
				// content 3000 units high adds 750, which is enough for one sound.
				var travellingAmount = scrollTravelled * scrollAxis; 
				offset += travellingAmount;	
				if (offset >= 750f)
				{
					SoundManager.ScrollSound();
					offset = 0f;
				}
				prevScrollValue = scroll_val;	
			}
		}
		
		#endregion
	}
}
