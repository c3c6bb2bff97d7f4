/*
 * Fills a vertical scroll list with one row per combo skill that a team or line-up can trigger,
 * sorted by how many trigger heroes each combo needs. Awake caches the scroll view, the hidden row
 * template and the template background heights, and InitData or InitRobData must run afterwards to
 * load the list and call init. init picks the small or big panel layout, wires the combo-setting
 * button by the shared static s_FromType, then rebuilds every row from the template. OnPress reads
 * the same list by row index to show tips, so the list and m_ItemObjs must stay the same length
 * and order.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_SkipComboSkill : MonoBehaviour
{
    UIScrollView m_uiScrv = null;
    UISprite m_uiScrvBg = null;
    GameObject m_ItemObj = null;
    GameObject m_TipsObj = null;

    /// <summary>
    /// Sorted by init and read by index in OnPress, so entry i always describes the clone stored at
    /// m_ItemObjs[i].
    /// </summary>
    private List<SkillComboInfo> m_SkillComboInfoList = null;

    /// <summary>
    /// Heights of the big and small row backgrounds, read once from the template and used as the
    /// vertical spacing between rows.
    /// </summary>
    float m_BigBgHeigth = 0.0f;
    float m_SmallBgHeigth = 0.0f;

    /// <summary>
    /// The small layout's tips position comes from a separate marker object, while the big one is
    /// the tips label's own starting position before any layout moves it.
    /// </summary>
    Vector3 m_SmallTipsPos = Vector3.zero;
    Vector3 m_BigTipsPos = Vector3.zero;

    GameObject m_SmallBgObj = null;
    GameObject m_BigBgObj = null;

    /// <summary>
    /// Set by InitData and cleared again inside init, so it only affects the next rebuild.
    /// </summary>
    bool m_IsFromHeroList = false;

    GameObject m_BtnSetComboSkill = null;

    /// <summary>
    /// The row clones from the last init, destroyed at the start of each rebuild.
    /// </summary>
    List<GameObject> m_ItemObjs = new List<GameObject>();

    void Awake()
    {
        // Every Find below assumes the prefab hierarchy; a missing path gives null and the chained
        // GetComponent or gameObject call throws.
        UICommon.ScreenAutoFit(this.gameObject);

        m_uiScrv = this.transform.Find("info/items/ScrollView").GetComponent<UIScrollView>();
        m_uiScrv.movement = UIScrollView.Movement.Vertical;
        m_uiScrvBg = this.transform.Find("info/items/Bg").GetComponent<UISprite>();
        m_ItemObj = this.transform.Find("info/items/ScrollView/item").gameObject;
        // Cached before the template is hidden; init adds 5 to each height to get the gap between
        // rows.
        m_BigBgHeigth = this.transform.Find("info/items/ScrollView/item/big/small_bg").GetComponent<UISprite>().height;
        m_SmallBgHeigth = this.transform.Find("info/items/ScrollView/item/small/small_bg").GetComponent<UISprite>().height;
        // Only clones are shown; the template stays inactive so it never appears in the list
        // itself.
        m_ItemObj.SetActive(false);

        m_BtnSetComboSkill = this.transform.Find("info/items/ScrollView/icon_penren").gameObject;
        // The button's own collider is switched off, and init puts its click handlers on its child
        // of the same name instead.
        m_BtnSetComboSkill.GetComponent<BoxCollider>().enabled = false;

        m_TipsObj = this.transform.Find("info/tips").gameObject;
        NGuiHelper.SetLabelFont(m_TipsObj.GetComponent<UILabel>(), 2, Color.black, "FZHTJW");

        m_SmallTipsPos = this.transform.Find("info/tips_pos").localPosition;
        // Read before init can move the tips label, so the big layout can put it back where the
        // prefab placed it.
        m_BigTipsPos = m_TipsObj.transform.localPosition;

        NGuiHelper.SetLabelFont(this.transform.Find("info/items/ScrollView/item/group/nocombo").GetComponent<UILabel>(), 1, Color.black, "FZHTJW");
        NGuiHelper.SetLabelFont(this.transform.Find("info/items/ScrollView/item/group/trigger_tag").GetComponent<UILabel>(), 1, Color.black, "FZHTJW");
        NGuiHelper.SetLabelFont(this.transform.Find("info/items/ScrollView/item/combotag").GetComponent<UILabel>(), 1, Color.black, "FZHTJW");

        UILabel triggerName_uil = this.transform.Find("info/items/ScrollView/item/trigger_name").GetComponent<UILabel>();
        triggerName_uil.alignment = NGUIText.Alignment.Left;
        triggerName_uil.pivot = UIWidget.Pivot.Left;
        // Left pivot and free resizing let the trigger-name label grow rightwards from a fixed
        // left edge as its text gets longer.
        triggerName_uil.overflowMethod = UILabel.Overflow.ResizeFreely;

        NGuiHelper.SetLabelFont(triggerName_uil, 1, Color.black, "FZHTJW");

        m_SmallBgObj = this.transform.Find("info/bg2").gameObject;
        m_BigBgObj = this.transform.Find("info/bg1").gameObject;
    }

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Static, so every instance shares it; callers set it before init to pick the button's click
    /// handler, and the EchoChrome handler itself writes Back.
    /// </summary>
    public static FromType s_FromType = FromType.Null;

    /// <summary>
    /// Loads combo info for the given hero ids and rebuilds the list; IsFromHeroList hides the
    /// combo-setting button for this one rebuild only.
    /// </summary>
    public void InitData(ModelType type, List<int> heroList, bool IsFromHeroList = false)
    {
        m_IsFromHeroList = IsFromHeroList;
        m_SkillComboInfoList = HeroWrapper.GetTeamSkipComboInfoList(heroList);

        init(type);
    }

    /// <summary>
    /// Unlike InitData this leaves m_IsFromHeroList unchanged, which is normally false because init
    /// clears it after each use.
    /// </summary>
    public void InitRobData(ModelType type, NTM_Hero[] LineUps)
    {
        m_SkillComboInfoList = HeroWrapper.GetSkipComboInfoListByLineUp(LineUps);
        init(type);
    }

    /// <summary>
    /// Sorts in descending order of trigger hero count, so combos that need more heroes come first;
    /// for example counts 2, 5, 0 become 5, 2, 0.
    /// </summary>
    static int sortedFunc(SkillComboInfo item1, SkillComboInfo item2)
    {
        if (item1.m_TriggerHeroIds.Count < item2.m_TriggerHeroIds.Count)
        {
            return 1;
        }
        else
            if (item1.m_TriggerHeroIds.Count > item2.m_TriggerHeroIds.Count)
            {
                return -1;
            }
        return 0;
    }

    void init(ModelType type)
    {
        // List.Sort is not stable, so combos with equal trigger counts keep no guaranteed relative
        // order.
        m_SkillComboInfoList.Sort(sortedFunc);
        // Only SmallModel and BigModel change the layout; any other ModelType keeps whatever
        // layout an earlier init left.
        if (type == ModelType.SmallModel)
        {
            m_SmallBgObj.SetActive(true);
            m_BigBgObj.SetActive(false);
            m_TipsObj.transform.localPosition = m_SmallTipsPos;
            UIPanel panel = m_uiScrv.GetComponent<UIPanel>();
            // Clip region is centre x, centre y, width, height; the scroll background gets the
            // same 612 by 395 size so the visible area and its frame match.
            panel.baseClipRegion = new Vector4(0, 0, 612, 395);
            this.transform.Find("info/items/ScrollView/baitiao").localPosition = new Vector3(2, -191, 0);
            m_uiScrvBg.transform.localPosition = new Vector3(171, 6, 0);
            m_uiScrvBg.SetDimensions(612, 395);
        }
        else
            if (type == ModelType.BigModel)
            {
                m_SmallBgObj.SetActive(false);
                m_BigBgObj.SetActive(true);
                m_TipsObj.transform.localPosition = m_BigTipsPos;
                UIPanel panel = m_uiScrv.GetComponent<UIPanel>();
                // The big layout is 77 units taller than the small one and centred 38 units lower,
                // and the baitiao marker and background move down to match.
                panel.baseClipRegion = new Vector4(0, -38, 612, 472);
                this.transform.Find("info/items/ScrollView/baitiao").localPosition = new Vector3(2, -268, 0);
                m_uiScrvBg.transform.localPosition = new Vector3(171, -32, 0);
                m_uiScrvBg.SetDimensions(612, 472);
            }

        // Coming from the hero list hides the button, lifts the scroll view to y 64 and widens the
        // clip downward, replacing the clip region set by the layout branch above.
        if (m_IsFromHeroList == true)
        {
            m_BtnSetComboSkill.SetActive(false);
            m_uiScrv.transform.localPosition = new Vector3(m_uiScrv.transform.localPosition.x, 64, 0);
            m_uiScrv.GetComponent<UIPanel>().baseClipRegion = new Vector4(0, -99, 612, 472);
            // Cleared here so a later InitRobData, or InitData without the flag, shows the button
            // again.
            m_IsFromHeroList = false;
        }
        else
        {
            m_BtnSetComboSkill.SetActive(true);
            // Each case replaces the click handler on the button's child; Null, Back and any
            // unlisted value set none and keep any handler left by an earlier init.
            switch (s_FromType)
            {
                case FromType.Null:
                    break;
                case FromType.PVE:
                    {
                        // Every handler fetches the combo-setting UI, hides its "get" child,
                        // registers the screen to return to with AddLastUI, then destroys the
                        // screens the player came from.
                        UIEventListener.Get(m_BtnSetComboSkill.transform.Find("icon_penren").gameObject).onClick = delegate(GameObject go)
                            {
                                UI_ComboSkillSet cssbg = UIManager.GetComboSkillSet();
                                cssbg.transform.Find("get").gameObject.SetActive(false);
                                UIManager.AddLastUI<UI_BattleChooseLv3>();
                                UIManager.DestroyBattleChooseUILv3();
                                UIManager.DestroyBattleChooseUINew();
                                UIManager.DestroyBattleChooseUILv2New();
                            };
                    }
                    break;
                case FromType.EchoChrome:
                    {
                        UIEventListener.Get(m_BtnSetComboSkill.transform.Find("icon_penren").gameObject).onClick = delegate(GameObject go)
                        {
                            UI_ComboSkillSet cssbg = UIManager.GetComboSkillSet();
                            cssbg.transform.Find("get").gameObject.SetActive(false);
                            // Changes the shared s_FromType to Back before switching screens, so
                            // any later init falls to the default case and sets no handler.
                            s_FromType = FromType.Back;
                            UIManager.AddLastUI<UI_EchoChromeMain>();
                            UIManager.DestroyFormationHeroList();
                        };
                    } break;
                case FromType.RentHeroChallenge:
                    {
                        UIEventListener.Get(m_BtnSetComboSkill.transform.Find("icon_penren").gameObject).onClick = delegate(GameObject go)
                        {
                            UI_ComboSkillSet cssbg = UIManager.GetComboSkillSet();
                            cssbg.transform.Find("get").gameObject.SetActive(false);
                            UIManager.AddLastUI<UI_RentHeroChallenge>();
                            UIManager.DestroyMercenaryPanel();
                            UIManager.DestroyFormationMercenary();
                        };
                    } break;
                case FromType.Expedition:
                    {
                        UIEventListener.Get(m_BtnSetComboSkill.transform.Find("icon_penren").gameObject).onClick = delegate(GameObject go)
                        {
                            UI_ComboSkillSet cssbg = UIManager.GetComboSkillSet();
                            cssbg.transform.Find("get").gameObject.SetActive(false);
                            UIManager.AddLastUI<UI_ExpeditionAtk>();
                            UIManager.DestroyExpeditionHero();
                        };
                    } break;
                case FromType.PVPAtt:
                    {
                        UIEventListener.Get(m_BtnSetComboSkill.transform.Find("icon_penren").gameObject).onClick = delegate(GameObject go)
                        {
                            UI_ComboSkillSet cssbg = UIManager.GetComboSkillSet();
                            cssbg.transform.Find("get").gameObject.SetActive(false);
                            UIManager.AddLastUI<UI_Formation_ArenaAttack>();
                            UIManager.DestroyArenaAttack();
                            Debug.Log("PVPAtt");
                        };
                    } break;
                case FromType.PVPDef:
                    {
                        UIEventListener.Get(m_BtnSetComboSkill.transform.Find("icon_penren").gameObject).onClick = delegate(GameObject go)
                        {
                            UI_ComboSkillSet cssbg = UIManager.GetComboSkillSet();
                            cssbg.transform.Find("get").gameObject.SetActive(false);
                            UIManager.AddLastUI<UI_Formation_ArenaDef>();
                            UIManager.DestroyFormationArenaDef();
                            Debug.Log("PVPDef");
                        };
                    } break;
                case FromType.RobAtt:
                    {
                        UIEventListener.Get(m_BtnSetComboSkill.transform.Find("icon_penren").gameObject).onClick = delegate(GameObject go)
                        {
                            UI_ComboSkillSet cssbg = UIManager.GetComboSkillSet();
                            cssbg.transform.Find("get").gameObject.SetActive(false);
                            UIManager.AddLastUI<UI_RobGoldFormationAttack>();
                            UIManager.DestroyRobGoldFormationAttack();
                            UIManager.DestroyFormation_AttackRobGold();

                            Debug.Log("RobAtt");
                        };
                    } break;
                case FromType.RobDef:
                    {
                        UIEventListener.Get(m_BtnSetComboSkill.transform.Find("icon_penren").gameObject).onClick = delegate(GameObject go)
                        {
                            // When the defence team count does not exceed
                            // UI_RobGoldFormationDefence.s_State, only a hint is shown and no
                            // screens change.
                            if (PlayerData.RobGoldDefenseTeam.Count <= UI_RobGoldFormationDefence.s_State)
                            {
                                UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_SkipComboSkill", "NoSkill"));
                            }
                            else
                            {
                                UI_ComboSkillSet cssbg = UIManager.GetComboSkillSet();
                                cssbg.transform.Find("get").gameObject.SetActive(false);
                                UIManager.AddLastUI<UI_Formation_DefenseRobGold>();
                                UIManager.DestroyFormation_DefenseRobGold();
                                UIManager.DestroyRobGoldFormationDefence();
                            }
                            Debug.Log("RobDef");
                        };
                    } break;
                case FromType.RobSimulationAtt:
                    {
                        UIEventListener.Get(m_BtnSetComboSkill.transform.Find("icon_penren").gameObject).onClick = delegate(GameObject go)
                        {
                            UI_ComboSkillSet cssbg = UIManager.GetComboSkillSet();
                            cssbg.transform.Find("get").gameObject.SetActive(false);
                            UIManager.AddLastUI<UI_Formation_AttackRobGold>();
                            UIManager.DestroyRobGoldFormationAttack();
                            UIManager.DestroyFormation_AttackRobGold();
                            Debug.Log("RobSimulationAtt");
                        };
                    } break;
                case FromType.KingdomMission:
                    {
                        UIEventListener.Get(m_BtnSetComboSkill.transform.Find("icon_penren").gameObject).onClick = delegate(GameObject go)
                        {
                            UI_ComboSkillSet cssbg = UIManager.GetComboSkillSet();
                            cssbg.transform.Find("get").gameObject.SetActive(false);
                            UIManager.AddLastUI<UI_BattleChooseLv3>();
                            UIManager.DestroyBattleChooseUILv3();
                            Debug.Log("KingdomMission");
                        };
                    } break;
                case FromType.Activity:
                    {
                        UIEventListener.Get(m_BtnSetComboSkill.transform.Find("icon_penren").gameObject).onClick = delegate(GameObject go)
                        {
                            UI_ComboSkillSet cssbg = UIManager.GetComboSkillSet();
                            cssbg.transform.Find("get").gameObject.SetActive(false);
                            UIManager.AddLastUI<UI_BattleChooseLv3>();
                            UIManager.DestroyBattleChooseUILv3();
                            Debug.Log("Activity");
                        };
                    } break;
                case FromType.Package:
                    {
                        UIEventListener.Get(m_BtnSetComboSkill.transform.Find("icon_penren").gameObject).onClick = delegate(GameObject go)
                        {
                            UI_ComboSkillSet cssbg = UIManager.GetComboSkillSet();
                            cssbg.transform.Find("get").gameObject.SetActive(false);
                            UIManager.AddLastUI<UI_BattleChooseLv3>();
                            UIManager.DestroyBattleChooseUILv3();
                            Debug.Log("Package");
                        };
                    } break;
                case FromType.Herolist:
                    {
                        UIEventListener.Get(m_BtnSetComboSkill.transform.Find("icon_penren").gameObject).onClick = delegate(GameObject go)
                        {
                            UI_ComboSkillSet cssbg = UIManager.GetComboSkillSet();
                            cssbg.transform.Find("get").gameObject.SetActive(false);
                            // Returns to whichever screen is open: the battle-choose screen if it
                            // exists, otherwise the hero formation.
                            if (UIManager.UIExist<UI_BattleChooseLv3>())
                            {
                                UIManager.AddLastUI<UI_BattleChooseLv3>();
                                UIManager.DestroyBattleChooseUILv3();
                            }
                            else
                            {
                                UIManager.AddLastUI<UI_HeroFormation>();
                                UIManager.DestroyHeroFormation();
                            }
                            Debug.Log("Herolist");
                        };
                    } break;
                case FromType.RentHeroCheck:
                    {
                        UIEventListener.Get(m_BtnSetComboSkill.transform.Find("icon_penren").gameObject).onClick = delegate(GameObject go)
                        {
                            UI_ComboSkillSet cssbg = UIManager.GetComboSkillSet();
                            cssbg.transform.Find("get").gameObject.SetActive(false);
                            UIManager.AddLastUI<UI_BattleChooseLv3>();
                            UIManager.DestroyBattleChooseUILv3();
                            Debug.Log("RentHeroCheck");
                        };
                    } break;
                case FromType.SkillComboUp:
                    {
                        UIEventListener.Get(m_BtnSetComboSkill.transform.Find("icon_penren").gameObject).onClick = delegate(GameObject go)
                        {
                            UI_ComboSkillSet cssbg = UIManager.GetComboSkillSet();
                            cssbg.transform.Find("get").gameObject.SetActive(false);
                            UIManager.AddLastUI<UI_BattleChooseLv3>();
                            UIManager.DestroyBattleChooseUILv3();
                            Debug.Log("SkillComboUp");
                        };
                    } break;
                case FromType.SkillComboSet:
                    {
                        UIEventListener.Get(m_BtnSetComboSkill.transform.Find("icon_penren").gameObject).onClick = delegate(GameObject go)
                        {
                            UI_ComboSkillSet cssbg = UIManager.GetComboSkillSet();
                            cssbg.transform.Find("get").gameObject.SetActive(false);
                            UIManager.AddLastUI<UI_BattleChooseLv3>();
                            UIManager.DestroyBattleChooseUILv3();
                            Debug.Log("SkillComboSet");
                        };
                    } break;
                case FromType.Equipment:
                    {
                        UIEventListener.Get(m_BtnSetComboSkill.transform.Find("icon_penren").gameObject).onClick = delegate(GameObject go)
                        {
                            UI_ComboSkillSet cssbg = UIManager.GetComboSkillSet();
                            cssbg.transform.Find("get").gameObject.SetActive(false);
                            UIManager.AddLastUI<UI_BattleChooseLv3>();
                            UIManager.DestroyBattleChooseUILv3();
                            Debug.Log("Equipment");
                        };
                    } break;
                case FromType.FoodLv4:
                    {
                        UIEventListener.Get(m_BtnSetComboSkill.transform.Find("icon_penren").gameObject).onClick = delegate(GameObject go)
                        {
                            UI_ComboSkillSet cssbg = UIManager.GetComboSkillSet();
                            cssbg.transform.Find("get").gameObject.SetActive(false);
                            UIManager.AddLastUI<UI_BattleChooseLv3>();
                            UIManager.DestroyBattleChooseUILv3();
                            Debug.Log("FoodLv4");
                        };
                    } break;
                case FromType.WorldBoss:
                    {
                        UIEventListener.Get(m_BtnSetComboSkill.transform.Find("icon_penren").gameObject).onClick = delegate(GameObject go)
                        {
                            UI_ComboSkillSet cssbg = UIManager.GetComboSkillSet();
                            cssbg.transform.Find("get").gameObject.SetActive(false);
                            UIManager.AddLastUI<UI_Formation_AttackWorldBoss>();
                            UIManager.DestroyFormation_AttackWorldBoss();
                            Debug.Log("WorldBoss");
                        };
                    } break;
                case FromType.HeroPreview:
                    {
                        UIEventListener.Get(m_BtnSetComboSkill.transform.Find("icon_penren").gameObject).onClick = delegate(GameObject go)
                        {
                            UI_ComboSkillSet cssbg = UIManager.GetComboSkillSet();
                            cssbg.transform.Find("get").gameObject.SetActive(false);
                            UIManager.AddLastUI<UI_BattleChooseLv3>();
                            UIManager.DestroyBattleChooseUILv3();
                            Debug.Log("HeroPreview");
                        };
                    } break;
                default:
                    break;
            }
        }
        // The tips label stands in for the list when there are no combos; the loop below then
        // makes no rows.
        if (m_SkillComboInfoList.Count == 0)
        {
            m_TipsObj.SetActive(true);
        }
        else
        {
            m_TipsObj.SetActive(false);
        }
        // Unity's Destroy is deferred to the end of the frame, but clearing the list at once keeps
        // the indexes used by OnPress in step with the new rows.
        for (int n = 0; n < m_ItemObjs.Count; n++)
        {
            Destroy(m_ItemObjs[n]);
        }
        m_ItemObjs.Clear();
        for (int m = 0; m < m_SkillComboInfoList.Count; m++)
        {
            SkillComboInfo scInfo = m_SkillComboInfoList[m];
            // Each row is a copy of the hidden template placed under the same parent, with scale
            // reset so the copy is not resized when it is reparented.
            GameObject copyObj = Instantiate(m_ItemObj);
            copyObj.transform.parent = m_ItemObj.transform.parent;
            copyObj.transform.localScale = new Vector3(1f, 1f, 1f);
            // Each row sits below the previous one by the height of the previous row's background
            // plus 5, big when that row has more than three trigger heroes.
            if (m > 0)
            {
                float deltaMove = m_BigBgHeigth / 2 + 5;
                if (m_SkillComboInfoList[m - 1].m_TriggerHeroIds.Count > 3)
                {
                    deltaMove = m_BigBgHeigth + 5;
                }
                else
                {
                    deltaMove = m_SmallBgHeigth + 5;
                }

                // For example, with a big height of 200 and a small height of 100, a row after a
                // four-hero row goes 205 lower, and a row after a two-hero row goes 105 lower.
                copyObj.transform.localPosition = m_ItemObjs[m - 1].transform.localPosition - new Vector3(0f, deltaMove, 0f);
            }
            else
            {
                // The first row keeps the template's own position, which anchors the whole column.
                copyObj.transform.localPosition = m_ItemObj.transform.localPosition;
            }

            copyObj.SetActive(true);

            m_ItemObjs.Add(copyObj);

            // Template for one trigger hero icon; it stays hidden and is copied once per trigger
            // hero further down.
            GameObject itemCopyObj = copyObj.transform.Find("item/item").gameObject;
            Vector3 insPos = Vector3.zero;

            itemCopyObj.SetActive(false);

            copyObj.transform.Find("group/nocombo").gameObject.SetActive(false);

            UISprite skillIconSp = copyObj.transform.Find("group/skill_icon").GetComponent<UISprite>();
            skillIconSp.SetDimensions(50, 50);

            // Column step is the x distance from the icon template to col_pos; row step is the y
            // distance from first_pos to row_pos. Both are read per clone from markers in the
            // prefab.
            Vector3 deltaColPos = new Vector3(copyObj.transform.Find("item/col_pos").localPosition.x - itemCopyObj.transform.localPosition.x, 0f, 0f);
            Vector3 deltaRowPos = new Vector3(0f, copyObj.transform.Find("item/row_pos").localPosition.y - copyObj.transform.Find("item/first_pos").localPosition.y, 0f);

            // More than three trigger heroes use the big background and a grid that can wrap onto
            // a second row, starting at first_pos.
            if (scInfo.m_TriggerHeroIds.Count > 3)
            {
                copyObj.transform.Find("small").gameObject.SetActive(false);
                UIEventListener.Get(copyObj.transform.Find("big/lclick").gameObject).onPress = OnPress;
                UIEventListener.Get(copyObj.transform.Find("big/rclick").gameObject).onPress = OnPress;

                insPos = copyObj.transform.Find("item/first_pos").localPosition;
                Transform groupTf = copyObj.transform.Find("group");
                // Moves the group only in y, by the difference between group_pos and the group's
                // current height, so it lines up with the taller background.
                groupTf.localPosition += new Vector3(0, copyObj.transform.Find("group_pos").localPosition.y - copyObj.transform.Find("group").localPosition.y, 0);
            }
            else
            {
                copyObj.transform.Find("big").gameObject.SetActive(false);
                // Up to three heroes fit on one row of the small background; a count of zero
                // instead shows the no-combo text.
                if (scInfo.m_TriggerHeroIds.Count > 0)
                {
                    copyObj.transform.Find("small/gray_bg").gameObject.SetActive(false);
                    if (scInfo.m_TriggerHeroIds.Count == 1)
                    {
                        // One hero sits one column step right of the icon template; three start at
                        // the template itself, so three fill three adjacent slots.
                        insPos = itemCopyObj.transform.localPosition + deltaColPos;
                    }
                    else
                        if (scInfo.m_TriggerHeroIds.Count == 2)
                        {
                            insPos = copyObj.transform.Find("item/second_pos").localPosition;
                        }
                        else
                        {
                            insPos = itemCopyObj.transform.localPosition;
                        }
                }
                else
                {
                    // With no trigger heroes the small background is hidden, the nocombo label
                    // replaces the trigger tag, and the icon loop below adds nothing.
                    copyObj.transform.Find("small/small_bg").gameObject.SetActive(false);

                    copyObj.transform.Find("group/nocombo").gameObject.SetActive(true);
                    copyObj.transform.Find("group/trigger_tag").gameObject.SetActive(false);
                }

                // Both small and big press targets route to OnPress, which tells rows apart by
                // comparing the pressed object with each row's children.
                UIEventListener.Get(copyObj.transform.Find("small/lclick").gameObject).onPress = OnPress;
                UIEventListener.Get(copyObj.transform.Find("small/rclick").gameObject).onPress = OnPress;
            }

            NGuiHelper.ChangeIconByID(skillIconSp, scInfo.m_Tbl_ComboInfo.ID);

            UISprite skillFrameSp = copyObj.transform.Find("group/skill_frame").GetComponent<UISprite>();
            NGuiHelper.ChangeSmallFrameByID(skillFrameSp, scInfo.m_Tbl_ComboInfo.ID);

            UISprite heroIconSp = copyObj.transform.Find("group/hero_icon").GetComponent<UISprite>();
            UISprite heroFrameSp = copyObj.transform.Find("group/hero_frame").GetComponent<UISprite>();
            NGuiHelper.ChangeIconByID(heroIconSp, scInfo.m_ComboHeroId);
            NGuiHelper.ChangeHeroSmallFrameByRare(heroFrameSp, scInfo.m_ComboHeroRare);

            UISprite combotagSp = copyObj.transform.Find("trigger_icon").GetComponent<UISprite>();
            NGuiHelper.ChangeAbnormalStateIconByID(combotagSp, scInfo.m_Tbl_ComboInfo.StateID);

            UILabel triggerNameLab = copyObj.transform.Find("trigger_name").GetComponent<UILabel>();
            // Prepending an empty string turns TriggerState into text whatever its type.
            triggerNameLab.text = string.Empty + scInfo.m_Tbl_ComboInfo.TriggerState;

            NTM_ComboSkill comboSkill = SkillWrapper.GetComboSkillByID(scInfo.m_Tbl_ComboInfo.ID);
            GameObject starObj = copyObj.transform.Find("group/star/xing").gameObject;
            starObj.SetActive(false);
            // Stars are spaced by the x distance from the hidden star template to the pos2 marker.
            float deltaStarPos = copyObj.transform.Find("group/star/pos2").localPosition.x - starObj.transform.localPosition.x;
            for (int k = 0; k < comboSkill.Star; k++)
            {
                GameObject starObjCopyObj = NGuiHelper.CopyObj(starObj, "star" + k);
                starObjCopyObj.SetActive(true);
                // Star k goes at (k - 2) steps, so five stars take steps -2 to 2 and three stars
                // take steps -2 to 0.
                starObjCopyObj.transform.localPosition = new Vector3(deltaStarPos * (k - 2), 0f, 0f);
            }
            for (int k = 0; k < scInfo.m_TriggerHeroIds.Count; k++)
            {
                GameObject itemGmCopyObj = Instantiate(itemCopyObj);
                itemGmCopyObj.transform.parent = itemCopyObj.transform.parent;
                itemGmCopyObj.transform.localScale = new Vector3(1f, 1f, 1f);

                // Icons fill three columns before wrapping, using integer division for the row:
                // for k = 4 the icon is one column and one row away from insPos.
                itemGmCopyObj.transform.localPosition = insPos + k % 3 * deltaColPos + k / 3 * deltaRowPos;

                itemGmCopyObj.SetActive(true);
                UISprite heroIconSp1 = itemGmCopyObj.transform.Find("hero_icon").GetComponent<UISprite>();
                UISprite heroFrameSp1 = itemGmCopyObj.transform.Find("hero_frame").GetComponent<UISprite>();
                NGuiHelper.ChangeIconByID(heroIconSp1, scInfo.m_TriggerHeroIds[k]);
                // Assumes m_TriggerHeroRares has at least as many entries as m_TriggerHeroIds,
                // since both are read with the same index.
                NGuiHelper.ChangeHeroSmallFrameByRare(heroFrameSp1, scInfo.m_TriggerHeroRares[k]);
            }
        }
    }

    /// <summary>
    /// Finds the row that owns the pressed object by scanning every row, opens a tip on press and
    /// closes all tips on release.
    /// </summary>
    void OnPress(GameObject go, bool state)
    {
        for (int i = 0; i < m_ItemObjs.Count; i++)
        {
            // Indexing the list by the row count relies on init having made exactly one clone per
            // list entry.
            SkillComboInfo scInfo = m_SkillComboInfoList[i];
            // Transform.Find also finds inactive children, so both the big and small targets exist
            // on every row even though one variant is hidden.
            if (go == m_ItemObjs[i].transform.Find("big/lclick").gameObject
                || go == m_ItemObjs[i].transform.Find("small/lclick").gameObject)
            {
                // The text tip only opens when the combo has trigger heroes; for rows without any,
                // a left press shows nothing.
                if (state == true && scInfo.m_TriggerHeroIds.Count > 0)
                {
                    TipsBgType tipsType = TipsBgType.HorizontalBottomLeft;
                    Vector3 deltaPos = new Vector3(-35f, 0f, 0f);
                    float x = m_ItemObjs[i].transform.position.x;
                    float y = m_ItemObjs[i].transform.position.y;
                    // The y tests never change the result: x at or below 0 gives a bottom-left tip
                    // shifted 35 left, and x above 0 gives a bottom-right tip shifted 35 right.
                    if (x <= 0f && y <= 0f)
                    {
                        tipsType = TipsBgType.HorizontalBottomLeft;
                        deltaPos = new Vector3(-35f, 0f, 0f);
                    }
                    else
                        if (x > 0 && y <= 0f)
                        {
                            tipsType = TipsBgType.HorizontalBottomRight;
                            deltaPos = new Vector3(35f, 0f, 0f);
                        }
                        else
                            if (x <= 0f && y > 0f)
                            {
                                tipsType = TipsBgType.HorizontalBottomLeft;
                                deltaPos = new Vector3(-35f, 0f, 0f);
                            }
                            else
                                if (x > 0 && y > 0f)
                                {
                                    tipsType = TipsBgType.HorizontalBottomRight;
                                    deltaPos = new Vector3(35f, 0f, 0f);
                                }
                    UI_CommonTips.ShowSimpleTips(go,
                            string.Format(GameData.GetLocalText("UI_SkipComboSkill", "activateCombo"), scInfo.m_Tbl_ComboInfo.TriggerState),
                    tipsType, deltaPos);
                    // Once the text tip is shown this row is finished, since the pressed object
                    // cannot also be this row's right target.
                    continue;
                }
            }

            if (go == m_ItemObjs[i].transform.Find("big/rclick").gameObject
                || go == m_ItemObjs[i].transform.Find("small/rclick").gameObject)
            {
                // The right target shows the picture tip for the combo's table entry whatever its
                // trigger count is.
                if (state == true)
                {
                    PicTipsBgType tipsType = PicTipsBgType.HorizontalBottomLeft;
                    Vector3 deltaPos = new Vector3(-35f, 0f, 0f);
                    float x = m_ItemObjs[i].transform.position.x;
                    float y = m_ItemObjs[i].transform.position.y;
                    if (x <= 0f && y <= 0f)
                    {
                        tipsType = PicTipsBgType.HorizontalBottomLeft;
                        deltaPos = new Vector3(-35f, 0f, 0f);
                    }
                    else
                        if (x > 0 && y <= 0f)
                        {
                            tipsType = PicTipsBgType.HorizontalBottomRight;
                            deltaPos = new Vector3(35f, 0f, 0f);
                        }
                        else
                            if (x <= 0f && y > 0f)
                            {
                                tipsType = PicTipsBgType.HorizontalBottomLeft;
                                deltaPos = new Vector3(-35f, 0f, 0f);
                            }
                            else
                                if (x > 0 && y > 0f)
                                {
                                    tipsType = PicTipsBgType.HorizontalBottomRight;
                                    deltaPos = new Vector3(35f, 0f, 0f);
                                }
                    UI_PicTips.ShowComboTips(go, scInfo.m_Tbl_ComboInfo, tipsType, deltaPos);
                }
            }
        }

        // On release, both kinds of tip close whichever object was pressed, even one that matched
        // no row.
        if (state == false)
        {
            UI_CommonTips.OffTips();
            UI_PicTips.OffAllTips();
        }
    }
    
    /// <summary>
    /// Lists this panel's prefab path along with the resources of the combo-setting UI, and
    /// OnDestroy releases the same list.
    /// </summary>
    static public List<string> GetResName()
    {
        List<string> list = new List<string>();
        list.Add("ComboSkill/UI_SkipComboSkill");
        list.AddRange(UI_ComboSkillSet.GetResName());
        return list;
    }

    /// <summary>
    /// Removes this panel from the UI manager's registry and releases the assets named by
    /// GetResName.
    /// </summary>
    void OnDestroy()
    {
        UIManager.RemoveDict<UI_SkipComboSkill>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }
}
