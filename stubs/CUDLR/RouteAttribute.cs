/*
 * Stand-in for CUDLR's route attribute: marks a static method taking a RequestContext as the answer
 * to the requests whose path matches a pattern and whose method matches a methods pattern.
 */
using System;
using System.Text.RegularExpressions;

namespace CUDLR
{
    [AttributeUsage(AttributeTargets.Method)]
    public class RouteAttribute : Attribute
    {
        internal readonly Regex Path;
        internal readonly Regex Methods;
        internal readonly bool RunOnMainThread;

        public RouteAttribute(string pattern, string methods = "(GET|HEAD)", bool runOnMainThread = true)
        {
            Path = new Regex(pattern);
            Methods = new Regex("^(?:" + methods + ")$");
            RunOnMainThread = runOnMainThread;
        }
    }
}
