// Stand-in for the Unity engine, not Unity's code: the script life cycle, coroutines and the
// small components that the game's scripts use. No sound device: an AudioSource only remembers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal bool awoken;
		bool m_started;
		// Each running coroutine with the game time and the frame after which it resumes.
		Dictionary<IEnumerator, (float time, int frame)> m_routines = new Dictionary<IEnumerator, (float, int)>();

		/// <summary>
		/// Runs the coroutine at once up to its first yield.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			m_routines.Remove(routine);
			if (routine.MoveNext())
			{
				WaitForSeconds wait = routine.Current as WaitForSeconds;
				m_routines[routine] = (EngineHost.time + (wait == null ? 0f : wait.seconds), EngineHost.frame);
			}
		}

		public void StartCoroutine(string methodName)
		{
			StartCoroutine((IEnumerator)Call(methodName));
		}

		public void StopAllCoroutines()
		{
			m_routines.Clear();
		}

		internal object Call(string methodName)
		{
			MethodInfo m = GetType().GetMethod(methodName, Methods, Type.EmptyTypes);
			return m == null ? null : m.Invoke(this, null);
		}

		internal void Tick()
		{
			if (enabled)
			{
				if (!m_started)
				{
					m_started = true;
					Call("Start");
				}
				Call("Update");
			}
			foreach (var routine in m_routines.ToArray())
				if (routine.Value.frame < EngineHost.frame && routine.Value.time <= EngineHost.time)
					StartCoroutine(routine.Key);
		}

		internal override Component Copy()
		{
			var copy = (MonoBehaviour)base.Copy();
			copy.awoken = copy.m_started = false;
			copy.m_routines = new Dictionary<IEnumerator, (float, int)>();
			return copy;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class Collider : Behaviour
	{
	}

	public class BoxCollider : Collider
	{
		public Vector3 size;
	}

	public class AudioSource : Behaviour
	{
		public bool mute;
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class SerializeField : Attribute
	{
	}

	public class ExecuteInEditMode : Attribute
	{
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1f, 1f, 1f); } }
	}
}
