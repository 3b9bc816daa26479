// Stand-in for Unity's AndroidJavaObject/AndroidJavaClass: answers the JNI calls the app makes, from settings.
// Settings (environment variables, read on each call):
//   NORLARIO_BUILD_NUMBER  AltetiaUtils.getBuildNumber(activity)  default "1.0.0000001" (VV.MM.PPBBBBB: version 1.0.00, build 00001;
//                          normalised by the app to "1.0.00.00001", whose first three parts "1.0.00" key the CMS settings)
//   NORLARIO_LANGUAGE      AltetiaUtils.getLanguageCode()         default "en"
//   NORLARIO_REGION        AltetiaUtils.getRegionCode()           default "US"
// Every call that asks something of the device prints one line "[Android] <class>.<method>(<args>)".
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal const string BuildNumberSetting = "NORLARIO_BUILD_NUMBER";
		internal const string LanguageSetting = "NORLARIO_LANGUAGE";
		internal const string RegionSetting = "NORLARIO_REGION";
		internal const string DefaultBuildNumber = "1.0.0000001";
		internal const string DefaultLanguage = "en";
		internal const string DefaultRegion = "US";

		private const string UnityPlayer = "com.unity3d.player.UnityPlayer";
		private const string Activity = "com.unity3d.player.UnityPlayerActivity";
		private const string AltetiaUtils = "com.altetia.utils.AltetiaUtils";
		private const string MainActivity = "com.customdisney.MIIBCyteraMainActivity";
		private const string Intent = "android.content.Intent";
		private const string Uri = "android.net.Uri";
		private const string JavaFile = "java.io.File";
		private const string JavaString = "java.lang.String";

		internal readonly string m_ClassName;
		/** The object's value: a path (File), an address (Uri), a text (String). */
		internal string m_Value;
		/** An Intent's action, type and extras, in the order they were set. */
		internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public AndroidJavaObject(string className, params object[] args)
		{
			m_ClassName = className;
			if (className == JavaFile || className == JavaString)
			{
				m_Value = args != null && args.Length > 0 ? Describe(args[0]) : string.Empty;
			}
		}

		/// <summary>
		/// The body is empty here, whereas Unity's Dispose releases the reference to the Java
		/// object.
		/// </summary>
		public void Dispose()
		{
		}

		public T GetStatic<T>(string fieldName)
		{
			if (m_ClassName == UnityPlayer && fieldName == "currentActivity")
			{
				Print(fieldName, null);
				return Answer<T>(new AndroidJavaObject(Activity) { m_Value = "currentActivity" });
			}
			if (m_ClassName == Intent && fieldName == "ACTION_SEND")
			{
				return Answer<T>("android.intent.action.SEND");
			}
			if (m_ClassName == Intent && fieldName == "EXTRA_STREAM")
			{
				return Answer<T>("android.intent.extra.STREAM");
			}
			throw Unknown(fieldName);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			if (m_ClassName == AltetiaUtils)
			{
				switch (methodName)
				{
					case "getBuildNumber":
						Print(methodName, args);
						return Answer<T>(Setting(BuildNumberSetting, DefaultBuildNumber));
					case "getLanguageCode":
						Print(methodName, args);
						return Answer<T>(Setting(LanguageSetting, DefaultLanguage));
					case "getRegionCode":
						Print(methodName, args);
						return Answer<T>(Setting(RegionSetting, DefaultRegion));
				}
			}
			if (m_ClassName == Uri && methodName == "fromFile" && args.Length == 1 && args[0] is AndroidJavaObject)
			{
				return Answer<T>(new AndroidJavaObject(Uri) { m_Value = "file://" + ((AndroidJavaObject)args[0]).m_Value });
			}
			throw Unknown(methodName);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			if (m_ClassName == MainActivity && methodName == "setFlurrySessionKey")
			{
				Print(methodName, args);
				return;
			}
			throw Unknown(methodName);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			if (m_ClassName == Intent)
			{
				switch (methodName)
				{
					case "setAction":
						m_Fields.Add(new KeyValuePair<string, string>("act", Describe(args[0])));
						return Answer<T>(this);
					case "setType":
						m_Fields.Add(new KeyValuePair<string, string>("typ", Describe(args[0])));
						return Answer<T>(this);
					case "putExtra":
						m_Fields.Add(new KeyValuePair<string, string>(Describe(args[0]), Describe(args[1])));
						return Answer<T>(this);
				}
			}
			if (m_ClassName == JavaFile && methodName == "exists")
			{
				Print(methodName, args, m_ClassName + "(" + m_Value + ")");
				return Answer<T>(File.Exists(m_Value));
			}
			throw Unknown(methodName);
		}

		public void Call(string methodName, params object[] args)
		{
			// Unity would start the intent's activity on the device, but this only prints the
			// call.
			if (m_ClassName == Activity && methodName == "startActivity")
			{
				Print(methodName, args);
				return;
			}
			throw Unknown(methodName);
		}

		public override string ToString()
		{
			return Describe(this);
		}

		private static string Setting(string name, string fallback)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? fallback : value;
		}

		private static T Answer<T>(object value)
		{
			if (typeof(T) == typeof(AndroidJavaObject) && value is string)
			{
				value = new AndroidJavaObject(JavaString) { m_Value = (string)value };
			}
			return (T)value;
		}

		/** Prints "[Android] receiver.member(args)"; receiver defaults to the class name, args null prints a field. */
		private void Print(string member, object[] args, string receiver = null)
		{
			string line = "[Android] " + (receiver ?? m_ClassName) + "." + member;
			if (args != null)
			{
				List<string> parts = new List<string>();
				foreach (object arg in args)
				{
					parts.Add(Describe(arg));
				}
				line += "(" + string.Join(", ", parts) + ")";
			}
			Console.Out.WriteLine(line);
		}

		private static string Describe(object value)
		{
			AndroidJavaObject obj = value as AndroidJavaObject;
			if (obj == null)
			{
				return value == null ? "null" : value.ToString();
			}
			if (obj.m_ClassName == Intent)
			{
				List<string> parts = new List<string>();
				foreach (KeyValuePair<string, string> field in obj.m_Fields)
				{
					parts.Add(field.Key + "=" + field.Value);
				}
				return "Intent { " + string.Join(" ", parts) + " }";
			}
			if (obj.m_ClassName == JavaFile)
			{
				return "File(" + obj.m_Value + ")";
			}
			return obj.m_Value ?? obj.m_ClassName;
		}

		/// <summary>
		/// Any member without an answer throws InvalidOperationException here, where Unity would
		/// pass the call through JNI to Java.
		/// </summary>
		private Exception Unknown(string member)
		{
			return new InvalidOperationException("The Android stand-in has no answer for " + m_ClassName + "." + member);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
			: base(className)
		{
		}
	}
}
