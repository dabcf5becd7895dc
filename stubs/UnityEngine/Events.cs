// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>): runtime listeners added
// in code, and persistent calls as the inspector wires them (target object, method name, optional fixed
// argument, or the event's own argument), called by reflection. Persistent calls run first, then runtime
// listeners; a listener whose target object is destroyed is skipped. Instantiate copies the persistent
// calls, with targets inside the copied tree pointing into the copy, and drops the runtime listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    /// <summary>
    /// Persistent calls are resolved to a MethodInfo by FindMethod when they are added, so a
    /// missing method throws then rather than at Invoke. UnityEvent and UnityEvent&lt;T0&gt; only
    /// supply argument types and run the lists they share through UnityEventBase.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }

    public abstract class UnityEventBase : ICloneableStandIn
    {
        sealed class PersistentCall
        {
            public Object target; public string methodName; public PersistentListenerMode mode; public object argument; public MethodInfo method;
        }
        readonly List<PersistentCall> persistent = new List<PersistentCall>();
        readonly List<Delegate> runtime = new List<Delegate>();

        // The argument types of the event (none for UnityEvent, T0 for UnityEvent<T0>).
        internal abstract Type[] EventArgumentTypes { get; }

        // A call as the inspector wires it: with no argument, or (UnityEvent<T0>) with the event's argument
        // when the method takes it.
        public void AddPersistentListener(Object target, string methodName)
        {
            if (EventArgumentTypes.Length > 0 && FindMethod(target, methodName, EventArgumentTypes, false) != null) AddPersistent(target, methodName, PersistentListenerMode.EventDefined, null);
            else AddPersistent(target, methodName, PersistentListenerMode.Void, null);
        }
        public void AddPersistentListener(Object target, string methodName, int argument) { AddPersistent(target, methodName, PersistentListenerMode.Int, argument); }
        public void AddPersistentListener(Object target, string methodName, float argument) { AddPersistent(target, methodName, PersistentListenerMode.Float, argument); }
        public void AddPersistentListener(Object target, string methodName, string argument) { AddPersistent(target, methodName, PersistentListenerMode.String, argument); }
        public void AddPersistentListener(Object target, string methodName, bool argument) { AddPersistent(target, methodName, PersistentListenerMode.Bool, argument); }
        public void AddPersistentListener(Object target, string methodName, Object argument) { AddPersistent(target, methodName, PersistentListenerMode.Object, argument); }

        void AddPersistent(Object target, string methodName, PersistentListenerMode mode, object argument)
        {
            if ((object)target == null) throw new ArgumentNullException(nameof(target));
            var types = mode == PersistentListenerMode.Void ? Type.EmptyTypes
                : mode == PersistentListenerMode.EventDefined ? EventArgumentTypes
                : new[] { mode == PersistentListenerMode.Object ? (argument?.GetType() ?? typeof(Object)) : mode == PersistentListenerMode.String ? typeof(string) : argument.GetType() };
            var method = FindMethod(target, methodName, types, mode == PersistentListenerMode.Object);
            if (method == null)
                throw new ArgumentException("No method " + target.GetType().Name + "." + methodName + "(" + string.Join(", ", types.Select(t => t.Name)) + ") for a persistent call");
            persistent.Add(new PersistentCall { target = target, methodName = methodName, mode = mode, argument = argument, method = method });
        }

        // Public or not, on the target's type or a base type, with the given parameter types.
        static MethodInfo FindMethod(Object target, string name, Type[] types, bool objectArgument)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    var ps = m.GetParameters();
                    if (ps.Length != types.Length) continue;
                    bool ok = true;
                    for (int i = 0; i < ps.Length && ok; i++)
                        ok = objectArgument ? typeof(Object).IsAssignableFrom(ps[i].ParameterType) && ps[i].ParameterType.IsAssignableFrom(types[i])
                                            : ps[i].ParameterType == types[i];
                    if (ok) return m;
                }
            return null;
        }

        public int GetPersistentEventCount() { return persistent.Count; }

        protected void AddRuntime(Delegate listener) { runtime.Add(listener); }
        /// <summary>
        /// This removes only the first registration equal to the delegate, so a listener added
        /// twice still runs once. Unity's RemoveListener drops every runtime call with that target
        /// and method.
        /// </summary>
        protected void RemoveRuntime(Delegate listener) { runtime.Remove(listener); }

        internal static bool AllowInvoke(object target) { return !(target is Object o) || o; }

        // As Unity: the calls are taken at the start of Invoke (listeners added meanwhile wait for the next one).
        protected Delegate[] RuntimeListeners() { return runtime.ToArray(); }
        protected void InvokePersistent(object[] eventArgs)
        {
            foreach (var c in persistent.ToArray())
            {
                if (!AllowInvoke(c.target)) continue;
                var callArgs = c.mode == PersistentListenerMode.Void ? null : c.mode == PersistentListenerMode.EventDefined ? eventArgs : new[] { c.argument };
                try { c.method.Invoke(c.method.IsStatic ? null : c.target, callArgs); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }

        object ICloneableStandIn.CloneFor(object newOwner, Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var c in persistent)
                copy.persistent.Add(new PersistentCall
                {
                    target = Remap(c.target, map), methodName = c.methodName, mode = c.mode, method = c.method,
                    argument = c.argument is Object o ? Remap(o, map) : c.argument
                });
            return copy;
        }
        static Object Remap(Object o, Dictionary<Object, Object> map) { return (object)o != null && map.TryGetValue(o, out var m) ? m : o; }
    }

    public class UnityEvent : UnityEventBase
    {
        internal override Type[] EventArgumentTypes { get { return Type.EmptyTypes; } }
        public void AddListener(UnityAction call) { AddRuntime(call); }
        public void RemoveListener(UnityAction call) { RemoveRuntime(call); }
        public void Invoke()
        {
            var listeners = RuntimeListeners();
            InvokePersistent(null);
            foreach (UnityAction l in listeners) if (AllowInvoke(l.Target)) l();
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        static readonly Type[] argTypes = { typeof(T0) };
        internal override Type[] EventArgumentTypes { get { return argTypes; } }
        public void AddListener(UnityAction<T0> call) { AddRuntime(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveRuntime(call); }
        public void Invoke(T0 arg0)
        {
            var listeners = RuntimeListeners();
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> l in listeners) if (AllowInvoke(l.Target)) l(arg0);
        }
    }
}
