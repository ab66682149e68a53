// Stand-in for UnityEngine.CanvasGroup: alpha (clamped to 0..1), interactable, blocksRaycasts.
using System;

namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public bool interactable = true;
		public bool blocksRaycasts = true;
		[SerializeField] float m_Alpha = 1f;

		public float alpha
		{
			get { return m_Alpha; }
			set { m_Alpha = Math.Clamp(value, 0f, 1f); }
		}
	}
}
