// Stand-in for UnityEngine.UI Graphic, Text and Image: they hold what the game shows; nothing is drawn.
using System;

namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		[SerializeField] float m_FillAmount = 1f;

		/// <summary>Clamped to 0..1, as the engine does.</summary>
		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Math.Clamp(value, 0f, 1f); }
		}
	}
}
