// Replacement for the NGUI interface kit: the image widgets (UIBasicSprite, UISprite, UITexture) and the atlas and
// font assets they name (UIAtlas, UISpriteData, UIFont). Nothing is drawn; names, sizes and fill are held.
using System.Collections.Generic;
using UnityEngine;

public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced }
	public enum Flip { Nothing, Horizontally }

	float m_FillAmount = 1f;
	public Type type;
	public Flip flip;

	public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName = "";
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
	Material m_Material;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

	// the prefab's material is not shipped: a placeholder texture answers a blank one
	public Material material
	{
		get { if (m_Material == null && gameObject.isPlaceholder) m_Material = new Material((Shader)null) { name = name }; return m_Material; }
		set { m_Material = value; }
	}
}

public class UISpriteData
{
	public string name;
	public int width;
	public int height;
}

public class UIAtlas : MonoBehaviour
{
	List<UISpriteData> m_Sprites = new List<UISpriteData>();

	// The atlas art is not shipped: a placeholder atlas answers a blank entry for a name it does not hold yet.
	public UISpriteData GetSprite(string name)
	{
		UISpriteData data = m_Sprites.Find(s => s.name == name);
		if (data == null && gameObject.isPlaceholder) m_Sprites.Add(data = new UISpriteData { name = name });
		return data;
	}
}

public class UIFont : MonoBehaviour
{
}
