// Stand-in for the MBS library's state machines.
using System;
using System.Collections.Generic;

namespace MBS
{
	public class mbsStateMachine<T>
	{
		private readonly Dictionary<T, Action> actions = new Dictionary<T, Action>();

		public T CurrentState { get; private set; }

		public void AddState(T state, Action action)
		{
			actions[state] = action;
		}

		public void SetState(T state)
		{
			CurrentState = state;
		}

		public bool CompareState(T state)
		{
			return EqualityComparer<T>.Default.Equals(CurrentState, state);
		}

		public void PerformAction()
		{
			Action action;
			if (actions.TryGetValue(CurrentState, out action) && action != null)
				action();
		}
	}

	public class mbsStateMachineLeech<T>
	{
		private readonly mbsStateMachine<T> source;
		private readonly Dictionary<T, Action> actions = new Dictionary<T, Action>();

		public mbsStateMachineLeech(mbsStateMachine<T> source)
		{
			this.source = source;
		}

		public void AddState(T state)
		{
			actions[state] = null;
		}

		public void AddState(T state, Action action)
		{
			actions[state] = action;
		}

		public void PerformAction()
		{
			Action action;
			if (actions.TryGetValue(source.CurrentState, out action) && action != null)
				action();
		}
	}
}
