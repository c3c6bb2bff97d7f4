/*
 * Runs a team-formation screen: Awake hides unused children, clones one class-filter tab per hero
 * class from a template tab, and wires the tab and treat buttons. A tab click sets m_HeroClassMode
 * from the tab's list position and calls RefreshHeroIcon. A hero button click goes to TreatHero
 * while treating, or otherwise toggles the hero through BattleTeamOff or BattleTeamOn and then
 * picks the team list for s_FormationType. CreateHeroData builds or reuses one button per hero,
 * keyed by id through m_HeroDict. s_FormationType must be set before the screen is created,
 * because Awake reads it to size the tab row; the many empty virtual methods here are hooks that
 * subclasses can override.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ProtoBuf;

public class UI_RobGoldFormation : MonoBehaviour
{
    #region NGUI对象
    protected GameObject m_HeroScroll;          //左侧方舟列表
    protected GameObject m_OpenAndCloseBtn;     //打开关闭界面
    /// <summary>
    /// CheckOpenOrClose reads this object's activeInHierarchy, so it must be assigned before that
    /// call.
    /// </summary>
    protected GameObject m_Panel;               //其上方第一个控件用于设置其活动状态
    protected GameObject m_AttackObj;           //攻击方容器
    protected GameObject m_CurCtrlObj;          //当前操作对象
    protected GameObject m_Treat;               //治疗容器
    /// <summary>
    /// When true, HeroIconClick sends clicks to TreatHero instead of changing the formation;
    /// SetTreat and SetStopTreat switch it.
    /// </summary>
    protected bool m_IsTreating = false;        //是否正在治疗
    protected GameObject m_BtnRelationship;      //斗技按钮
    public GameObject m_GoRelationship;          //斗技按钮
    
    #endregion

    #region 成员变量
    /// <summary>
    /// Static, so one value is shared by every instance; Awake uses it to decide whether 3 or 4
    /// class tabs are cloned.
    /// </summary>
    public static FormationType s_FormationType;    //阵型类型
    /// <summary>
    /// Set in ClassTypeClick by casting the clicked tab's index in m_JobBtnList, so the enum order
    /// must follow the tab order.
    /// </summary>
    protected HeroClassMode m_HeroClassMode = HeroClassMode.All;     //方舟职业模式
    
    
    /// <summary>
    /// Index 0 is the template "All" tab; the clones Awake creates follow it in order.
    /// </summary>
    protected List<GameObject> m_JobBtnList = new List<GameObject>();      //职业类型Obj对象
    protected List<GameObject> m_HeroBtnList = new List<GameObject>();            //方舟头像Obj列表
    /// <summary>
    /// Maps hero id to that hero's index in m_HeroBtnList, so repeated CreateHeroData calls reuse
    /// buttons instead of cloning new ones.
    /// </summary>
    protected Dictionary<int, int> m_HeroDict = new Dictionary<int, int>();  //存储请求过的头像资源ID

    protected bool m_isRefreshPanel = true; //是否刷新方舟列表
    #endregion

    #region 枚举
    /// <summary>
    /// Value i+1 is chosen by the tab cloned for class i; for example, the clone named "0" sits at
    /// list index 1 and selects Fighter.
    /// </summary>
    protected enum HeroClassMode
    {
        All,
        Fighter,
        Cleric,
        Archer,
        Mage,
        ArcherCannon,
        ShieldCannon,
        Cannon,
        MageCannon
    }
    #endregion
    #region Function
    /// <summary>
    /// The asset names listed here are released again in OnDestroy.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>() { 
    "RobGold/UI_RobGoldAD"};
    }
    
    #endregion
    /// <summary>
    /// Unregisters the screen from UIManager and frees the assets named by GetResName.
    /// </summary>
    void OnDestroy()
    {
        UIManager.RemoveDict<UI_RobGoldFormation>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    protected void Awake()
    {
        //不需要的UI去掉
        gameObject.transform.Find("zuoritongji").gameObject.SetActive(false);
        gameObject.transform.Find("bottom1").gameObject.SetActive(false);
        gameObject.transform.Find("monizhantubiao").gameObject.SetActive(false);
        gameObject.transform.Find("tishikuang").gameObject.SetActive(false);
        gameObject.transform.Find("dazhengying_but").gameObject.SetActive(false);
        gameObject.transform.Find("taitoubiaoti").gameObject.SetActive(false);
        gameObject.transform.Find("dazhengying_xiao").gameObject.SetActive(false);
        gameObject.transform.Find("tishi").gameObject.SetActive(false);
        //方舟列表初始化
        m_JobBtnList.Add(gameObject.transform.Find("zhiyebutton/shengjiebutton").gameObject);
        // The template becomes the "All" tab: it gets no class icon and a localized label, and it
        // starts hidden like the clones.
        m_JobBtnList[0].transform.Find("zhiyetubiao").gameObject.SetActive(false);
        m_JobBtnList[0].transform.Find("gongjianxi_wenzil").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldFormation", "All");
        m_JobBtnList[0].SetActive(false);

        // Both tab states route to ClassTypeClick, so clicking either the selected look or the
        // unselected look selects the tab.
        UIEventListener.Get(m_JobBtnList[0].transform.Find("biaoqian2/biaoqian2").gameObject).onClick = ClassTypeClick;
        UIEventListener.Get(m_JobBtnList[0].transform.Find("biaoqian1/biaoqian1").gameObject).onClick = ClassTypeClick;

        // This is the spacing step between tabs, taken from the gap between the template and
        // shengjie_wenzhi. For example, with the template at (0,0) and shengjie_wenzhi at (0,60),
        // the offset is (0,-60), so clone 0 lands at (0,60) and clone 1 at (0,120).
        Vector3 PosOffset = m_JobBtnList[0].transform.localPosition - (gameObject.transform.Find("zhiyebutton/shengjie_wenzhi").localPosition);
        int Classnumber;
        // The class indices 0..Classnumber-1 also feed GetHeroClassInfo and ChangeIconByClass
        // below.
        if (s_FormationType == FormationType.Expedition) Classnumber = 4;
        else Classnumber = 3;
        for (int i = 0; i < Classnumber; i++)
        {

            GameObject job = GameObject.Instantiate(m_JobBtnList[0]);
            job.transform.parent = m_JobBtnList[0].transform.parent;
            // Assigning transform.parent keeps world scale, so the local scale is reset to 1 to
            // match the template.
            job.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            job.transform.localPosition = m_JobBtnList[0].transform.localPosition - (i + 1) * PosOffset;
            // The name only labels the clone; ClassTypeClick identifies tabs by their list
            // position, not by name.
            job.name = i.ToString();
            m_JobBtnList.Add(job);
            job.SetActive(false);
            UILabel joblabel = job.transform.Find("gongjianxi_wenzil").GetComponent<UILabel>();
            joblabel.text = GameData.GetHeroClassInfo(i).Name;
            NGuiHelper.NGuiRebindFont(joblabel.transform, "Fonts/FZYHJT");
            NGuiHelper.ChangeIconByClass(job.transform.Find("zhiyetubiao").GetComponent<UISprite>(), i);
            job.transform.Find("zhiyetubiao").gameObject.SetActive(true);
            // Clones start in the unselected state, with biaoqian2 shown.
            job.transform.Find("biaoqian1").gameObject.SetActive(false);
            job.transform.Find("biaoqian2").gameObject.SetActive(true);
            UIEventListener.Get(job.transform.Find("biaoqian2/biaoqian2").gameObject).onClick = ClassTypeClick;
            UIEventListener.Get(job.transform.Find("biaoqian1/biaoqian1").gameObject).onClick = ClassTypeClick;
        }

        //激活第一个按钮
        m_JobBtnList[0].transform.Find("biaoqian1").gameObject.SetActive(true);
        m_JobBtnList[0].transform.Find("biaoqian2").gameObject.SetActive(false);

        m_JobBtnList[0].transform.Find("gongjianxi_wenzil").localPosition = new Vector3(0, 0, 0);
        
        //获取治疗容器
        m_Treat = gameObject.transform.Find("gong/kaishizhiliao_button").gameObject;
        // The format gets two values: the current free-treat count and the FreeHealHero limit for
        // the player's VIP level. The label is filled only here in this class.
        m_Treat.transform.Find("jijiubao_lbl").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_RobGoldFormation", "UseFirstAid"), UI_RobGoldFormationAttack.GetFreeTreatHeroCount(), GameData.GetVipConfig(PlayerData.VipLevel).FreeHealHero);
      
        m_Treat.transform.Find("jijiubao_lbl").gameObject.SetActive(true);
        m_Treat.gameObject.SetActive(false);

        gameObject.transform.Find("fang").gameObject.SetActive(false);
        gameObject.transform.Find("gong").gameObject.SetActive(false);
        gameObject.transform.Find("vs").gameObject.SetActive(false);
        gameObject.transform.Find("fanhui").gameObject.SetActive(true);

        //设置容器的引用
        m_AttackObj = gameObject.transform.Find("gong").gameObject;
        gameObject.transform.Find("duiwuzuhe/dwzh_zu").gameObject.SetActive(false);
     
        // HeroIconClick toggles the combat children under dwzh_zu of this object.
        m_GoRelationship = gameObject.transform.Find("duiwuzuhe").gameObject;
        m_GoRelationship.transform.Find("dwzh_zu/dwzh_wenzi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldAD", "duiwuzuhe");
        //绑定相关点击事件
        UIEventListener.Get(m_Treat.transform.Find("qukankan").gameObject).onClick = SetTreat;
        UIEventListener.Get(m_Treat.transform.Find("denghuizaiqu").gameObject).onClick = SetStopTreat;
        
    }

    /// <summary>
    /// Swaps the buttons, sets the treating flag, then refreshes, so RefreshHeroIcon already sees
    /// the new mode.
    /// </summary>
    void SetTreat(GameObject go)
    {
        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_RobGoldFormation", "StartTreatHero"));
        m_Treat.transform.Find("qukankan").gameObject.SetActive(false);
        m_Treat.transform.Find("denghuizaiqu").gameObject.SetActive(true);
        m_Treat.transform.Find("kaishizhilia_wenzi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldFormation", "StopTreatHero");
            m_isRefreshPanel = false;
            m_IsTreating = true;
            RefreshHeroIcon();
        
        
    }

    /// <summary>
    /// Mirrors SetTreat: it clears the treating flag before RefreshHeroIcon so icons are redrawn
    /// for normal formation editing.
    /// </summary>
    void SetStopTreat(GameObject go)
    {
        UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_RobGoldFormation", "TreatHeroOver"));
        m_Treat.transform.Find("qukankan").gameObject.SetActive(true);
        m_Treat.transform.Find("denghuizaiqu").gameObject.SetActive(false);
        m_Treat.transform.Find("kaishizhilia_wenzi").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldFormation", "StartTreat");
       
            m_IsTreating = false;
            m_isRefreshPanel = false;
            RefreshHeroIcon();
        
    }
    /// <summary>
    /// 治疗HP=0的hero
    /// </summary>
    /// <param name="HeroID">heroID</param>
    protected virtual void TreatHero(int HeroID)
    {
        
        
    }

    void Start()
    {

    }

    /// <summary>
    /// 返回按钮
    /// </summary>
    void returnBack()
    {
        
    }

    /// <summary>
    /// Registers the escape callback again on every frame, so while this screen updates, escape
    /// calls returnBack.
    /// </summary>
    void Update()
    {
        UIManager.SetEscapeCallback<UI_RobGoldFormation>(delegate()
        {
            returnBack();
        });
    }

    /// <summary>
    /// 方舟列表切换职业类型
    /// </summary>
    /// <param name="obj">职业按钮对象</param>
    protected void ClassTypeClick(GameObject obj)
    {
        // obj is the inner biaoqian button, so parent.parent is the tab root being compared. Every
        // tab first has both states cleared; the match shows biaoqian1 and takes its index as the
        // mode, and the rest show biaoqian2. If nothing matches, the mode stays unchanged.
        for (int index = 0; index < m_JobBtnList.Count; index++)
        {
            GameObject prefabobj = obj.transform.parent.parent.gameObject;
            m_JobBtnList[index].transform.Find("biaoqian1").gameObject.SetActive(false);
            m_JobBtnList[index].transform.Find("biaoqian2").gameObject.SetActive(false);
            if (prefabobj == m_JobBtnList[index])
            {
                m_JobBtnList[index].transform.Find("biaoqian1").gameObject.SetActive(true);
                m_HeroClassMode = (HeroClassMode)index;
            }
            else
            {
                m_JobBtnList[index].transform.Find("biaoqian2").gameObject.SetActive(true);
            }
        }
        // The scroll view sits at a different path when UI_ArenaAttack, UI_Formation_Mercenary or
        // UI_ExpeditionHero exists. It is reset to its start before the list is refreshed.
        if (!UIManager.UIExist<UI_ArenaAttack>() && !UIManager.UIExist<UI_Formation_Mercenary>() && !UIManager.UIExist<UI_ExpeditionHero>())
        {
            gameObject.transform.Find("fang/xingxi/ScrollView").GetComponent<UIScrollView>().ResetPosition();
        }
        else
        {
            gameObject.transform.Find("PanelParen/gong/fang/xingxi/ScrollView").GetComponent<UIScrollView>().ResetPosition();  
        }
        
        RefreshHeroIcon();
    }

    /// <summary>
    /// 方舟按钮点击事件，该方法用于上阵方舟和下阵方舟
    /// </summary>
    /// <param name="obj"></param>
    protected void HeroIconClick(GameObject obj)
    {
        // The clicked button is stored first so overrides such as TreatHero or BattleTeamOff can
        // read it.
        m_CurCtrlObj = obj;
        if (m_IsTreating)
        {
            // The button name is the hero id set by CreateHeroData; int.Parse throws if the name
            // is not numeric.
            TreatHero(int.Parse(obj.name));
            return;
        }
            //方舟已经上阵
            if (CheckIsOnBattle(obj))
            {
                // CheckIsOnBattle decides from the marker children of the button itself, not from
                // team data.
                BattleTeamOff(obj);
            }
            else
            {
                //方舟未上阵，第一个空阵地补上
                BattleTeamOn(int.Parse(obj.name));
            }
            //请求大招属性变化
            List<int> HeroTeams = new List<int>();
            // Picks the team list for the current formation type; any type not listed leaves
            // HeroTeams as an empty list.
            switch (s_FormationType)
            {
                case FormationType.RobAtt:
                    List<int> AttackTeam = new List<int>();
                    // In mode 1 the stored team list itself is used. Otherwise a copy is built
                    // that keeps slot positions but puts 0 for empty slots and for heroes with 0
                    // HP. For example, [12,0,15] with hero 15 at 0 HP becomes [12,0,0].
                    if (UI_Formation_AttackRobGold.s_AttackMode == 1)
                    {
                        AttackTeam = PlayerData.RobGoldAttackTeam;
                    }
                    else
                    {
                        for (int j = 0; j < PlayerData.RobGoldAttackTeam.Count; j++)
                        {
                            if (PlayerData.RobGoldAttackTeam[j] > 0 && HeroWrapper.GetHeroByID(PlayerData.RobGoldAttackTeam[j]).HP > 0)
                            {
                                AttackTeam.Add(PlayerData.RobGoldAttackTeam[j]);
                            }
                            else
                            {
                                AttackTeam.Add(0);
                            }
                        }
                    }
                    HeroTeams = AttackTeam;
                    break;

                case FormationType.RobDef:
                    // s_State indexes the defense teams; the check means s_State < Count. For
                    // example, with Count 3, state 2 is used, while state 3 leaves HeroTeams
                    // empty.
                    if (UI_RobGoldFormationDefence.s_State + 1 <= PlayerData.RobGoldDefenseTeam.Count)
                    {
                        HeroTeams = PlayerData.RobGoldDefenseTeam[UI_RobGoldFormationDefence.s_State];
                    }
                    break;


                case FormationType.ArenaAttack:
                    HeroTeams = HeroWrapper.GetHeroTeamID();
                    break;


                case FormationType.HeroFormation:
                    HeroTeams = HeroWrapper.GetHeroTeamID();

                    break;

                case FormationType.ArenaDef:
                    HeroTeams = PlayerData.ArenaDefTeam;
                    break;

                case FormationType.WorldBoss:
                    HeroTeams = PlayerData.WorldBossTeam;
                    break;

            }

            // A zero rate hides the combat label and picture; any other rate shows them with text
            // like "+15", and the label resizes freely to fit.
            int bonusRate = 0;
            if (bonusRate == 0)
            {
                m_GoRelationship.transform.Find("dwzh_zu/combat").gameObject.SetActive(false);
                m_GoRelationship.transform.Find("dwzh_zu/combat_pic").gameObject.SetActive(false);
            }
            else
            {
                m_GoRelationship.transform.Find("dwzh_zu/combat").gameObject.SetActive(true);
                m_GoRelationship.transform.Find("dwzh_zu/combat_pic").gameObject.SetActive(true);
                m_GoRelationship.transform.Find("dwzh_zu/combat").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
                m_GoRelationship.transform.Find("dwzh_zu/combat").GetComponent<UILabel>().text = "+" + bonusRate.ToString();
            }
            string name = null;
           
           
            //提示星缘效果激活状态 
            if (name != null)
            {
                UIManager.GetCoroutineHost().StartCoroutine(ShowTip(name));
            }

        
    }

    IEnumerator ShowTip(string Name)
    {
        // Waits half a second, then shows the localized "Active" text followed by the name.
        yield return new WaitForSeconds(0.5f);
        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_Relationship" ,"Active") + Name);

    }

    /// <summary>
    /// 点击无人机恢复按钮
    /// </summary>
    /// <param name="obj"></param>
    protected virtual void RecoverClick(GameObject obj)
    {

    }

    /// <summary>
    /// 检查打开或关闭
    /// </summary>
    public bool CheckOpenOrClose()
    {
        // Returns true when m_Panel or any of its ancestors is inactive.
        return !m_Panel.activeInHierarchy;
    }

    /// <summary>
    /// 检查方舟是否处于上阵状态
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    protected bool CheckIsOnBattle(GameObject obj)
    {
        // activeSelf ignores the parents, so this still works while the button or its ancestors
        // are hidden; any one of the four markers counts as on battle.
        return obj.transform.Find("sanzheng").gameObject.activeSelf || obj.transform.Find("liangzheng").gameObject.activeSelf || obj.transform.Find("yizheng").gameObject.activeSelf || obj.transform.Find("duigou").gameObject.activeSelf;
    }

    /// <summary>
    /// 查看方舟关系按钮事件
    /// </summary>
    /// <param name="go"></param>
    protected virtual void OpenRelationShip(GameObject go)
    {
    }

    /// <summary>
    /// 刷新上阵列表
    /// </summary>
    protected virtual void RefreshOnBattle()
    {
    }

    /// <summary>
    /// 打开相关人员界面
    /// </summary>
    protected virtual void OpenIllustrate()
    {
    }

    public virtual void ClickOpenAndClose(GameObject obj, Action callback = null)
    {
    }

    /// <summary>
    /// 刷新人员职业
    /// </summary>
    protected virtual void RefreshHeroIcon()
    {
    }

    /// <summary>
    /// 战斗队伍下阵
    /// </summary>
    protected virtual void BattleTeamOff(GameObject obj)
    {
    }

    /// <summary>
    /// 战斗队伍上阵
    /// </summary>
    protected virtual void BattleTeamOn(int heroid)
    {
    }

    
    /// <summary>
    /// 初始化改造英雄对象
    /// </summary>
    /// <param name="member"></param>
    /// <param name="hero"></param>
    public void InitBattleMember(BattleMember member, NTM_Hero hero)
    {
        // SkillLevel must hold at least four entries and Badge[0] at least one.
        member.RoleID = hero.id;
        member.Level = hero.level;
        member.Star = hero.Star;
        member.FoodRare = hero.Rare;
        member.Skill0 = hero.SkillLevel[0];
        member.Skill1 = hero.SkillLevel[1];
        member.Skill2 = hero.SkillLevel[2];
        member.Skill3 = hero.SkillLevel[3];
        // HP is copied only when HeroWrapper knows the hero; otherwise the member keeps whatever
        // HP it had.
        if (HeroWrapper.GetHeroByID(hero.id) != null)
            member.HP = HeroWrapper.GetHeroByID(hero.id).HP;
        member.Equips = EquipWrapper.GetHeroEquipsByID(hero.id).ToArray();
        member.PropertyBadges = SkillWrapper.GetHeroBadgesArryByID(hero.id);
        member.SkillBadge = hero.Badge[0][0];
        member.SuperClass = hero.SuperClass;
    }

    public void InitBattleMember(BattleMember member, NTM_LineUp hero, bool IsDefer)
    {
        member.RoleID = hero.id;
        member.Level = hero.level;
        member.Star = hero.Star;
        member.FoodRare = hero.Rare;
        // Skill levels and skill badge data are copied only for ids below 80000; for other ids
        // those fields keep their earlier values.
        if (hero.id < 80000)
        {
            member.Skill0 = hero.SkillLevel[0];
            member.Skill1 = hero.SkillLevel[1];
            member.Skill2 = hero.SkillLevel[2];
            member.Skill3 = hero.SkillLevel[3];
            member.SkillBadge = hero.SkillBadge;
            // Without a skillBadge, rare and star are zeroed so that values from an earlier use of
            // member do not remain.
            if (hero.skillBadge != null)
            {
                member.SkillBadgeRare = hero.skillBadge.Rare;
                member.SkillBadgeStar = hero.skillBadge.Star;
            }
            else
            {
                member.SkillBadgeRare = 0;
                member.SkillBadgeStar = 0;
            }
        }
        // Local HP and SP are used only for a known hero, outside attack mode 1, and when IsDefer
        // is false. For example, IsDefer true takes HP and SP from the lineup.
        if (HeroWrapper.GetHeroByID(hero.id) != null && UI_Formation_AttackRobGold.s_AttackMode != 1 && !IsDefer)
        {
            member.HP = HeroWrapper.GetHeroByID(hero.id).HP;
            member.SP = HeroWrapper.GetHeroByID(hero.id).SP;
        }
        else
        {
            member.HP = hero.HP;
            member.SP = hero.SP;
        }
        
        member.Equips = hero.Equips;
        member.PropertyBadges = hero.Badges;
        member.SuperClass = hero.SuperClass;
        member.Flag = hero.Flag;
    }

    /// <summary>
    /// 生成方舟信息
    /// </summary>
    /// <param name="isNeedMercenary"></param>
    public void CreateHeroData(bool isNeedMercenary=false)
    {
        // The template stays hidden; clones are made from it and parented beside it.
        GameObject init = m_AttackObj.transform.Find("xingxi/ScrollView/ixingxi").gameObject;
        init.SetActive(false);
        for (int i = 0; i < HeroWrapper.Heros.Count; i++)
        {
            GameObject herobtn = null;

            tbl_HeroInfo heroinfo = GameData.FindCharacterInfo(HeroWrapper.Heros[i].id);

            // Heroes whose Identity is 9 are skipped unless isNeedMercenary is true.
            if (heroinfo.Identity == 9 && !isNeedMercenary) continue;


            if (!m_HeroDict.ContainsKey(HeroWrapper.Heros[i].id))
            {
                herobtn = GameObject.Instantiate(init);
                herobtn.name = HeroWrapper.Heros[i].id.ToString();
                m_HeroBtnList.Add(herobtn);
                // The new button's index is Count-1 after the Add; for example, the first new hero
                // maps to 0.
                m_HeroDict[HeroWrapper.Heros[i].id] = m_HeroBtnList.Count - 1;
                // The new button is parented beside the template inside the scroll view.
                herobtn.transform.parent = init.transform.parent;
            }
            else
            {
                herobtn = m_HeroBtnList[m_HeroDict[HeroWrapper.Heros[i].id]];
            }
            herobtn.SetActive(true);
            herobtn.transform.Find("info/zdl").GetComponent<UILabel>().text = "Lv." + HeroWrapper.Heros[i].level.ToString();
            herobtn.transform.Find("info/Lv").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
            herobtn.transform.Find("info/Lv").GetComponent<UILabel>().text = HeroWrapper.Heros[i].FightPower.ToString();
            // For Identity 9 the yongbing child is left as it is; for all others it is hidden.
            if (heroinfo.Identity != 9) herobtn.transform.Find("yongbing").gameObject.SetActive(false);

            // A hero with index 1 shows the player's nickname instead of the hero name.
            if (HeroWrapper.Heros[i].index == 1)
            {
                herobtn.transform.Find("mingzi").GetComponent<UILabel>().text = PlayerData.NickName;
            }
            else
            {
                herobtn.transform.Find("mingzi").GetComponent<UILabel>().text = HeroWrapper.FindHeroInfo(HeroWrapper.Heros[i].id).Name;
            }
            NGuiHelper.SetLabelFont(herobtn.transform.Find("mingzi").GetComponent<UILabel>(), 1, Color.black, "FZHTJW");

            GameObject init2 = herobtn.transform.Find("xingxing/xingxing1/xingxing_liang").gameObject;
            init2.SetActive(false);
            GameObject init3 = herobtn.transform.Find("xingxing/xingxing1/xingxing_an").gameObject;
            init3.SetActive(false);
            GameObject rs = herobtn.transform.Find("xingxing/xingxing1/red_star_pic").gameObject;
            rs.SetActive(false);
            herobtn.transform.Find("xingxing/xingxing_weizhi").gameObject.SetActive(false);
            // The gap between xingxing_weizhi and the first star is the step between the seven
            // star slots.
            Vector3 PosOffset2 = herobtn.transform.Find("xingxing/xingxing_weizhi").localPosition - init2.transform.localPosition;

            // Slots below Star copy the lit star and the rest copy the dark one; slot 0 reuses a
            // template itself. For example, with Star 3, slots 0-2 are lit (slot 0 is init2) and
            // slots 3-6 are dark clones.
            for (int j = 0; j < 7; j++)
            {
                GameObject o = null;
                if (j < HeroWrapper.Heros[i].Star)
                {
                    if (j == 0)
                    {
                        o = init2;
                    }
                    else
                    {
                        // On a reused button the clone left in this slot by an earlier call is
                        // removed before the new one is placed.
                        o = GameObject.Instantiate(init2);

                    }
                }
                else
                {
                    if (j == 0) o = init3;
                    else
                    {
                        o = GameObject.Instantiate(init3);

                    }
                }

                // Clones are named xingxing_clone plus the slot number, so a reused button drops
                // its old clone in each slot and always ends with seven stars.
                if (j > 0)
                {
                    Transform old = init2.transform.parent.Find("xingxing_clone" + j);
                    if (old != null)
                    {
                        // Destroy is deferred until the end of the frame, so detaching first takes
                        // the old star out of the hierarchy at once and later Find calls cannot
                        // return it.
                        old.parent = null;
                        Destroy(old.gameObject);
                    }
                    o.name = "xingxing_clone" + j;
                }
                // Each star is placed under xingxing1 and its local scale is reset, because
                // reparenting keeps world scale.
                o.transform.parent = init2.transform.parent;
                o.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                o.transform.localPosition = init2.transform.localPosition + j * PosOffset2;
                o.SetActive(true);

            }
            herobtn.transform.Find("weishangzhen").gameObject.SetActive(false);
            herobtn.transform.Find("yishangzhen").gameObject.SetActive(false);
            herobtn.transform.Find("xingxing").gameObject.SetActive(false);
            // Only duigou among the on-battle markers is hidden here; sanzheng, liangzheng and
            // yizheng keep their earlier state, which CheckIsOnBattle still reads.
            herobtn.transform.Find("duigou").gameObject.SetActive(false);
            herobtn.transform.Find("shoushang").gameObject.SetActive(false);
            herobtn.transform.Find("jia1").gameObject.SetActive(false);
            NGuiHelper.SetArrowFade(herobtn.transform.Find("jia1").gameObject);
            herobtn.transform.Find("xuetiao").gameObject.SetActive(false);
            herobtn.transform.Find("nuqitiao").gameObject.SetActive(false);
            herobtn.transform.Find("mingzi").gameObject.SetActive(false);
            herobtn.transform.Find("info").gameObject.SetActive(false);
            herobtn.transform.Find("tuijian").gameObject.SetActive(false);
            NGuiHelper.ChangeIconByID(herobtn.transform.Find("touxiang2/duizhangtouxiang_icon").GetComponent<UISprite>(), HeroWrapper.Heros[i].id);
            herobtn.transform.Find("touxiang2/huopao_bg").gameObject.SetActive(false);
            herobtn.transform.Find("touxiang2/touxiang_bg").gameObject.SetActive(true);
            herobtn.transform.Find("shoushang").gameObject.SetActive(false);
            NGuiHelper.ChangeHeroSmallFrameByRare(herobtn.transform.Find("touxiang2/kuang_baise").GetComponent<UISprite>(), HeroWrapper.Heros[i].Rare);
            NGuiHelper.ChangeIconByClass(herobtn.transform.Find("zhiyetubiao").GetComponent<UISprite>(), HeroWrapper.FindHeroInfo(HeroWrapper.Heros[i].id).Class);
            // Every button ends this method inactive.
            herobtn.SetActive(false);
            // Assigning onClick replaces the handler, so calling this again does not stack
            // handlers on a reused button.
            UIEventListener.Get(herobtn).onClick = HeroIconClick;
        }
    }

}
