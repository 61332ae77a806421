// Plain stand-in for the Unity engine, written from the game's calls: MonoBehaviour and the coroutine types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal bool enableSent;
		internal bool pendingAwake;

		internal override void ResetForClone()
		{
			base.ResetForClone();
			awoken = false;
			started = false;
			enableSent = false;
			pendingAwake = false;
		}

		internal override void OnEnabledChanged()
		{
			PlayerLoop.Sync(this);
		}

		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return PlayerLoop.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = PlayerLoop.FindMessage(GetType(), methodName);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
			IEnumerator routine = m.Invoke(this, args) as IEnumerator;
			return PlayerLoop.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null) PlayerLoop.Stop(routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			PlayerLoop.StopWhere(this, delegate(Coroutine c) { return c.routine == routine; });
		}

		public void StopCoroutine(string methodName)
		{
			PlayerLoop.StopWhere(this, delegate(Coroutine c) { return c.methodName == methodName; });
		}

		public void StopAllCoroutines()
		{
			PlayerLoop.StopWhere(this, delegate(Coroutine c) { return true; });
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { None, NextFrame, Seconds, FixedUpdate, EndOfFrame, Child, Async }

		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		internal bool done;
		internal Wait wait;
		internal float resumeAt;
		internal AsyncOperation operation;
		internal int lastStepFrame = -1;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		public bool allowSceneActivation = true;
		public int priority;

		public bool isDone
		{
			get { return m_Done; }
		}

		public float progress
		{
			// Progress here is a fixed 0.5, or 0.9 while scene activation is held back, until the
			// operation is done. Unity instead reports the real loading progress, which stops at
			// 0.9 while activation is held back.
			get { return m_Done ? 1f : (allowSceneActivation ? 0.5f : 0.9f); }
		}
	}
}
