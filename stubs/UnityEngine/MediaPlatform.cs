// Stand-in for Unity's engine: AndroidJavaObject (reaches C# classes named as the Java ones) and JsonUtility.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.Json;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly Type type;

        // Finds the class of that full name among the loaded assemblies (this one first).
        public AndroidJavaObject(string className, params object[] args)
        {
            type = Find(className) ?? throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        static Type Find(string className)
        {
            var own = typeof(AndroidJavaObject).Assembly;
            var t = own.GetType(className);
            if (t != null) return t;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                if ((t = a.GetType(className)) != null) return t;
            try { t = Assembly.Load(own.GetName().Name).GetType(className); } catch (Exception) { }
            return t;
        }

        // Calls the class's static method of that name that takes these arguments.
        public void CallStatic(string methodName, params object[] args)
        {
            args ??= new object[0];
            var m = type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == methodName && Fits(x.GetParameters(), args));
            if (m == null) throw new Exception("java.lang.NoSuchMethodError: no static method " + methodName + " with " + args.Length + " arguments in " + type.FullName);
            try { m.Invoke(null, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        static bool Fits(ParameterInfo[] ps, object[] args) =>
            ps.Length == args.Length && ps.Select((p, i) => args[i] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok);
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        // Fills the public fields of a new T from the JSON object.
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }
}
