// Stands in for Unity's Android bridge: Java classes and objects resolve to the types of namespace Android, called by reflection, and only on Android.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal readonly object target;
		internal Type type;

		internal AndroidJavaObject(object target) { this.target = target; type = target?.GetType(); }

		public void Call(string methodName, params object[] args) { Invoke(type, target, methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return As<T>(Invoke(type, target, methodName, args)); }
		/// <summary>
		/// Dispose does nothing in this stub, unlike Unity, where it releases the object's Java
		/// reference.
		/// </summary>
		public void Dispose() { }

		internal static object Invoke(Type type, object target, string name, object[] args)
		{
			args = args ?? new object[0];
			BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
			// A method is chosen here by name and argument count only, taking the first match,
			// unlike Unity, which looks up the Java method by a signature built from the argument
			// types.
			MethodInfo m = type.GetMethods(flags).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
			if (m == null) throw new MissingMethodException(type.FullName, name);
			ParameterInfo[] ps = m.GetParameters();
			object[] a = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
				a[i] = args[i] == null || ps[i].ParameterType.IsInstanceOfType(args[i]) ? args[i] : Convert.ChangeType(args[i], ps[i].ParameterType, CultureInfo.InvariantCulture);
			return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, a, null);
		}

		internal static T As<T>(object v)
		{
			if (v == null) return default(T);
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(v);
			return v is T t ? t : (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(null)
		{
			if (Application.platform != RuntimePlatform.Android) throw new Exception("JNI: no Java VM off Android: " + className);
			string last = className.Substring(className.LastIndexOf('.') + 1);
			type = typeof(AndroidJavaClass).Assembly.GetTypes().FirstOrDefault(t => t.Namespace == "Android" && t.Name == last);
			if (type == null) throw new TypeLoadException("java.lang.ClassNotFoundException: " + className);
		}

		public void CallStatic(string methodName, params object[] args) { Invoke(type, null, methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return As<T>(Invoke(type, null, methodName, args)); }

		public T GetStatic<T>(string fieldName)
		{
			FieldInfo f = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
			if (f != null) return As<T>(f.GetValue(null));
			PropertyInfo p = type.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static);
			if (p == null) throw new MissingFieldException(type.FullName, fieldName);
			return As<T>(p.GetValue(null));
		}
	}

	public static class AndroidJNI
	{
		/// <summary>
		/// This stub always returns 0 and attaches nothing, while Unity attaches the calling thread
		/// to the Java VM.
		/// </summary>
		public static int AttachCurrentThread() { return 0; }
	}
}
