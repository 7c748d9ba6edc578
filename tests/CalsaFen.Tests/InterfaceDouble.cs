/*
 * Builds a runtime proxy for an interface, so a test supplies only the members it needs, each as a
 * function of the call arguments.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace CalsaFen.Tests
{
    /// <summary>
    /// An instance of an interface whose members answer from the functions given by member name;
    /// a member with no function returns its type's default value.
    /// </summary>
    internal class InterfaceDouble<T> : RealProxy where T : class
    {
        private readonly Dictionary<string, Func<object[], object>> members = new Dictionary<string, Func<object[], object>>();

        private InterfaceDouble()
            : base(typeof(T))
        {
        }

        internal static T Create(params (string Name, Func<object[], object> Answer)[] answers)
        {
            InterfaceDouble<T> proxy = new InterfaceDouble<T>();
            foreach (var answer in answers)
            {
                // A name given twice keeps its last function.
                proxy.members[answer.Name] = answer.Answer;
            }
            return (T)proxy.GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage message)
        {
            IMethodCallMessage call = (IMethodCallMessage)message;
            MethodInfo method = (MethodInfo)call.MethodBase;
            // Stripping "get_" lets a property getter answer under the property name; setters keep
            // their "set_" name.
            string name = method.Name.StartsWith("get_", StringComparison.Ordinal) ? method.Name.Substring(4) : method.Name;
            object result = null;
            Func<object[], object> answer;

            // The arguments arrive as an object array, so each function casts them itself, as the
            // doubles in the tests do.
            if (this.members.TryGetValue(name, out answer))
            {
                result = answer(call.Args);
            }
            else if (method.ReturnType.IsValueType && method.ReturnType != typeof(void))
            {
                // Unanswered members return null for reference types and void, and a zeroed value
                // such as 0 or false for value types.
                result = Activator.CreateInstance(method.ReturnType);
            }

            // No out arguments are passed back, only the return value.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }
}
