// Stand-in for the Unity engine (UnityEngine): MonoBehaviour with Invoke, InvokeRepeating and coroutines in scaled time,
// and the messages (Awake, Start, Update, OnTriggerEnter2D, ...) found by name, private ones too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }

		/// <summary>
		/// Unity refuses to start a coroutine on an inactive game object and logs an error, but
		/// this stub runs the routine at once either way. The engine's frame loop then ends it at
		/// the next check.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object r = Messages.Call(this, methodName, value == null ? new object[0] : new[] { value });
			return Engine.StartCoroutine(this, (IEnumerator)r, methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.methodName == methodName); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal float resumeTime;
		internal int resumeFrame;
		internal Coroutine waitFor;
		internal bool done;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// Finds and calls a script's message by name, as Unity does (public or private, declared here or in a base class).
	static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		// The first method of that name, from the most derived class up; of overloads, the one that takes that many arguments.
		internal static MethodInfo Find(Type type, string name, int argCount = -1)
		{
			MethodInfo m;
			if (cache.TryGetValue((type, name + "/" + argCount), out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && (argCount < 0 || Takes(mi, argCount))) { m = mi; break; }
			cache[(type, name + "/" + argCount)] = m;
			return m;
		}

		static bool Takes(MethodInfo m, int argCount)
		{
			ParameterInfo[] ps = m.GetParameters();
			int required = 0;
			foreach (ParameterInfo p in ps) if (!p.HasDefaultValue) required++;
			return argCount >= required && argCount <= ps.Length;
		}

		internal static bool Has(Component c, string name) { return Find(c.GetType(), name) != null; }

		internal static object Call(Component c, string name, object[] args)
		{
			MethodInfo m = Find(c.GetType(), name, args.Length) ?? Find(c.GetType(), name);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] callArgs = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
				callArgs[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : (ps[i].HasDefaultValue ? ps[i].DefaultValue : null);
			try
			{
				return m.Invoke(c, callArgs);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				return null;
			}
		}

		static object Convert(object v, Type t)
		{
			if (v == null || t.IsInstanceOfType(v)) return v;
			if (v is IConvertible && typeof(IConvertible).IsAssignableFrom(t)) return System.Convert.ChangeType(v, t);
			return v;
		}
	}
}
