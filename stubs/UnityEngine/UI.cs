// Part of the stand-in for the Unity engine (see README.md): its UI components (UnityEngine.UI) and the listener
// delegate (UnityEngine.Events). Nothing is drawn, and a button keeps no listener: the host calls its method.
namespace UnityEngine.Events
{
	public delegate void UnityAction();
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
		public Color color { get; set; } = new Color(1, 1, 1, 1);
		public RectTransform rectTransform { get { return transform as RectTransform ?? GetComponent<RectTransform>(); } }
	}

	public class Text : Graphic
	{
		public string text { get; set; }
		public Font font { get; set; }
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}

	public class Selectable : Behaviour
	{
		public bool interactable { get; set; } = true;
		public Image image { get { return GetComponent<Image>(); } }
	}

	public class Button : Selectable
	{
		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

		public class ButtonClickedEvent
		{
			public void AddListener(UnityAction call) { }
		}
	}

	public class Toggle : Selectable
	{
		public bool isOn { get; set; }
	}

	public class Slider : Selectable
	{
		public float value { get; set; }
	}

	public class Scrollbar : Selectable
	{
		public float value { get; set; }
	}
}
