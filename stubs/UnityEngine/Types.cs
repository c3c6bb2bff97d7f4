// Stand-in for the Unity engine: Types (a type looked up by its name in a named assembly).
namespace UnityEngine
{
	public sealed class Types
	{
		public static System.Type GetType(string typeName, string assemblyName)
		{
			return System.Type.GetType(typeName + ", " + assemblyName);
		}
	}
}
