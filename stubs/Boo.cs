// Stand-in for the Boo runtime helpers that the scripts call.
using System;

namespace Boo.Lang
{
	public interface ICallable { object Call(object[] args); }

	/// <summary>An ICallable around a delegate, for the host and tests to hand callbacks to the scripts.</summary>
	public class Callable : ICallable
	{
		readonly Action<object[]> a;
		public Callable(Action<object[]> a) { this.a = a; }
		public object Call(object[] args) { a(args); return null; }
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		static bool IsNumber(object o) => o is int || o is long || o is double || o is float || o is short || o is byte || o is decimal || o is uint || o is ulong;
		static bool IsIntegral(object o) => IsNumber(o) && !(o is double || o is float || o is decimal);

		public static bool EqualityOperator(object a, object b)
		{
			if (a == null || b == null) return a == b;
			if (IsIntegral(a) && IsIntegral(b)) return Convert.ToDecimal(a) == Convert.ToDecimal(b);
			if (IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a) == Convert.ToDouble(b);
			return a.Equals(b);
		}

		public static bool ToBool(object o) => o switch { null => false, bool b => b, string s => s.Length > 0, _ when IsNumber(o) => Convert.ToDouble(o) != 0, _ => true };
	}
}
