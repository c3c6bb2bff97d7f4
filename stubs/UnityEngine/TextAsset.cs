// Stand-in for the Unity engine: TextAsset (a text file of the game's resources).
namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] m_Bytes = new byte[0];
		public string text => Resources.DecodeText(m_Bytes);
	}
}
