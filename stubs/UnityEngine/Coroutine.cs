// Stand-in for Unity's Coroutine: `yield return null` waits a frame, a WWW or AsyncOperation waits
// until done, a nested IEnumerator runs to its end, another Coroutine is waited for.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
		/// <summary>Stand-in only: whether a coroutine that yields this may go on.</summary>
		internal virtual bool Ready { get { return true; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal readonly MonoBehaviour _owner;
		private YieldInstruction _waitingOn;
		internal bool _done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			_owner = owner;
			_stack.Push(routine);
		}

		internal override bool Ready { get { return _done; } }

		/// <summary>Whether it waits for a download or a load, until it has gone on past it.</summary>
		internal bool Waiting { get { return !_done && _waitingOn != null; } }

		internal void Step()
		{
			if (_owner == null || !_owner.gameObject.activeInHierarchy)
			{
				_done = true;
				return;
			}
			while (!_done)
			{
				if (_waitingOn != null)
				{
					if (!_waitingOn.Ready)
						return;
					_waitingOn = null;
				}
				IEnumerator top = _stack.Peek();
				if (!top.MoveNext())
				{
					_stack.Pop();
					_done = _stack.Count == 0;
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
					_stack.Push((IEnumerator)current);
				else if (current is YieldInstruction)
				{
					_waitingOn = (YieldInstruction)current;
					return;
				}
				else
					return;
			}
		}
	}
}
