// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): the
// components as data and the selected object of the EventSystem.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	public class BaseEventData { }

	public interface IEventSystemHandler { }

	public interface ICancelHandler : IEventSystemHandler
	{
		void OnCancel(BaseEventData eventData);
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current;
		public GameObject firstSelectedGameObject;
		[NonSerialized] GameObject selected;

		public GameObject currentSelectedGameObject { get { return selected == null ? null : selected; } }

		void OnEnable()
		{
			if (current == null)
				current = this;
		}

		void OnDisable()
		{
			if (current == this)
				current = null;
		}

		public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : EventSystems.UIBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
		public float lineSpacing = 1;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public Sprite overrideSprite;

		// The size of the shown sprite's texture.
		public void SetNativeSize()
		{
			Sprite shown = overrideSprite != null ? overrideSprite : sprite;
			if (shown != null && rectTransform != null)
				rectTransform.sizeDelta = new Vector2(shown.texture.width, shown.texture.height);
		}
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Selectable : EventSystems.UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable { }

	public class Toggle : Selectable
	{
		public bool isOn;
	}

	public class Slider : Selectable
	{
		public float value;
	}
}

namespace UnityEngine.Networking
{
	// UNet's NetworkBehaviour: which copy is the local player is set by the host (the network
	// stand-in), not by a server.
	public class NetworkBehaviour : MonoBehaviour
	{
		public bool isLocalPlayer { get; set; }
	}
}
