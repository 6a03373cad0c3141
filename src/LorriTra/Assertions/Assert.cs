using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

namespace LorriTra.Assertions
{
    
    /// <summary>
    /// This class contains assertion methods that are useful for unit testing.
    /// When an assertion fails it will log an error.
    /// When an assertion fails the method throws an exception. So it will interrupt the execution of the current behaviour.
    /// You can use it to validate your assumptions about the behaviour of your game code under test.
    /// This documentation covers the most important features of the assert classes you can use to diagnose problems in your user script. 
    /// The Assert class contains selected methods from the NUnit ·Assert class. 
    /// This is a class supplied by NUnit for unit tests and it contains a number of useful functions that can be used to test the functionality of scripts. 
    /// NUnit is a unit-testing framework for the NET development platform.
    /// </summary>
    public static class Assert
    {
        #region AreEqual

        [Conditional("USE_ASSERTS")]
        public static void AreEqual(object expected, object actual, object context)
        {
            if (expected != actual)
            {
                Logger.StackOffset++;
                Logger.LogError(context, string.Format("AreEqual failed, expected {0}, but instead got {1}", expected, actual), "ER000");
                Logger.StackOffset--;
            }
#if USE_ASSERTS
            if (expected != actual)
            {
                throw new UnityException(string.Format("AreEqual failed, expected {0}, but instead got {1}", expected, actual));
            }
#endif
        }

        [Conditional("USE_ASSERTS")]
        public static void AreEqual(string expected, string actual, bool ignoreCase, object context)
        {
            if (string.Compare(expected, actual, ignoreCase) != 0)
            {
                Logger.StackOffset++;
                Logger.LogError(context, string.Format("AreEqual failed, expected {0}, but instead got {1}", expected, actual), "ER000");
                Logger.StackOffset--;
            }
#if USE_ASSERTS
            if (string.Compare(expected, actual, ignoreCase) != 0)
            {
                throw new UnityException(string.Format("AreEqual failed, expected {0}, but instead got {1}", expected, actual));
            }
#endif
        }

        [Conditional("USE_ASSERTS")]
        public static void AreEqual(float expected, float actual, float delta, object context)
        {
            if (Mathf.Abs(expected - actual) > delta)
            {
                Logger.StackOffset++;
                Logger.LogError(context, string.Format("AreEqual failed, expected {0}, but instead got {1}", expected, actual), "ER000");
                Logger.StackOffset--;
            }
#if USE_ASSERTS
            if (Mathf.Abs(expected - actual) > delta)
            {
                throw new UnityException(string.Format("AreEqual failed, expected {0}, but instead got {1}", expected, actual));
            }
#endif
        }

        #endregion

        #region AreEqual message

        [Conditional("USE_ASSERTS")]
        public static void AreEqual(object expected, object actual, string message, object context)
        {
            if (expected != actual)
            {
                Logger.StackOffset++;
                Logger.LogError(context, string.Format("AreEqual failed {2}, expected {0}, but instead got {1}", expected, actual, message), "ER000");
                Logger.StackOffset--;
            }
#if USE_ASSERTS
            if (expected != actual)
            {
                throw new UnityException(string.Format("AreEqual failed {2}, expected {0}, but instead got {1}", expected, actual, message));
            }
#endif
        }

        [Conditional("USE_ASSERTS")]
        public static void AreEqual(float expected, float actual, float delta, string message, object context)
        {
            if (Mathf.Abs(expected - actual) > delta)
            {
                Logger.StackOffset++;
                Logger.LogError(context, string.Format("AreEqual failed {2}, expected {0}, but instead got {1}", expected, actual, message), "ER000");
                Logger.StackOffset--;
            }
#if USE_ASSERTS
            if (Mathf.Abs(expected - actual) > delta)
            {
                throw new UnityException(string.Format("AreEqual failed {2}, expected {0}, but instead got {1}", expected, actual, message));
            }
#endif
            }


        [Conditional("USE_ASSERTS")]
        public static void AreEqual(string expected, string actual, bool ignoreCase, string message, object context)
        {
            if (string.Compare(expected, actual, ignoreCase) != 0)
            {
                Logger.StackOffset++;
                Logger.LogError(context, string.Format("AreEqual failed {2}, expected {0}, but instead got {1}", expected, actual, message), "ER000");
                Logger.StackOffset--;
            }
#if USE_ASSERTS
            if (string.Compare(expected, actual, ignoreCase) != 0)
            {
                throw new UnityException(string.Format("AreEqual failed {2}, expected {0}, but instead got {1}", expected, actual, message));
            }
#endif
        }



        /// <summary>
        /// Assert that two objects are equal.
        /// EqualityComparer&lt;T&gt;.Default will be used to compare the specified objects.
        /// </summary>
        [Conditional("USE_ASSERTS")]
        public static void AreEqual<T>(T expected, T actual, object context)
        {
            if (!EqualityComparer<T>.Default.Equals(expected, actual))
            {
                Logger.StackOffset++;
                Logger.LogError(context, string.Format("AreEqual failed, expected {0}, but instead got {1}", expected, actual), "ER000");
                Logger.StackOffset--;
            }
#if USE_ASSERTS
            if (!EqualityComparer<T>.Default.Equals(expected, actual))
            {
                throw new UnityException(string.Format("AreEqual failed, expected {0}, but instead got {1}", expected, actual));
            }
#endif
        }

        /// <summary>
        /// Assert that two objects are equal.
        /// EqualityComparer&lt;T&gt;.Default will be used to compare the specified objects.
        /// </summary>
        [Conditional("USE_ASSERTS")]
        public static void AreEqual<T>(T expected, T actual, string message, object context)
        {
            if (!EqualityComparer<T>.Default.Equals(expected, actual))
            {
                Logger.StackOffset++;
                Logger.LogError(context, string.Format("AreEqual failed {2}, expected {0}, but instead got {1}", expected, actual, message), "ER000");
                Logger.StackOffset--;
            }
#if USE_ASSERTS
            if (!EqualityComparer<T>.Default.Equals(expected, actual))
            {
                throw new UnityException(string.Format("AreEqual failed {2}, expected {0}, but instead got {1}", expected, actual, message));
            }
#endif
        }

        #endregion

        #region AreNotEqual

        [Conditional("USE_ASSERTS")]
        public static void AreNotEqual(object notExpected, object actual, object context)
        {
            if (notExpected == actual)
            {
                Logger.StackOffset++;
                Logger.LogError(context, string.Format("AreNotEqual failed, notExpected {0}, but instead got {1}", notExpected, actual), "ER000");
                Logger.StackOffset--;
            }
#if USE_ASSERTS
            if (notExpected == actual)
            {
                throw new UnityException(string.Format("AreNotEqual failed, notExpected {0}, but instead got {1}", notExpected, actual));
            }
#endif
        }

        [Conditional("USE_ASSERTS")]
        public static void AreNotEqual(string notExpected, string actual, bool ignoreCase, object context)
        {
            if (string.Compare(notExpected, actual, ignoreCase) == 0)
            {
                Logger.StackOffset++;
                Logger.LogError(context, string.Format("AreNotEqual failed, notExpected {0}, but instead got {1}", notExpected, actual), "ER000");
                Logger.StackOffset--;
            }
#if USE_ASSERTS
            if (string.Compare(notExpected, actual, ignoreCase) == 0)
            {
                throw new UnityException(string.Format("AreNotEqual failed, notExpected {0}, but instead got {1}", notExpected, actual));
            }
#endif
        }

        [Conditional("USE_ASSERTS")]
        public static void AreNotEqual(float notExpected, float actual, float delta, object context)
        {
            if (Mathf.Abs(notExpected - actual) <= delta)
            {
                Logger.StackOffset++;
                Logger.LogError(context, string.Format("AreNotEqual failed, notExpected {0}, but instead got {1}", notExpected, actual), "ER000");
                Logger.StackOffset--;
            }
#if USE_ASSERTS
            if (Mathf.Abs(notExpected - actual) <= delta)
            {
                throw new UnityException(string.Format("AreNotEqual failed, notExpected {0}, but instead got {1}", notExpected, actual));
            }
#endif
        }

        #endregion

        #region AreNotEqual message

        /// <summary>
        /// Assert that the specified objects are not equal.
        /// Reference equality will be used to compare the specified objects.
        /// </summary>
        [Conditional("USE_ASSERTS")]
        public static void AreNotEqual(object notExpected, object actual, string message, object context)
        {
            if (notExpected == actual)
            {
                Logger.StackOffset++;
                Logger.LogError(context, string.Format("AreNotEqual failed {2}, notExpected {0}, but instead got {1}", notExpected, actual, message), "ER000");
                Logger.StackOffset--;
            }
#if USE_ASSERTS
            if (notExpected == actual)
            {
                throw new UnityException(string.Format("AreNotEqual failed {2}, notExpected {0}, but instead got {1}", notExpected, actual, message));
            }
#endif            
        }

        /// <summary>
        /// Assert that the specified values differ by more than delta.
        /// </summary>
        [Conditional("USE_ASSERTS")]
        public static void AreNotEqual(float notExpected, float actual, float delta, string message, object context)
        {
            if (Mathf.Abs(notExpected - actual) <= delta)
            {
                Logger.StackOffset++;
                Logger.LogError(context, string.Format("AreNotEqual failed {2}, notExpected {0}, but instead got {1}", notExpected, actual, message), "ER000");
                Logger.StackOffset--;
            }
#if USE_ASSERTS
            if (Mathf.Abs(notExpected - actual) <= delta)
            {
                throw new UnityException(string.Format("AreNotEqual failed {2}, notExpected {0}, but instead got {1}", notExpected, actual, message));
            }
#endif
        }

        [Conditional("USE_ASSERTS")]
        public static void AreNotEqual(string notExpected, string actual, bool ignoreCase, string message, object context)
        {
            if (string.Compare(notExpected, actual, ignoreCase) == 0)
            {
                Logger.StackOffset++;
                Logger.LogError(context, string.Format("AreNotEqual failed {2}, notExpected {0}, but instead got {1}", notExpected, actual, message), "ER000");
                Logger.StackOffset--;
            }
#if USE_ASSERTS
            if (string.Compare(notExpected, actual, ignoreCase) == 0)
            {
                throw new UnityException(string.Format("AreNotEqual failed {2}, notExpected {0}, but instead got {1}", notExpected, actual, message));
            }
#endif
        }


        [Conditional("USE_ASSERTS")]
        public static void AreNotEqual<T>(T notExpected, T actual, object context)
        {
            if (EqualityComparer<T>.Default.Equals(notExpected, actual))
            {
                Logger.StackOffset++;
                Logger.LogError(context, string.Format("AreNotEqual failed, notExpected {0}, but instead got {1}", notExpected, actual), "ER000");
                Logger.StackOffset--;
            }
#if USE_ASSERTS
            if (EqualityComparer<T>.Default.Equals(notExpected, actual))
            {
                throw new UnityException(string.Format("AreNotEqual failed, notExpected {0}, but instead got {1}", notExpected, actual));
            }
#endif
        }

        [Conditional("USE_ASSERTS")]
        public static void AreNotEqual<T>(T notExpected, T actual, string message, object context)
        {
            if (EqualityComparer<T>.Default.Equals(notExpected, actual))
            {
                Logger.StackOffset++;
                Logger.LogError(context, string.Format("AreNotEqual failed {2}, notExpected {0}, but instead got {1}", notExpected, actual, message), "ER000");
                Logger.StackOffset--;
            }
#if USE_ASSERTS
            if (EqualityComparer<T>.Default.Equals(notExpected, actual))
            {
                throw new UnityException(string.Format("AreNotEqual failed {2}, notExpected {0}, but instead got {1}", notExpected, actual, message));
            }
#endif
        }
        #endregion

        #region Fail

        /// <summary>
        /// Fails an assert.
        /// </summary>
        [Conditional("USE_ASSERTS")]
        public static void Fail()
        {
#if USE_ASSERTS
            throw new UnityException("Assert fail");
#endif
        }

        /// <summary>
        /// Fail an assert with message.
        /// </summary>
        /// <param name="message">Message to fail.</param>
        [Conditional("USE_ASSERTS")]
        public static void Fail(string message)
        {
#if USE_ASSERTS
            throw new UnityException("Assert fail " + message);
#endif
        }

        #endregion

        #region IsFalse

        /// <summary>
        /// Assert the condition is false.
        /// </summary>
        /// <param name="condition">Condition to check for failure.</param>
        [Conditional("USE_ASSERTS")]
        public static void IsFalse(bool condition, object context)
        {
            if (condition)
            {
                Logger.StackOffset++;
                Logger.LogError(context, "IsFalse failed", "ER000");
                Logger.StackOffset--;
            }
#if USE_ASSERTS
            if (condition)
{
                throw new UnityException("IsFalse failed");
            }
#endif
        }

        /// <summary>
        /// Assert the condition is false.
        /// </summary>
        /// <param name="condition">Condition to check for failure.</param>
        /// <param name="message">Failure message to display.</param>
        [Conditional("USE_ASSERTS")]
        public static void IsFalse(bool condition, string message,  object context)
        {
            if (condition)
            {
                Logger.StackOffset++;
                Logger.LogError(context, "IsFalse failed " + message, "ER000");
                Logger.StackOffset--;
            }
#if USE_ASSERTS
            if (condition)
            {
                throw new UnityException("IsFalse failed " + message);
            }
#endif
        }

        #endregion

        #region IsNotNull

        /// <summary>
        /// Assert the object value is not null,
        /// </summary>
        /// <param name="value">Value to test.</param>
        [Conditional("USE_ASSERTS")]
        public static void IsNotNull(object value, object context)
        {
            if (value == null)
            {
                Logger.StackOffset++;
                Logger.LogError(context, "IsNotNull failed", "ER000");
                Logger.StackOffset--;
            }
#if USE_ASSERTS
            if (value == null)
{
                throw new UnityException("IsNotNull failed");
            }
#endif
        }

        /// <summary>
        /// Assert the object value is not null,
        /// </summary>
        /// <param name="value">Value to test.</param>
        /// <param name="message">Failure message to display.</param>
        [Conditional("USE_ASSERTS")]
        public static void IsNotNull(object value, string message, object context)
        {
            if (value == null)
            {
                Logger.StackOffset++;
                Logger.LogError(context, "IsNotNull failed " + message, "ER000");
                Logger.StackOffset--;
            }
#if USE_ASSERTS
            if (value == null)
            {
                throw new UnityException("IsNotNull failed " + message);
            }
#endif
        }

        #endregion

        #region IsNull

        /// <summary>
        /// Assert the value object is null.
        /// </summary>
        /// <param name="value">Value to test.</param>
        /// <param name="message">Failure message to display.</param>
        [Conditional("USE_ASSERTS")]
        public static void IsNull(object value, string message, object context)
        {
            if (value != null)
            {
                Logger.StackOffset++;
                Logger.LogError(context, "IsNull failed " + message, "ER000");
                Logger.StackOffset--;
            }
#if USE_ASSERTS
            if (value != null)
{
                throw new UnityException("IsNull failed " + message);
            }
#endif
        }

        #endregion

        #region IsTrue

        /// <summary>
        /// Assert the condition is true.
        /// </summary>
        /// <param name="condition">Condition to test.</param>
        [Conditional("USE_ASSERTS")]
        public static void IsTrue(bool condition, object context)
        {
            if (!condition)
            {
                Logger.StackOffset++;
                Logger.LogError(context, "IsTrue failed", "ER000");
                Logger.StackOffset--;
            }
#if USE_ASSERTS
            if (!condition)
            {
                throw new UnityException("IsTrue failed");
            }
#endif
        }

        /// <summary>
        /// Assert the condition is true,
        /// </summary>
        /// <param name="condition">Condition to test.</param>
        /// <param name="message">Failure message to display.</param>
        [Conditional("USE_ASSERTS")]
        public static void IsTrue(bool condition, string message, object context)
        {
            if (!condition)
            {
                Logger.StackOffset++;
                Logger.LogError(context, "IsTrue failed " + message, "ER000");
                Logger.StackOffset--;
            }
#if USE_ASSERTS
            if (!condition)
            {
                throw new UnityException("IsTrue failed " + message);
            }
#endif
        }

        #endregion
    }
}
