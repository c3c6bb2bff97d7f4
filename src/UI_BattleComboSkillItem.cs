/*
 * Runs a battle HUD panel: a row of hero portrait buttons with HP and soul bars, floating
 * skill-name labels, combo banners with a running damage total, aim markers and a warning marker
 * that follow 3D points. Awake finds template children by path, styles them and hides them, and
 * every visible element is later a clone of one of these templates. InitData rebuilds the row from
 * a sorted hero list and keys buttons, bars, states and HP fractions by hero index. FadeIn then
 * slides the row up and, when the slide ends, builds the 3D glow effects and sets the static
 * s_isAnimPlaying flag that gates clicks. SetSoulBar, SetByHeroState and Die feed into
 * SetBtnEffectShow, which switches a portrait's glow on or off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Awake looks up fixed child paths, so the prefab must contain all of them: a missing path makes
/// the Find result null and the next member access throws.
/// </summary>
public class UI_BattleComboSkillItem : MonoBehaviour {

    /// <summary>
    /// Receives the hero index that m_BtnList stores for the clicked "guangxiao" button.
    /// </summary>
    public delegate void Btn_Role_Click(int positionIndex);   //点击角色回调函数
    /// <summary>
    /// Static, so it is shared by every instance. It becomes true when a FadeIn slide ends and
    /// false in FadeOut. setPlaySkill drops clicks while it is false, and Update shows the effect
    /// models only while it is true.
    /// </summary>
    public static bool s_isAnimPlaying = false;   //播放回合动画发动技能结束后下半部分图标变化用

    /// <summary>
    /// Clone template for portraits whose SuperClass is 2 or less. m_HeroItem2 is the template for
    /// SuperClass above 2 and also carries the second soul bar "zi2".
    /// </summary>
    GameObject m_HeroItem = null;
    GameObject m_HeroItem2 = null;
    GameObject m_SkillItem = null;
    GameObject m_uiWenzhang = null;
    GameObject m_uiKezhi = null;
    /// <summary>
    /// Live clone of the combo damage template. SetComboSkillAnim replaces it, and it is null when
    /// no combo is shown.
    /// </summary>
    GameObject m_DamageLabel = null;
    /// <summary>
    /// Live clone of the "chixu" child, made by CreateBarAnim and removed by DestroyBarAnim.
    /// </summary>
    GameObject m_BarAnim = null;
    /// <summary>
    /// Hidden template for aim markers. Awake gives it an Animation component, and PlayAimAnim
    /// clones it.
    /// </summary>
    GameObject m_AnimAim = null;
    UISprite m_AnimBar = null;

    /// <summary>
    /// Parent of every portrait clone. FadeIn and FadeOut move only this object, so the whole row
    /// slides as one.
    /// </summary>
    GameObject m_HeroBtnParent;

    /// <summary>
    /// Control state per hero index. AddHeroBtn creates each entry as NORMAL before it calls
    /// SetSoulBar, because SetSoulBar reads the entry directly and would throw on a missing key.
    /// </summary>
    Dictionary<int, UnitSpecialStates> m_HeroState;
    Dictionary<int, GameObject> m_HeroItemList = new Dictionary<int, GameObject>();   //头像按钮列表
    /// <summary>
    /// Maps each portrait's "guangxiao" child back to its hero index, which BtnClick needs to
    /// resolve a click.
    /// </summary>
    Dictionary<GameObject, int> m_BtnList = new Dictionary<GameObject, int>();        //按钮物体
    List<GameObject> m_HeroEffect = new List<GameObject>();                           //特效物体
    /// <summary>
    /// Target HP fraction from 0 to 1 per index, written by SetHPBar. Update eases the "huang" mask
    /// toward it, and a value of exactly 0 makes ifHeroEnable return false.
    /// </summary>
    Dictionary<int, float> m_HPScaleList = new Dictionary<int, float>();
    /// <summary>
    /// The lagging "huang" mask sprite per index. Update shrinks it toward m_HPScaleList.
    /// </summary>
    Dictionary<int, UISprite> m_HeroHPList = new Dictionary<int, UISprite>();
    /// <summary>
    /// Root returned by UICommon.CreateUI3DModel. It is null until the first FadeIn callback
    /// delivers it, and DestroyAllItem sets it back to null.
    /// </summary>
    GameObject m_ModelParent;

    /// <summary>
    /// Hero indexes in sorted display order. FadeIn and SetBtnEffectShow walk this list to match
    /// effect children to portraits.
    /// </summary>
    List<int> m_HeroIndexs;

    /// <summary>
    /// Cleared by the first InitData call.
    /// </summary>
    bool m_FirstCreate = true;

    /// <summary>
    /// Result of UICommon.ScreenAutoFit. Its x component feeds the layout offsets in InitData and
    /// CreatePlayerBtnEffect.
    /// </summary>
    Vector2 m_UIScale;

    /// <summary>
    /// PlayerData.SystemTime taken when a cover is pressed. OnPress compares the release time
    /// against it to choose between a delayed and an immediate tip close.
    /// </summary>
    long ClickTime;
    /// <summary>
    /// Number of heroes in the current combo. While it is zero, SetComboSkillDamage shows nothing.
    /// It also sets the vertical offset of the combo banners.
    /// </summary>
    int m_ComboNum;

    Btn_Role_Click OnClickEvent;
    /// <summary>
    /// The last added hero with SuperClass above 2. It selects the second soul bar and the
    /// effect_uiskill_3 model.
    /// </summary>
    BattleDisp_HeroData m_MajorHeroData;   //主控角色

    /// <summary>
    /// One model descriptor per portrait, filled by CreatePlayerBtnEffect during FadeIn and reset
    /// by InitData.
    /// </summary>
    List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();

    /// <summary>
    /// Asset paths this panel loads. OnDestroy releases the same list, so any path added here is
    /// also released there.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string> { "Prefabs/UI/BattleItem/UI_BattleComboSkillItem",
                                  "Prefabs/UI/Icons/Frame/GetPowerAnim",
                                  "Prefabs/UI/Anim/miaozhun",
                                  "Prefabs/Effects/Battle/effect_uiskill_1",
                                  "Prefabs/Effects/Battle/effect_uiskill_3"
        };
    }

    void OnDestroy()
    {
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void Awake()
    {
        // The autofit scale is stored first because later layout code reads m_UIScale.x.
        m_UIScale = UICommon.ScreenAutoFit(gameObject);

        UILabel combolabel = transform.Find("comboskill/jinengmingzi").GetComponent<UILabel>();
        NGuiHelper.SetDoubleColorFont(combolabel, new Color(1.0f, 1.0f, 0.0f), new Color(1.0f, 0.14f, 0f));

        m_HeroItem = transform.Find("zhuheji").gameObject;
        m_HeroItem.SetActive(false);

        m_HeroItem2 = transform.Find("zhuheji1").gameObject;
        m_HeroItem2.SetActive(false);

        // A left pivot puts the bar to the right of its origin, so scaling x shrinks the bar
        // toward its left edge.
        UISprite zhuheji0 = m_HeroItem.transform.Find("zi").GetComponent<UISprite>();
        zhuheji0.pivot = UIWidget.Pivot.Left;

        UISprite zhuheji1 = m_HeroItem2.transform.Find("zi").GetComponent<UISprite>();
        zhuheji1.pivot = UIWidget.Pivot.Left;

        UISprite zhuheji2 = m_HeroItem2.transform.Find("zi2").GetComponent<UISprite>();
        zhuheji2.pivot = UIWidget.Pivot.Left;


        // Hides the template children before anything is cloned, so every portrait starts with
        // them hidden.
        m_HeroItem.transform.Find("zhujie").gameObject.SetActive(false);
        m_HeroItem2.transform.Find("zhujie").gameObject.SetActive(false);
        m_HeroItem.transform.Find("guangxiao2").gameObject.SetActive(false);
        m_HeroItem2.transform.Find("guangxiao2").gameObject.SetActive(false);

        m_SkillItem = transform.Find("comboskill").gameObject;
        m_SkillItem.SetActive(false);

        m_uiWenzhang = transform.Find("wenzhang").gameObject;

        UILabel wenzhanglabel = m_uiWenzhang.transform.Find("wengzhangmingzi").GetComponent<UILabel>();
        NGuiHelper.SetDoubleColorFont(wenzhanglabel, new Color(1.0f, 1.0f, 0.0f), new Color(1.0f, 0.14f, 0f));
        m_uiWenzhang.SetActive(false);

        m_AnimAim = transform.Find("miaozhun").gameObject;
        // The clip is registered under its own name and not played automatically. Clones animate
        // only when PlayAimAnim calls Play.
        Animation anim = m_AnimAim.gameObject.AddComponent<Animation>();
        anim.clip = UICommon.GetAssetFromDict<AnimationClip>("Anim/miaozhun");
        anim.AddClip(anim.clip, anim.clip.name);
        anim.playAutomatically = false;
        m_AnimAim.SetActive(false);
        //combo
        transform.Find("chixu").gameObject.SetActive(false);
        transform.Find("zhuijiji/damage").gameObject.SetActive(false);
        transform.Find("zhuijiji/xiaozhuiji").gameObject.SetActive(false);
        transform.Find("zhuijiji/zhuzhuiji").gameObject.SetActive(false);

        UILabel comoText1 = transform.Find("zhuijiji/xiaozhuiji/zj").GetComponent<UILabel>();
        NGuiHelper.SetLabelStyle(comoText1, 1, Color.black, new Color(1f, 0.92156863f, 0f),
                                 new Color(1f, 0.6431373f, 0f), "FZHTJW");

        comoText1 = transform.Find("zhuijiji/zhuzhuiji/fadong").GetComponent<UILabel>();
        NGuiHelper.SetLabelStyle(comoText1, 1, Color.black, new Color(0.9490196f, 0.015686275f, 0f),
                                 new Color(1f, 0.5803922f, 0.39607844f), "FZHTJW");

        UILabel comoText2 = transform.Find("zhuijiji/damage/heji").GetComponent<UILabel>();
        comoText2.text = GameData.GetLocalText("UI_BattleComboSkillItem", "ComboDamage");
        NGuiHelper.SetLabelStyle(comoText2, 1, Color.black, Color.yellow, new Color(1f, 0.6666667f, 0f), "FZYHJT");

        UILabel comoText3 = transform.Find("zhuijiji/damage/heji_sz").GetComponent<UILabel>();
        comoText3.pivot = UIWidget.Pivot.Left;
        // Starting text of the damage number. SetComboSkillDamage overwrites it on the clone.
        comoText3.text = "0";
        NGuiHelper.SetLabelStyle(comoText3, 1, Color.black, Color.yellow, new Color(1f, 0.6666667f, 0f), "FZYHJT");
        // hero btn parent
        m_HeroBtnParent = new GameObject();
        m_HeroBtnParent.transform.parent = transform;
        m_HeroBtnParent.transform.localPosition = Vector3.zero;
        m_HeroBtnParent.transform.localScale = Vector3.one;
        m_HeroBtnParent.name = "HeroBtn";

        // The template stays hidden. CreateObjKezhi hands out active clones of it.
        m_uiKezhi = transform.Find("kz_zu").gameObject;
        m_uiKezhi.SetActive(false);
    }

    /// <summary>
    /// Returns an active clone of the "kz_zu" template. It is instantiated without a parent, so the
    /// caller places it and destroys it.
    /// </summary>
    public GameObject CreateObjKezhi()
    {
        GameObject Ob = Instantiate(m_uiKezhi) as GameObject;
        Ob.SetActive(true);

        return Ob;
    }

    /// <summary>
    /// The clone follows pos3d projected into UI space for 2.5 seconds. In parallel it waits 2
    /// seconds, shrinks to 0.1 over 0.5 seconds and then destroys itself, so it lives about 2.5
    /// seconds in all.
    /// </summary>
    public void PlayAimAnim(Vector3 pos3d)
    {
        GameObject aim = Instantiate(m_AnimAim) as GameObject;
        aim.transform.parent = m_AnimAim.transform.parent;
        aim.transform.localScale = m_AnimAim.transform.localScale;
        aim.SetActive(true);
        aim.animation.Play();
        iAction.AddAction(aim, new ActionUIFollow3D(2.5f, aim.transform, Battle_Manager.Camera3D, Battle_Manager.CameraUI, pos3d, Vector3.zero));
        iAction.AddAction(aim, new ActionSequence(new ActionInterval(2f),
                                                  new ActionScaleTo(0.5f, new Vector3(0.1f, 0.1f, 0.1f)),
                                                  new ActionCallback(() => { Destroy(aim); })));
    }


    void setPlaySkill(int HeroIndex)
    {
        // Clicks go through only after a FadeIn slide has finished and never during a PvE replay.
        // OnClickEvent comes from InitData, so a click before any InitData would find it null.
        if (s_isAnimPlaying && !BattleDisp_Util.IsModePveReplay)    //非回放状态
        {
            OnClickEvent(HeroIndex);
        }
    }

    #region public


    /// <summary>
    /// Destroys every clone and effect from the last InitData and replaces the collections with
    /// fresh ones. m_HeroState and m_HeroIndexs are not touched here because InitData replaces them
    /// right after.
    /// </summary>
    void DestroyAllItem()
    {
        // 清空特效
        if (m_HeroEffect.Count > 0)
        {
            for (int i = 0; i < m_HeroEffect.Count; i++)
            {
                Destroy(m_HeroEffect[i]);
            }
        }
        //清空按钮
        if (m_BtnList.Count > 0)
        {
            foreach (KeyValuePair<GameObject, int> item in m_BtnList)
            {
                GameObject btn = item.Key;
                Destroy(btn);
            }
        }
        // 清空头像信息
        if (m_HeroItemList.Count > 0)
        {
            foreach (KeyValuePair<int, GameObject> item in m_HeroItemList)
            {
                GameObject parent = item.Value;
                Destroy(parent);
            }
        }
        Destroy(m_ModelParent);
        m_ModelParent = null;
        m_MajorHeroData = null;

        m_HeroItemList.Clear();
        m_HeroHPList = new Dictionary<int, UISprite>();
        m_HPScaleList = new Dictionary<int, float>();
        m_HeroEffect = new List<GameObject>();
        m_BtnList = new Dictionary<GameObject, int>();
    }

    // Run counter per glow sprite. A loop keeps going only while the counter it started with is current.
    Dictionary<UISprite, int> m_GlowRuns = new Dictionary<UISprite, int>();

    /// <summary>
    /// Steps the sprite through frames named "1" to "6", holding each frame for two rendered
    /// frames. With flag set it restarts itself after frame 6 and loops until the glow of that
    /// sprite is turned off or started again. Without flag it hides the sprite after one pass.
    /// </summary>
    IEnumerator Dely(UISprite btn, bool flag = false)
    {
        // Takes the sprite's run counter at start. SetBtnEffectShow raises the counter on each
        // call, so an older loop sees a mismatch after its current pass and stops. For example, a
        // loop started at 3 ends after frame "6" once a call has moved the counter to 4.
        int run = 0;
        m_GlowRuns.TryGetValue(btn, out run);
        for (int i = 1; i < 7; i++)
        {
            // The frames "1" to "6" come from the GetPowerAnim atlas that SetBtnEffectShow assigns
            // before it starts the loop.
            btn.spriteName = i.ToString();
            yield return null;
            yield return null;
        }

        if (btn != null)
        {
            if (flag)
            {
                if (m_GlowRuns.ContainsKey(btn) && m_GlowRuns[btn] == run)
                    StartCoroutine(Dely(btn, true));
            }
            else
            {
                btn.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Pops the portrait to 1.2 scale and eases it back to 1 over 0.2 seconds. Clearing first
    /// restarts the pop instead of stacking scale actions.
    /// </summary>
    public void GetPowerAnim(int HeroIndex)
    {
        if (m_HeroItemList.ContainsKey(HeroIndex))
        {
            iAction.ClearAction(m_HeroItemList[HeroIndex], false);
            m_HeroItemList[HeroIndex].transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            iAction.AddAction(m_HeroItemList[HeroIndex], new ActionScaleTo(0.2f, Vector3.one));
        }
    }

    //排序
    int SortHeroDatas (BattleDisp_HeroData hero1, BattleDisp_HeroData hero2)
    {
        if (hero1.HeroInfo.Identity < (int)HeroOrSoldierType.Boss && hero2.HeroInfo.Identity >= (int)HeroOrSoldierType.Boss)
            return 1;

        if (hero1.HeroInfo.Identity >= (int)HeroOrSoldierType.Boss && hero2.HeroInfo.Identity < (int)HeroOrSoldierType.Boss)
            return -1;

        if (hero1.HeroIndex > hero2.HeroIndex)
            return 1;
        else if (hero1.HeroIndex < hero2.HeroIndex)
            return -1;
        else
            return 0;
    }

    /// <summary>
    /// 初始化列表 
    /// </summary>
    public void InitData(List<BattleDisp_HeroData> heroDatas, Btn_Role_Click clickEvent)
    {
        // Clears the previous row first, so calling InitData again rebuilds the row instead of
        // adding to it.
        DestroyAllItem();

        // Sorts the caller's list in place, so the caller also sees the new order.
        heroDatas.Sort(SortHeroDatas);

        m_HeroIndexs = new List<int>();
        OnClickEvent = clickEvent;
        m_HeroState = new Dictionary<int, UnitSpecialStates>();

        m_ModelSourceList = new List<UICommon.UI3DData>();

        float defaultScale = Screen.width / 1136f;

        for (int i = 0; i < heroDatas.Count; i++)
        {
            BattleDisp_HeroData hero = heroDatas[i];
            if (hero == null)
                continue;

            GameObject newBtn = AddHeroBtn(hero, hero.HeroIndex);

            //移动效果
            Vector3 delMove2 = new Vector3(heroDatas.Count * -75 + 340 + i * 110,
                                           -Screen.height / 2.0f / defaultScale + 60f - 190f * (2f - m_UIScale.x),
                                           0f) + new Vector3(0f, 50f, 0f) * (16f / 9f / ((float)Screen.width / (float)Screen.height) - 1) * 3f;
            // The base x is count·-75 + 340 + i·110, so three heroes get 115, 225 and 335 before
            // the +60 shift. The base y is -height/2/defaultScale + 60 - 190·(2 - UIScale.x), plus
            // 150·(16/9 ÷ aspect - 1), and that last term is zero at a 16:9 screen.
            if (!m_FirstCreate)
            {
                newBtn.transform.localPosition = delMove2 + new Vector3(0f, 200f, 0f);
            }

            // Every button moves 60 to the right, so three heroes end at x 175, 285 and 395.
            delMove2 += new Vector3(60f, 0f, 0f);

            // Raises heroes with SuperClass above 1 by 8·(2 - UIScale.x). At a UI scale of 1 that
            // is 8 units.
            if (hero.SuperClass > 1)
            {
                delMove2 += new Vector3(0f, 8f * (2f - m_UIScale.x), 0f);
            }

            newBtn.transform.localPosition = delMove2;
            m_HeroIndexs.Add(hero.HeroIndex);
        }

        m_FirstCreate = false;
        // Setting mIsMove to true lets FadeIn pass its guard, so a rebuilt row slides up even when
        // the old row was already up.
        mIsMove = true;
        FadeIn();
    }

    /// <summary>
    /// Queues one model descriptor at the frame's world position plus a small offset. Its name is
    /// the hero index, which matches the index-based paths that FadeIn and SetBtnEffectShow look up
    /// under m_ModelParent.
    /// </summary>
    void CreatePlayerBtnEffect(GameObject pos, int index)
    {
        UICommon.UI3DData data = new UICommon.UI3DData();

        // Only the major hero with SuperClass above 1 gets the effect_uiskill_3 model; every other
        // hero gets effect_uiskill_1.
        if (m_MajorHeroData != null && index == m_MajorHeroData.HeroIndex && m_MajorHeroData.SuperClass > 1)
        {
            data.ModelPath = "Prefabs/Effects/Battle/effect_uiskill_3";
        }
        else
        {
            data.ModelPath = "Prefabs/Effects/Battle/effect_uiskill_1";
        }


        data.IsCharacter = true;
        data.Pos = pos.transform.position + new Vector3(0.15f * m_UIScale.x + 0.01f, -0.015f, 0f);
        data.name = index.ToString();
        data.Z = 19f;
        
        data.Rot = new Vector3(16f, 90f, 0f);
        data.ActionName = new List<string>();
        m_ModelSourceList.Add(data);
    }

    //加入按钮--添加新角色
    GameObject AddHeroBtn(BattleDisp_HeroData heroData, int index)
    {
        GameObject hero = null;

        // A hero with SuperClass above 2 uses the second template and becomes the major hero. If
        // several qualify, the last one added wins.
        if (heroData.SuperClass > 2)
        {
            hero = m_HeroItem2;
            m_MajorHeroData = heroData;
        }
        else
        {
            hero = m_HeroItem;
        }

        GameObject Ob = Instantiate(hero) as GameObject;
        // The clone name always uses the first template's name, even when the clone comes from the
        // second template.
        Ob.name = m_HeroItem.name + "_" + index;
        Ob.transform.parent = m_HeroBtnParent.transform;
        Ob.transform.localScale = m_HeroItem.transform.localScale;

        UISprite frame = Ob.transform.Find("frame").GetComponent<UISprite>();
        NGuiHelper.ChangeHeroSmallFrameByRare(frame, heroData.Rare);

        UISprite mask = Ob.transform.Find("huang").GetComponent<UISprite>();
        mask.pivot = UIWidget.Pivot.Left;

        UISprite zi = Ob.transform.Find("lv").GetComponent<UISprite>();
        zi.pivot = UIWidget.Pivot.Left;

        UISprite renwu = Ob.transform.Find("renwu").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(renwu, heroData.HeroInfo.ID);

        GameObject GuangGao = Ob.transform.Find("cover").gameObject;
        // The cover gets a 120 by 120 collider that opens the press tooltip. The cover is shown
        // only in the disabled states that SetByHeroState sets.
        GuangGao.AddComponent<BoxCollider>().size = new Vector3(120f, 120f, 1f);
        UIEventListener.Get(GuangGao).onPress = OnPress;
        GuangGao.SetActive(false);

        // The star template stays hidden, and one clone is made per star, 9 units apart. Star 3
        // gives x offsets 0, 9 and 18.
        GameObject star = Ob.transform.Find("star").gameObject;
        star.SetActive(false);
        for (int i = 0; i < heroData.Star; i++)
        {
            GameObject newStar = Instantiate(star) as GameObject;
            newStar.name = "star_" + i;
            newStar.SetActive(true);
            newStar.transform.parent = star.transform.parent;

            newStar.transform.localScale = star.transform.localScale;
            newStar.transform.localPosition = star.transform.localPosition + new Vector3(9 * i, 0, 0);
        }

        GameObject xuanyun = Ob.transform.Find("xuanyun").gameObject;
        xuanyun.SetActive(false);

        GameObject tupia = Ob.transform.Find("tupia").gameObject;
        tupia.SetActive(false);

        UILabel biansheng = Ob.transform.Find("biansheng").GetComponent<UILabel>();
        biansheng.gameObject.SetActive(false);

        Ob.transform.Find("jt").gameObject.SetActive(false);

        // In guild, PvE and PvE replay modes, "jt" is shown if any of the hero's tags equals a
        // stage BUFF entry at position (int)HeroTagType.Attacker or later.
        if (BattleDisp_Util.IsModeGuildBattle || BattleDisp_Util.IsModePve || BattleDisp_Util.IsModePveReplay)
        {
            tbl_StageInfo stageInfo = StageWrapper.GetStageStatic();

            List<int> heroTag = new List<int>(heroData.HeroInfo.Tag);
            for (int i = (int)HeroTagType.Attacker; i < stageInfo.BUFF.Length; i++)
            {
                if (heroTag.Contains(stageInfo.BUFF[i]))
                {
                    Ob.transform.Find("jt").gameObject.SetActive(true);
                    break;
                }
            }
        }


        // Clicks on "guangxiao" go to BtnClick, which resolves the hero index through m_BtnList.
        GameObject btn = Ob.transform.Find("guangxiao").gameObject;
        UIEventListener.Get(btn).onClick = BtnClick;

        Ob.transform.Find("wenzheng_iocn").gameObject.SetActive(false);
        Ob.transform.Find("chixu").gameObject.SetActive(false);
        Ob.transform.Find("plus").gameObject.SetActive(false);

        // Dictionary.Add throws on a repeated key, so two heroes with the same HeroIndex in one
        // InitData call would throw here.
        m_BtnList.Add(btn, index);
        Ob.SetActive(true);
        m_HeroItemList.Add(index, Ob);

        // The state must exist before SetSoulBar runs, and the portrait must already be in
        // m_HeroItemList, because both bar setters return early for unknown indexes.
        m_HeroState[index] = UnitSpecialStates.UNIT_STATE_NORMAL;
        // 小技能相关信息
        SetHPBar(heroData.CurHP, heroData.MaxHP, index, false);
        SetSoulBar(heroData.CurSP, GameConfig.MaxSoulValue, index, false);

        return Ob;
    }

    public void setMorphHeroPic(int RoleIndex, int HeroID, int SuperClass = 0)
    {
        // Swaps only the portrait icon. An unknown index is ignored.
        if (m_HeroItemList.ContainsKey(RoleIndex))
        {
            GameObject obj = m_HeroItemList[RoleIndex];
            UISprite renwu = obj.transform.Find("renwu").GetComponent<UISprite>();
            NGuiHelper.ChangeIconByID( renwu, HeroID );
        }
    }

    public void setHeroMorphTimes(int RoleIndex, int time)
    {
        if (!m_HeroItemList.ContainsKey(RoleIndex)) return;

        GameObject objTemp = m_HeroItemList[RoleIndex];
        UILabel biansheng = (objTemp.transform.Find("biansheng")).GetComponent<UILabel>();

        // A time below 1 hides the label. Otherwise the localized "TimeRemaining" text is
        // formatted with the time.
        if (time < 1)
        {
            biansheng.gameObject.SetActive(false);
        }
        else
        {
            biansheng.gameObject.SetActive(true);
            biansheng.text = System.String.Format(GameData.GetLocalText("UI_BattleComboSkillItem", "TimeRemaining"), time);
            NGuiHelper.SetLabelFont(biansheng, 1, Color.black, "FZHTJW");
        }
    }

    /// <summary>
    /// 播放技能头像动作 －－－－－－－－－－－－－－－－－－－－－－－
    /// </summary>
    public void SetNormalSkill(int heroIndex, int heroID, tbl_SkillInfo skillInfo, int skillLv, Vector3 pos)
    {
        //固定UI比例（玩家主动技,动画比例分别为1,0.7）
        float normalScale = skillInfo.SkillType == (int)BattleUnitSkillType.COMMON_ATTACK ? 1.0f : 0.7f;

        // 缩放比例（大招比例较大）
        float factor = skillInfo.SkillType == (int)BattleUnitSkillType.COMMON_ATTACK && !Battle_Manager.IsAutoBattle ? 1.5f : 1.0f;

        // The clone's scale is the template scale times factor: 1.5 for a COMMON_ATTACK outside
        // auto battle, otherwise 1. normalScale, 1 or 0.7, is the first ActionUIFollow3D argument
        // below.
        GameObject obj = Instantiate(m_SkillItem) as GameObject;
        // The clone goes under the template's grandparent, so it is not affected by the hidden
        // "comboskill" transform.
        obj.transform.parent = m_SkillItem.transform.parent.parent;
        obj.transform.localScale = m_SkillItem.transform.localScale * factor;
        obj.SetActive(true);

        UILabel skillName = obj.transform.Find("jinengmingzi").GetComponent<UILabel>();

        if (skillInfo.SkillType == (int)BattleUnitSkillType.COMMON_ATTACK || skillInfo.SkillType == (int)BattleUnitSkillType.TEAM_ATTACK)
        {
            // A heroID of -1 falls back to the plain table name.
            if (heroID != -1)
            {
                if (BattleDisp_Util.IsModeSimulate)
                {
                    skillName.text = SkillWrapper.GetSkillNameChange(skillInfo.ID, heroID, SkillWrapper.SkillNameChangeType.Player);
                }
                else if (BattleDisp_Util.IsModePlunderReplay)
                {
                    // In a plunder replay the side depends on who watches. If the viewer is the
                    // attacker, indexes below 6 get the Player name. If not, the mapping is
                    // reversed, so index 7 watched by the defender gets the Player name.
                    if (PlayerData.PID == PlayerData.CurPVPBattle.AttackerID)
                    {
                        if (heroIndex < 6)
                        {
                            skillName.text = SkillWrapper.GetSkillNameChange(skillInfo.ID, heroID, SkillWrapper.SkillNameChangeType.Player);
                        }
                        else
                        {
                            skillName.text = SkillWrapper.GetSkillNameChange(skillInfo.ID, heroID, SkillWrapper.SkillNameChangeType.Enemy);
                        }
                    }
                    else
                    {
                        if (heroIndex < 6)
                        {
                            skillName.text = SkillWrapper.GetSkillNameChange(skillInfo.ID, heroID, SkillWrapper.SkillNameChangeType.Enemy);
                        }
                        else
                        {
                            skillName.text = SkillWrapper.GetSkillNameChange(skillInfo.ID, heroID, SkillWrapper.SkillNameChangeType.Player);
                        }
                    }
                }
                else
                {
                    // In every other mode, index 6 and above gets the Enemy name and lower indexes
                    // get the Player name.
                    if (heroIndex >= 6)
                    {
                        skillName.text = SkillWrapper.GetSkillNameChange(skillInfo.ID, heroID, SkillWrapper.SkillNameChangeType.Enemy);
                    }
                    else
                    {
                        skillName.text = SkillWrapper.GetSkillNameChange(skillInfo.ID, heroID, SkillWrapper.SkillNameChangeType.Player);
                    }
                }
            }
            else
            {
                skillName.text = skillInfo.Name;
            }
        }
        else
        {
            skillName.text = skillInfo.Name;
        }

        // The level suffix is added only when skillLv is not -1, the skill is not a chase, combo
        // or back attack, and the hero's Identity is one of the four listed. For example, level 3
        // gives "Name Lv.3".
        if (skillLv != -1 && skillInfo.SkillType != (int)BattleUnitSkillType.CHASE_SKILL && skillInfo.SkillType != (int)BattleUnitSkillType.COMBO_SKILL
            && skillInfo.SkillType != (int)BattleUnitSkillType.BACK_ATTACK)
        {
            tbl_HeroInfo heroTbl = HeroWrapper.FindHeroInfo(heroID);
            //神兽技能添加等级大数字
            if (heroTbl.Identity == (int)HeroOrSoldierType.Hero || heroTbl.Identity == (int)HeroOrSoldierType.Enemy ||
                heroTbl.Identity == (int)HeroOrSoldierType.Boss || heroTbl.Identity == (int)HeroOrSoldierType.Divinity)
            {
                skillName.text = skillName.text + " Lv." + skillLv.ToString();
            }
        }

        // COMMON_ATTACK names use a white-to-yellow gradient. Other types keep the template
        // gradient.
        if (skillInfo.SkillType == (int)BattleUnitSkillType.COMMON_ATTACK)
        {
            skillName.gradientTop = Color.white;
            skillName.gradientBottom = Color.yellow;
        }

        // The label follows pos in UI space, and then DestroyItem runs as the last step of the
        // sequence.
        iAction.AddAction(obj, new ActionSequence(
                                  new ActionUIFollow3D(normalScale, obj.transform, Battle_Manager.Camera3D, Battle_Manager.CameraUI, pos, Vector3.zero),
                                  new ActionCallback(DestroyItem)));
    }

    void DestroyItem(UnityEngine.Object obj)
    {
        Destroy(obj);
    }

    /// <summary>
    /// Clicks from buttons not in m_BtnList are ignored.
    /// </summary>
    void BtnClick(GameObject obj)
    {
        if (m_BtnList.ContainsKey(obj))
        {
            setPlaySkill(m_BtnList[obj]);
        }
        else
        {
            //已经死亡或者没有创建
        }
    }
    //调整血条比例
    public void SetHPBar(float curBlood, float maxBlood, int index, bool isAnim = true)
    {
        // Only indexes 0 to 5 have bars, so higher indexes return without any change.
        if (index >= 6) return;

        if( !m_HeroItemList.ContainsKey(index) ) {
            Debug.Log( "Index " + index + " is null" );
            return;
        }
        UISprite zi = m_HeroItemList[index].transform.Find("lv").GetComponent<UISprite>();

        // Clamps the ratio to between 0 and 1. For example, 30 of 120 HP gives 0.25.
        float scale = Mathf.Min(1f, Mathf.Max(0f, curBlood / maxBlood));
        // The green bar jumps at once. The "huang" mask behind it is eased down later by Update,
        // which gives a trailing damage strip.
        zi.transform.localScale = new Vector3(scale, 1f, 1f);

        UISprite mask = m_HeroItemList[index].transform.Find("huang").GetComponent<UISprite>();
        m_HPScaleList[index] = scale;
        m_HeroHPList[index] = mask;


    }
    //调整技能条比例
    public void SetSoulBar(float curMp, float maxMp, int index, bool isAnim = true)
    {
        // Only indexes 0 to 5 that are in the row are updated.
        if ( index >= 6 || !m_HeroItemList.ContainsKey(index) ) return;

        GameObject zi = m_HeroItemList[index].transform.Find("zi").gameObject;

        // The fraction is clamped, so any value at or above maxMp fills the first bar.
        float scale = Mathf.Min(1f, Mathf.Max(0f, curMp / maxMp));

        if (isAnim)
        {
            iAction.AddAction(zi, new ActionScaleTo(0.3f, new Vector3(scale, 1f, 1f)));
        }
        else
        {
            zi.transform.localScale = new Vector3(scale, 1f, 1f);
        }

        // For the major hero with SuperClass above 2, the second bar shows the part above one full
        // bar. At 1.5 times maxMp the first bar is 1 and the second is 0.5.
        if (m_MajorHeroData != null && index == m_MajorHeroData.HeroIndex && m_MajorHeroData.SuperClass > 2)
        {
            GameObject secondBar = m_HeroItemList[index].transform.Find("zi2").gameObject;

            float scale2 = Mathf.Min(1f, Mathf.Max(0f, curMp / maxMp - 1f));

            if (isAnim)
            {
                iAction.AddAction(secondBar, new ActionScaleTo(0.3f, new Vector3(scale2, 1f, 1f)));
            }
            else
            {
                secondBar.transform.localScale = new Vector3(scale2, 1f, 1f);
            }
        }

        // The glow turns on only when the bar is full and ifHeroEnable passes. Otherwise the glow
        // is hidden, and an animated update also pops the portrait.
        if (scale >= 1 && ifHeroEnable(m_HeroState[index],index))
        {
            SetBtnEffectShow(index, true);
        }
        else
        {
            SetBtnEffectShow(index, false);
            if (isAnim)
            {
                GetPowerAnim(index);
            }
            
        }
    }

    /// <summary>
    /// Returns false for stun, sleep, frozen, silence and chaos, and also when the recorded HP
    /// fraction is exactly 0.
    /// </summary>
    bool ifHeroEnable(UnitSpecialStates state, int index)
    {
        if (state == UnitSpecialStates.UNIT_STATE_STUN || state == UnitSpecialStates.UNIT_STATE_SLEEP
           || state == UnitSpecialStates.UNIT_STATE_FROZEN || state == UnitSpecialStates.UNIT_STATE_SILENCE
           || state == UnitSpecialStates.UNIT_STATE_CHAOS || (m_HPScaleList.ContainsKey(index) && m_HPScaleList[index] == 0))
        {
            return false;
        }
        return true;

    }

    /// <summary>
    /// 设置角色某个状态（正常状态，晕眩状态眩晕状态，睡眠状态睡眠，混乱...）
    /// </summary>
    public void SetByHeroState(int heroIndex, UnitSpecialStates state)
    {
        if (!m_HeroItemList.ContainsKey(heroIndex)) return;
        GameObject heroObj = m_HeroItemList[heroIndex];

        GameObject mask = heroObj.transform.Find("cover").gameObject;
        UISprite abnormalState = heroObj.transform.Find("tupia").GetComponent<UISprite>();
        UISprite renwu = heroObj.transform.Find("renwu").GetComponent<UISprite>();
        m_HeroState[heroIndex] = state;

        if (m_HeroState.ContainsKey(heroIndex))
        {
            m_HeroState[heroIndex] = state;
        }
        else
        {
            m_HeroState.Add(heroIndex, state);
        }

        // Each of these five states greys the icon, hides the glow and shows the cover with its
        // tooltip. It also shows "tupia" with the icon from the table looked up by the enum name.
        // A missing table row leaves the previous sprite on it.
        switch (state)
        {
            case UnitSpecialStates.UNIT_STATE_STUN://眩晕不可释放技能
            case UnitSpecialStates.UNIT_STATE_CHAOS://混乱不可释放技能
            case UnitSpecialStates.UNIT_STATE_SLEEP://睡眠不可释放技能
            case UnitSpecialStates.UNIT_STATE_FROZEN://冰冻不可释放技能
            case UnitSpecialStates.UNIT_STATE_SILENCE://沉默不可释放技能
                renwu.color = Color.grey;
                SetBtnEffectShow(heroIndex, false);

                mask.SetActive(true);
                abnormalState.gameObject.SetActive(true);
                tbl_AbnormalStateInfo tbl = GameData.GetAbnormalStateInfo(state.ToString());

                if (tbl != null )
                {
                    NGuiHelper.ChangeAbnormalStateIconByID(abnormalState, tbl.ID);
                }
                break;
            // Any other state clears the disabled look. The glow comes back only if the "zi" bar
            // is already full and the HP fraction is above 0.
            default:
                mask.SetActive(false);
                abnormalState.gameObject.SetActive(false);
                renwu.color = Color.white;


                GameObject xue = m_HeroItemList[heroIndex].transform.Find("zi").gameObject;
                if (xue.transform.localScale.x >= 1 && m_HPScaleList[heroIndex] > 0)
                {
                    SetBtnEffectShow(heroIndex, true);
                }
                break;
        }
    }

    #endregion public

    #region action
    /// <summary>
    /// Pressing a portrait cover shows the "Enable" tip and schedules it to close after 4 seconds.
    /// Clearing actions on this object first cancels any close that is still pending.
    /// </summary>
    private void OnPress(GameObject go, bool state)
    {
        if (state == true)
        {
            // Copies the keys so the loop reads a fixed snapshot of the row.
            List<int> keyList = new List<int>(m_HeroItemList.Keys);

            for (int i = 0, size = keyList.Count; i < size; i++)
            {
                int key = keyList[i];
                if (go == m_HeroItemList[key].transform.Find("cover").gameObject)
                {
                    UI_CommonTips.OffTips();
                    ClickTime = PlayerData.SystemTime;

                    iAction.ClearAction(this.gameObject, false);
                    UI_CommonTips.ShowVerticalTips(m_HeroItemList[key].transform.Find("cover").gameObject,
                        GameData.GetLocalText("UI_BattleComboSkillItem", "Enable"), TipsBgType.HorizontalBottomLeft,
                        new Vector3(-56f, -40f, 0f));

                    iAction.AddActionWithCallback(this.gameObject, new ActionInterval(4.0f), () =>
                    {
                        UI_CommonTips.OffTips();
                    });
                }
            }
        }
        else
        {
            // On release, a press shorter than 1000 SystemTime units keeps the tip up for one more
            // second. A longer press closes it at once.
            iAction.ClearAction(this.gameObject, false);
            if (PlayerData.SystemTime <= ClickTime + 1000)
            {
               iAction.AddActionWithCallback(this.gameObject, new ActionInterval(1.0f), () =>
                        {
                            UI_CommonTips.OffTips();
                        });
                
            }
            else
            {
                UI_CommonTips.OffTips();
            }
        }

        
    }

    /// <summary>
    /// The mask only shrinks, by 0.5 scale per second, and clamps at 0. It is never clamped at the
    /// target. From 1 to a target of 0.4 it takes about 1.2 seconds, then stays put because it is
    /// no longer above the target.
    /// </summary>
    void Update()
    {
        List<int> keyList = new List<int>(m_HPScaleList.Keys);

        for (int i = 0, size = keyList.Count; i < size; i++)
        {
            int index = keyList[i];
            float delScale = 1;
            if (m_HeroHPList.ContainsKey(index))
            {
                //检查当前HP缩放比是否太多
                if (m_HeroHPList[index].transform.localScale.x <= m_HPScaleList[index])
                {
                    delScale = m_HeroHPList[index].transform.localScale.x;
                }
                else
                {
                    delScale = Mathf.Max(0, m_HeroHPList[index].transform.localScale.x - Time.deltaTime * 0.5f);
                }
            }
            m_HeroHPList[index].transform.localScale = new Vector3(delScale, 1, 1);
        }
        // The effect models are hidden while the row is down or sliding out. They are shown again
        // once a FadeIn slide has finished.
        if (m_ModelParent != null)
        {
            if (mIsMove)
            {
                m_ModelParent.gameObject.SetActive(false);
            }
            else if (s_isAnimPlaying)
            {
                m_ModelParent.gameObject.SetActive(true);
            }
        }
    }

    #endregion action
    //获得按钮位置，视觉特效用
    public Vector3 GetBtnScreenPos(int index)
    {
        // Returns Vector3.zero for an unknown index. Otherwise it projects the portrait's world
        // position through the "Camera" child of this panel's parent.
        if (!m_HeroItemList.ContainsKey(index))
        {
            return Vector3.zero;
        }

        Camera cameraUI = gameObject.transform.parent.Find("Camera").GetComponent<Camera>();
        return cameraUI.WorldToScreenPoint(m_HeroItemList[index].transform.position);
    }

    /// <summary>
    /// 英雄死亡后的相关处理
    /// 1.盖层采用黑色图片
    /// </summary>
    public void Die(int index, int maxHP)
    {
        // Does nothing for indexes not in the row.
        if (!m_HeroItemList.ContainsKey(index))
        {
            return;
        }

        UISprite mask = m_HeroItemList[index].transform.Find("cover").GetComponent<UISprite>();
        mask.gameObject.SetActive(false);

        //状态设定正常
        m_HeroState[index] = UnitSpecialStates.UNIT_STATE_NORMAL;
        //技能按钮光效隐藏
        SetBtnEffectShow(index, false);
        //缩放比置零
        SetHPBar(0, maxHP, index, true);
        //魔法缩放比相关置零
        SetSoulBar(0, GameConfig.MaxSoulValue, index, true);
        // Passing NORMAL runs the default branch, which hides the cover and "tupia". Because the
        // HP fraction is now 0, that branch leaves the glow off. The icon is greyed only after
        // this call, since the default branch sets it back to white.
        SetByHeroState(index, m_HeroState[index]);  //这样写才能处理残留的状态

        // 头像变灰
        UISprite renwu = m_HeroItemList[index].transform.Find("renwu").GetComponent<UISprite>();
        renwu.color = Color.grey;
    }
    /// <summary>
    /// 淡出
    /// </summary>
    bool mIsMove = true;
    /// <summary>
    /// Acts only when the row is up. It slides the parent down by 200 and clears s_isAnimPlaying at
    /// once, so clicks stop before the slide ends.
    /// </summary>
    public void FadeOut()
    {
        if (!mIsMove)
        {
            mIsMove = true;
            s_isAnimPlaying = false;

            iAction.AddAction(m_HeroBtnParent, new ActionMoveBy(0.3f, new Vector3(0, -200, 0)));
        }
    }

    /// <summary>
    /// 淡入
    /// </summary>
    public void FadeIn()
    {
        // Acts only when the row is down or after InitData. The parent moves to the absolute y of
        // 200, so repeated slides always end at the same height.
        if (mIsMove)
        {
            mIsMove = false;
            ActionCallback sActon = new ActionCallback(() =>
            {
                // Models are built only once per row. After a FadeOut, the next FadeIn reuses the
                // existing models and only sets the flag.
                if( m_ModelParent == null && m_HeroIndexs != null)
                {
                    for (int i = 0; i < m_HeroIndexs.Count; i++)
                    {
                        // Every index in m_HeroIndexs must be in m_HeroItemList, which holds after
                        // InitData because both are filled in the same loop.
                        CreatePlayerBtnEffect(m_HeroItemList[m_HeroIndexs[i]].transform.Find("frame").gameObject, m_HeroIndexs[i]);
                    }
                    UICommon.CreateUI3DModel(m_ModelSourceList, this,
                        delegate(GameObject obj)
                        {
                            m_ModelParent = obj;

                            for (int i = 0; i < m_HeroIndexs.Count; i++)
                            {
                                UIButton btn = m_HeroItemList[m_HeroIndexs[i]].transform.Find("guangxiao").GetComponent<UIButton>();
                                // isEnabled holds the last SetBtnEffectShow result for that
                                // portrait. Glow calls made before the models existed are applied
                                // here once the models arrive.
                                if (btn.isEnabled)
                                {
                                    m_ModelParent.transform.Find(m_HeroIndexs[i] + "/effect_uiskill/effect_uiskill_1").gameObject.SetActive(true);
                                    m_ModelParent.transform.Find(m_HeroIndexs[i] + "/effect_uiskill/effect_uiskill_2").gameObject.SetActive(true);
                                }
                                else
                                {
                                    m_ModelParent.transform.Find(m_HeroIndexs[i] + "/effect_uiskill/effect_uiskill_1").gameObject.SetActive(false);
                                    m_ModelParent.transform.Find(m_HeroIndexs[i] + "/effect_uiskill/effect_uiskill_2").gameObject.SetActive(false);
                                }
                            }
                        }
                        );

                    s_isAnimPlaying = true;
                }
                else
                {
                    s_isAnimPlaying = true;
                }
            });


            iAction.AddAction(m_HeroBtnParent, new ActionSequence(new ActionMoveTo(0.3f, new Vector3(0, 200, 0)),sActon));
        }
    }

    /// <summary>
    /// 设置各个按钮的光效显示
    /// </summary>
    public void SetBtnEffectShow(int HeroIndex, bool flag)
    {
        // An unknown index is ignored before any object is touched.
        if (!m_HeroItemList.ContainsKey(HeroIndex)) return;

        if (m_ModelParent != null)
        {
            // Until the models exist, only the button part below is updated. FadeIn brings the
            // models in line later through the button's isEnabled.
            for (int i = 0; i < m_HeroIndexs.Count; i++)
            {
                if (HeroIndex == m_HeroIndexs[i])
                {
                    m_ModelParent.transform.Find(HeroIndex + "/effect_uiskill/effect_uiskill_1").gameObject.SetActive(flag);
                    m_ModelParent.transform.Find(HeroIndex + "/effect_uiskill/effect_uiskill_2").gameObject.SetActive(flag);
                }
            }
        }

        GameObject btnMask = m_HeroItemList[HeroIndex].transform.Find("guangxiao").gameObject;
        if (btnMask != null)
        {
            btnMask.SetActive(flag);
            btnMask.GetComponent<UIButton>().isEnabled = flag;

            UISprite img = btnMask.transform.Find("Background").gameObject.GetComponent<UISprite>();
            // Raising the counter stops any loop that is running on this sprite. A true flag then
            // starts a new loop that holds the new counter value.
            int run;
            m_GlowRuns.TryGetValue(img, out run);
            m_GlowRuns[img] = run + 1;

            if (flag)
            {
                UIAtlas atlas = UICommon.GetAssetFromDict("Icons/Frame/GetPowerAnim").GetComponent<UIAtlas>();

                img.atlas = atlas;
                // Unity cannot start a coroutine on an inactive object, so the glow animation is
                // skipped while the panel is hidden.
                if (gameObject.activeInHierarchy)
                    StartCoroutine(Dely(img, true));



            }
        }
    }

    /// <summary>
    /// 数字缩放动画
    /// </summary>
    void AddLabelAnim(GameObject obj)
    {
        // Restarts the pop from 1.3 back to 1 over 0.3 seconds on each call, even if a pop is
        // still running.
        iAction.ClearAction(obj.gameObject, false);
        obj.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
        iAction.AddAction(obj.gameObject, new ActionScaleTo(0.3f, Vector3.one));
    }

    /// <summary>
    /// Combo技能框的动画
    /// </summary>

    int m_PosXX = 1;
    /// <summary>
    /// Vertical shift per hero short of 7. With 3 combo heroes the banners sit at -20·(7 - 3) =
    /// -80.
    /// </summary>
    int COMBO_NUM = -20;
    /// <summary>
    /// Banners on screen now. DestroyComboSkillAnim slides them out and replaces the list.
    /// </summary>
    List<GameObject> m_ComboSkillAnimObjList = new List<GameObject>();
    /// <summary>
    /// Slides each banner 250 back toward its side and destroys it after 0.25 seconds. It then
    /// resets the combo count and removes the damage clone after the given time.
    /// </summary>
    public void DestroyComboSkillAnim(float time = 1f)
    {
        for (int i = 0; i < m_ComboSkillAnimObjList.Count; i++)
        {
            GameObject obj = m_ComboSkillAnimObjList[i];

            iAction.AddActionWithCallback(obj, new ActionMoveBy(0.25f, new Vector3(-250 * m_PosXX, 0, 0)), () =>
            {
                Destroy(obj);
            });
        }

        m_ComboSkillAnimObjList = new List<GameObject>();
        SetComboSkillDamage(0);
        m_ComboNum = 0;
        if (m_DamageLabel != null)
        {
            iAction.AddActionWithCallback(m_DamageLabel, new ActionInterval(time), () =>
            {
                if (m_DamageLabel != null)
                {
                    Destroy(m_DamageLabel);
                    m_DamageLabel = null;
                }
            });

        }
    }

    public void SetComboSkillAnim(int stateID, int heroID, List<int> comboHeros, bool isLeft = true)
    {
        // Clears any combo still on screen before the new one starts.
        DestroyComboSkillAnim(1f);

        // Set before the banners are placed, since their y offset and SetComboSkillDamage both
        // read it.
        m_ComboNum = comboHeros.Count;

        StartCoroutine(UIManager.GetBattleChase().Play(heroID, stateID));

        // 伤害
        GameObject damageTemplate = transform.Find("zhuijiji/damage").gameObject;
        if (m_DamageLabel != null)
        {
            Destroy(m_DamageLabel);
        }
        m_DamageLabel = Instantiate(damageTemplate) as GameObject;
        m_DamageLabel.transform.parent = damageTemplate.transform.parent;
        m_DamageLabel.transform.localPosition = damageTemplate.transform.localPosition;
        m_DamageLabel.transform.localScale = Vector3.one;
        m_DamageLabel.name = "Damage";

        // 主文字
        GameObject main = transform.Find("zhuijiji/zhuzhuiji").gameObject;
        // The right side uses its own anchor and an x direction of -1, so banners come in from the
        // right.
        Vector3 posM = isLeft ? main.transform.localPosition : transform.Find("zhuijiji/zhuzhuijii_you_pos").localPosition;

        if (isLeft)
        {
            m_PosXX = 1;
        }
        else
        {
            m_PosXX = -1;
        }

        GameObject banner = Instantiate(main) as GameObject;
        banner.transform.parent = main.transform.parent;
        // The banner starts 250 units off its side and slides in. Left with 4 heroes, it starts at
        // posM + (-250, -60).
        banner.transform.localPosition = posM + new Vector3(-250 * m_PosXX, COMBO_NUM * (7 - m_ComboNum), 0);
        banner.transform.localScale = new Vector3(m_PosXX, 1, 1);
        banner.name = "Combo_0";
        banner.SetActive(true);
        m_ComboSkillAnimObjList.Add(banner);

        UILabel activateLabel = banner.transform.Find("fadong").GetComponent<UILabel>();
        // The banner is mirrored with an x scale of -1. Giving the label and icon the same scale
        // cancels that out, so text and face still read normally.
        activateLabel.transform.localScale = new Vector3(m_PosXX, 1, 1);
        NGuiHelper.SetLabelFont(activateLabel, 1, Color.black, "FZHTJW");

        UISprite stateIcon = banner.transform.Find("buff").GetComponent<UISprite>();
        NGuiHelper.ChangeAbnormalStateIconByID(stateIcon, stateID);

        UISprite heroIcon = banner.transform.Find("touxiang1").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(heroIcon, heroID, string.Empty, false, false);
        NGuiHelper.SetSpriteMask2(heroIcon, "mask_ComboSkill");
        heroIcon.transform.localScale = new Vector3(m_PosXX, 1, 1);
        //move
        iAction.AddAction(banner, new ActionMoveBy(0.25f, new Vector3(250 * m_PosXX, 0, 0)));

    }

    /// <summary>
    /// Uses m_PosXX and m_ComboNum from the last SetComboSkillAnim call, so it must come after that
    /// call. Row Index sits at Index times the gap between "xiaozhuiji_pos" and the template.
    /// </summary>
    public void SetComboSkillSmall(int HeroID, int Index, bool isLeft = true)
    {

        GameObject small = transform.Find("zhuijiji/xiaozhuiji").gameObject;
        Vector3 posS = isLeft ? small.transform.localPosition : transform.Find("zhuijiji/xiaozhuiji_you_pos").localPosition;
        float distance = transform.Find("zhuijiji/xiaozhuiji_pos").localPosition.y - small.transform.localPosition.y;

        GameObject smallBanner = Instantiate(small) as GameObject;
        smallBanner.transform.parent = small.transform.parent;
        smallBanner.transform.localPosition = posS + new Vector3(-250 * m_PosXX, distance * Index + COMBO_NUM * (7 - m_ComboNum), 0);
        smallBanner.transform.localScale = new Vector3(m_PosXX, 1, 1);
        smallBanner.name = "Combo" + Index;
        smallBanner.SetActive(true);
        m_ComboSkillAnimObjList.Add(smallBanner);

        UILabel chaseLabel = smallBanner.transform.Find("zj").GetComponent<UILabel>();
        chaseLabel.transform.localScale = new Vector3(m_PosXX, 1, 1);

        UISprite heroIcon = smallBanner.transform.Find("touxiang2").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(heroIcon, HeroID, string.Empty, false, false);
        NGuiHelper.SetSpriteMask2(heroIcon, "mask_ComboSkill2");
        heroIcon.transform.localScale = new Vector3(m_PosXX, 1, 1);
        //move
        iAction.AddAction(smallBanner, new ActionMoveBy(0.25f, new Vector3(250 * m_PosXX, 0, 0)));
    }

    public void SetComboSkillDamage(int damage)
    {
        // Shows the number only when a damage clone exists, damage is positive and a combo is
        // active. A value of 0 is ignored.
        if (m_DamageLabel != null && damage > 0 && m_ComboNum > 0)
        {
            m_DamageLabel.SetActive(true);
            UILabel label = m_DamageLabel.transform.Find("heji_sz").GetComponent<UILabel>();
            label.text = damage.ToString();
            NGuiHelper.SetLabelStyle(label, 1, Color.black, Color.yellow, new Color(1f, 0.6666667f, 0f), "FZYHJT");

            AddLabelAnim(label.gameObject);
        }
    }

    /// <summary>
    /// 针对自动战斗新增UI界面的技能持续伤害显示
    /// </summary>
    public void SetSkillLeftTime(int heroIndex, int skillID, int time)
    {
        if (!m_HeroItemList.ContainsKey(heroIndex))
            return;

        UISprite skillIcon = m_HeroItemList[heroIndex].transform.Find("wenzheng_iocn").GetComponent<UISprite>();
        UILabel leftTime = m_HeroItemList[heroIndex].transform.Find("chixu").GetComponent<UILabel>();
        // A positive time shows the skill icon and the localized "Duration" text. Zero or less
        // hides both.
        if (time > 0)
        {
            NGuiHelper.ChangeSkillIconByID(skillIcon, skillID);
            skillIcon.gameObject.SetActive(true);
            leftTime.text = string.Format(GameData.GetLocalText("UI_BattleComboSkillItem", "Duration"), time);
            leftTime.gameObject.SetActive(true);
        }
        else
        {
            skillIcon.gameObject.SetActive(false);
            leftTime.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 是否打开剩余持续时间
    /// </summary>
    public bool IsSkillLeftTimeOpen(int heroIndex)
    {
        if (m_HeroItemList.ContainsKey(heroIndex))
        {
            UILabel leftTime = m_HeroItemList[heroIndex].transform.Find("chixu").GetComponent<UILabel>();
            // activeInHierarchy is also false when the portrait itself is inactive, not only when
            // the label is hidden.
            return leftTime.gameObject.activeInHierarchy;
        }
        return false;
    }

    /// <summary>
    /// 隐藏持续技能伤害
    /// </summary>
    public void HideSkillDamage(int heroIndex)
    {
        if (!m_HeroItemList.ContainsKey(heroIndex))
            return;

        // Hides the same two children as SetSkillLeftTime does for a time of 0.
        m_HeroItemList[heroIndex].transform.Find("wenzheng_iocn").gameObject.SetActive(false);
        m_HeroItemList[heroIndex].transform.Find("chixu").gameObject.SetActive(false);
    }

    #region boss警告动画.
    public void CreateBarAnim(Transform trnas)
    {
        // Only one warning marker exists at a time, so any earlier clone is destroyed first.
        DestroyBarAnim();

        GameObject objPer = transform.Find("chixu").gameObject;
        m_BarAnim = Instantiate(objPer) as GameObject;
        m_BarAnim.transform.parent = transform;
        m_BarAnim.transform.localScale = Vector3.one;
        m_BarAnim.SetActive(true);

        GameObject Icon = m_BarAnim.transform.Find("gantanhao_icon").gameObject;
        Icon.transform.localScale = new Vector3(1.8f, 1.8f, 1.8f);

        GameObject bosstext = m_BarAnim.transform.Find("boss").gameObject;
        bosstext.SetActive(false);

        //血条动画
        iAction.AddAction(Icon, new ActionScaleTo(1.0f, new Vector3(1.5f, 1.5f, 1.5f)));
        iAction.AddActionCallbackDelay(Icon, 1.0f, () =>
        {
            Icon.SetActive(false);
        });

        iAction.AddAction(m_BarAnim, new ActionUIFollow3D(2.5f, m_BarAnim.transform, Battle_Manager.Camera3D, Battle_Manager.CameraUI, Vector3.zero, Vector3.zero,
            trnas));
    }

    public void StartBarAnim(float time)
    {
    }

    public void DestroyBarAnim()
    {
        // Does nothing when no clone exists, so it can be called at any time.
        if ( null != m_BarAnim )
        {
            Destroy( m_BarAnim );
            m_BarAnim = null;
            m_AnimBar = null;
        }
    }
    #endregion boss警告动画
}
