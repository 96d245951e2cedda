// Stand-in for Unity's Android bridge, written from its callers: a Java class is the C# type of the same full name in this assembly (stubs/Android/).
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal object obj;
        internal Type type;

        internal AndroidJavaObject()
        {
        }

        public AndroidJavaObject(string className, params object[] args)
        {
            type = typeof(AndroidJavaObject).Assembly.GetType(className, true);
            obj = Activator.CreateInstance(type, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DoNotWrapExceptions, null, Unwrap(args), null);
        }

        public void Call(string method, params object[] args)
        {
            Invoke(type, obj, method, args);
        }

        public T Call<T>(string method, params object[] args)
        {
            return Result<T>(Invoke(type, obj, method, args));
        }

        public T GetStatic<T>(string field)
        {
            FieldInfo f = type.GetField(field, BindingFlags.Public | BindingFlags.Static);
            PropertyInfo p = type.GetProperty(field, BindingFlags.Public | BindingFlags.Static);
            if (f == null && p == null)
                throw new MissingFieldException(type.FullName, field);
            return Result<T>(f != null ? f.GetValue(null) : p.GetValue(null));
        }

        static T Result<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)Wrap(value);
            return (T)value;
        }

        internal static AndroidJavaObject Wrap(object value)
        {
            return value == null ? null : new AndroidJavaObject { obj = value, type = value.GetType() };
        }

        static object[] Unwrap(object[] args)
        {
            return args.Select(a => a is AndroidJavaObject j ? j.obj : a).ToArray();
        }

        // a method the other side lacks throws, naming class and method, as on a phone
        internal static object Invoke(Type type, object target, string method, object[] args)
        {
            MethodInfo m = type.GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null)
                throw new MissingMethodException(type.FullName, method);
            return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, Unwrap(args), null);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            type = typeof(AndroidJavaObject).Assembly.GetType(className, true);
        }
    }

    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface)
        {
        }

        // the Java side calls back here: the C# method of that name on this proxy, as Unity does
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            return AndroidJavaObject.Wrap(AndroidJavaObject.Invoke(GetType(), this, methodName, args ?? new object[0]));
        }
    }
}
