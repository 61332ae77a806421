// Replacement of the MonsterLove state machine plug-in, written from the game's calls: the state behaviour base, its engine and per-frame driver.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace MonsterLove.StateMachine
{
	/// <summary>
	/// Base of the game's state-driven behaviours. A state change calls, by name, the component's
	/// <c>&lt;Old&gt;_Exit</c> and <c>&lt;New&gt;_Enter</c> (either may return IEnumerator and then runs as a coroutine),
	/// and <c>&lt;State&gt;_Update</c> runs every frame while in that state. The per-frame call comes from a
	/// <see cref="StateMachineDriver"/> added next to the behaviour, so a subclass may declare its own Update.
	/// </summary>
	public class MonsterStateMachineBehaviour : MonoBehaviour
	{
		/// <summary>
		/// Null until Initialize or the first read of stateMachine; the save serializer keeps its state.
		/// </summary>
		internal StateEngine engine;

		/// <summary>
		/// The engine is there before any Initialize: item_1_02_Key, which has no states, sets an option on it.
		/// </summary>
		public StateEngine stateMachine
		{
			get
			{
				if (engine == null)
				{
					engine = new StateEngine(this, null);
				}
				return engine;
			}
		}

		/// <summary>
		/// Sets the machine up for the enum T. Until the first ChangeState the state is T's first value, not yet entered.
		/// </summary>
		public void Initialize<T>() where T : struct
		{
			engine = new StateEngine(this, typeof(T));
			StateMachineDriver driver = null;
			foreach (StateMachineDriver d in GetComponents<StateMachineDriver>())
			{
				if (d.owner == this)
				{
					driver = d;
				}
			}
			if (driver == null)
			{
				driver = gameObject.AddComponent<StateMachineDriver>();
				driver.owner = this;
			}
		}

		public void ChangeState(Enum newState)
		{
			engine.ChangeState(newState);
		}

		public Enum GetState()
		{
			return engine.currentState;
		}
	}

	/// <summary>
	/// The state engine of one behaviour: current state, its methods, and the running Enter coroutine.
	/// </summary>
	public class StateEngine
	{
		/// <summary>
		/// When true, a new state's Enter waits until the previous Enter coroutine has finished; otherwise that
		/// coroutine is left running alongside.
		/// </summary>
		public bool waitForPreviousEnterCoroutineToEnd;

		internal readonly MonsterStateMachineBehaviour owner;
		internal readonly Type stateType;
		internal Enum currentState;
		bool entered;
		MethodInfo updateMethod;
		IEnumerator runningEnter;
		int changes;
		int enterDepth;
		int restoredChange;

		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		internal StateEngine(MonsterStateMachineBehaviour owner, Type stateType)
		{
			this.owner = owner;
			this.stateType = stateType;
			if (stateType == null)
			{
				return;
			}
			Array values = Enum.GetValues(stateType);
			currentState = values.Length > 0 ? (Enum)values.GetValue(0) : (Enum)Enum.ToObject(stateType, 0);
		}

		internal void ChangeState(Enum newState)
		{
			// A void Exit runs while GetState still returns the old state; an IEnumerator Exit runs as a coroutine
			// after the switch, and the new Enter follows when it ends.
			MethodInfo exit = entered ? Find(currentState + "_Exit") : null;
			IEnumerator exitRoutine = null;
			if (exit != null)
			{
				exitRoutine = Call(exit) as IEnumerator;
			}
			MethodInfo enter = Find(newState + "_Enter");
			currentState = newState;
			entered = true;
			updateMethod = Find(newState + "_Update");
			changes++;

			// A change asked for while one of this machine's Enters runs does not enter inside it: the new Enter
			// starts on the next frame, after the asking Enter has given control back.
			bool mustWait = waitForPreviousEnterCoroutineToEnd && runningEnter != null;
			bool askedInEnter = enterDepth > 0;
			if (exitRoutine == null && !mustWait && !askedInEnter)
			{
				Enter(enter);
			}
			else
			{
				owner.StartCoroutine(Transition(exitRoutine, enter, changes, askedInEnter));
			}
		}

		/// <summary>
		/// A load puts the saved state back without entering it, so that OnDeserialized reads it; false when the
		/// machine is in that state already. EnterRestored enters it afterwards.
		/// </summary>
		internal bool Restore(string state)
		{
			Enum saved = (Enum)Enum.Parse(stateType, state);
			if (entered && saved.Equals(currentState))
			{
				return false;
			}
			currentState = saved;
			entered = false;
			changes++;
			restoredChange = changes;
			return true;
		}

		/// <summary>
		/// After OnDeserialized: enters the restored state, unless OnDeserialized has changed the state itself.
		/// </summary>
		internal void EnterRestored()
		{
			if (changes != restoredChange)
			{
				return;
			}
			entered = true;
			updateMethod = Find(currentState + "_Update");
			Enter(Find(currentState + "_Enter"));
		}

		/// Runs the old state's Exit coroutine and waits as asked, then enters the new state unless the state has
		/// changed again meanwhile.
		IEnumerator Transition(IEnumerator exitRoutine, MethodInfo enter, int change, bool askedInEnter)
		{
			if (exitRoutine != null)
			{
				while (exitRoutine.MoveNext())
				{
					yield return exitRoutine.Current;
				}
			}
			if (askedInEnter)
			{
				yield return null;
			}
			if (waitForPreviousEnterCoroutineToEnd)
			{
				while (runningEnter != null)
				{
					yield return null;
				}
			}
			if (change == changes)
			{
				Enter(enter);
			}
		}

		void Enter(MethodInfo enter)
		{
			if (enter == null)
			{
				return;
			}
			enterDepth++;
			IEnumerator routine;
			try
			{
				routine = Call(enter) as IEnumerator;
			}
			finally
			{
				enterDepth--;
			}
			if (routine != null)
			{
				owner.StartCoroutine(RunEnter(routine));
			}
		}

		IEnumerator RunEnter(IEnumerator routine)
		{
			runningEnter = routine;
			while (Step(routine))
			{
				yield return routine.Current;
			}
			if (runningEnter == routine)
			{
				runningEnter = null;
			}
		}

		bool Step(IEnumerator routine)
		{
			enterDepth++;
			try
			{
				return routine.MoveNext();
			}
			finally
			{
				enterDepth--;
			}
		}

		/// <summary>
		/// Called every frame by the driver: the current state's _Update.
		/// </summary>
		internal void Update()
		{
			if (entered && updateMethod != null)
			{
				Call(updateMethod);
			}
		}

		object Call(MethodInfo method)
		{
			try
			{
				return method.Invoke(owner, null);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				return null;
			}
		}

		/// <summary>
		/// A parameterless method of that name on the behaviour's class, public or not, most derived first; null if none.
		/// </summary>
		MethodInfo Find(string name)
		{
			Type type = owner.GetType();
			Dictionary<string, MethodInfo> methods;
			if (!methodCache.TryGetValue(type, out methods))
			{
				methods = new Dictionary<string, MethodInfo>();
				methodCache[type] = methods;
			}
			MethodInfo found;
			if (methods.TryGetValue(name, out found))
			{
				return found;
			}
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			}
			methods[name] = found;
			return found;
		}
	}

	/// <summary>
	/// Hidden helper added by Initialize: runs its behaviour's current <c>_Update</c> each frame while that behaviour
	/// is enabled.
	/// </summary>
	public sealed class StateMachineDriver : MonoBehaviour
	{
		internal MonsterStateMachineBehaviour owner;

		void Update()
		{
			if (owner != null && owner.enabled && owner.stateMachine != null)
			{
				owner.stateMachine.Update();
			}
		}
	}
}
