// Stand-in for Unity's legacy Animation, AnimationClip, AnimationState and WrapMode: play state and lengths against Time, no pose.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8,
	}

	public sealed class AnimationClip : Object
	{
		private float m_Length;
		private WrapMode m_WrapMode;

		/** A prefab's {"asset": name} without a length: a clip of no length. */
		public AnimationClip()
		{
		}

		/** A prefab's {"asset": name, "length": seconds} comes here ("wrapMode": "Loop" may follow). */
		internal AnimationClip(float length)
		{
			m_Length = Math.Max(0f, length);
		}

		/** Stand-in: a named clip of that many seconds (for tests and the Player). */
		public AnimationClip(string name, float length)
			: this(length)
		{
			m_Name = name;
		}

		/** Seconds. */
		public float length { get { return m_Length; } }

		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set { m_WrapMode = value; }
		}
	}

	/** One clip's play state inside an Animation. */
	public sealed class AnimationState
	{
		private readonly Animation m_Owner;
		private readonly string m_Name;
		private readonly AnimationClip m_Clip;
		internal float m_Time;
		internal bool m_Enabled;
		private float m_Weight;
		private WrapMode m_WrapMode;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			m_Owner = owner;
			m_Clip = clip;
			m_Name = name;
			m_WrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner.wrapMode;
		}

		public string name { get { return m_Name; } }
		public AnimationClip clip { get { return m_Clip; } }
		public float length { get { return m_Clip.length; } }

		public float time
		{
			get
			{
				m_Owner.Advance();
				return m_Time;
			}
			set
			{
				m_Owner.Advance();
				m_Time = value;
			}
		}

		public bool enabled
		{
			get
			{
				m_Owner.Advance();
				return m_Enabled;
			}
			set
			{
				m_Owner.Advance();
				m_Enabled = value;
			}
		}

		public float weight
		{
			get { return m_Weight; }
			set { m_Weight = value; }
		}

		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set { m_WrapMode = value; }
		}

		/** Moves the state on by dt seconds of Time; a clip that does not repeat stops (and rewinds) at its end. */
		internal void Step(float dt)
		{
			if (!m_Enabled)
			{
				return;
			}
			m_Time += dt;
			bool repeats = m_WrapMode == WrapMode.Loop || m_WrapMode == WrapMode.PingPong || m_WrapMode == WrapMode.ClampForever;
			if (!repeats && m_Time >= length)
			{
				m_Enabled = false;
				m_Time = 0f;
				m_Weight = 0f;
			}
		}
	}

	/**
	 * Clips come from the serialized m_Animation (the default clip) and m_Animations (a prefab gives
	 * {"m_Animations": [{"asset": "Walk", "length": 1.5}], "m_Animation": {"asset": "Walk", "length": 1.5}}) and from AddClip.
	 * Playing states advance with Time while the component is active and enabled; nothing moves on screen.
	 * The component has no Unity messages, so playAutomatically is kept but starts nothing.
	 */
	public sealed class Animation : Behaviour, IEnumerable
	{
		[SerializeField] private AnimationClip m_Animation;
		[SerializeField] private List<AnimationClip> m_Animations = new List<AnimationClip>();
		[SerializeField] private WrapMode m_WrapMode;
		[SerializeField] private bool m_PlayAutomatically = true;

		[NonSerialized] private List<AnimationState> m_States;
		[NonSerialized] private double m_LastAdvance;

		/** The default clip, played by Play(). */
		public AnimationClip clip
		{
			get { return m_Animation; }
			set { m_Animation = value; }
		}

		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set { m_WrapMode = value; }
		}

		public bool playAutomatically
		{
			get { return m_PlayAutomatically; }
			set { m_PlayAutomatically = value; }
		}

		/** The state of the clip of that name, or null. */
		public AnimationState this[string name]
		{
			get { return Find(name); }
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState state in States())
				{
					if (state.enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = Find(name);
			return state != null && state.enabled;
		}

		/** Plays the default clip; false when there is none or the component is not active and enabled. */
		public bool Play()
		{
			return m_Animation == null ? false : Play(m_Animation.name);
		}

		/** Stops the other clips and plays this one; one already playing goes on without rewinding. */
		public bool Play(string animation)
		{
			AnimationState state = Find(animation);
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			if (!isActiveAndEnabled)
			{
				return false;
			}
			Advance();
			foreach (AnimationState other in m_States)
			{
				if (!ReferenceEquals(other, state))
				{
					other.m_Enabled = false;
					other.m_Time = 0f;
					other.weight = 0f;
				}
			}
			state.m_Enabled = true;
			state.weight = 1f;
			return true;
		}

		/** Fades are not shown: the same as Play(animation). */
		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		public void Stop()
		{
			Advance();
			foreach (AnimationState state in m_States)
			{
				state.m_Enabled = false;
				state.m_Time = 0f;
				state.weight = 0f;
			}
		}

		public void Stop(string name)
		{
			AnimationState state = Find(name);
			if (state != null)
			{
				Advance();
				state.m_Enabled = false;
				state.m_Time = 0f;
				state.weight = 0f;
			}
		}

		/** Would pose the object at the states' times: nothing to pose. */
		public void Sample()
		{
			Advance();
		}

		/** Adds a clip under a name (a state of that name is replaced). */
		public void AddClip(AnimationClip clip, string newName)
		{
			if (ReferenceEquals(clip, null))
			{
				Debug.LogError("AddClip: the clip is null");
				return;
			}
			States();
			Advance();
			AnimationState old = Find(newName);
			AnimationState state = new AnimationState(this, clip, newName);
			if (old != null)
			{
				m_States[m_States.IndexOf(old)] = state;
			}
			else
			{
				m_States.Add(state);
			}
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(States()).GetEnumerator();
		}

		private AnimationState Find(string name)
		{
			foreach (AnimationState state in States())
			{
				if (state.name == name)
				{
					return state;
				}
			}
			return null;
		}

		/** The states, made on first use from the serialized clips (the default clip first). */
		private List<AnimationState> States()
		{
			if (m_States == null)
			{
				m_States = new List<AnimationState>();
				m_LastAdvance = Time.Exact;
				if (!ReferenceEquals(m_Animation, null))
				{
					m_States.Add(new AnimationState(this, m_Animation, m_Animation.name));
				}
				foreach (AnimationClip c in m_Animations)
				{
					if (!ReferenceEquals(c, null) && Find(c.name) == null)
					{
						m_States.Add(new AnimationState(this, c, c.name));
					}
				}
			}
			return m_States;
		}

		/** Brings the states up to Time: time passes for them only while the component is active and enabled. */
		internal void Advance()
		{
			List<AnimationState> states = States();
			double now = Time.Exact;
			float dt = (float)(now - m_LastAdvance);
			m_LastAdvance = now;
			if (dt <= 0f || !isActiveAndEnabled)
			{
				return;
			}
			foreach (AnimationState state in states)
			{
				state.Step(dt);
			}
		}
	}
}
