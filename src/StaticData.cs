/*
 * Resets the game's shared static state so a new session begins from start values. InitData
 * reassigns the static caches below to new empty containers, clears the notice lists in place,
 * resets flags on several UI classes, destroys leftover UI objects and then calls the other data
 * classes' InitData and reset methods. The values InitData assigns repeat most field initializers,
 * so both places must change together.
 */
using ProtoBuf;
using ProtoBuf.Meta;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;

public class StaticData {
    public static void InitData() {
        Debug.Log("aaa");
        GameObject obj = GameObject.Find("UI Curtain");
        // Removes the curtain object found by name before the UI manager's curtain reference is
        // cleared below.
        UnityEngine.Object.Destroy(obj);
        s_MopupVipLv = -1;
        #region GameDataBase
        // Cleared together with the flag, so the flag and the emptied type caches agree after a
        // reset.
        s_GameDataBaseInited = false;
        s_GameDataBaseDicData = new Dictionary<Type, object>();
        s_GameDataBaseDicFastData = new Dictionary<Type, object>();
        s_GameDataBaseTypeFileDict = new Dictionary<string, List<string>>();
        #endregion

        #region Wrapper
        s_EquipWrapperEquipMapHeroID = new Dictionary<int, List<NTM_Equipment>>();
        s_EquipWrapperEquipMapIndex = new Dictionary<int, NTM_Equipment>();
        s_HeroWrapperNtmHeroMapID = new Dictionary<int, NTM_Hero>();
        s_HeroWrapperNtmHeroMapIndex = new Dictionary<int, NTM_Hero>();
        s_HeroWrapperNtmCannonMapID = new Dictionary<int, NTM_Hero>();
        s_HeroWrapperNtmCannonMapIndex = new Dictionary<int, NTM_Hero>();
        s_HeroWrapperNtmPetMapID = new Dictionary<int, NTM_Pet>();
        s_HeroWrapperNtmPetMapIndex = new Dictionary<int, NTM_Pet>();
        
        s_HeroWrapperUIHeroInfo = new HeroWrapper.UIHeroItem();
        // Set to null rather than an empty dictionary, unlike the other caches, so code reading it
        // after a reset sees null.
        s_HeroWrapperItemDic = null;
        s_HeroWrapperSkillBadges = new Dictionary<string, Dictionary<string, int>>();

        #endregion

        #region NoticeMgr
        // Cleared in place instead of replaced, so any reference to these same collections held
        // elsewhere sees them empty.
        s_NeedPlayNoticeInfo.Clear();
        s_NoticeInfolist.Clear();
        s_NoticeCalTimeDic.Clear();
        #endregion
        UI_BattleChooseLv3.s_IsContinuousFight = false;
        UI_ShoppingGuide.s_IsFirstShow = true;
        UI_GamePause.ShowFlag = false;
        
        // SceneMgr.InitData below does not reset this flag, so it is lowered here.
        SceneMgr.s_SwitchSceneFlag = false;

        // Checked first so the character creation UI is only torn down when it exists.
        if (UIManager.UIExist<UI_CreateCharacter2>()) {
            UIManager.GetCreateCharacter2().DestroyAll();
        }

        #region UIManager
        s_UIManagerDicUI = new Dictionary<string, object>();
        s_UIManagerGlobalUIStack = new Stack<string>();
        s_UIManagerDepth = 0;
        // Must list the same names as the field initializer below.
        s_UIManagerHookName = new List<string> { "UI_BattleChoose_New", "UI_Arena", "UI_RobGold" };
        s_UIManagerUIRoot = null;
        s_UIManagerUICurtain = null;
        #endregion
        // The other modules reset after this class's own fields; PlayerData.ResetData runs before
        // the session is cleared on the last line.
        FoodConfigInfo.InitData();
        FriendsData.InitData();
        MailsData.InitData();
        StateData.InitData();
        SceneMgr.InitData();
        UI_MainUI.isOpenChat(false, 0);
        PlayerData.ResetData();
        GameCourse.InitData();
        PlayerData.Session = "";
    }
    /// <summary>
    /// Restored to -1 by InitData, the same value it starts with.
    /// </summary>
    public static int s_MopupVipLv = -1; //扫荡vip等级 判断vip等级是否改变

    #region UIManager
    public static Dictionary<string, System.Object> s_UIManagerDicUI = new Dictionary<string, object>();
    public static Stack<string> s_UIManagerGlobalUIStack = new Stack<string>();
    public static int s_UIManagerDepth = 0;
    public static List<string> s_UIManagerHookName = new List<string> { "UI_BattleChoose_New", "UI_Arena", "UI_RobGold" };
    public static GameObject s_UIManagerUIRoot = null;
    public static GameObject s_UIManagerUICurtain = null;
    #endregion
    #region GameDataBase
    public static bool s_GameDataBaseInited = false;
    public static Dictionary<Type, object> s_GameDataBaseDicData = new Dictionary<Type, object>();
    public static Dictionary<Type, object> s_GameDataBaseDicFastData = new Dictionary<Type, object>();
    public static Dictionary<string, List<string>> s_GameDataBaseTypeFileDict = new Dictionary<string, List<string>>();
    #endregion
    #region Wrapper
    public static Dictionary<int, List<NTM_Equipment>> s_EquipWrapperEquipMapHeroID = new Dictionary<int, List<NTM_Equipment>>();
    public static Dictionary<int, NTM_Equipment> s_EquipWrapperEquipMapIndex = new Dictionary<int, NTM_Equipment>();
    public static Dictionary<int, NTM_Hero> s_HeroWrapperNtmHeroMapID = new Dictionary<int, NTM_Hero>();
    public static Dictionary<int, NTM_Hero> s_HeroWrapperNtmHeroMapIndex = new Dictionary<int, NTM_Hero>();

    public static Dictionary<int, NTM_Hero> s_HeroWrapperNtmCannonMapID = new Dictionary<int, NTM_Hero>();
    public static Dictionary<int, NTM_Hero> s_HeroWrapperNtmCannonMapIndex = new Dictionary<int, NTM_Hero>();

    public static Dictionary<int, NTM_Pet> s_HeroWrapperNtmPetMapID = new Dictionary<int, NTM_Pet>();
    public static Dictionary<int, NTM_Pet> s_HeroWrapperNtmPetMapIndex = new Dictionary<int, NTM_Pet>();
    public static Dictionary<int, int> s_HeroWrapperItemDic;
    public static HeroWrapper.UIHeroItem s_HeroWrapperUIHeroInfo = new HeroWrapper.UIHeroItem();
    public static Dictionary<string, Dictionary<string, int>> s_HeroWrapperSkillBadges = new Dictionary<string, Dictionary<string, int>>();
    #endregion
    #region NoticeMgr
    public static List<NTM_Marquee> s_NoticeInfolist = new List<NTM_Marquee>();
    public static List<NTM_Marquee> s_NeedPlayNoticeInfo = new List<NTM_Marquee>();
    public static Dictionary<NTM_Marquee, long> s_NoticeCalTimeDic = new Dictionary<NTM_Marquee, long>();
    #endregion

    /// <summary>
    /// Not touched by InitData, so its value survives a reset.
    /// </summary>
    public static long s_TipTime = 0;
}
