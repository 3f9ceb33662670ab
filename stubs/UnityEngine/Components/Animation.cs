// Stand-in for the Unity engine (Animation, AnimationState, WrapMode, PlayMode, AnimationPlayMode): not Unity itself, written from what src/ calls. No clip data: states keep the values set on them.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum AnimationPlayMode { Stop = 0, Queue = 1, Mix = 2 }

	public class AnimationState
	{
		public string name;
		public float speed = 1f, time, length;
		public WrapMode wrapMode;
		public bool enabled;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		// A state is made for each name asked for.
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { name = name };
				return s;
			}
		}

		public bool isPlaying
		{
			get { foreach (AnimationState s in states.Values) if (s.enabled) return true; return false; }
		}

		// The default clip: the first state made.
		public bool Play() { foreach (string n in states.Keys) return Play(n); return Play(""); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState st = this[animation];
			// a state already playing is not rewound
			if (!st.enabled) st.time = 0f;
			foreach (AnimationState s in states.Values) s.enabled = false;
			st.enabled = true;
			return true;
		}
		// Mix keeps the other states playing; Stop stops them.
		public bool Play(string animation, AnimationPlayMode mode)
		{
			if (mode != AnimationPlayMode.Mix) return Play(animation);
			this[animation].enabled = true;
			return true;
		}
	}
}
