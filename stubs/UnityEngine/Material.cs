// Stand-in for the Unity engine: Material and Shader. Nothing is drawn; a material keeps the properties set on it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Shader shader;
		private Dictionary<string, object> m_Props = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }

		public Texture mainTexture;
		public Vector2 mainTextureOffset;

		public bool HasProperty(string propertyName) { return m_Props.ContainsKey(propertyName); }
		public void SetColor(string propertyName, Color value) { m_Props[propertyName] = value; }
		public Color GetColor(string propertyName) { object v; return m_Props.TryGetValue(propertyName, out v) && v is Color ? (Color)v : default(Color); }
		public void SetFloat(string propertyName, float value) { m_Props[propertyName] = value; }
		public void SetTexture(string propertyName, Texture value) { m_Props[propertyName] = value; }
		public void SetVector(string propertyName, Vector4 value) { m_Props[propertyName] = value; }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new Shader here, while Unity's Shader.Find returns null for a shader it
		/// does not know.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
}
