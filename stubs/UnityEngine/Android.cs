// Part of the stand-in for the Unity engine, which is not here: the bridge to the device's Java
// side (AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable) and the on-screen keyboard.
using System;
using System.Globalization;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	/// <summary>
	/// Stands in for a Java object: each call is written to standard output as one line, with the
	/// class name, the member and the arguments. Objects asked for come back as further stand-ins
	/// named after the member; a runnable posted with runOnUiThread is run at once.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		private readonly string m_className;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_className = className;
			Console.WriteLine("AndroidJava: new " + className + "(" + _Format(args) + ")");
		}

		/// <summary>
		/// A class, or an object handed back by the Java side: nothing is called to make it.
		/// </summary>
		internal AndroidJavaObject(string className)
		{
			m_className = className;
		}

		public void Call(string methodName, params object[] args)
		{
			_Call(methodName, args);
			if (methodName == "runOnUiThread")
			{
				foreach (object arg in args)
				{
					if (arg is AndroidJavaRunnable)
						((AndroidJavaRunnable)arg)();
				}
			}
		}

		public void CallStatic(string methodName, params object[] args)
		{
			_Call(methodName, args);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			_Call(methodName, args);
			return _Result<T>(methodName);
		}

		public T GetStatic<T>(string fieldName)
		{
			Console.WriteLine("AndroidJava: " + m_className + "." + fieldName);
			return _Result<T>(fieldName);
		}

		public void Dispose()
		{
		}

		private void _Call(string methodName, object[] args)
		{
			Console.WriteLine("AndroidJava: " + m_className + "." + methodName + "(" + _Format(args) + ")");
		}

		/// <summary>
		/// An object asked for is a further stand-in, named after the member; other values are
		/// their type's default.
		/// </summary>
		private T _Result<T>(string memberName)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(m_className + "." + memberName);
			return default(T);
		}

		private static string _Format(object[] args)
		{
			string[] parts = new string[args.Length];
			for (int i = 0; i < args.Length; ++i)
			{
				object arg = args[i];
				if (arg == null)
					parts[i] = "null";
				else if (arg is string)
					parts[i] = "\"" + arg + "\"";
				else if (arg is AndroidJavaObject)
					parts[i] = ((AndroidJavaObject)arg).m_className;
				else if (arg is AndroidJavaRunnable)
					parts[i] = "<runnable>";
				else
					parts[i] = Convert.ToString(arg, CultureInfo.InvariantCulture);
			}
			return string.Join(", ", parts);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}

	public enum TouchScreenKeyboardType
	{
		NumberPad = 4,
		NamePhonePad = 6
	}

	/// <summary>
	/// The on-screen keyboard: active until the host types into it (Player.Type).
	/// </summary>
	public sealed class TouchScreenKeyboard
	{
		private string m_text;
		internal bool m_isActive = true;

		private TouchScreenKeyboard(string text)
		{
			m_text = text;
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert)
		{
			Player.s_keyboard = new TouchScreenKeyboard(text);
			return Player.s_keyboard;
		}

		public string text { get { return m_text; } set { m_text = value; } }
		public bool active { get { return m_isActive; } }
	}
}
