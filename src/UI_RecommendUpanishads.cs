/*
 * Lists recommended badge sets for one hero's badge group and equips a chosen set in one request.
 * Init counts how many of the group's slots the player's level has unlocked and creates one row
 * per set that fits. SetItemInfo fills each row slot by slot with the rarest matching badge, taken
 * from the bag plus the badges the hero already wears in that group. A row's button captures the
 * picked indices and passes them to OneKeyUpBadge; on success the change-badge window receives
 * them and this window closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_RecommendUpanishads : MonoBehaviour
{
    GameObject m_GoItem;
    GameObject m_BtnClose;
    GameObject m_Pos;

    UIScrollView m_ScrollView;

    /// <summary>
    /// Hero id and zero-based group position; the request and hero.Badge use the group number
    /// m_curIndex + 1.
    /// </summary>
    int m_HeroID;
    int m_curIndex;

    List<tbl_BadgeUpanishadsInfo> m_BadgeUpanishadsInfos = new List<tbl_BadgeUpanishadsInfo>();
    List<NTM_Badge> m_BadgesInBag = new List<NTM_Badge>();

    List<GameObject> m_ItemObjs = new List<GameObject>();

    public static List<string> GetResName()
    {
        return new List<string>()
        {
            "Badge/UI_RecommendUpanishads",
        };
    }

    /// <summary>
    /// The row template is hidden and only its clones are shown; the close button destroys the
    /// window through UIManager.
    /// </summary>
    void Awake()
    {
        UIManager.GrayShadeBg(-1, this.gameObject);
        UICommon.ScreenAutoFit(this.gameObject, true);
        m_GoItem = transform.Find("zhankuangzu/ScrollView/item").gameObject;
        m_GoItem.SetActive(false);
        m_BtnClose = transform.Find("bg/guanbi").gameObject;
        m_Pos = transform.Find("zhankuangzu/ScrollView/pos").gameObject;
        m_ScrollView = transform.Find("zhankuangzu/ScrollView").GetComponent<UIScrollView>();
        m_ScrollView.movement = UIScrollView.Movement.Vertical;

        UIEventListener.Get(m_BtnClose).onClick = (GameObject btn) => 
        {
            returnback();
        };
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_RecommendUpanishads>();
        UICommon.ReleaseAssetFromDict(UI_RecommendUpanishads.GetResName());
    }

    void returnback()
    {
        UIManager.DestroyRecommendUpanishads();
    }
    // Use this for initialization
    void Start()
    {
        // Puts the scroll view's panel one depth above the window's panel so the rows draw over
        // it.
        m_ScrollView.GetComponent<UIPanel>().depth = this.gameObject.GetComponent<UIPanel>().depth + 1;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init(int heroid, int index)
    {
        m_HeroID = heroid;
        m_curIndex = index;
        m_BadgeUpanishadsInfos = new List<tbl_BadgeUpanishadsInfo>(SkillWrapper.GetHeroUpanishadsList(m_HeroID));
        m_BadgesInBag = new List<NTM_Badge>(SkillWrapper.GetBadgesInBag());
        // Group 0 has 4 slots, group 1 has 6 and any other group has 8. A slot counts as unlocked
        // when the player's level reaches its threshold in GameConfig.BadgeUnlock[m_curIndex], so
        // thresholds 1, 10, 20, 30 at level 15 give UnlockCount 2.
        int UnlockCount = 0;
        if (m_curIndex + 1 == 1)
        {
            for (int i = 0; i < 4; i++)
            {
                if (HeroWrapper.Player.level >= GameConfig.BadgeUnlock[m_curIndex][i])
                {
                    UnlockCount++;
                }
            }
        }
        else if (m_curIndex + 1 == 2)
        {
            for (int i = 0; i < 6; i++)
            {
                if (HeroWrapper.Player.level >= GameConfig.BadgeUnlock[m_curIndex][i])
                {
                    UnlockCount++;
                }
            }
        }
        else
        {
            for (int i = 0; i < 8; i++)
            {
                if (HeroWrapper.Player.level >= GameConfig.BadgeUnlock[m_curIndex][i])
                {
                    UnlockCount++;
                }
            }
        }

        // itemIndex counts only rows actually created, so skipped sets leave no gap in the list.
        int itemIndex = 0;
        // A set's length is one past its last non-negative BadgeType entry; sets needing more
        // positions than are unlocked are skipped.
        for (int i = 0; i < m_BadgeUpanishadsInfos.Count; i++)
        {
            // Example: BadgeType 3, -1, 5, -1 gives length 3, so that set needs three unlocked
            // slots even though it fills only two.
            int length = 0;
            for (int j = 0; j < m_BadgeUpanishadsInfos[i].BadgeType.Length; j++)
            {
                if (m_BadgeUpanishadsInfos[i].BadgeType[j] < 0)
                {
                    continue;
                }
                length = j + 1;
            }
            if (length > UnlockCount)
            {
                continue;
            }
            GameObject go = GameObject.Instantiate(m_GoItem);
            go.name = m_BadgeUpanishadsInfos[i].UpanishadsID.ToString();
            go.transform.parent = m_GoItem.transform.parent;
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            // Row spacing is the distance from the template down to the pos marker, and row n sits
            // n such steps below the template.
            float cha = m_GoItem.transform.localPosition.y - m_Pos.transform.localPosition.y;
            go.transform.localPosition = new Vector3(m_GoItem.transform.localPosition.x, m_GoItem.transform.localPosition.y - itemIndex * cha, 0f);
            go.SetActive(true);
            SetItemInfo(go, m_BadgeUpanishadsInfos[i]);
            itemIndex++;
        }
    }

    /// <summary>
    /// Orders by rarity descending, so slot filling in SetItemInfo tries rarer badges first;
    /// List.Sort is not stable, so equal rarities keep no guaranteed order.
    /// </summary>
    int SortBadges(NTM_Badge a, NTM_Badge b)
    {
        tbl_BadgeInfo at = GameData.FindBadgeInfo(a.id);
        tbl_BadgeInfo bt = GameData.FindBadgeInfo(b.id);
        if (at.Rare > bt.Rare)
        {
            return -1;
        }
        else if (at.Rare < bt.Rare)
        {
            return 1;
        }
        return 0;
    }

    void SetItemInfo(GameObject go, tbl_BadgeUpanishadsInfo info)
    {
        GameObject Template_icon = go.transform.Find("icon").gameObject;
        Transform BadgePos = go.transform.Find("pos1");
        Template_icon.SetActive(false);

        // Holds one entry per slot of the group (4, 6 or 8), all starting at 0; a slot left at 0
        // counts as empty for the button below.
        List<int> badgeindexs = new List<int>();
        if (m_curIndex + 1 == 1)
        {
            for (int i = 0; i < 4; i++)
            {
                badgeindexs.Add(0);
            }
        }
        else if (m_curIndex + 1 == 2)
        {
            for (int i = 0; i < 6; i++)
            {
                badgeindexs.Add(0);
            }
        }
        else
        {
            for (int i = 0; i < 8; i++)
            {
                badgeindexs.Add(0);
            }
        }

        // Candidates are the bag badges plus the badges already in this group on the hero, so a
        // recommendation may reuse badges the hero wears; indices that resolve to no badge are
        // skipped.
        List<NTM_Badge> CanChoose = new List<NTM_Badge>(m_BadgesInBag);
        NTM_Hero hero = HeroWrapper.GetHeroByID(m_HeroID);
        for (int i = 0; i < hero.Badge[m_curIndex + 1].Length; i++)
        {
            NTM_Badge oldb = SkillWrapper.GetBadgeByIndex(hero.Badge[m_curIndex+1][i]);
            if (oldb != null)
            {
                CanChoose.Add(oldb);
            }
        }
        CanChoose.Sort(new System.Comparison<NTM_Badge>(SortBadges));
        List<NTM_Badge> UsedBadge = new List<NTM_Badge>();
        for (int i = 0; i < info.BadgeType.Length; i++)
        {
            if (info.BadgeType[i] < 0)
            {
                continue;
            }
            GameObject badge = GameObject.Instantiate(Template_icon);
            badge.name = i.ToString();
            badge.transform.parent = Template_icon.transform.parent;
            badge.transform.localScale = new Vector3(1f, 1f, 1f);
            // Slot i sits i steps of (pos1.x - template x) right of the template, so a skipped
            // slot leaves its gap.
            badge.transform.localPosition = new Vector3((BadgePos.localPosition.x - Template_icon.transform.localPosition.x) * i + Template_icon.transform.localPosition.x, Template_icon.transform.localPosition.y, 0f);
            badge.SetActive(true);
            UISprite Type = badge.transform.Find("combo_icon").GetComponent<UISprite>();
            UISprite Frame = badge.transform.Find("biankuang").GetComponent<UISprite>();
            UILabel Desc = badge.transform.Find("gongxue_lbl").GetComponent<UILabel>();
            UILabel Lv = badge.transform.Find("Lv_lbl").GetComponent<UILabel>();
            UILabel Elemental = badge.transform.Find("yuansu").GetComponent<UILabel>();
            int[] ids = GameData.FindBadgeLookIDByType(info.BadgeType[i]);
            // The slot first shows the look icon for its type with empty labels, which stay if no
            // candidate matches.
            NGuiHelper.ChangeIconByLookID(Type, ids[1]);
            Desc.text = string.Empty;
            Lv.text = string.Empty;
            Elemental.text = string.Empty;
            // Takes the first candidate whose Type matches the slot and whose Display1 differs
            // from every badge already placed in this row. The match is recorded in badgeindexs
            // and removed from the pool, so no badge fills two slots. A candidate sharing Display1
            // with an earlier pick is passed over even when its type fits.
            for (int j = 0; j < CanChoose.Count; j++)
            {
                tbl_BadgeInfo tblbadge = GameData.FindBadgeInfo(CanChoose[j].id);
                bool flag = false;
                for (int z = 0; z < UsedBadge.Count; z++)
                {
                    tbl_BadgeInfo ubadge = GameData.FindBadgeInfo(UsedBadge[z].id);
                    if (ubadge.Display1 == tblbadge.Display1)
                    {
                        flag = true;
                        break;
                    }
                }
                if (tblbadge.Type == info.BadgeType[i] && !flag)
                {
                    NGuiHelper.ChangeIconByID2(Type, CanChoose[j].id);
                    NGuiHelper.ChangeSmallFrameByID(Frame, CanChoose[j].id);
                    Desc.text = tblbadge.Display[0];
                    Lv.text = CanChoose[j].level + CanChoose[j].Break * 10 == 0 ? string.Empty : "+" + (CanChoose[j].level + CanChoose[j].Break * 10);
                    Elemental.text = UI_ChangeBadge.GetTypeName(tblbadge.Type);
                    badgeindexs[i] = CanChoose[j].index;
                    UsedBadge.Add(CanChoose[j]);
                    // The loop breaks right after the removal, so the shifted list is not read any
                    // further.
                    CanChoose.Remove(CanChoose[j]);
                    break;
                }
            }
        }
        //OneKeyEquipUp
        UIEventListener.Get(go.transform.Find("btn4").gameObject).onClick = (GameObject btn) => 
        {
            // Sends only when at least one slot holds a positive badge index; otherwise it shows a
            // hint.
            bool flag = false;
            for (int j = 0; j < badgeindexs.Count; j++)
            {
                if (badgeindexs[j] > 0)
                {
                    flag = true;
                    break;
                }
            }
            if (!flag)
            {
                UI_Tips.MessageHint(null, GameData.GetLocalText("UI_RecommendUpanishads", "nobadge"));
                return;
            }
            OneKeyUpBadge(badgeindexs.ToArray());
        };
    }

    /// <summary>
    /// Sends the hero's index, the one-based group number and the slot indices. On success the item
    /// changes are applied, the change-badge window gets the same array, a hint is shown and this
    /// window is closed before the optional callback runs. A reply with a failing rt only logs its
    /// error, and a failed request does nothing.
    /// </summary>
    void OneKeyUpBadge(int[] badges, System.Action CallBack = null)
    {
        NTM_Hero hero = HeroWrapper.GetHeroByID(m_HeroID);
        HttpCmd cmd=HttpCmd.CmdOneKeyEquipBadgeUpDown(hero.index, m_curIndex+1, badges);
        StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("OneKeyUpBadge: " + strJson);
            if (ret == HttpResult.Success)
            {
                var task = GameJson.ToObject<PELVATIA_EquipBadge>(strJson);
                if (task.rt == (int)HttpResult.Success)
                {
                    PlayerData.UpdateItemChange(task.ItemChange, strJson);
                    UIManager.GetChangeBadge().OneKeyUpBack(badges);
                    UI_Tips.MessageHint(null, GameData.GetLocalText("UI_RecommendUpanishads", "upsuccess"));
                    returnback();
                    if (CallBack != null)
                    {
                        CallBack();
                    }
                }
                else
                {
                    Debug.Log(task.err);
                }
            }
        }));
    }
}
