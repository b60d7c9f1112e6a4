/*
 * Keeps one combined delegate per event name and delegate type in a single static table, keyed by
 * the name joined to the text of the delegate's type. Messenger<T> and Messenger<T, U> forward to
 * the non-generic Add, Remove and Get, so all argument counts share that table. Register combines
 * a handler into the stored delegate, Unregister takes it out and drops the entry once it is
 * empty, and Invoke looks up the same key and calls the chain at once.
 */
namespace ZenvaVio
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// String-keyed events. Each event name has its own list per argument list, so "x" with no argument and
	/// "x" with an int are two events. Invoking an event without listeners, or removing an unknown handler, does nothing.
	/// </summary>
	public static class Messenger
	{
		private static Dictionary<string, Delegate> ms_eventTable = new Dictionary<string, Delegate>();

		internal static void Add(string _name, Delegate _handler)
		{
			// The handler's runtime type forms the key, so it must match typeof(T) in Get; for
			// example, "Start" with an Action<int> gives "StartSystem.Action`1[System.Int32]".
			string key = _name + _handler.GetType();
			Delegate current;
			ms_eventTable.TryGetValue(key, out current);
			// A missing key leaves current null, and Combine(null, h) returns h; registering the
			// same handler twice adds it twice.
			ms_eventTable[key] = Delegate.Combine(current, _handler);
		}

		internal static void Remove(string _name, Delegate _handler)
		{
			string key = _name + _handler.GetType();
			Delegate current;
			if (!ms_eventTable.TryGetValue(key, out current)) return;
			current = Delegate.Remove(current, _handler);
			// Delegate.Remove takes out one occurrence; a null result means no handler is left.
			if (null == current) ms_eventTable.Remove(key);
			else ms_eventTable[key] = current;
		}

		internal static T Get<T>(string _name) where T : class
		{
			Delegate current;
			ms_eventTable.TryGetValue(_name + typeof(T), out current);
			return current as T;
		}

		public static void Register(string _name, Action _handler) { Add(_name, _handler); }
		public static void Unregister(string _name, Action _handler) { Remove(_name, _handler); }
		public static Delegate[] GetInvocationList(string _name) { Action a = Get<Action>(_name); return null == a ? null : a.GetInvocationList(); }
		/// <summary>
		/// Handlers run in registration order, and an exception stops the ones after it.
		/// </summary>
		public static void Invoke(string _name) { Action a = Get<Action>(_name); if (null != a) a(); }
	}

	public static class Messenger<T>
	{
		public static void Register(string _name, Action<T> _handler) { Messenger.Add(_name, _handler); }
		public static void Unregister(string _name, Action<T> _handler) { Messenger.Remove(_name, _handler); }
		public static Delegate[] GetInvocationList(string _name) { Action<T> a = Messenger.Get<Action<T>>(_name); return null == a ? null : a.GetInvocationList(); }
		public static void Invoke(string _name, T _arg) { Action<T> a = Messenger.Get<Action<T>>(_name); if (null != a) a(_arg); }
	}

	public static class Messenger<T, U>
	{
		public static void Register(string _name, Action<T, U> _handler) { Messenger.Add(_name, _handler); }
		public static void Unregister(string _name, Action<T, U> _handler) { Messenger.Remove(_name, _handler); }
		public static Delegate[] GetInvocationList(string _name) { Action<T, U> a = Messenger.Get<Action<T, U>>(_name); return null == a ? null : a.GetInvocationList(); }
		public static void Invoke(string _name, T _arg1, U _arg2) { Action<T, U> a = Messenger.Get<Action<T, U>>(_name); if (null != a) a(_arg1, _arg2); }
	}
}
