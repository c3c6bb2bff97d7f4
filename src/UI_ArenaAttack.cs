/*
 * Arena version of the gold-raid formation screen: it rearranges the inherited layout for the
 * arena, lays out the player's heroes in a two-column scrolling grid with team members checked,
 * and runs the challenge. Pressing start either enters the fight or, when PvP power is used up,
 * offers a paid refill within the VIP purchase limit. A successful refill also enters the fight.
 * Entering the fight first sends the formation, then the battle result request for the target
 * chosen in InitStartAttack, then a fresh target list, and at last queues the arena screen and
 * plays the returned replay. While open, the class sets UIManager's escape holder to its own name
 * and re-registers its escape callback every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_ArenaAttack : UI_RobGoldFormationAttack
{
    public UI_ArenaAttack() { }

    protected override void Awake()
    {
        // Sets the escape holder to this object's name before the base setup; OnDestroy sets it
        // back to the empty string.
        UIManager.s_EscapeHolderClassLock = name;
        base.Awake();
        transform.Find("fang").gameObject.SetActive(true);
        m_PanelParen.transform.Find("gong/duiwuzuhe").localPosition = new Vector3(215, -180.0f, 0);
        // Moves the team-combination group onto the "pos" marker that sits in the same parent.
        m_PanelParen.transform.Find("gong/duiwuzuhe/dwzh_zu").localPosition = m_PanelParen.transform.Find("gong/duiwuzuhe/pos").localPosition;
        m_PanelParen.transform.Find("gong/bg1").gameObject.SetActive(false);
        // Assigning parent keeps the world position, so the local position is set right after to
        // place the block at (-24, -40) inside "gong".
        transform.Find("fang").parent = m_PanelParen.transform.Find("gong");
        m_PanelParen.transform.Find("gong/fang").transform.localPosition = new Vector3(-24.0f, -40.0f, 0);

        // NGUI reads this as centre (0, -40) with size 463 by 484, the area the hero grid scrolls
        // within.
        m_PanelParen.transform.Find("gong/xingxi/ScrollView").GetComponent<UIPanel>().baseClipRegion = new Vector4(0, -40, 463.0f, 484.0f);
        // Set after base.Awake, marking the shared formation state as an arena attack.
        UI_RobGoldFormation.s_FormationType = FormationType.ArenaAttack;
    }

    void OnDestroy()
    {
        base.OnDestroy();
        UIManager.s_EscapeHolderClassLock = string.Empty;
    }

    /// <summary>
    /// Comparison used by InitHeroData to sort HeroWrapper.Heros: heroes in PlayerData.Team come
    /// before all others, team members are ordered by a remapped slot number, and heroes outside
    /// the team fall back to PlayerData.SortHero.
    /// </summary>
    private static int SortHero(NTM_Hero a, NTM_Hero b)
    {
        bool ap = PlayerData.Team.Contains(a.index);
        bool bp = PlayerData.Team.Contains(b.index);
        int wA = a.FightPower;
        int wB = b.FightPower;

        // b in the team and a not: a goes after b; the final return -1 covers the opposite case.
        if (bp && !ap)
        {
            return 1;
        }
        if (bp && ap) //都是阵容
        {
            int ia = PlayerData.Team.IndexOf(a.index);
            int ib = PlayerData.Team.IndexOf(b.index);

            // Slot to sort key: slots 5, 2, 4, 1, 3, 0 get keys 0 to 5, and the lower key sorts
            // first. Example: a in slot 0 (key 5) and b in slot 2 (key 1) gives ib < ia, so 1 is
            // returned and a comes after b.
            switch (ia)
            {
                case 0: ia = 5; break;
                case 1: ia = 3; break;
                case 2: ia = 1; break;
                case 3: ia = 4; break;
                case 4: ia = 2; break;
                case 5: ia = 0; break;
            }

            switch (ib)
            {
                case 0: ib = 5; break;
                case 1: ib = 3; break;
                case 2: ib = 1; break;
                case 3: ib = 4; break;
                case 4: ib = 2; break;
                case 5: ib = 0; break;
            }
            if (ib < ia)
            {
                return 1;
            }
            if (ib == ia)
            {
                return 0;
            }
            return -1;
        }
        if (!bp && !ap)
        {
            return PlayerData.SortHero(a, b);
        }
        return -1;
    }

    /// <summary>
    /// 刷新英雄列表
    /// </summary>
    protected override void RefreshHeroIcon()
    {
        // Adds the clip offset back into the scroll view position and zeroes it, which keeps
        // position plus offset unchanged and returns the content to its unscrolled place before
        // the buttons are laid out again.
        float fTop = m_Panel.transform.Find("xingxi/ScrollView").GetComponent<UIPanel>().clipOffset.y;
        m_Panel.transform.Find("xingxi/ScrollView").localPosition += new Vector3(0.0f, fTop, 0.0f);
        m_Panel.transform.Find("xingxi/ScrollView").GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);

        Transform root = m_Panel.transform.Find("xingxi/ScrollView/ixingxi");
        // The template cell is hidden; only its position is used, as the grid origin.
        root.gameObject.SetActive(false);

        Transform point1 = m_Panel.transform.Find("xingxi/ScrollView/ixingxi_wenzhi1");
        Transform point2 = m_Panel.transform.Find("xingxi/ScrollView/ixingxi_wenzhi2");
        // Like point1, point2 is used only for its position, as the column step.
        point2.gameObject.SetActive(false);

        // Grid step vectors: wenzhi moves down one row, daynaicha moves across one column. Visible
        // heroes fill two columns, so the 5th visible hero (visibleIndex 4) is at row 2, column 0.
        Vector3 wenzhi = point1.localPosition - root.localPosition;
        Vector3 daynaicha = point2.localPosition - root.localPosition;

        int visibleIndex = 0;
        // Buttons that fail the class filter are hidden and do not advance visibleIndex, so the
        // shown buttons pack with no gaps.
        for (int i = 0; i < m_HeroBtnList.Count; ++i)
        {
            // HeroClassMode values after "all" are hero class + 1, so mode n shows heroes whose
            // Class is n - 1.
            if (m_HeroClassMode == HeroClassMode.All
             || HeroWrapper.FindHeroInfo(int.Parse(m_HeroBtnList[i].name)).Class == (int)m_HeroClassMode - 1)
            {
                m_HeroBtnList[i].SetActive(true);
                // These parts are hidden first; name, info and stars are switched back on after
                // the team check, while shoushang, sanzheng, liangzheng, yizheng and tuijian stay
                // hidden.
                m_HeroBtnList[i].transform.Find("shoushang").gameObject.SetActive(false);
                m_HeroBtnList[i].transform.Find("mingzi").gameObject.SetActive(false);
                m_HeroBtnList[i].transform.Find("info").gameObject.SetActive(false);
                m_HeroBtnList[i].transform.Find("xingxing").gameObject.SetActive(false);

                // The button is moved under this panel's scroll view and tied to its UIScrollView,
                // so dragging on a button scrolls the list; its scale is reset to 1 after the
                // reparent.
                m_HeroBtnList[i].GetComponent<UIDragScrollView>().scrollView = m_Panel.transform.Find("xingxi/ScrollView").GetComponent<UIScrollView>();
                m_HeroBtnList[i].transform.parent = m_Panel.transform.Find("xingxi/ScrollView");
                m_HeroBtnList[i].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                m_HeroBtnList[i].SetActive(true);

                // Example: visibleIndex 3 gives column 1, row 1, so the button sits at root +
                // daynaicha + wenzhi.
                m_HeroBtnList[i].transform.localPosition = root.localPosition + daynaicha * (visibleIndex % 2) + wenzhi * (visibleIndex / 2);

                m_HeroBtnList[i].transform.Find("sanzheng").gameObject.SetActive(false);
                m_HeroBtnList[i].transform.Find("liangzheng").gameObject.SetActive(false);
                m_HeroBtnList[i].transform.Find("yizheng").gameObject.SetActive(false);
                m_HeroBtnList[i].transform.Find("duigou").gameObject.SetActive(false);
                m_HeroBtnList[i].transform.Find("tuijian").gameObject.SetActive(false);
                // The check mark compares team ids with HeroWrapper.Heros[i].id, so it relies on
                // m_HeroBtnList[i] and Heros[i] being the same hero at the same index.
                if (PlayerData.Team != null)
                {
                    List<int> team = HeroWrapper.GetHeroTeamID();

                    for (int j = 0; j < team.Count; ++j)
                    {
                        if (team[j] == HeroWrapper.Heros[i].id)
                        {
                            m_HeroBtnList[i].transform.Find("duigou").gameObject.SetActive(true);
                        }
                    }
                }
               
                m_HeroBtnList[i].transform.Find("mingzi").gameObject.SetActive(true);
                m_HeroBtnList[i].transform.Find("info").gameObject.SetActive(true);
                m_HeroBtnList[i].transform.Find("xingxing").gameObject.SetActive(true);

                ++visibleIndex;
            }
            else
            {
                m_HeroBtnList[i].SetActive(false);
            }
        }

        // The "point" marker is cloned from point1 only once; later refreshes find it by name and
        // skip this step.
        if (point1.parent.Find("point") == null)
        {
            GameObject point = Instantiate(point1.gameObject) as GameObject;
            point.name = "point";
            point.transform.parent = point1.parent;
            point.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            point.transform.localPosition = new Vector3(0, -190.0f, 0.0f);
            point.SetActive(true);
        }


        int allpower = 0;

        if (allpower == 0)
        {
            m_GoRelationship.transform.Find("dwzh_zu/combat").gameObject.SetActive(false);
            m_GoRelationship.transform.Find("dwzh_zu/combat_pic").gameObject.SetActive(false);
        }
        else
        {
            m_GoRelationship.transform.Find("dwzh_zu/combat").gameObject.SetActive(true);
            m_GoRelationship.transform.Find("dwzh_zu/combat_pic").gameObject.SetActive(true);
            m_GoRelationship.transform.Find("dwzh_zu/combat").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
            m_GoRelationship.transform.Find("dwzh_zu/combat").GetComponent<UILabel>().text = "+" + allpower.ToString();
        }
    }

    protected override void OpenRelationShip(GameObject go)
    {
        if (PlayerData.Team != null)
        {
            List<int> team = HeroWrapper.GetHeroTeamID();
        }
    }

    public void ShowBottomUI(bool isShow)
    {
        transform.Find("ksjg_button").gameObject.SetActive(isShow);
    }

    // 挑战
    public override void InitStartAttack(int index)
    {
        // Kept for EnterFight, which sends it as the target of the battle result request.
        m_TargetIndex = index;

        // Shows the start panel in challenge form: the value, fight, money and ksjg texts are
        // hidden, and the challenge text and arrow icon are shown.
        m_StartAttack.SetActive(true);
        transform.Find("shuoming").gameObject.SetActive(false);
        m_StartAttack.transform.Find("shuzhi").gameObject.SetActive(false);
        m_StartAttack.transform.Find("zhandou").gameObject.SetActive(false);
        m_StartAttack.transform.Find("money").gameObject.SetActive(false);

        m_StartAttack.transform.Find("ksjg_wenzi").gameObject.SetActive(false);
        m_StartAttack.transform.Find("sanjiao_icon").gameObject.SetActive(true);
        m_StartAttack.transform.Find("tiaozhan_wenzi").gameObject.SetActive(true);
    }


    /// <summary>
    /// Fills the versus header with both names, with the own name anchored at its left edge and the
    /// enemy's at its right. It passes the enemy name to UI_PicTips and hides the merit, total
    /// power, reward and camp parts.
    /// </summary>
    public void SetVsInfoNum(string name1, string name2)
    {
        transform.Find("vs/monizhan").gameObject.SetActive(false);
        transform.Find("vs/mingzi/wofang_wenzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        transform.Find("vs/mingzi/difang_wenzi").GetComponent<UILabel>().pivot = UIWidget.Pivot.Right;

        transform.Find("vs/mingzi/wofang_wenzi").GetComponent<UILabel>().text = name1;
        transform.Find("vs/mingzi/difang_wenzi").GetComponent<UILabel>().text = name2;
        UI_PicTips.SetEnemyPlayerName(name2);

        transform.Find("vs/wodegongxun").gameObject.SetActive(false);
        transform.Find("vs/direngongxun").gameObject.SetActive(false);
        transform.Find("vs/zongzhanli").gameObject.SetActive(false);

        transform.Find("vs/huode").gameObject.SetActive(false);

        transform.Find("dazhengying_xiao").gameObject.SetActive(false);
    }

    protected override void clickReturn(GameObject _obj)
    {
        returnBack();
    }

    protected override void BattleTeamOff(GameObject obj)
    {
        // Button names hold the hero id, which is parsed here just as in the class filter of
        // RefreshHeroIcon.
        m_Formation.HeroOffFormation(int.Parse(obj.name));
    }

    protected override void BattleTeamOn(int heroid)
    {
        m_Formation.PutHeroOnBattle(heroid);
    }

    /// <summary>
    /// Buys PvP power through the item purchase request with type 3, the same key used for the VIP
    /// count and the cost lookup in clickStartAttack. On success it applies the item changes, takes
    /// the new power from the reply, counts one more purchase and goes straight into EnterFight; a
    /// failed rt is only logged, and a failed request does nothing.
    /// </summary>
    private void AddPVPTimes()
    {
        HttpCmd cmd = HttpCmd.CmdBuyItem(3);
        StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("AddPVPTimes: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_BuyPVPTimes nWeiBuy = GameJson.ToObject<PELVATIA_BuyPVPTimes>(strJson);
                if (nWeiBuy.rt == (int)HttpResult.Success)
                {
                    PlayerData.UpdateItemChange(nWeiBuy.ItemChange, strJson);
                    PlayerData.PvPPower = nWeiBuy.CurPvPPower;
                    PlayerData.AddVipCountByKey(3);
                    EnterFight();
                }
                else
                {
                    Debug.Log(nWeiBuy.err);
                }
            }
        }));
    }

    public virtual void EnterFight()
    {
        // The battle request is sent only from this callback, after SendCmdHeroOnBattle has sent
        // the formation.
        m_Formation.SendCmdHeroOnBattle(delegate
        {
            HttpCmd cmd = HttpCmd.CmdPvpBattleResult(3, m_TargetIndex);
            StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
            {
                Debug.Log("PvpBattleResult: " + strJson);
                if (ret == HttpResult.Success)
                {
                    PELVATIA_PvpBattleResult nWeiPvPResult = GameJson.ToObject<PELVATIA_PvpBattleResult>(strJson);
                    if (nWeiPvPResult.rt == (int)HttpResult.Success)
                    {
                        // Read before TopRank is overwritten below, so the later check compares
                        // against the best rank held before this fight.
                        int prevTopRank = PlayerData.PvpTargetList.TopRank;
                        PlayerData.PvpTargetList.Rank = nWeiPvPResult.Rank;
                        PlayerData.PvpTargetList.TopRank = nWeiPvPResult.TopRank;
                        PlayerData.ArenaTopRank = nWeiPvPResult.TopRank;
                        PlayerData.ArenaPoint = nWeiPvPResult.ArenaPoint;
                        PlayerData.UpdateItemChange(nWeiPvPResult.ItemChange, strJson);
                        // Each fight uses one PvP power; clickStartAttack reaches here only with
                        // power above zero or through a successful purchase.
                        PlayerData.PvPPower--;
                        // Stored so the replay can still be read once the second request returns.
                        PlayerData.CurPVPBattleResult = nWeiPvPResult;

                        // The target list is reloaded before leaving, and only its success queues
                        // the arena screen and starts the replay.
                        cmd = HttpCmd.CmdPvpTargetList();
                        StartCoroutine(HttpBase.SendMsg(cmd, (_ret, _strJson) =>
                        {
                            Debug.Log("PvpTargetList: " + _strJson);
                            if (_ret == HttpResult.Success)
                            {
                                PELVATIA_PvpTargetList nWeiPvPTarget = GameJson.ToObject<PELVATIA_PvpTargetList>(_strJson);
                                if (nWeiPvPTarget.rt == (int)HttpResult.Success)
                                {
                                    // Example: a best rank of 4 before and a rank of 1 now sets
                                    // the flag; a player whose best rank was already 1 does not
                                    // set it.
                                    if (prevTopRank > 1 && nWeiPvPTarget.Rank == 1)
                                    {
                                        //UI监测
                                        UI_Arena.s_IsTop = true;
                                    }
                                    PlayerData.PvpTargetList = nWeiPvPTarget;

                                    // UI_Arena is queued as the screen to return to, then the
                                    // replay of this fight starts.
                                    UIManager.AddLastUI<UI_Arena>();
                                    StageWrapper.StageEnterPvP(PlayerData.CurPVPBattleResult.replay);
                                    UI_PVPBattleEnd.s_DrifteBottleBattle = -1;
                                    Debug.Log("CDTime:" + PlayerData.PvpTargetList.PvPCD);
                                }
                            }
                        }));
                    }
                    else
                    {
                        Debug.Log(nWeiPvPResult.err);
                    }
                }
            }));
        });

    }

    protected override void clickStartAttack(GameObject _obj)
    {
        if (PlayerData.PvPPower <= 0)
        {
            // count is the number of purchases already made, and cost is for the next one, so the
            // first purchase looks up times 1.
            int count = PlayerData.GetVipCountByKey(3);
            int cost = GameData.GetCostByTypeAndTimes(3, count + 1);
            // 可购买最大次数
            int maxTimes = GameData.GetVipTimes(PlayerData.VipLevel, VipConfigType.BuyPVPPower);
            // VIP最大可购买次数
            int curMaxTimes = GameData.GetVipTimes(GameDataBase.GetData<tbl_VipConfig>().Count-1, VipConfigType.BuyPVPPower);
            // curMaxTimes uses the last row of the VIP table as the level. Example: the current
            // level allows 2, count is 2 and the top level allows 5, so needVipUp says a higher
            // VIP gives more; if the top level also allows 2, BuyMaxTips is shown.
            if (maxTimes <= count)
            {
                // VIP提升
                if (curMaxTimes > maxTimes)
                {
                    UI_Tips.MessageHint(UIManager.GetUIRoot(), GameData.GetLocalText("UI_ArenaAttack", "needVipUp"));
                }
                else
                {
                    UI_Tips.MessageHint(UIManager.GetUIRoot(), GameData.GetLocalText("UI_ArenaAttack", "BuyMaxTips"));
                }
                return;
            }

            StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel2.GetResName(), delegate
            {
                UIManager.GetConfirmDialogModel2().DiffHandle();
                UIManager.GetConfirmDialogModel2().InitUI(GameData.GetLocalText("UI_Arena", "BuyTimes"),
                    string.Format(GameData.GetLocalText("UI_Arena", "BuyTimesCost"), cost, count),
                    GameData.GetLocalText("UI_Arena", "Buy"),
                    delegate
                    {
                        // Diamonds are checked when the buy button is pressed, not when the dialog
                        // opens; with too few, the recharge prompt opens instead of the purchase.
                        if (cost > PlayerData.Diamond) 
                        {
                            UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(null);
                            return;
                        }
                        AddPVPTimes();

                    }, UI_CommonOperate.ConfirmType.CLOSE, -1, null);
            }, null));
        }
        else
        {
            // Power is left, so the fight starts without a purchase.
            EnterFight();
        }
    }

    /// <summary>
    /// Recomputes every hero's fight power, sorts HeroWrapper.Heros with SortHero, then has
    /// CreateHeroData build the buttons and RefreshHeroIcon place them.
    /// </summary>
    public void InitHeroData()
    {
        HeroWrapper.RefreshAllHeroFightPower();
        HeroWrapper.Heros.Sort(SortHero);
        CreateHeroData();
        RefreshHeroIcon();
    }

    private void returnBack()
    {
        // Closes both the arena info screen and this attack screen.
        UIManager.DestroyArenaInfo();
        UIManager.DestroyArenaAttack();
    }

    void Update()
    {
        // Registered every frame, so the escape key goes through returnBack while this screen is
        // up.
        UIManager.SetEscapeCallback<UI_ArenaAttack>(() => { returnBack(); });
    }
}
