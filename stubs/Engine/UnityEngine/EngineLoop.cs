// Stand-in for Unity's player loop: the one frame entry the Player and the tests call, and the message sender.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		private class InvokeTimer
		{
			public MonoBehaviour Target;
			public string Method;
			public double Due;
		}

		private class PendingDestroy
		{
			public Object Target;
			public double Due;
		}

		/** Above zero while prefabs are read or objects cloned: no lifecycle messages. */
		internal static int s_Suppress;
		internal static bool s_InEndOfFrame;

		private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static readonly List<InvokeTimer> s_Invokes = new List<InvokeTimer>();
		private static readonly List<PendingDestroy> s_Destroys = new List<PendingDestroy>();
		private static List<Action> s_NextFrame = new List<Action>();
		private static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
		private static readonly Dictionary<Type, int> s_ExecutionOrder = new Dictionary<Type, int>();

		/** Exceptions thrown by messages, coroutines, invokes and hooks (each is also logged). */
		public static readonly List<Exception> Exceptions = new List<Exception>();

		/** Called once a frame after LateUpdate (the DOTween stand-in ticks here). */
		public static event Action OnTweenUpdate;

		/** Called by Reset after the objects are gone, so other stand-ins can clear their statics. */
		public static event Action OnReset;

		/** Live (scene) GameObjects in creation order, DontDestroyOnLoad ones included; no prefab assets. */
		public static IReadOnlyList<GameObject> LiveObjects
		{
			get { return GameObject.s_Live.AsReadOnly(); }
		}

		#region Frame

		/** One frame: queued work, Start, FixedUpdate (one fixed step a frame), Update, coroutines, Invoke, LateUpdate, tweens, end of frame, destroys; then Time advances. */
		public static void RunFrame()
		{
			RunQueued();
			RunStarts();
			foreach (string message in new[] { "FixedUpdate", "Update" })
			{
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				{
					if (mb.m_Started && mb.isActiveAndEnabled)
					{
						Send(mb, message);
					}
				}
			}
			RunCoroutines(false);
			RunInvokes();
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Started && mb.isActiveAndEnabled)
				{
					Send(mb, "LateUpdate");
				}
			}
			Action tween = OnTweenUpdate;
			if (tween != null)
			{
				try
				{
					tween();
				}
				catch (Exception e)
				{
					Report(e);
				}
			}
			s_InEndOfFrame = true;
			try
			{
				RunCoroutines(true);
			}
			finally
			{
				s_InEndOfFrame = false;
			}
			RunDestroys();
			Input.EndFrame();
			Time.Advance();
		}

		/** Moves the clocks on without running frames (e.g. the app was paused for hours). */
		public static void SkipTime(double seconds)
		{
			Time.Skip(seconds);
		}

		/** Sends OnApplicationPause(paused) to every awake behaviour on an active GameObject. */
		public static void SendApplicationPause(bool paused)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Destroyed && mb.m_Awoken && mb.m_GameObject.activeInHierarchy)
				{
					InvokeMessage(mb, "OnApplicationPause", paused);
				}
			}
		}

		/** Destroys every object (DontDestroyOnLoad ones too), clears the engine's statics and resets Time. */
		public static void Reset()
		{
			foreach (GameObject go in GameObject.s_Live.ToArray())
			{
				if (!go.m_Destroyed && ReferenceEquals(go.m_Transform.m_Parent, null))
				{
					go.DestroyNow();
				}
			}
			foreach (GameObject go in GameObject.s_Live.ToArray())
			{
				go.DestroyNow();
			}
			GameObject.s_Live.Clear();
			GameObject.s_CreatingAsset = 0;
			s_Suppress = 0;
			s_InEndOfFrame = false;
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			s_NextFrame.Clear();
			Exceptions.Clear();
			Object.ResetIDs();
			Component.ResetOrder();
			Time.Reset();
			Random.Reset();
			Input.Reset();
			Application.Reset();
			PlayerPrefs.Reset();
			Resources.Reset();
			Action handler = OnReset;
			if (handler != null)
			{
				handler();
			}
		}

		/** Work to run at the start of the next frame (async loads complete this way). */
		internal static void RunNextFrame(Action work)
		{
			s_NextFrame.Add(work);
		}

		private static void RunQueued()
		{
			List<Action> due = s_NextFrame;
			s_NextFrame = new List<Action>();
			foreach (Action work in due)
			{
				try
				{
					work();
				}
				catch (Exception e)
				{
					Report(e);
				}
			}
		}

		private static void RunStarts()
		{
			for (int pass = 0; pass < 100; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				{
					if (!mb.m_Started && mb.m_Awoken && mb.isActiveAndEnabled)
					{
						any = true;
						mb.m_Started = true;
						object result = Send(mb, "Start");
						IEnumerator routine = result as IEnumerator;
						if (routine != null && mb.isActiveAndEnabled)
						{
							mb.StartCoroutine(routine);
						}
					}
				}
				if (!any)
				{
					return;
				}
			}
		}

		#endregion

		#region Behaviours and messages

		internal static void Register(MonoBehaviour mb)
		{
			if (mb.m_Registered)
			{
				return;
			}
			mb.m_Registered = true;
			int order = ExecutionOrder(mb.GetType());
			int index = s_Behaviours.Count;
			while (index > 0)
			{
				MonoBehaviour prev = s_Behaviours[index - 1];
				int prevOrder = ExecutionOrder(prev.GetType());
				if (prevOrder < order || (prevOrder == order && prev.m_Order < mb.m_Order))
				{
					break;
				}
				index--;
			}
			s_Behaviours.Insert(index, mb);
		}

		internal static void Unregister(MonoBehaviour mb)
		{
			if (mb.m_Registered)
			{
				mb.m_Registered = false;
				Object.RemoveRef(s_Behaviours, mb);
			}
		}

		private static int ExecutionOrder(Type type)
		{
			int order;
			if (!s_ExecutionOrder.TryGetValue(type, out order))
			{
				DefaultExecutionOrder attr = (DefaultExecutionOrder)Attribute.GetCustomAttribute(type, typeof(DefaultExecutionOrder), true);
				order = attr == null ? 0 : attr.order;
				s_ExecutionOrder[type] = order;
			}
			return order;
		}

		/** Finds a message method by name (public or not, most derived first) with that many parameters. */
		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			(Type, string, int) key = (type, name, parameterCount);
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount)
					{
						found = m;
						break;
					}
				}
				if (found != null)
				{
					break;
				}
			}
			s_Methods[key] = found;
			return found;
		}

		internal static object Send(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			return m == null ? null : Call(mb, m, null);
		}

		/** Calls a message on one component by name (the Player's OnMouse*, tests); false when it has no such method. */
		public static bool InvokeMessage(Component target, string name, params object[] args)
		{
			if (!Object.IsAlive(target))
			{
				return false;
			}
			args = args ?? new object[0];
			MethodInfo m = FindMethod(target.GetType(), name, args.Length);
			if (m == null && args.Length > 0)
			{
				m = FindMethod(target.GetType(), name, 0);
				args = null;
			}
			if (m == null)
			{
				return false;
			}
			Call(target, m, args);
			return true;
		}

		/** Calls a message on every behaviour of a GameObject; false when none had it. */
		public static bool SendMessage(GameObject target, string name, params object[] args)
		{
			if (!Object.IsAlive(target))
			{
				return false;
			}
			bool any = false;
			foreach (Component c in target.m_Components.ToArray())
			{
				if (c is MonoBehaviour && InvokeMessage(c, name, args))
				{
					any = true;
				}
			}
			return any;
		}

		private static object Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Report(e);
			}
			return null;
		}

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogException(e);
		}

		#endregion

		#region Coroutines

		internal static void AddCoroutine(Coroutine co)
		{
			s_Coroutines.Add(co);
		}

		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (ReferenceEquals(co.m_Owner, owner) && (routine == null || ReferenceEquals(co.m_Routine, routine)))
				{
					co.Stop();
					s_Coroutines.Remove(co);
				}
			}
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (!co.m_Finished)
				{
					MonoBehaviour owner = co.m_Owner;
					if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
					{
						co.Stop();
					}
					else if (co.IsReady(endOfFrame))
					{
						co.Step();
					}
				}
				if (co.m_Finished)
				{
					s_Coroutines.Remove(co);
				}
			}
		}

		#endregion

		#region Invoke

		internal static void AddInvoke(MonoBehaviour target, string method, float time)
		{
			s_Invokes.Add(new InvokeTimer { Target = target, Method = method, Due = Time.Exact + time });
		}

		internal static void CancelInvokes(MonoBehaviour target, string method)
		{
			s_Invokes.RemoveAll(t => ReferenceEquals(t.Target, target) && (method == null || t.Method == method));
		}

		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return s_Invokes.Exists(t => ReferenceEquals(t.Target, target) && (method == null || t.Method == method));
		}

		private static void RunInvokes()
		{
			foreach (InvokeTimer timer in s_Invokes.ToArray())
			{
				if (!s_Invokes.Contains(timer) || Time.Exact + 1E-6 < timer.Due)
				{
					continue;
				}
				if (timer.Target.m_Destroyed)
				{
					s_Invokes.Remove(timer);
					continue;
				}
				if (!timer.Target.m_GameObject.activeInHierarchy)
				{
					continue;
				}
				s_Invokes.Remove(timer);
				if (!InvokeMessage(timer.Target, timer.Method))
				{
					Debug.LogError("Trying to Invoke method: " + timer.Target.GetType().Name + "." + timer.Method + " couldn't be called.");
				}
			}
		}

		#endregion

		#region Destroy

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_Destroys.Add(new PendingDestroy { Target = obj, Due = Time.Exact + Math.Max(0f, delay) });
		}

		private static void RunDestroys()
		{
			foreach (PendingDestroy pending in s_Destroys.ToArray())
			{
				if (Time.Exact + 1E-6 >= pending.Due)
				{
					s_Destroys.Remove(pending);
					if (Object.IsAlive(pending.Target))
					{
						pending.Target.DestroyNow();
					}
				}
			}
		}

		#endregion
	}
}
