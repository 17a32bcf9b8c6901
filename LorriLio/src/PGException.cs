/*
 * Exception whose message puts the failing class and method names after a fixed library error
 * prefix.
 */
using System;

namespace LorriLio
{
    public class PGException : Exception {
        public PGException(string className, string methodName, string message)
            : base("Error occured in population genetic library. Class name:" + className + ", method name:" + methodName + "\nError:" + message) {
        }
    }
}
