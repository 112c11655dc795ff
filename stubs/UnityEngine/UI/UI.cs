// Stand-in for Unity's UI components (UnityEngine.UI): they keep what the game sets, buttons and scroll views raise their events; nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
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
		float fill = 1;

		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable, ISubmitHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public void OnPointerClick(PointerEventData eventData) { Press(); }
		public void OnSubmit(BaseEventData eventData) { Press(); }

		void Press() { if (IsActive() && interactable) onClick.Invoke(); }
	}

	public class ScrollRect : UIBehaviour
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		public RectTransform content;
		public bool horizontal = true, vertical = true;
		public float scrollSensitivity = 1;
		Vector2 pos;
		Vector3 home;

		void Awake() { if (content != null) home = content.localPosition; }

		// The content moves left by its width as x goes 0 to 1; content moved from outside moves x with it.
		Vector3 ContentAt(float x) { return home - new Vector3(x * content.sizeDelta.x, 0, 0); }

		public Vector2 normalizedPosition
		{
			get { return pos; }
			set { pos = value; if (content != null) content.localPosition = ContentAt(pos.x); onValueChanged.Invoke(pos); }
		}

		void LateUpdate()
		{
			if (content != null && content.localPosition != ContentAt(pos.x))
				normalizedPosition = new Vector2((home.x - content.localPosition.x) / content.sizeDelta.x, pos.y);
		}

		public float horizontalNormalizedPosition { get { return pos.x; } set { normalizedPosition = new Vector2(value, pos.y); } }

		public void OnScroll(PointerEventData data)
		{
			if (!IsActive()) return;
			Vector2 d = data.scrollDelta * scrollSensitivity;
			// Scroll delta moves the normalized position here; Unity moves the content by it in
			// pixels.
			normalizedPosition = new Vector2(horizontal ? Mathf.Clamp01(pos.x - d.x) : pos.x, vertical ? Mathf.Clamp01(pos.y + d.y) : pos.y);
		}
	}
}
