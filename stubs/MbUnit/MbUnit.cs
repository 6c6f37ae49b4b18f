// Stand-in for MbUnit (not served by any registry here): only the attributes and asserts that
// src/WpfMessageUnitTests and src/TestSuite use, so that they build. There is no runner.
using System;
using System.Threading;

namespace MbUnit.Framework
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TestFixtureAttribute : Attribute
    {
        private ApartmentState _apartmentState = ApartmentState.Unknown;

        public ApartmentState ApartmentState
        {
            get { return _apartmentState; }
            set { _apartmentState = value; }
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class TestAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class SetUpAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class TearDownAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RollBackAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RowTestAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class RowAttribute : Attribute
    {
        private Type _expectedException;

        /// <summary>
        /// The row values are dropped in this stub, whereas MbUnit keeps them and passes them to
        /// the test method as arguments.
        /// </summary>
        public RowAttribute(params object[] values)
        {
        }

        public Type ExpectedException
        {
            get { return _expectedException; }
            set { _expectedException = value; }
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ExpectedExceptionAttribute : Attribute
    {
        /// <summary>
        /// The exception type is not stored in this stub, unlike MbUnit, which uses it to check
        /// what the test throws.
        /// </summary>
        public ExpectedExceptionAttribute(Type exceptionType)
        {
        }
    }

    public static class Assert
    {
        public static void AreEqual(object expected, object actual)
        {
            AreEqual(expected, actual, null);
        }

        public static void AreEqual(object expected, object actual, string message)
        {
            IsTrue(object.Equals(expected, actual), message ?? string.Format("Expected <{0}> but was <{1}>", expected, actual));
        }

        public static void AreNotEqual(object notExpected, object actual)
        {
            IsTrue(!object.Equals(notExpected, actual), string.Format("Did not expect <{0}>", actual));
        }

        public static void IsTrue(bool condition)
        {
            IsTrue(condition, "Expected true");
        }

        public static void IsTrue(bool condition, string message)
        {
            if (!condition)
            {
                throw new Exception(message);
            }
        }

        public static void IsEmpty(string value, string message)
        {
            IsTrue(value == string.Empty, message);
        }

        public static void IsNotNull(object value)
        {
            IsTrue(value != null, "Expected a value but was null");
        }
    }
}
