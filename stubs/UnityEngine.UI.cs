// Stand-in for Unity's UI module (UnityEngine.UI) and events (UnityEngine.Events): the widgets'
// state and callbacks, with no drawing. A host clicks through EngineLoop.Click.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase { }

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> m_Calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { m_Calls.Add(call); }
		public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }
		public void RemoveAllListeners() { m_Calls.Clear(); }
		public void Invoke() { foreach (var c in m_Calls.ToList()) c(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { m_Calls.Remove(call); }
		public void RemoveAllListeners() { m_Calls.Clear(); }
		public void Invoke(T0 arg) { foreach (var c in m_Calls.ToList()) c(arg); }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = string.Empty;
		public int fontSize = 14;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		public Sprite overrideSprite;
		public float fillAmount = 1f;
		/// <summary>
		/// Does nothing in this stub, whereas Unity resizes the RectTransform to the sprite's own
		/// pixel size.
		/// </summary>
		public void SetNativeSize() { }
	}

	public class RawImage : MaskableGraphic { }

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		internal virtual void OnPointerClick() { }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>
		/// Invokes onClick without checking interactable or whether the object is active, unlike
		/// Unity's Button, which ignores a press on a disabled or inactive button.
		/// </summary>
		internal override void OnPointerClick() { onClick.Invoke(); }
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleGroup m_Group;

		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				if (m_Group != null) m_Group.m_Toggles.Remove(this);
				m_Group = value;
				if (m_Group != null)
				{
					if (!m_Group.m_Toggles.Contains(this)) m_Group.m_Toggles.Add(this);
					if (m_IsOn) m_Group.NotifyToggleOn(this);
				}
			}
		}

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				if (m_Group != null && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
				{
					m_IsOn = true;
					m_Group.NotifyToggleOn(this);
				}
				onValueChanged.Invoke(m_IsOn);
			}
		}

		void Awake() { if (m_Group != null && !m_Group.m_Toggles.Contains(this)) m_Group.m_Toggles.Add(this); }
		internal override void OnPointerClick() { isOn = !isOn; }
	}

	public class ToggleGroup : MonoBehaviour
	{
		public bool allowSwitchOff;
		internal List<Toggle> m_Toggles = new List<Toggle>();
		internal void NotifyToggleOn(Toggle t)
		{
			foreach (var other in m_Toggles.ToList()) if (other != t && other) other.isOn = false;
		}
		public bool AnyTogglesOn() { return m_Toggles.Any(t => t && t.isOn); }
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue = 0f;
		public float maxValue = 1f;
		[SerializeField] float m_Value;
		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (v == m_Value) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
		/// <summary>
		/// These are plain fields here, so setting them moves no content, unlike Unity's
		/// ScrollRect, which scrolls the content to match.
		/// </summary>
		public float verticalNormalizedPosition;
		public float horizontalNormalizedPosition;
		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
		}
	}

	public class LayoutGroup : MonoBehaviour { }
	public class HorizontalLayoutGroup : LayoutGroup { }
	public class VerticalLayoutGroup : LayoutGroup { }
	public class GridLayoutGroup : LayoutGroup { }
	public class Mask : MonoBehaviour { }
	public class Canvas : Behaviour { public int sortingOrder; }
}
