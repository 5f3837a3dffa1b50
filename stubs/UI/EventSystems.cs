// Stand-in for the engine's UnityEngine.EventSystems: UIBehaviour, EventSystem, BaseEventData, PointerEventData,
// the pointer/drag handler interfaces, ExecuteEvents (sends an event to a game object's handlers, as the event
// system does for a touch) and EventTrigger; plus UnityEngine.RectTransformUtility.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
		protected virtual void OnEnable() { current = this; }
		/// <summary>
		/// With several enabled systems, disabling the current one leaves current null here; the
		/// engine keeps a list and makes the next enabled EventSystem current.
		/// </summary>
		protected virtual void OnDisable() { if (current == this) current = null; }
	}

	public class BaseEventData
	{
		/// <summary>
		/// The eventSystem argument is dropped here, while the engine keeps it for the data's
		/// currentInputModule and selectedObject.
		/// </summary>
		public BaseEventData(EventSystem eventSystem) { }
		public bool used { get; private set; }
		public void Use() { used = true; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public InputButton button { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public Camera pressEventCamera { get; set; }
		public bool dragging { get; set; }

		public bool IsPointerMoving() { return delta.sqrMagnitude > 0f; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	/// <summary>Sends an event to the handlers on a game object: every component implementing the handler
	/// interface, skipping disabled or inactive behaviours.</summary>
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		static PointerEventData P(BaseEventData d) { return (PointerEventData)d; }
		public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get { return (h, d) => h.OnPointerEnter(P(d)); } }
		public static EventFunction<IPointerExitHandler> pointerExitHandler { get { return (h, d) => h.OnPointerExit(P(d)); } }
		public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return (h, d) => h.OnPointerDown(P(d)); } }
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return (h, d) => h.OnPointerUp(P(d)); } }
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return (h, d) => h.OnPointerClick(P(d)); } }
		public static EventFunction<IBeginDragHandler> beginDragHandler { get { return (h, d) => h.OnBeginDrag(P(d)); } }
		public static EventFunction<IDragHandler> dragHandler { get { return (h, d) => h.OnDrag(P(d)); } }
		public static EventFunction<IEndDragHandler> endDragHandler { get { return (h, d) => h.OnEndDrag(P(d)); } }

		static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
		{
			List<T> found = new List<T>();
			if (target == null || !target.activeInHierarchy) return found;
			foreach (Component c in target.GetComponents<Component>())
			{
				Behaviour b = c as Behaviour;
				if (c is T && (b == null || b.isActiveAndEnabled)) found.Add((T)(object)c);
			}
			return found;
		}

		/// <summary>True when some handler got the event.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> handlers = Handlers<T>(target);
			// A handler that throws ends this loop and the exception reaches the caller; the
			// engine logs it and goes on with the remaining handlers.
			foreach (T h in handlers) functor(h, eventData);
			return handlers.Count > 0;
		}

		/// <summary>The object itself or its nearest parent with a handler of this kind.</summary>
		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
				if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
			return null;
		}

		/// <summary>Executes on the nearest object (root or up its parents) that handles the event; returns it.</summary>
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			GameObject handler = GetEventHandler<T>(root);
			if (handler != null) Execute(handler, eventData, callbackFunction);
			return handler;
		}
	}

	public enum EventTriggerType
	{
		PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7,
		UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14,
		Submit = 15, Cancel = 16
	}

	/// <summary>Each pointer/drag event received invokes the callbacks of the entries with that event id.</summary>
	public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
		IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		[SerializeField] List<Entry> m_Delegates;

		public List<Entry> triggers { get { return m_Delegates ?? (m_Delegates = new List<Entry>()); } set { m_Delegates = value; } }

		/// <summary>
		/// Only the eight pointer and drag events reach this method, so entries for Drop, Scroll,
		/// Select, Submit, Cancel and the other ids never fire here, unlike the engine's
		/// EventTrigger.
		/// </summary>
		void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (Entry e in triggers.ToArray())
				if (e.eventID == id && e.callback != null) e.callback.Invoke(eventData);
		}

		public virtual void OnPointerEnter(PointerEventData eventData) { Execute(EventTriggerType.PointerEnter, eventData); }
		public virtual void OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }
		public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
		public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
		public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
		public virtual void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
		public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
		public virtual void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag, eventData); }
	}
}

namespace UnityEngine
{
	/// <summary>All canvases are screen-space overlay: a screen point is taken straight into the rectangle's plane.</summary>
	public static class RectTransformUtility
	{
		/// <summary>True when the ray from the screen point hits the rectangle's plane (inside the rectangle or not),
		/// giving the point in the rectangle's local space.</summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			// The camera argument is ignored, and the ray always runs along +z from 100 units in
			// front of the screen point; the engine casts through the camera when one is given.
			Vector3 origin = new Vector3(screenPoint.x, screenPoint.y, -100f);
			Vector3 normal = rect.rotation * Vector3.back;
			float denom = Vector3.Dot(Vector3.forward, normal);
			if (Mathf.Abs(denom) < 1e-6f) return false;
			float dist = Vector3.Dot(rect.position - origin, normal) / denom;
			if (dist < 0f) return false;
			Vector3 local = rect.InverseTransformPoint(origin + Vector3.forward * dist);
			localPoint = new Vector2(local.x, local.y);
			return true;
		}
	}
}
