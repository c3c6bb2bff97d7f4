/*
 * Keeps two sets of levels: s_GuildSkillLv holds what the server last confirmed, and m_Levels is
 * the working copy the player edits. InitData loads both from a server reply, and Refresh rebuilds
 * the whole grid from the table and m_Levels. LevelUp changes only local state. Save sends
 * m_Levels with the points used and, on success, copies them into s_GuildSkillLv; Reset clears
 * both once the server agrees. InitData must run before any tap, since Refresh reads the point
 * counts.
 */
using System.Collections.Generic;
using UnityEngine;

// The guild skills (Union/UI_GuildSkill): the skills of guild_skill on their grid (Coordinate, three
// a row), each with its level of s_GuildSkillLv and the preview of its next level (Content1..6, so
// six levels at most), locked below its guild level (Lvlimit). A tap spends Consume of the player's
// free points (all_points - used_point) on one level; Save sends the levels (CmdSetGuildSkill),
// Reset gives all points back (CmdResetGuildSkill).
public class UI_GuildSkill : MonoBehaviour
{
    /// <summary>
    /// Static so other code can read the confirmed levels after this screen closes. It is replaced,
    /// not edited, on each change.
    /// </summary>
    public static Dictionary<int, int> s_GuildSkillLv = new Dictionary<int, int>();

    /// <summary>
    /// A skill missing from either dictionary is at level 0.
    /// </summary>
    private Dictionary<int, int> m_Levels = new Dictionary<int, int>();
    private int m_AllPoints;
    private int m_UsedPoint;
    private GameObject m_ItemObj;
    private Vector3 m_OffsetX;
    private Vector3 m_OffsetY;
    private List<GameObject> m_ItemObjs = new List<GameObject>();
    private UILabel m_uiLabelPoint;

    public static List<string> GetResName()
    {
        return new List<string>() { "Union/UI_GuildSkill" };
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject, true);
        UIManager.CreateUIBg(-1, gameObject);
        m_uiLabelPoint = transform.Find("point").GetComponent<UILabel>();
        m_ItemObj = transform.Find("skills/skill").gameObject;
        m_ItemObj.SetActive(false);
        m_OffsetX = new Vector3(transform.Find("skills/pos1").localPosition.x - m_ItemObj.transform.localPosition.x, 0, 0);
        m_OffsetY = new Vector3(0, transform.Find("skills/pos2").localPosition.y - m_ItemObj.transform.localPosition.y, 0);
        UIEventListener.Get(transform.Find("back").gameObject).onClick = (GameObject btn) => { returnBack(); };
        UIEventListener.Get(transform.Find("save_btn").gameObject).onClick = (GameObject btn) => { Save(); };
        UIEventListener.Get(transform.Find("reset_btn").gameObject).onClick = (GameObject btn) => { Reset(); };
    }

    void Update()
    {
        UIManager.SetEscapeCallback<UI_GuildSkill>(() => { returnBack(); });
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_GuildSkill>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    void returnBack()
    {
        UIManager.ReturnLastUI(this, null, true);
    }

    public void InitData(PELVATIA_SkillInfo info)
    {
        m_AllPoints = info.all_points;
        m_UsedPoint = info.used_point;
        s_GuildSkillLv = new Dictionary<int, int>();
        for (int i = 0; i < info.skill_levs.Length; i++)
        {
            s_GuildSkillLv[info.skill_levs[i].skill_id] = info.skill_levs[i].skill_lev;
        }
        // A copy, so local level-ups leave the confirmed levels untouched until Save succeeds.
        m_Levels = new Dictionary<int, int>(s_GuildSkillLv);
        Refresh();
    }

    int GetLevel(int skillID)
    {
        return m_Levels.ContainsKey(skillID) ? m_Levels[skillID] : 0;
    }

    static string GetPreview(tbl_GuildSkill skill, int level)
    {
        string[] contents = { skill.Content1, skill.Content2, skill.Content3, skill.Content4, skill.Content5, skill.Content6 };
        // The content at index level previews the next level. At level 6 or more the preview is
        // empty, which LevelUp treats as the maximum.
        return level < contents.Length ? contents[level] : string.Empty;
    }

    void Refresh()
    {
        // Every refresh destroys and recreates all cells, so each tap redraws the whole grid.
        for (int i = 0; i < m_ItemObjs.Count; i++)
        {
            Destroy(m_ItemObjs[i]);
        }
        m_ItemObjs.Clear();
        // Shows free points over total points. Example: all_points 10 and used_point 4 show 6/10.
        m_uiLabelPoint.text = (m_AllPoints - m_UsedPoint) + "/" + m_AllPoints;
        List<tbl_GuildSkill> skills = GameData.GetAllGuildSkill();
        for (int i = 0; i < skills.Count; i++)
        {
            tbl_GuildSkill skill = skills[i];
            // Rows without a name get no cell, but their index still counts toward the grid
            // position.
            if (skill.Name == null)
            {
                continue;
            }
            GameObject obj = Instantiate(m_ItemObj);
            obj.transform.parent = m_ItemObj.transform.parent;
            obj.transform.localScale = Vector3.one;
            // Three cells a row. Example: i = 4 goes to column 1, row 1.
            obj.transform.localPosition = m_ItemObj.transform.localPosition + (i % 3) * m_OffsetX + (i / 3) * m_OffsetY;
            obj.SetActive(true);
            NGuiHelper.ChangeIconByLookID(obj.transform.Find("icon").GetComponent<UISprite>(), skill.LookID);
            obj.transform.Find("name").GetComponent<UILabel>().text = skill.Name;
            obj.transform.Find("lv").GetComponent<UILabel>().text = "Lv." + GetLevel(skill.SkillID);
            obj.transform.Find("des").GetComponent<UILabel>().text = GetPreview(skill, GetLevel(skill.SkillID));
            // Locked cells still take clicks; LevelUp itself refuses them.
            obj.transform.Find("lock").gameObject.SetActive(PlayerData.GuildInfo.GuildLev < skill.Lvlimit);
            // skill is declared inside the loop, so each handler keeps its own row.
            UIEventListener.Get(obj).onClick = (GameObject btn) => { LevelUp(skill); };
            m_ItemObjs.Add(obj);
        }
    }

    void LevelUp(tbl_GuildSkill skill)
    {
        // Tapping a locked or maxed skill does nothing and shows no message.
        if (PlayerData.GuildInfo.GuildLev < skill.Lvlimit || GetPreview(skill, GetLevel(skill.SkillID)) == string.Empty)
        {
            return;
        }
        if (m_AllPoints - m_UsedPoint < skill.Consume)
        {
            UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_GuildSkill", "noPoint"));
            return;
        }
        // Local only: the level and the points reach the server only through Save.
        m_Levels[skill.SkillID] = GetLevel(skill.SkillID) + 1;
        m_UsedPoint += skill.Consume;
        Refresh();
    }

    void Save()
    {
        // Every level in m_Levels is sent, whether changed or not.
        List<NTM_SkillInfo> levels = new List<NTM_SkillInfo>();
        foreach (KeyValuePair<int, int> pair in m_Levels)
        {
            NTM_SkillInfo info = new NTM_SkillInfo();
            info.skill_id = pair.Key;
            info.skill_lev = pair.Value;
            levels.Add(info);
        }
        HttpCmd cmd = HttpCmd.CmdSetGuildSkill(levels, m_UsedPoint);
        StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            Debug.Log("SetGuildSkill: " + strJson);
            PELVATIA_SkillInfo result = GameJson.ToObject<PELVATIA_SkillInfo>(strJson);
            if (ret == HttpResult.Success && result.rt == (int)HttpResult.Success)
            {
                // The levels are copied only when both the transport and rt report Success.
                // Otherwise the local edits stay on screen but unsaved.
                s_GuildSkillLv = new Dictionary<int, int>(m_Levels);
            }
        }));
    }

    void Reset()
    {
        HttpCmd cmd = HttpCmd.CmdResetGuildSkill();
        StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            Debug.Log("ResetGuildSkill: " + strJson);
            PELVATIA_SkillInfo result = GameJson.ToObject<PELVATIA_SkillInfo>(strJson);
            if (ret == HttpResult.Success && result.rt == (int)HttpResult.Success)
            {
                // On success all points become free and every level drops to 0 locally as well.
                m_UsedPoint = 0;
                m_Levels.Clear();
                s_GuildSkillLv = new Dictionary<int, int>();
                Refresh();
            }
        }));
    }
}
