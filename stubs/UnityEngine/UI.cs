// Stand-in for the Unity engine: UnityEngine.UI (Graphic, Text, Image, RawImage, Selectable, Button, ScrollRect, CanvasScaler), Canvas and UnityEngine.Events (UnityEvent, UnityAction). Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
	public class Canvas : Behaviour { }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		[NonSerialized] List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction aCall) => listeners.Add(aCall);
		public void RemoveAllListeners() => listeners.Clear();
		public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour { }
	public class Text : Graphic
	{
		public string text = "";
	}
	public class Image : Graphic
	{
		public Sprite sprite;
	}
	public class RawImage : Graphic { }

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}
	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		// Each button (and each Instantiate copy) gets its own event.
		[NonSerialized] ButtonClickedEvent clicked;
		public ButtonClickedEvent onClick => clicked ?? (clicked = new ButtonClickedEvent());
	}

	public class ScrollRect : MonoBehaviour
	{
		public Vector2 velocity;
	}
	public class CanvasScaler : MonoBehaviour
	{
		public float matchWidthOrHeight;
	}
}
