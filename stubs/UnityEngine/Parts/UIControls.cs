// Stand-in for UnityEngine.UI Button, Toggle, ToggleGroup, Slider and InputField: state and change events, no input handling.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// <summary>A test presses it with onClick.Invoke().</summary>
	public class Button : MonoBehaviour
	{
		public UnityEvent onClick = new UnityEvent();
	}

	/// <summary>
	/// Setting isOn to a new value fires onValueChanged. In a group, turning one on turns the other
	/// members off (each firing its own event); the last one on cannot be turned off unless the group
	/// allows switch-off. Membership does not depend on the objects being active.
	/// </summary>
	public class Toggle : MonoBehaviour
	{
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleGroup m_Group;

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				if (!value && m_Group != null && !m_Group.allowSwitchOff && !m_Group.AnyOtherOn(this)) return;
				m_IsOn = value;
				if (value && m_Group != null) m_Group.NotifyToggleOn(this);
				onValueChanged.Invoke(value);
			}
		}

		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				if (m_Group != null) m_Group.UnregisterToggle(this);
				m_Group = value;
				if (m_Group != null)
				{
					m_Group.RegisterToggle(this);
					if (m_IsOn) m_Group.NotifyToggleOn(this);
				}
			}
		}

		void Awake() { if (m_Group != null) m_Group.RegisterToggle(this); }
		void OnDestroy() { if (m_Group != null) m_Group.UnregisterToggle(this); }
	}

	public class ToggleGroup : MonoBehaviour
	{
		public bool allowSwitchOff;
		[NonSerialized] List<Toggle> toggles;

		List<Toggle> Members { get { return toggles ??= new List<Toggle>(); } }

		public void RegisterToggle(Toggle toggle) { if (!Members.Contains(toggle)) Members.Add(toggle); }
		public void UnregisterToggle(Toggle toggle) { Members.Remove(toggle); }

		/// <summary>Turns every other member off.</summary>
		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (var other in Members.ToArray())
				if (other != toggle && other != null) other.isOn = false;
		}

		public bool AnyTogglesOn() { return Members.Exists(t => t != null && t.isOn); }
		internal bool AnyOtherOn(Toggle toggle) { return Members.Exists(t => t != toggle && t != null && t.isOn); }

		public IEnumerable<Toggle> ActiveToggles() { return Members.FindAll(t => t != null && t.isOn); }
	}

	/// <summary>value is clamped to minValue..maxValue; a change fires onValueChanged.</summary>
	public class Slider : MonoBehaviour
	{
		public float minValue = 0f;
		public float maxValue = 1f;
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();
		[SerializeField] float m_Value;

		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Math.Clamp(value, Math.Min(minValue, maxValue), Math.Max(minValue, maxValue));
				if (v == m_Value) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	/// <summary>Holds the typed text; a test types by setting text.</summary>
	public class InputField : MonoBehaviour
	{
		public string text = "";
	}
}
