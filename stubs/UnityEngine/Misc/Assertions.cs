// Stand-in for Unity's UnityEngine.Assertions namespace: one game file imports it but calls
// nothing from it, so only the failure exception is here.
using System;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage)
            : base(string.IsNullOrEmpty(userMessage) ? message : message + "\n" + userMessage)
        {
        }
    }
}
