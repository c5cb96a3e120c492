// Stand-in for the Unity engine's AndroidJavaObject (headless build): there is no Android here.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal AndroidJavaObject() { }

		public FieldType GetStatic<FieldType>(string fieldName) { throw new NotSupportedException("No Android here"); }

		public ReturnType Call<ReturnType>(string methodName, params object[] args) { throw new NotSupportedException("No Android here"); }

		public void Call(string methodName, params object[] args) { throw new NotSupportedException("No Android here"); }

		public void Dispose() { }
	}
}
