/*
 * Component base that keeps a completion callback and four strings (target path, atlas, sprite and
 * UI name) in protected fields for subclasses; Start and Update do nothing.
 */
using UnityEngine;

public class UIAnimBase : MonoBehaviour {

	protected UIAnimCompleteCallback m_CompleteCallback;
	protected string m_TargetPath;
	protected string m_AtlasName;
	protected string m_SpriteName;
	protected string m_UIName;
	
	public static bool s_UIAnimPlay = false;
	
	void Start () {
	}
	
	void Update () {
	}
	
	public void SetCompleteCallback(UIAnimCompleteCallback callback)
	{
		m_CompleteCallback = callback;
	}
	
	/// <summary>
	/// Stores the four strings as given, with no checks, so null or empty values pass through
	/// unchanged.
	/// </summary>
	public void InitData(string targetPath, string atlasName, string spriteName, string uiName)
	{
		m_TargetPath = targetPath;
		m_AtlasName = atlasName;
		m_SpriteName = spriteName;
		m_UIName = uiName;
	}
}
