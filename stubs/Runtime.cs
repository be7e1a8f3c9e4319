// Stand-ins for the script runtimes the scripts call: Boo.Lang.Runtime.RuntimeServices (the Boo
// runtime, not served by NuGet) and UnityScript.Lang's Array and UnityRuntimeServices (Unity's
// script runtime, shipped only with the engine). Written from what the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static bool ToBool(object o)
		{
			if (o == null) return false;
			if (o is bool b) return b;
			if (o is UnityEngine.Object u) return u;
			return true;
		}

		// Calls the method of that name whose parameters take args, static or instance.
		public static object Invoke(object target, string name, object[] args)
		{
			var m = Find(target.GetType(), name, args) ?? throw new MissingMethodException(target.GetType().Name, name);
			return m.Invoke(m.IsStatic ? null : target, args);
		}

		internal static MethodInfo Find(Type type, string name, object[] args) =>
			type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).FirstOrDefault(m =>
				m.Name == name && m.GetParameters().Length == args.Length &&
				m.GetParameters().Zip(args, (p, a) => a == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(a)).All(ok => ok));

		public static bool EqualityOperator(object a, object b)
		{
			if (a == null || b == null) return a == b;
			if (a is IConvertible && b is IConvertible && !(a is string) && !(b is string))
				return Convert.ToDouble(a) == Convert.ToDouble(b);
			return a.Equals(b);
		}
	}
}

namespace UnityScript.Lang
{
	// A growable list of objects, as UnityScript's Array.
	public class Array
	{
		readonly List<object> items = new List<object>();
		public static implicit operator Array(System.Array a)
		{
			var r = new Array();
			foreach (var o in a) r.items.Add(o);
			return r;
		}
		public int length => items.Count;
		public object this[int i] => items[i];
		public void Push(object value) => items.Add(value);
		// By the items' strings, ordinal, as JavaScript sorts.
		public void Sort() => items.Sort((a, b) => string.CompareOrdinal(a?.ToString(), b?.ToString()));
		public System.Array ToBuiltin(Type type)
		{
			var r = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++) r.SetValue(items[i], i);
			return r;
		}
	}

	public static class UnityRuntimeServices
	{
		// As RuntimeServices.Invoke; on a GameObject without the method, the first script of
		// scriptBaseType on it that has one.
		public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
		{
			if (target is UnityEngine.GameObject g && Boo.Lang.Runtime.RuntimeServices.Find(g.GetType(), name, args) == null)
				target = g.components.FirstOrDefault(c => scriptBaseType.IsInstanceOfType(c) && Boo.Lang.Runtime.RuntimeServices.Find(c.GetType(), name, args) != null);
			return Boo.Lang.Runtime.RuntimeServices.Invoke(target, name, args);
		}

		public static object GetProperty(object target, string name)
		{
			var t = target.GetType();
			var p = t.GetProperty(name);
			return p != null ? p.GetValue(target) : t.GetField(name).GetValue(target);
		}
	}
}
