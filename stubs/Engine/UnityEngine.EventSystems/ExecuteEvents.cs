// Stand-in for Unity's UnityEngine.EventSystems.ExecuteEvents (uGUI): sends a handler message to a GameObject's components (the Player's taps).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		/// <summary>
		/// Data that is not a PointerEventData reaches the handler as null here; Unity throws an
		/// ArgumentException.
		/// </summary>
		public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return (h, d) => h.OnPointerDown(d as PointerEventData); } }
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return (h, d) => h.OnPointerUp(d as PointerEventData); } }
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return (h, d) => h.OnPointerClick(d as PointerEventData); } }
		public static EventFunction<ISelectHandler> selectHandler { get { return (h, d) => h.OnSelect(d); } }
		public static EventFunction<IDeselectHandler> deselectHandler { get { return (h, d) => h.OnDeselect(d); } }

		/**
		 * Calls the functor on each component of an active target that implements T (behaviours only when enabled),
		 * in component order; a handler's exception is logged and the others still run. True when any handler ran.
		 */
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> handlers = Handlers<T>(target);
			foreach (T handler in handlers)
			{
				try
				{
					functor(handler, eventData);
				}
				catch (Exception e)
				{
					EngineLoop.Report(e);
				}
			}
			return handlers.Count > 0;
		}

		/** Executes on the first GameObject from root up its parents that handles T; returns that GameObject or null. */
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			GameObject handler = GetEventHandler<T>(root);
			if (handler != null)
			{
				Execute(handler, eventData, callbackFunction);
			}
			return handler;
		}

		/** The first GameObject from root up its parents with an active handler of T, or null. */
		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			if (root == null)
			{
				return null;
			}
			for (Transform t = root.transform; t != null; t = t.parent)
			{
				if (Handlers<T>(t.gameObject).Count > 0)
				{
					return t.gameObject;
				}
			}
			return null;
		}

		private static List<T> Handlers<T>(GameObject go)
		{
			List<T> found = new List<T>();
			if (go == null || !go.activeInHierarchy)
			{
				return found;
			}
			foreach (Component c in go.GetComponents<Component>())
			{
				Behaviour b = c as Behaviour;
				if (c is T && (b == null || b.isActiveAndEnabled))
				{
					found.Add((T)(object)c);
				}
			}
			return found;
		}
	}
}
