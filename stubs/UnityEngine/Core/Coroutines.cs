// Stands in for UnityEngine's coroutine handle and yield instructions (YieldInstruction, WaitForSeconds, ...).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting => Time.realtimeSinceStartup < until;
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => !predicate();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => predicate();
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Progress is only ever 0 or 1 here; Unity reports values in between, stopping at 0.9
		/// while allowSceneActivation is false.
		/// </summary>
		public float progress => isDone ? 1f : 0f;
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
		public event Action<AsyncOperation> completed;
		internal void Finish() { isDone = true; completed?.Invoke(this); }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string methodName;
		internal bool done;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitFor;
		float resumeAt;
		int resumeFrame;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine { owner = owner, root = routine, methodName = methodName };
			if (routine == null) { c.done = true; return c; }
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			c.stack.Push(routine);
			EngineLoop.coroutines.Add(c);
			c.Advance();
			return c;
		}

		internal void Stop() { done = true; stack.Clear(); }

		// True when the coroutine may go on in this phase of the frame.
		internal bool Ready(bool endOfFrame)
		{
			if (done || Time.frameCount < resumeFrame) return false;
			switch (waitFor)
			{
				case WaitForEndOfFrame _: return endOfFrame;
				case WaitForSeconds _: return !endOfFrame && Time.time >= resumeAt;
				case Coroutine c: return !endOfFrame && c.done;
				case AsyncOperation op: return !endOfFrame && op.isDone;
				// WaitForFixedUpdate has no case of its own, so it resumes like a plain one-frame
				// yield rather than after a physics step as in Unity.
				default: return !endOfFrame;
			}
		}

		internal void Advance()
		{
			while (!done && stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e, owner); Stop(); return; }
				if (done) return;
				if (!more)
				{
					stack.Pop();
					continue;
				}
				object cur = top.Current;
				if (cur is IEnumerator nested) { stack.Push(nested); continue; }
				waitFor = cur;
				if (cur is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				bool sameFrame = cur is WaitForEndOfFrame ? EngineLoop.phase < EngineLoop.Phase.EndOfFrame : EngineLoop.phase < EngineLoop.Phase.Update;
				resumeFrame = Time.frameCount + (sameFrame ? 0 : 1);
				return;
			}
			done = true;
		}
	}
}
