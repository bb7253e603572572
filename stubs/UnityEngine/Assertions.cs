// Stand-in for the Unity engine's assertions (UnityEngine.Assertions): failed checks throw AssertionException.
using System;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message) : base(message)
        {
        }
    }

    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null)
        {
            if (!condition) throw new AssertionException(message ?? "Value was False");
        }

        public static void IsFalse(bool condition, string message = null) => IsTrue(!condition, message ?? "Value was True");

        // Uses the engine's == null for its objects, so a destroyed object counts as null.
        public static void IsNotNull<T>(T value, string message = null) where T : class
        {
            IsTrue(value is Object o ? o != null : value != null, message ?? "Value was Null");
        }
    }
}
