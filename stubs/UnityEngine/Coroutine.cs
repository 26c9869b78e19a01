// Stand-in for UnityEngine's Coroutine, YieldInstruction, WaitForSeconds and AsyncOperation (the Unity engine can't be had here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// Anything a coroutine can yield that keeps it waiting until KeepWaiting turns false (WWW).
	internal interface IYieldWait
	{
		bool KeepWaiting { get; }
	}

	// Called every frame after LateUpdate on enabled components of active objects that implement it.
	internal interface IEngineTick
	{
		void EngineTick();
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float _seconds;

		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	// What Resources.UnloadUnusedAssets returns; the game never waits on it.
	public class AsyncOperation : YieldInstruction
	{
	}

	// A running IEnumerator of a MonoBehaviour; stepped by the frame loop after Update.
	public sealed class Coroutine : YieldInstruction
	{
		internal static readonly List<Coroutine> _all = new List<Coroutine>();

		internal MonoBehaviour _owner;
		internal IEnumerator _routine;
		internal bool _done;
		int _lastStepFrame = -1;
		float _resumeAt = -1f;
		IYieldWait _wait;
		Coroutine _child;
		readonly List<Coroutine> _waiters = new List<Coroutine>();

		Coroutine() { }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			GameObject go = owner._gameObject;
			if (routine == null) return null;
			if ((object)go == null || go._destroyed || go._isAsset || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + ((object)go == null ? "" : go.name) + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c._owner = owner;
			c._routine = routine;
			_all.Add(c);
			c.Step();
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in _all.ToArray())
				if (c._owner == (object)owner && !c._done && match(c)) c.Finish(false);
		}

		// One pass of the frame loop.
		internal static void RunAll()
		{
			foreach (Coroutine c in _all.ToArray()) c.Tick();
			_all.RemoveAll(c => c._done);
		}

		void Tick()
		{
			if (_done) return;
			GameObject go = _owner._gameObject;
			if (_owner._destroyed || go._destroyed || !go.activeInHierarchy) { Finish(false); return; }
			if (_child != null || _lastStepFrame == Time.frameCount) return;
			if (_resumeAt >= 0f && Time.time < _resumeAt) return;
			if (_wait != null && _wait.KeepWaiting) return;
			Step();
		}

		void Step()
		{
			_lastStepFrame = Time.frameCount;
			_resumeAt = -1f;
			_wait = null;
			bool more;
			try
			{
				more = _routine.MoveNext();
			}
			catch (Exception e)
			{
				Engine.ReportException(e);
				more = false;
			}
			if (_done) return;
			if (!more) { Finish(true); return; }
			object y = _routine.Current;
			if (y is WaitForSeconds) _resumeAt = Time.time + ((WaitForSeconds)y)._seconds;
			else if (y is IYieldWait) _wait = (IYieldWait)y;
			else if (y is Coroutine) WaitFor((Coroutine)y);
			else if (y is IEnumerator) WaitFor(Start(_owner, (IEnumerator)y));
		}

		void WaitFor(Coroutine child)
		{
			if (child == null || child._done) return;
			_child = child;
			child._waiters.Add(this);
		}

		void Finish(bool resumeWaiters)
		{
			_done = true;
			foreach (Coroutine w in _waiters)
			{
				w._child = null;
				if (resumeWaiters && !w._done && !w._owner._destroyed && w._owner._gameObject.activeInHierarchy) w.Step();
			}
			_waiters.Clear();
		}
	}
}
