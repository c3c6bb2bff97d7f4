/*
 * Manages a glow background for the pub screens. Awake hides both glow sprites, setting guangmang2
 * to 0.6 alpha at 800x800. Start plays a looping light animation, loading the clip first if there
 * is no Animation component. GetLight hands out an instance placed under a given parent, scaled
 * and drawn at the parent's depth.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 酒馆背景管理
/// 管理酒馆场景的光照效果、背景动画、黑色遮罩等视觉效果
/// </summary>
public class UI_PubsBackground : MonoBehaviour
{
    private GameObject m_SprLightBg; //光晕层
    private GameObject m_SprBackBg;
    private Animation m_LightAnim;

    private void Awake()
    {
        m_SprLightBg = transform.Find("guangmang2").gameObject;
        m_SprLightBg.GetComponent<UISprite>().alpha = 0.6f;
        m_SprBackBg = transform.Find("guangmang1").gameObject;
        m_SprLightBg.GetComponent<UISprite>().SetDimensions(800, 800);
        m_SprBackBg.SetActive(false);
        SetBgActive(false);
    }
    private void Start()
    {
        m_LightAnim = gameObject.GetComponent<Animation>();

        // If the prefab already carries an Animation, it is played as is; otherwise the clip is
        // loaded from a bundle.
        if (m_LightAnim == null)
        {
            CreateLightAnim();
        }
        else
        {
            m_LightAnim.Play();
        }
    }
    private void CreateLightAnim()
    {
		List<string> resName = new List<string>();
		resName.Add("Prefabs/UI/Anim/light");
		StartCoroutine(ResourceMgr.LoadResBundle(resName, () =>
		{
			m_LightAnim = gameObject.AddComponent<Animation>();
			m_LightAnim.clip = ResourceMgr.GetRes<AnimationClip>("Prefabs/UI/Anim/light");
			// The clip reference is taken before ReleaseRes is called. The clip is then added
			// under its own name and played on loop.
			ResourceMgr.ReleaseRes("Prefabs/UI/Anim/light", false);
			m_LightAnim.AddClip(m_LightAnim.clip, m_LightAnim.clip.name);
			m_LightAnim.playAutomatically = true;
			m_LightAnim.wrapMode = WrapMode.Loop;
			m_LightAnim.Play();
		}));
    }
    public void SetBgActive(bool isDis)
    {
        m_SprLightBg.SetActive(isDis);
    }
    private void SetLightDepth(GameObject obj)
    {
        // Copies the parent's UIWidget depth, so the parent must have a UIWidget.
        m_SprLightBg.GetComponent<UISprite>().depth = obj.GetComponent<UIWidget>().depth;
    }
    public void ShowBlackBG()
    {
        UIManager.GrayShade(-1, this.gameObject);
    }
    public static List<string> GetResName()
    {
        return new List<string>() { "Pubs/UI_PubsBackground" };
    }
    /// <summary>
    /// 获取光效背景并挂到指定父节点下
    /// </summary>
    public static UI_PubsBackground GetLight(GameObject parent, float Scale = 0.3f)
    {
        UI_PubsBackground obj;
        // If this UI is already registered, a copy is made so the registered instance stays where
        // it is; otherwise the managed instance itself is used.
        if (UIManager.UIExist<UI_PubsBackground>())
        {
            obj = (UI_PubsBackground)Instantiate(UIManager.GetPubsBackground());
        }
        else
        {
            obj = UIManager.GetPubsBackground();
        }

        // The UIPanel is removed so the glow is no longer drawn by its own panel once it is placed
        // under the parent.
        if (obj.GetComponent<UIPanel>() != null)
        {
            Destroy(obj.GetComponent<UIPanel>());
        }

        obj.transform.parent = parent.transform;
        obj.name = "UI_PubsBackground";
        obj.transform.localPosition = new Vector3(0, 0, 0);
        // The default scale of 0.3 shrinks the 800x800 glow to 240x240 in the parent's space.
        obj.transform.localScale = new Vector3(Scale, Scale, Scale);
        obj.SetLightDepth(parent);
        obj.SetBgActive(true);

        return obj;
    }
    void OnDestroy()
    {
        UIManager.RemoveDict<UI_PubsBackground>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }
}
