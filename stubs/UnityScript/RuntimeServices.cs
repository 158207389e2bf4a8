// Stand-in for the Boo runtime (Boo.Lang.Runtime) that decompiled UnityScript calls:
// RuntimeServices.EqualityOperator, Boo's `==` for two untyped values.
using System;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        // Null-safe Equals; two numbers of different types compare by value (1 == 1.0f == 1L).
        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (ReferenceEquals(lhs, rhs)) return true;
            // Equals is asked of the non-null side, so an object that overrides Equals (a destroyed
            // engine object equals null) decides for itself.
            if (lhs == null) return rhs.Equals(null);
            if (rhs == null) return lhs.Equals(null);
            bool lf = IsFloating(lhs), rf = IsFloating(rhs);
            if ((lf || IsIntegral(lhs)) && (rf || IsIntegral(rhs)))
            {
                if (lf || rf) return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
                return Convert.ToDecimal(lhs) == Convert.ToDecimal(rhs);
            }
            return lhs.Equals(rhs) || rhs.Equals(lhs);
        }

        static bool IsFloating(object o)
        {
            return o is float || o is double || o is decimal;
        }

        static bool IsIntegral(object o)
        {
            return o is sbyte || o is byte || o is short || o is ushort || o is int || o is uint
                || o is long || o is ulong;
        }
    }
}
