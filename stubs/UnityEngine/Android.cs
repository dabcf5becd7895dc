// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNI): a Java class name
// is looked up among the C# stand-ins of the Java plug-ins in this assembly, which carry the Java class's
// full name (org.videolan.MediaFileHandler is the C# class org.videolan.MediaFileHandler; a nested Java
// class a.B$C is a.B+C), and its members are called by name.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public static class AndroidJNI
    {
        /// <summary>
        /// Both calls do nothing and return 0 in this stub, while Unity attaches the calling thread
        /// to the Java VM (and detaches it again) and returns 0 on success.
        /// </summary>
        public static int AttachCurrentThread() { return 0; }
        public static int DetachCurrentThread() { return 0; }
    }

    public class AndroidJavaObject : IDisposable
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic;
        protected Type type;
        // The stand-in object behind this reference (null for a class reference).
        public object Target { get; protected set; }

        protected AndroidJavaObject() { }
        internal AndroidJavaObject(object target) { Target = target; type = target.GetType(); }
        public AndroidJavaObject(string className, params object[] args)
        {
            type = FindClass(className);
            var values = Unwrap(args);
            var ctor = type.GetConstructors(BindingFlags.Instance | Any).FirstOrDefault(c => Fits(c.GetParameters(), values));
            if (ctor == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: no constructor of " + className + " takes " + values.Length + " arguments");
            Target = Invoke(() => ctor.Invoke(Convert(ctor.GetParameters(), values)));
        }

        protected static Type FindClass(string className)
        {
            var t = typeof(AndroidJavaObject).Assembly.GetType(className.Replace('$', '+'));
            if (t == null) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            return t;
        }
        static object[] Unwrap(object[] args) { return (args ?? new object[0]).Select(a => a is AndroidJavaObject j ? j.Target ?? j : a).ToArray(); }
        static bool Fits(ParameterInfo[] ps, object[] values)
        {
            if (ps.Length != values.Length) return false;
            for (int i = 0; i < ps.Length; i++)
            {
                var pt = ps[i].ParameterType;
                if (values[i] == null) { if (pt.IsValueType) return false; continue; }
                if (!pt.IsInstanceOfType(values[i]) && !(pt.IsPrimitive && values[i].GetType().IsPrimitive)) return false;
            }
            return true;
        }
        static object[] Convert(ParameterInfo[] ps, object[] values)
        {
            return ps.Select((p, i) => values[i] == null || p.ParameterType.IsInstanceOfType(values[i]) ? values[i] : System.Convert.ChangeType(values[i], p.ParameterType)).ToArray();
        }
        static object Invoke(Func<object> call)
        {
            try { return call(); }
            catch (TargetInvocationException e) { throw new AndroidJavaException(e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
        }
        static T Wrap<T>(object r)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return r == null ? default(T) : (T)(object)(r as AndroidJavaObject ?? new AndroidJavaObject(r));
            if (r == null) return default(T);
            return typeof(T).IsInstanceOfType(r) ? (T)r : (T)System.Convert.ChangeType(r, typeof(T));
        }

        object CallMember(bool isStatic, string name, object[] args)
        {
            var values = Unwrap(args);
            var flags = Any | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            var m = type.GetMethods(flags).FirstOrDefault(x => x.Name == name && Fits(x.GetParameters(), values));
            if (m == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: " + type.FullName + "." + name + " with " + values.Length + " arguments");
            return Invoke(() => m.Invoke(isStatic ? null : Target, Convert(m.GetParameters(), values)));
        }
        object GetMember(bool isStatic, string name)
        {
            var flags = Any | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            var f = type.GetField(name, flags);
            if (f != null) return f.GetValue(isStatic ? null : Target);
            var p = type.GetProperty(name, flags);
            if (p == null) throw new AndroidJavaException("java.lang.NoSuchFieldError: " + type.FullName + "." + name);
            return Invoke(() => p.GetValue(isStatic ? null : Target));
        }
        void SetMember(bool isStatic, string name, object value)
        {
            var flags = Any | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            var f = type.GetField(name, flags);
            if (f != null) f.SetValue(isStatic ? null : Target, value);
            else type.GetProperty(name, flags).SetValue(isStatic ? null : Target, value);
        }

        public void Call(string methodName, params object[] args) { CallMember(false, methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Wrap<T>(CallMember(false, methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { CallMember(true, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(CallMember(true, methodName, args)); }
        public T Get<T>(string fieldName) { return Wrap<T>(GetMember(false, fieldName)); }
        public T GetStatic<T>(string fieldName) { return Wrap<T>(GetMember(true, fieldName)); }
        public void Set<T>(string fieldName, T value) { SetMember(false, fieldName, value); }
        public void SetStatic<T>(string fieldName, T value) { SetMember(true, fieldName, value); }
        public IntPtr GetRawClass() { return new IntPtr(type.GetHashCode()); }
        /// <summary>
        /// Does nothing in this stub, so the reference stays usable after Dispose. Unity releases
        /// the Java object's global reference here.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { type = FindClass(className); }
    }
}
