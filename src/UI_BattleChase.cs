/*
 * Shows a one-shot animated banner with a hero icon and a state icon and word. Awake finds the
 * sprites under kuangzi, attaches an Animation holding one clip that plays once, and hides eight
 * effect children. Play must run as a coroutine: it sets the hero icon and the state sprites,
 * starts the clip, waits for it to stop, and then asks UIManager to destroy the banner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class UI_BattleChase : MonoBehaviour
{
    //Object对象
    private Animation m_Anim;
    private UISprite  m_SprIcon;

    // 状态图标 和 状态文字
    private UISprite  m_SprStateIcon;
    private UISprite  m_SprStateWord;

    /// <summary>
    /// 图集资源路径列表
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>() { "BattleItem/UI_BattleChase"};
    }

    /// <summary>
    /// 对象初始化
    /// </summary>
    void Awake()
    {
        UICommon.ScreenAutoFit(this.gameObject);

        Transform trans = transform.Find("kuangzi");
        m_SprStateIcon  = trans.Find("tupian3").GetComponent<UISprite>();
        m_SprStateWord  = trans.Find("lspz").GetComponent<UISprite>();
      

        // 添加关联
        m_Anim = (trans.gameObject).AddComponent<Animation>();
        m_Anim.clip = ResourceMgr.GetRes<AnimationClip>("Prefabs/UI/Anim/UI_BattleChase");
        // The Animation is added at runtime rather than found, and the clip is registered under
        // its own name, so Play depends on Awake having run first.
        m_Anim.AddClip(m_Anim.clip, m_Anim.clip.name);
        // Once lets isPlaying turn false after a single pass, which is what ends the wait loop in
        // Play.
        m_Anim.wrapMode = WrapMode.Once;

        // 英雄头像
        m_SprIcon = trans.Find("touxiang").GetComponent<UISprite>();
		
		// These children are found by exact name, so a missing one makes Find return null and the
		// SetActive call throw.
		transform.Find("bingdong").gameObject.SetActive(false);
		transform.Find("liuxue").gameObject.SetActive(false);
		transform.Find("chenmo").gameObject.SetActive(false);
		transform.Find("xuanyun").gameObject.SetActive(false);
		transform.Find("hunluan").gameObject.SetActive(false);
		transform.Find("zhuoshao").gameObject.SetActive(false);
		transform.Find("zhongdu").gameObject.SetActive(false);
		transform.Find("shiming").gameObject.SetActive(false);
    }

    /// <summary>
    /// 释放引用资源 
    /// </summary>
    void OnDestroy()
    {
    }

    /// <summary>
    /// 切换追击状态
    /// </summary>
    /// <param name="stateName"> 状态名称图，来自Sprite图集 </param>
    void SwitchState(string stateName)
    {
        // Example: "liuxue" gives "liuxue_1@sprite" for the icon and "liuxue_2@sprite" for the
        // word, so the atlas needs both names.
        m_SprStateIcon.spriteName   = stateName + "_1@sprite";
        m_SprStateWord.spriteName   = stateName + "_2@sprite";
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    public IEnumerator Play(int heroID, int stateID)
    {
        // 切换 英雄头像
        NGuiHelper.ChangeIconByLookID(m_SprIcon, ResWrapper.GetLookID(heroID));

        //  切换状态
        if (stateID == 120036)      SwitchState("liuxue");
        else if (stateID == 120037) SwitchState("shiming");
        else if (stateID == 120038) SwitchState("zhuoshao");
        else if (stateID == 120039) SwitchState("hunluan");
        else if (stateID == 120040) SwitchState("xuanyun");
        else if (stateID == 120041) SwitchState("bingdong");
        else if (stateID == 120042) SwitchState("zhongdu");
        else if (stateID == 120043) SwitchState("chenmo");
        
        // The clip runs even when stateID matched none of the eight cases; the state sprites then
        // stay as they were. The loop after it yields null and so rechecks once per frame, and
        // only when it ends is the destroy step reached.
        m_Anim.Play();

        // 等待动画播放完成
        while (m_Anim.isPlaying)
            yield return null;

        // 播放结束，释放资源
        UIManager.DestroyBattleChase();
    }

  
}
