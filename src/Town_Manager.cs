/*
 * Static holder for the town scene's controllers, which other code assigns and reads. It also has
 * helpers that look up town data from the loaded scene's name.
 */
using UnityEngine;

public class Town_Manager
{
    private static Town_PlayerCtrl m_PlayerCtrl = null;
    private static Town_CameraCtrl m_CameraCtrl;
    private static Town_SceneCtrl m_SceneCtrl;
    private static Town_OtherPlayersCtrl m_OtherPlayersCtrl;

    //获取当前城市编号
    public static int GetCurrentTownIndex()
    {
        // Returns a zero-based index: the table's Index minus one.
        int index = GameData.FindTownInfoByName(SceneMgr.LoadedSceneName).Index - 1;
        return index;
    }

    //获取下一个城市的索引，传参为城市总数
    public static string GetNextTownName(int count)
    {
        // Wraps to the first town after the last. With count 5 and current index 4, (4 + 1) % 5 is
        // 0, so town table entry 1 is returned.
        int townIndex = (GetCurrentTownIndex() + 1) % count;
        return GameData.FindTownInfo(townIndex + 1).Level;
    }

    //获取当前城市信息
    public static tbl_TownInfo GetCurrectTownInfo()
    {
        return GameData.FindTownInfoByName(SceneMgr.LoadedSceneName);
    }

    public static Town_PlayerCtrl PlayerCtrl
    {
        get { return m_PlayerCtrl; }
        set { m_PlayerCtrl = value; }
    }

    public static Town_CameraCtrl CameraCtrl
    {
        get { return m_CameraCtrl; }
        set { m_CameraCtrl = value; }
    }

    public static Town_SceneCtrl SceneCtrl
    {
        get { return m_SceneCtrl; }
        set { m_SceneCtrl = value; }
    }

    public static Town_OtherPlayersCtrl OtherPlayersCtrl
    {
        get { return m_OtherPlayersCtrl; }
        set { m_OtherPlayersCtrl = value; }
    }

    public static bool IsTownFirstIn(string townName)
    {
        // A missing setting counts as a first visit. Otherwise only the exact lowercase text
        // "true" counts.
        string value = GameSetting.GetValue("TownFirstIn", townName);
        return value == null || value == "true";
    }

    public static void SetTownFirstIn(string townName, bool flag)
    {
        GameSetting.SetValue("TownFirstIn", townName, flag.ToString());
    }
}
