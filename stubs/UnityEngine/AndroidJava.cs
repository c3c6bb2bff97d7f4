// Stand-in for the Unity engine: AndroidJavaClass/AndroidJavaObject, the bridge to the Android activity's Java
// code. There is no device here: an object keeps its class name, and calls and fields give default values; static
// calls to the sign-in class go to its stand-in (SignInService).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected string m_ClassName;

		public AndroidJavaObject(string className) { m_ClassName = className; }

		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }

		public T GetStatic<T>(string fieldName) { return default(T); }
		public void CallStatic(string methodName, params object[] args) { if (m_ClassName == SignInService.ClassName) SignInService.CallStatic(methodName); }
	}
}
