// Stand-in for UnityEngine.Assertions.Assert (Unity engine): checks that throw AssertionException when they fail.
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static bool raiseExceptions { get; set; } = true;

        private static void Fail(string message, string userMessage)
        {
            string text = string.IsNullOrEmpty(userMessage) ? message : userMessage + "\n" + message;
            if (raiseExceptions) throw new AssertionException(text, userMessage);
            Debug.LogError(text);
        }

        public static void IsTrue(bool condition) { IsTrue(condition, null); }
        public static void IsTrue(bool condition, string message) { if (!condition) Fail("Value was False", message); }
        public static void IsFalse(bool condition) { IsFalse(condition, null); }
        public static void IsFalse(bool condition, string message) { if (condition) Fail("Value was True", message); }

        public static void IsNull<T>(T value) where T : class { IsNull(value, null); }

        public static void IsNull<T>(T value, string message) where T : class
        {
            bool isNull = value is Object o ? o == null : value == null;
            if (!isNull) Fail("Value was not Null", message);
        }

        public static void IsNotNull<T>(T value) where T : class { IsNotNull(value, null); }

        public static void IsNotNull<T>(T value, string message) where T : class
        {
            bool isNull = value is Object o ? o == null : value == null;
            if (isNull) Fail("Value was Null", message);
        }

        public static void AreEqual<T>(T expected, T actual) { AreEqual(expected, actual, null); }

        public static void AreEqual<T>(T expected, T actual, string message)
        {
            if (!EqualityComparer<T>.Default.Equals(actual, expected)) Fail("Values are not equal.\nExpected: " + expected + " == " + actual, message);
        }

        public static void AreNotEqual<T>(T expected, T actual) { AreNotEqual(expected, actual, null); }

        public static void AreNotEqual<T>(T expected, T actual, string message)
        {
            if (EqualityComparer<T>.Default.Equals(actual, expected)) Fail("Values are equal.\nExpected: " + expected + " != " + actual, message);
        }

        public static void AreApproximatelyEqual(float expected, float actual) { AreApproximatelyEqual(expected, actual, 0.00001f, null); }
        public static void AreApproximatelyEqual(float expected, float actual, string message) { AreApproximatelyEqual(expected, actual, 0.00001f, message); }
        public static void AreApproximatelyEqual(float expected, float actual, float tolerance) { AreApproximatelyEqual(expected, actual, tolerance, null); }

        public static void AreApproximatelyEqual(float expected, float actual, float tolerance, string message)
        {
            if (System.Math.Abs(actual - expected) > tolerance) Fail("Values are not close enough.\nExpected: " + expected + " == " + actual, message);
        }
    }
}
