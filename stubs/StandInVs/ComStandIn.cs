// Stand-in for Visual Studio's COM objects: a transparent proxy that serves an EnvDTE / CommandBars interface from a
// plain managed object. A call reaches the object's public method of the same name and argument count (properties
// as get_X / set_X, events as add_X / remove_X); a member the object lacks fails with NotImplementedException.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace StandInVs
{
    public sealed class ComStandIn : RealProxy, IRemotingTypeInfo
    {
        readonly object target;
        readonly Type[] interfaces;

        ComStandIn(Type primary, object target, Type[] more) : base(primary)
        {
            this.target = target;
            interfaces = new[] { primary }.Concat(more).ToArray();
        }

        public string TypeName { get; set; }

        /// <summary>The object behind a proxy made here; null for anything else.</summary>
        public static object TargetOf(object proxy)
        {
            return proxy != null && RemotingServices.IsTransparentProxy(proxy) ? (RemotingServices.GetRealProxy(proxy) as ComStandIn)?.target : null;
        }

        public bool CanCastTo(Type fromType, object o)
        {
            return interfaces.Any(fromType.IsAssignableFrom);
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            if (call.MethodName == "GetType" && call.ArgCount == 0)
            {
                // GetType gives the target's managed type here, where a real COM object gives
                // System.__ComObject.
                return new ReturnMessage(target.GetType(), null, 0, call.LogicalCallContext, call);
            }
            object[] args = call.Args;
            MethodInfo method = Find(call.MethodName, args);
            if (method == null)
            {
                return new ReturnMessage(new NotImplementedException("Stand-in Visual Studio: " + target.GetType().Name + "." + call.MethodName), call);
            }
            ParameterInfo[] parameters = method.GetParameters();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == Missing.Value)
                {
                    args[i] = parameters[i].HasDefaultValue ? parameters[i].DefaultValue : null;
                }
            }
            try
            {
                object result = method.Invoke(target, args);
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException ex)
            {
                // The target's exception reaches the add-in as is; a failing real COM call gives
                // an exception made from its HRESULT, usually COMException.
                return new ReturnMessage(ex.InnerException, call);
            }
        }

        MethodInfo Find(string name, object[] args)
        {
            IEnumerable<MethodInfo> candidates = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == name && m.GetParameters().Length == args.Length);
            return candidates.FirstOrDefault(m => m.GetParameters().Select((p, i) => args[i] == null || p.ParameterType.IsByRef || p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok))
                ?? candidates.FirstOrDefault();
        }

        /// <summary>The proxy serving an object as the given interfaces.</summary>
        public static T Create<T>(object target, params Type[] more)
        {
            return (T)new ComStandIn(typeof(T), target, more).GetTransparentProxy();
        }
    }

    /// <summary>A stand-in object with its one proxy, so that the add-in sees the same COM object each time.</summary>
    public abstract class ComObject<T> where T : class
    {
        T com;

        public T Com => com ?? (com = ComStandIn.Create<T>(this, MoreInterfaces));

        protected virtual Type[] MoreInterfaces => Type.EmptyTypes;
    }
}
