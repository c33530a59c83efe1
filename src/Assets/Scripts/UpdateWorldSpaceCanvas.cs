using UnityEngine;

namespace QuizMaker
{
	/// <summary>
	/// Canvas render mode - World Space
	/// Update Rect Transform width according canvas height
	/// Works in editor and runtime
	/// </summary>
	[ExecuteInEditMode]
	public class UpdateWorldSpaceCanvas : MonoBehaviour
	{
		private Canvas cnv;
		private RectTransform rt;
		private float savedScreenRatio;

		// Use this for initialization
		void Awake()
		{
			cnv = GetComponent<Canvas>();
			rt = transform as RectTransform;
			updateCanvasSize();
		}

		void Update()
		{
			updateCanvasSize();
		}

		/// <summary>
		/// Update the width of the canvas(Rect transform) according to the screen height
		/// </summary>
		private void updateCanvasSize()
		{
			if (cnv != null && cnv.renderMode == RenderMode.WorldSpace)
			{
				float ratio = (float)Screen.height / Screen.width;
				// Skips the write unless the screen ratio changed, because this runs every frame,
				// in the editor too.
				if (ratio != savedScreenRatio)
				{
					var size = rt.sizeDelta;
					// Keeps the height and derives the width. With height 1000 on a 1080x1920
					// portrait screen, the ratio is about 1.78, so the width is about 562.
					size.x = size.y / ratio;
					rt.sizeDelta = size;
					savedScreenRatio = ratio;
				}
			}
		}
	}
}
