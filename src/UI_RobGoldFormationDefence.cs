/*
 * Runs the rob-gold defence screen, which has three views tracked in the static s_UIState: the
 * main view (0), the defence lineup editor (1, opened by clickDefFormation) and the defence weapon
 * list (2, opened by OnDefendWeaponClick). returnBack steps back from each view, and InitBackFrame
 * reopens the lineup editor when a new instance starts while s_UIState is still 1. Lineups are
 * read from PlayerData.RobGoldDefenseTeam, a list of up to three slot-ID lists indexed by s_State.
 * The UI_Formation_DefenseRobGold set through SetUIFormation edits these lineups, and public
 * methods such as SetHeroOnOrOff, ExchangePosToPanel and GetObjPanelByIndex expose the map from
 * slot to list row. RefreshTeam ties the pieces together: it marks which hero and cannon rows sit
 * on which team, fills that slot map, sorts with the static comparers, lays the rows out through
 * RefreshHeroIcon and redraws the team tabs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_RobGoldFormationDefence : UI_RobGoldFormation
{
    /// <summary>
    /// Formation widget assigned by SetUIFormation. Start calls m_Formation.gameObject without a
    /// null check, so the widget has to be assigned before Start runs.
    /// </summary>
    protected UI_Formation_DefenseRobGold m_Formation;
    /// <summary>
    /// Current view: 0 is the main view, 1 the defence lineup editor, 2 the defence weapon list.
    /// The field is static, so the value outlives this instance. InitBackFrame reads it when a new
    /// screen starts.
    /// </summary>
    private static int s_UIState = 0;

    public GameObject m_PanelParen;
    private GameObject m_YesterdayReport;
    /// <summary>
    /// Panel listing the owned cannons as a two-column grid of rows built by createCannonObj.
    /// ClickCannonPanelOpenAndClose opens and closes it.
    /// </summary>
    private GameObject m_CannonPanel;
    /// <summary>
    /// Class filter strip built by createCannonClass. It is reparented under either m_CannonPanel
    /// or m_CannonInfoPanel, depending on which of the two panels is being opened.
    /// </summary>
    private GameObject m_CannonClassPanel;
    /// <summary>
    /// Weapon detail view shown in s_UIState 2. It lists every cannon from GameData.CannonDict, not
    /// only the owned ones.
    /// </summary>
    private GameObject m_CannonInfoPanel;
    /// <summary>
    /// Owned-cannon rows created by createCannonObj, each named "&lt;cannon ID&gt;_0". RefreshTeam
    /// sorts this list in place with SortCannon.
    /// </summary>
    private List<GameObject> m_CannonObjList = new List<GameObject>();

    /// <summary>
    /// SiegeWeaponID of the row last clicked in the weapon detail list. RefreshCurCannonData uses
    /// it to find the row to rebuild.
    /// </summary>
    private int m_CurCannonID = 0;

	/// <summary>
	/// Class filter entries. Index 0 is the reused "shengjiebutton"; indices 1 to 4 are clones for
	/// classes 4 to 7.
	/// </summary>
	private List<GameObject> m_CannonClassList = new List<GameObject> ();
	private List<GameObject> m_FormationBtnList = new List<GameObject> ();
	/// <summary>
	/// Swap buttons between adjacent teams. Button i swaps team i with team i + 1, and each button
	/// is found through its "jiaohuan" child.
	/// </summary>
	private List<GameObject> m_SwitchBtnList = new List<GameObject> ();
    /// <summary>
    /// Weapon detail rows created by createCannonObjInfo, each named only by its SiegeWeaponID,
    /// with no "_" suffix.
    /// </summary>
    private List<GameObject> m_CannonObjInfoList = new List<GameObject>();
	/// <summary>
	/// Maps a formation slot index of the current team (s_State) to the hero or cannon row placed
	/// there. BattleTeamOff and GetObjPanelByIndex read this map, and ExchangePosToPanel can leave
	/// keys that hold null.
	/// </summary>
	private Dictionary<int, GameObject> m_PosToPanelObj = new Dictionary<int, GameObject> ();

    /// <summary>
    /// While false, OnSimulateAttackClick returns without starting the simulated attack.
    /// </summary>
    public bool m_ClickEnable = true;

    private List<GameObject> m_StarObjlist = new List<GameObject>();
    /// <summary>
    /// Each star icon cloned by InitCannonObjInfo, keyed to the weapon row it belongs to, so that
    /// RefreshCurCannonData can destroy only that row's stars before redrawing them.
    /// </summary>
    private Dictionary<GameObject, GameObject> m_starObjDic = new Dictionary<GameObject, GameObject>();

    /// <summary>
    /// Resource paths this screen loads. OnDestroy passes the same list to
    /// UICommon.ReleaseAssetFromDict, so an entry added here is also released when the screen
    /// closes.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> _list = new List<string>();
        _list.Add("RobGold/UI_RobGoldAD");
        _list.AddRange(UI_CannonDetail.GetResName());
        return _list;
    }

	private void OnDestroy()
	{
        // 在列表中删除
        UIManager.RemoveDict<UI_RobGoldFormationDefence>();
        UICommon.ReleaseAssetFromDict(GetResName());
	}
    /// <summary>
    /// Comparer for cannon IDs. Owned cannons (GetCannonById not null) come before unowned ones.
    /// Owned cannons are ordered by Star, then level, both descending. Unowned cannons are ordered
    /// by OpenLv ascending. For example, two owned cannons with 3 stars at levels 10 and 12 compare
    /// so that the level 12 one comes first.
    /// </summary>
    private static int SortCannonInfo(int a, int b)
    {
        // The table rows are read only in the branch where neither cannon is owned, which compares
        // OpenLv.
        tbl_CannonInfo infoA = GameData.FindCannonInfo(a);
        tbl_CannonInfo infoB = GameData.FindCannonInfo(b);

        NTM_Hero objA = HeroWrapper.GetCannonById(a);
        NTM_Hero objB = HeroWrapper.GetCannonById(b);
        if (objA == null && objB != null)
        {
            return 1;
        }
        else if (objA != null && objB != null)
        {
            if (objB.Star > objA.Star)
            {
                return 1;
            }
            else if (objB.Star == objA.Star)
            {
                if (objB.level > objA.level)
                {
                    return 1;
                }
                else if (objB.level == objA.level)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return -1;
            }
        }
        else if (objA == null && objB == null)
        {
            if (infoB.OpenLv < infoA.OpenLv)
            {
                return 1;
            }
            else if (infoB.OpenLv == infoA.OpenLv)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// Index (0 to 2) of the team being edited. It is static because the static comparers
    /// SortCannon and SortHero need it and cannot reach instance fields.
    /// </summary>
    public static int s_State = 0;
    /// <summary>
    /// Comparer for the cannon row objects. It reads the ID from the part of the name before "_"
    /// and looks up the owned cannon with ID / 100. Rows that show the current team's marker come
    /// first, ordered by slot through the same remap SortHero uses; the digit after "_" breaks
    /// ties. Rows with no marker are ordered by FightPower descending, and then by that digit.
    /// </summary>
    private static int SortCannon(GameObject a, GameObject b)
    {
        string name = a.name;
        if (name.Contains("_"))
        {
            name = name.Substring(0, name.IndexOf("_"));
        }
        int aID = int.Parse(name);
        name = b.name;
        if (name.Contains("_"))
        {
            name = name.Substring(0, name.IndexOf("_"));
        }
        int bID = int.Parse(name);
        bool isAOn = false;
        bool isBOn = false;
        // On-team status comes from the marker objects that RefreshTeam switches on, not from the
        // team data. This is why RefreshTeam sets the markers before it sorts.
        switch (s_State)
        {
            case 0:
                isAOn = a.transform.Find("yizheng").gameObject.activeSelf;
                isBOn = b.transform.Find("yizheng").gameObject.activeSelf;
                break;
            case 1:
                isAOn = a.transform.Find("liangzheng").gameObject.activeSelf;
                isBOn = b.transform.Find("liangzheng").gameObject.activeSelf;
                break;
            case 2:
                isAOn = a.transform.Find("sanzheng").gameObject.activeSelf;
                isBOn = b.transform.Find("sanzheng").gameObject.activeSelf;
                break;
        }
        int aFightPower = HeroWrapper.GetCannonById(aID / 100).FightPower;
        int bFightPower = HeroWrapper.GetCannonById(bID / 100).FightPower;

        if (isBOn && !isAOn)
        {
            return 1;
        }
        else if (isBOn && isAOn)
        {
            // A row that shows a marker is expected to have its ID in the current team. IndexOf
            // returns -1 otherwise, and -1 matches no case below, so the rank stays -1 and that
            // row sorts ahead of every mapped slot.
            int aRank = PlayerData.RobGoldDefenseTeam[s_State].IndexOf(aID);
            int bRank = PlayerData.RobGoldDefenseTeam[s_State].IndexOf(bID);
            // Remaps slots 0 to 5 to sort keys 4, 2, 0, 5, 3, 1, so marked rows are listed in the
            // slot order 2, 5, 1, 4, 0, 3. For example, a row in slot 2 gets key 0 and sorts
            // before a row in slot 1, which gets key 2.
            switch (aRank)
            {
                case 0:
                    aRank = 4;
                    break;
                case 1:
                    aRank = 2;
                    break;
                case 2:
                    aRank = 0;
                    break;
                case 3:
                    aRank = 5;
                    break;
                case 4:
                    aRank = 3;
                    break;
                case 5:
                    aRank = 1;
                    break;
            }
            switch (bRank)
            {
                case 0:
                    bRank = 4;
                    break;
                case 1:
                    bRank = 2;
                    break;
                case 2:
                    bRank = 0;
                    break;
                case 3:
                    bRank = 5;
                    break;
                case 4:
                    bRank = 3;
                    break;
                case 5:
                    bRank = 1;
                    break;
            }
            // Returning 1 when b's key is smaller moves a after b, which gives ascending order by
            // remapped key.
            if (bRank < aRank)
            {
                return 1;
            }
            else if (bRank == aRank)
            {
                string newStr = a.name;
                if (newStr.Contains("_"))
                {
                    // Only a single character after the first "_" is read. A name without "_" is
                    // parsed whole, and the whole ID then serves as the tiebreaker.
                    newStr = newStr.Substring(newStr.IndexOf("_") + 1, 1);
                }
                int aTody = int.Parse(newStr);
                newStr = b.name;
                if (newStr.Contains("_"))
                {
                    newStr = newStr.Substring(newStr.IndexOf("_") + 1, 1);
                }
                int bTody = int.Parse(newStr);
                if (bTody < aTody)
                {
                    return 1;
                }
                else if (bTody == aTody)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return -1;
            }
        }
        else if (!isBOn && !isAOn)
        {
            // Neither row is on the current team: the higher FightPower is listed first.
            if (bFightPower > aFightPower)
            {
                return 1;
            }
            else if (bFightPower == aFightPower)
            {
                string newStr = a.name;
                if (newStr.Contains("_"))
                {
                    newStr = newStr.Substring(newStr.IndexOf("_") + 1, 1);
                }
                int aTody = int.Parse(newStr);
                newStr = b.name;
                if (newStr.Contains("_"))
                {
                    newStr = newStr.Substring(newStr.IndexOf("_") + 1, 1);
                }
                int bTody = int.Parse(newStr);
                if (bTody < aTody)
                {
                    return 1;
                }
                else if (bTody == aTody)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return -1;
            }
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// Comparer for HeroWrapper.Heros. If the current team does not exist or is null, the ordering
    /// is left entirely to PlayerData.SortHero. Otherwise heroes in the current team come first,
    /// ordered by slot through the remap 0→4, 1→2, 2→0, 3→5, 4→3, 5→1. Heroes that are not on the
    /// team keep PlayerData.SortHero order.
    /// </summary>
    private static int SortHero(NTM_Hero a, NTM_Hero b)
    {
        if (PlayerData.RobGoldDefenseTeam.Count <= s_State || PlayerData.RobGoldDefenseTeam[s_State] == null)
        {
            return PlayerData.SortHero(a, b);
        }
        // Membership uses the hero ID itself. SortCannon instead compares the on-screen markers,
        // and RefreshTeam compares cannon IDs after dividing by 100.
        bool aOn = PlayerData.RobGoldDefenseTeam[s_State].Contains(a.id);
        bool bOn = PlayerData.RobGoldDefenseTeam[s_State].Contains(b.id);
        int aFightPower = a.FightPower;
        int bFightPower = b.FightPower;
        //大于，向后排序，小于，向前排序，相等不动
        if (bOn && !aOn)
        {
            return 1;
        }
        else if (bOn && aOn)
        {
            int aRank = PlayerData.RobGoldDefenseTeam[s_State].IndexOf(a.id);
            int bRank = PlayerData.RobGoldDefenseTeam[s_State].IndexOf(b.id);
            switch (aRank)
            {
                case 0:
                    aRank = 4;
                    break;
                case 1:
                    aRank = 2;
                    break;
                case 2:
                    aRank = 0;
                    break;
                case 3:
                    aRank = 5;
                    break;
                case 4:
                    aRank = 3;
                    break;
                case 5:
                    aRank = 1;
                    break;
            }
            switch (bRank)
            {
                case 0:
                    bRank = 4;
                    break;
                case 1:
                    bRank = 2;
                    break;
                case 2:
                    bRank = 0;
                    break;
                case 3:
                    bRank = 5;
                    break;
                case 4:
                    bRank = 3;
                    break;
                case 5:
                    bRank = 1;
                    break;
            }
            if (bRank < aRank)
            {
                return 1;
            }
            else if (bRank == aRank)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        else if (!bOn && !aOn)
        {

            // The FightPower values read above are not used on this path. Off-team heroes are
            // ordered by PlayerData.SortHero.
            return PlayerData.SortHero(a, b);
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// Puts the weapon detail scroll view one depth above this panel, hides the formation widget,
    /// then runs InitBackFrame, which may show the formation again if the screen reopens in view 1.
    /// Scroll view depths are set last.
    /// </summary>
    private void Start ()
    {
        m_CannonInfoPanel.transform.Find ("huopaofenye/ScrollView").GetComponent<UIPanel> ().depth = this.gameObject.GetComponent<UIPanel> ().depth + 1;
        m_Formation.gameObject.SetActive(false);
        NGuiHelper.NGuiRebindFont(this.transform, "Fonts/FZYHJT");
		InitBackFrame ();
		SetScrollViewDepth ();
    }
    /// <summary>
    /// Escape and back handling. View 0 closes the whole screen and returns to the rob-gold main
    /// UI. Views 1 and 2 restore the main view's widgets, destroy the rows built for that view and
    /// set s_UIState back to 0.
    /// </summary>
    private void returnBack ()
    {
        switch (s_UIState)
        {
             //让对战成绩返回时重新请求。
        case 0:      
            // Listed before Destroy so that the rob-gold screen requests its data again. Destroy
            // only takes effect at the end of the frame, so the calls after it still run.
            UIManager.GetRobGold().RefreshUI();

	       	Destroy(this.gameObject);
			UIManager.GetRobGold()	.ShowObjectUI();
			// Resets the rob-gold state that InitHeroData set to 2 while the lineup editor was
			// open.
			UI_RobGold.s_RobState = 0;
			break;
		case 1://临时阵容界面
			s_UIState = 0;
			this.transform.Find ("bottom1").gameObject.SetActive (true);
			this.transform.Find ("zuoritongji").gameObject.SetActive (true);
			this.transform.Find ("monizhantubiao").gameObject.SetActive (false);
			m_Panel.SetActive (false);
            m_CannonPanel.SetActive(false);
			this.transform.Find ("dazhengying_but").gameObject.SetActive (false);
			m_Formation.gameObject.SetActive (false);
			m_Formation.ResetState ();
			this.transform.Find ("tishi").gameObject.SetActive (false);
			for (int i = 0; i < m_CannonObjList.Count; i++)
			{
                // Unity destroys objects only at the end of the frame, and the row names carry
                // IDs. Renaming the rows first keeps any name-based lookup made later in this
                // frame from matching a row that is about to go.
                m_CannonObjList[i].name = "delObj";
				Destroy (m_CannonObjList[i]);
			}
			for (int i = 0; i < m_HeroBtnList.Count; i++)
			{
                m_HeroBtnList[i].name = "delObj";
				Destroy (m_HeroBtnList[i]);
			}
			m_CannonObjList.Clear ();
			m_HeroBtnList.Clear ();
			// All three hero-row collections are cleared, so the next clickDefFormation builds
			// them again from scratch through InitHeroData.
			m_HeroDict.Clear ();
			this.transform.Find ("taitoubiaoti").gameObject.SetActive (false);
            // One-time popup, shown only when VipLevel is at least 10 and the RobGoldCourse2 flag
            // is set.
            if (PlayerData.VipLevel >= 10 && PlayerData.GetFlagValue((int)GameFlags.RobGoldCourse2))
            {//旗舰以上弹窗提示
                string str = "UI_RobGold-All_island";
                // Seeds the setting with "0" when it has never been stored. The popup shows only
                // while the value is "0", and the value is then written as "1", so the popup
                // appears once per stored setting.
                if (!GameSetting.m_StoreMap.ContainsKey(str))
                {
                    GameSetting.SetValue("UI_RobGold", "All_island", "0", true);
                }
                if (GameSetting.GetValue("UI_RobGold", "All_island") == "0")
                {
                    StartCoroutine(UICommon.LoadUIRes(UI_RentHeroPassChallenge.GetResName(), delegate
                    {
                        UI_RentHeroPassChallenge ui = UIManager.GetRentHeroPassChallenge();
                        ui.OtherInit(GameData.GetLocalText("UI_RobGold", "AllUnlock"), GameData.GetLocalText("UI_RobGold", "AllUnlockContent"), delegate
                            {
                                Debug.Log("aaaaaa");
                            }, null, null);
                    }, null));
                    GameSetting.SetValue("UI_RobGold", "All_island", "1", true);
                }
            }
            break;
        case 2:
            s_UIState = 0;
            this.transform.Find("bottom1").gameObject.SetActive(true);
            this.transform.Find("zuoritongji").gameObject.SetActive(true);
            this.transform.Find("monizhantubiao").gameObject.SetActive(false);
            this.transform.Find("taitoubiaoti").gameObject.SetActive(false);
            m_Formation.ResetState();
            m_CannonInfoPanel.SetActive(false);
            // Closes the weapon info popup that a row click may have opened. The rows of the
            // weapon detail list are then destroyed, to be rebuilt by the next
            // OnDefendWeaponClick.
            UIManager.DestroyRobGoldCannonInfo();
            for (int i = 0; i < m_CannonObjInfoList.Count; i++)
            {
                m_CannonObjInfoList[i].name = "delObj";
                Destroy(m_CannonObjInfoList[i]);
            }
            m_CannonObjInfoList.Clear();
            this.transform.Find("taitoubiaoti").gameObject.SetActive(false);
            break;
        }
    }
    /// <summary>
    /// Registers the escape callback again on every frame, so the system back key always runs
    /// returnBack for the view that is open at that moment.
    /// </summary>
    private void Update()
    {
         UIManager.SetEscapeCallback<UI_RobGoldFormationDefence>(() =>
        {
            returnBack();
        });
    }
	/// <summary>
	/// Enters view 1. It hides the main view's widgets, shows the lineup title and hints, resets
	/// the formation buttons and builds all hero and cannon rows through InitHeroData.
	/// </summary>
	private void clickDefFormation()
	{
		s_UIState = 1;
		this.transform.Find ("bottom1").gameObject.SetActive (false);
		this.transform.Find ("zuoritongji").gameObject.SetActive (false);
		this.transform.Find ("monizhantubiao").gameObject.SetActive (true);
		this.transform.Find ("taitoubiaoti").gameObject.SetActive (true);
		this.transform.Find ("taitoubiaoti/fangyu_ivon").gameObject.SetActive (true);
		this.transform.Find ("taitoubiaoti/fangyukeji_icon").gameObject.SetActive (false);
		this.transform.Find ("tishi").gameObject.SetActive (true);
		this.transform.Find ("taitoubiaoti/fangyu").GetComponent<UILabel> ().text = GameData.GetLocalText ("UI_RobGoldFormationDefence", "SetWeapon");//配置防御武器;
		m_Formation.gameObject.SetActive (true);
		m_Formation.InitBtn ();
		InitHeroData ();
		this.transform.Find ("dazhengying_but").gameObject.SetActive (true);
	}
	#region 上阵切换

    /// <summary>
    /// Decides whether swap button i, which exchanges team i with team i + 1, should be visible.
    /// Team 0 is gated by Formation2_Open and team 1 by Formation3_Open. Each gate blocks only when
    /// the level of the hero at index 1 and the VIP level are both below their thresholds. Both
    /// teams must also hold at least one positive ID. For example, [0,0,5,0,0,0] with an all-zero
    /// next team gives false.
    /// </summary>
    public bool CheckSwitchBtn(int i)
    {
        if (PlayerData.RobGoldDefenseTeam == null)
        {
            return false;
        }
        else
        {
            if (i == 0)
            {
                NTM_Hero heroInfo = HeroWrapper.GetHeroByIndex(1);
                if (heroInfo.level < GameData.GetRobGoldConfigure().Formation2_Open[0] && PlayerData.VipLevel < GameData.GetRobGoldConfigure().Formation2_Open[1])
                {
                    return false;
                }
            }
            else if (i == 1)
            {
                NTM_Hero heroInfo = HeroWrapper.GetHeroByIndex(1);
                if (heroInfo.level < GameData.GetRobGoldConfigure().Formation3_Open[0] && PlayerData.VipLevel < GameData.GetRobGoldConfigure().Formation3_Open[1])
                {
                    return false;
                }
            }
        }

        // Team i must exist. A null team i passes this count check and is then read without a null
        // check.
        if (i + 1 > PlayerData.RobGoldDefenseTeam.Count)
        {
            return false;
        }
        bool isNullA = true;
        for (int j = 0; j < PlayerData.RobGoldDefenseTeam[i].Count; j++)
        {
            if (PlayerData.RobGoldDefenseTeam[i][j] > 0)
            {
                isNullA = false;
                break;
            }
        }
        if (!isNullA)
        {
            // A next team that is missing or null counts as empty, which also hides the button.
            if (PlayerData.RobGoldDefenseTeam.Count <= i + 1 || PlayerData.RobGoldDefenseTeam[i + 1] == null)
            {
                isNullA = true;
            }
            else
            {
                bool isNullB = true;
                for (int j = 0; j < PlayerData.RobGoldDefenseTeam[i + 1].Count; j++)
                {
                    if (PlayerData.RobGoldDefenseTeam[i + 1][j] > 0)
                    {
                        isNullB = false;
                        break;
                    }
                }
                isNullA = isNullB;
            }
        }
        if (isNullA)
        {
            return false;
        }
        return true;
    }
	/// <summary>
	/// Click handler for the swap buttons. It finds which button was clicked, applies the same
	/// checks as CheckSwitchBtn and shows a hint for the first check that fails. It then swaps the
	/// two team lists and their leaders. Any failed check ends the handler through break, so no
	/// swap takes place.
	/// </summary>
	private void clickSwitchBtn(GameObject obj)
	{
        if (PlayerData.RobGoldDefenseTeam == null)
        {
            UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_RobGoldFormationDefence", "MessageHint1"));//当前无阵容，请先设置！
            return;
        }
		for (int i = 0; i < m_SwitchBtnList.Count; i++)
		{
			if(m_SwitchBtnList[i].transform.Find("jiaohuan").gameObject == obj)
			{
				if(i == 0)
				{
                    NTM_Hero heroInfo = HeroWrapper.GetHeroByIndex(1);
                    // The hint is shown only when both the hero level and the VIP level are below
                    // the Formation2_Open thresholds. Either one reaching its threshold is enough
                    // to unlock the swap.
                    if (heroInfo.level < GameData.GetRobGoldConfigure().Formation2_Open[0] && PlayerData.VipLevel < GameData.GetRobGoldConfigure().Formation2_Open[1])
					{
						UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText ("UI_RobGoldFormationDefence", "MessageHint2"));
						break;
					}
				}
                else if (i == 1)
                {
                    NTM_Hero heroInfo = HeroWrapper.GetHeroByIndex(1);
                    if (heroInfo.level < GameData.GetRobGoldConfigure().Formation3_Open[0] && PlayerData.VipLevel < GameData.GetRobGoldConfigure().Formation3_Open[1])
                    {
                        UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_RobGoldFormationDefence", "MessageHint3"));
                        break;
                    }
                }
				if(i + 1 > PlayerData.RobGoldDefenseTeam.Count)
				{
                    UI_Tips.MessageHint(this.gameObject, String.Format(GameData.GetLocalText("UI_RobGoldFormationDefence", "MessageHint4"), (i + 1)));//已无上阵阵容{0}，切换失败！
					break;
				}
				bool isNullA = true;
				for (int j = 0; j < PlayerData.RobGoldDefenseTeam[i].Count; j++)
				{
					if(PlayerData.RobGoldDefenseTeam[i][j] > 0)
					{
                        isNullA = false;
						break;
					}
				}
				if(!isNullA)
				{
                    if (PlayerData.RobGoldDefenseTeam.Count <= i + 1 || PlayerData.RobGoldDefenseTeam[i + 1] == null)
                    {
                        isNullA = true;
                    }
                    else
                    {
                        bool isNullB = true;
                        for (int j = 0; j < PlayerData.RobGoldDefenseTeam[i + 1].Count; j++)
                        {
                            if (PlayerData.RobGoldDefenseTeam[i + 1][j] > 0)
                            {
                                isNullB = false;
                                break;
                            }
                        }
                        isNullA = isNullB;
                    }
				}
				if(isNullA)
				{
					UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText ("UI_RobGoldFormationDefence", "MessageHint5"));//当前防御阵上没有角色啊，请更换别的防御阵吧！
					break;
				}
                // Swaps the list references themselves, so any other holder of the old list
                // objects now sees them at the other team index. The leader of each team moves
                // with it, keeping RobGoldDefenseTeamLeader[i] paired with RobGoldDefenseTeam[i].
                List<int> tempTeam = PlayerData.RobGoldDefenseTeam[i + 1];
                PlayerData.RobGoldDefenseTeam[i + 1] = PlayerData.RobGoldDefenseTeam[i];
                PlayerData.RobGoldDefenseTeam[i] = tempTeam;
                int tempLeader = PlayerData.RobGoldDefenseTeamLeader[i + 1];
                PlayerData.RobGoldDefenseTeamLeader[i + 1] = PlayerData.RobGoldDefenseTeamLeader[i];
                PlayerData.RobGoldDefenseTeamLeader[i] = tempLeader;
                
                m_Formation.RefreshFormation();
				// The same s_State is used again, so the view stays on the same tab index and now
				// shows the team that was moved into it.
				RefreshTeam (s_State);
				break;
			}
		}
	}
	#endregion

	#region 武器类型弹出界面
	/// <summary>
	/// Filter click handler. obj is the inner "biaoqian1/biaoqian1" or "biaoqian2/biaoqian2"
	/// button, so its grandparent is the class entry. The chosen entry gets biaoqian1 and the
	/// others get biaoqian2. Entry 0 sets mode 0, and entry i ≥ 1 sets mode i + 4. All three lists
	/// are then filtered through RefreshHeroIcon.
	/// </summary>
	private void cannonClassTypeClick(GameObject obj)
	{
		for (int i = 0; i < m_CannonClassList.Count; i++)
		{
			GameObject realObj = obj.transform.parent.parent.gameObject;
			m_CannonClassList [i].transform.Find ("biaoqian1").gameObject.SetActive (false);
			m_CannonClassList [i].transform.Find ("biaoqian2").gameObject.SetActive (false);
			if (realObj == m_CannonClassList [i]) 
			{
				m_CannonClassList [i].transform.Find ("biaoqian1").gameObject.SetActive (true);
				if(i == 0)
				{
					m_HeroClassMode = (HeroClassMode)i;
				}
				else
				{
					// Entry i was created for class i + 3, and RefreshHeroIcon matches mode − 1
					// against Class. For example, entry 1 gets mode 5 and shows class 4, the class
					// whose name and icon that entry carries.
					m_HeroClassMode = (HeroClassMode)(i + 4);
				}
			} 
			else 
			{
				m_CannonClassList [i].transform.Find ("biaoqian2").gameObject.SetActive (true);
			}
		}
		RefreshHeroIcon ();
	}
	/// <summary>
	/// Builds the class filter. The existing "shengjiebutton" becomes the first entry and is
	/// relabelled with the localised "All" text. Four clones of m_JobBtnList[1] are added for
	/// classes 4 to 7. The step between entries is the offset from "shengjiebutton" to
	/// "shengjie_wenzhi".
	/// </summary>
	private void createCannonClass()
	{
		Vector3 Length = m_CannonClassPanel.transform.Find ("shengjiebutton").localPosition - m_CannonClassPanel.transform.Find("shengjie_wenzhi").localPosition;
		m_CannonClassPanel.transform.Find ("shengjiebutton/zhiyetubiao").gameObject.SetActive (false);
		m_CannonClassPanel.transform.Find ("shengjiebutton/biaoqian1").gameObject.SetActive (true);
		m_CannonClassPanel.transform.Find ("shengjiebutton/biaoqian2").gameObject.SetActive (false);
		m_CannonClassPanel.transform.Find ("shengjiebutton/gongjianxi_wenzil").GetComponent<UILabel> ().text = GameData.GetLocalText("UI_RobGoldFormation","All");
		m_CannonClassPanel.transform.Find ("shengjiebutton/gongjianxi_wenzil").GetComponent<UILabel>().fontSize = 28;
		NGuiHelper.NGuiRebindFont(m_CannonClassPanel.transform.Find ("shengjiebutton/gongjianxi_wenzil"), "Fonts/FZYHJT");
		m_CannonClassPanel.transform.Find ("shengjiebutton/gongjianxi_wenzil").transform.localPosition = new Vector3 (0f, 0f, 0f);
		UIEventListener.Get (m_CannonClassPanel.transform.Find ("shengjiebutton/biaoqian2/biaoqian2").gameObject).onClick = cannonClassTypeClick;
		UIEventListener.Get (m_CannonClassPanel.transform.Find ("shengjiebutton/biaoqian1/biaoqian1").gameObject).onClick = cannonClassTypeClick;
		m_CannonClassList.Add (m_CannonClassPanel.transform.Find ("shengjiebutton").gameObject);
		for (int i = 4; i < 8; i++)
		{
			GameObject obj = Instantiate (m_JobBtnList [1]);
			obj.name = i.ToString();
			obj.transform.parent = m_CannonClassPanel.transform;
			obj.transform.localScale = new Vector3 (1f, 1f, 1f);
			// Entry for class i sits (i − 3) steps from m_JobBtnList[0]. For example, class 4 is
			// one step away and class 7 is four steps away.
			obj.transform.localPosition = m_JobBtnList [0].transform.localPosition - (i-3)*Length;
			m_CannonClassList.Add (obj);
			obj.SetActive (false);
			UILabel jobLabel = obj.transform.Find ("gongjianxi_wenzil").GetComponent<UILabel>();
			jobLabel.text = GameData.GetHeroClassInfo (i).Name;
			NGuiHelper.NGuiRebindFont(jobLabel.transform, "Fonts/FZYHJT");
			NGuiHelper.ChangeIconByClass (obj.transform.Find ("zhiyetubiao").GetComponent<UISprite>(), i);
			obj.transform.Find ("zhiyetubiao").gameObject.SetActive (true);
			obj.transform.Find ("biaoqian1").gameObject.SetActive (false);
			obj.transform.Find ("biaoqian2").gameObject.SetActive (true);
			UIEventListener.Get (obj.transform.Find ("biaoqian2/biaoqian2").gameObject).onClick = cannonClassTypeClick;
			UIEventListener.Get (obj.transform.Find ("biaoqian1/biaoqian1").gameObject).onClick = cannonClassTypeClick;
			obj.SetActive(true); 
		}
	}
	#endregion

    
	#region 武器列表
	/// <summary>
	/// Creates one hidden row per owned cannon by cloning the hero list template, and routes clicks
	/// to CannonIconClick. The rows stay hidden until RefreshHeroIcon places them in
	/// m_CannonPanel's scroll view.
	/// </summary>
	private void createCannonObj()
	{
		m_Treat.gameObject.SetActive (false);
		GameObject infoObj = m_AttackObj.transform.Find ("xingxi/ScrollView/ixingxi").gameObject;
		infoObj.SetActive (false);
		for (int i = 0; i < PlayerData.Cannons.Count; i++) 
		{
            int isOnSlotA = -1;
            int isOnSlotB = -1;
            int j = 0;
            GameObject obj = null;
            tbl_CannonInfo cannonInfo = GameData.FindCannonInfo(PlayerData.Cannons[i].id);
            tbl_HeroInfo heroInfo = GameData.FindCharacterInfo(cannonInfo.ID);
            obj = Instantiate(infoObj);
            // The suffix is always 0 here. SortCannon and the name parsers elsewhere depend on the
            // "<ID>_<digit>" pattern.
            obj.name = cannonInfo.ID.ToString() + "_" + j;
            m_CannonObjList.Add(obj);
            obj.transform.parent = this.transform;
            obj.transform.Find("info/zdl").gameObject.SetActive(false);
            obj.transform.Find("info/Lv").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
            obj.transform.Find("info/Lv").GetComponent<UILabel>().text = PlayerData.Cannons[i].FightPower.ToString();
            obj.transform.Find("mingzi").GetComponent<UILabel>().text = heroInfo.Name;
            NGuiHelper.SetLabelFont(obj.transform.Find("mingzi").GetComponent<UILabel>(), 1, Color.black, "FZHTJW");
            obj.transform.Find("yongbing").gameObject.SetActive(false);
            GameObject star1 = obj.transform.Find("xingxing/xingxing1/xingxing_liang").gameObject;
            star1.SetActive(false);
            GameObject star2 = obj.transform.Find("xingxing/xingxing1/xingxing_an").gameObject;
            star2.SetActive(false);
            GameObject star3 = obj.transform.Find("xingxing/xingxing1/red_star_pic").gameObject;
            star3.SetActive(false);
            obj.transform.Find("xingxing/xingxing_weizhi").gameObject.SetActive(false);
            Vector3 Length = obj.transform.Find("xingxing/xingxing_weizhi").localPosition - star1.transform.localPosition;
            // Five base star slots. The template stars serve the first slot and clones serve the
            // rest; lit or dim depends on whether the slot is below the cannon's Star. For
            // example, with Star 3, slots 0 to 2 are lit and slots 3 and 4 are dim.
            for (int k = 0; k < 5; k++)
            {
                GameObject star = null;
                if (k < PlayerData.Cannons[i].Star)
                {
                    if (k == 0)
                        star = star1;
                    else
                        star = Instantiate(star1);
                }
                else
                {
                    if (k == 0)
                        star = star2;
                    else
                        star = Instantiate(star2);
                }
                star.transform.parent = star1.transform.parent;
                star.transform.localScale = new Vector3(1f, 1f, 1f);
                star.transform.localPosition = star1.transform.localPosition + k * Length;
                star.SetActive(true);
            }
            // Red stars are drawn over base slots 0 to 4 for each star above 5. For example, with
            // Star 7, red stars cover slots 0 and 1, and the loop stops at k = 7.
            for (int k = 5; k < 10; k++)
            {
                GameObject star = null;
                if (k < PlayerData.Cannons[i].Star)
                {
                    if (k == 5)
                        star = star3;
                    else
                        star = Instantiate(star3);
                }
                else
                {
                    break;
                }
                star.transform.parent = star1.transform.parent;
                star.transform.localScale = new Vector3(1f, 1f, 1f);
                star.transform.localPosition = star1.transform.localPosition + (k - 5) * Length;
                star.SetActive(true);
            }
            obj.transform.Find("weishangzhen").gameObject.SetActive(false);
            obj.transform.Find("yishangzhen").gameObject.SetActive(false);
            obj.transform.Find("xingxing").gameObject.SetActive(false);
            obj.transform.Find("shoushang").gameObject.SetActive(false);
            obj.transform.Find("jia1").gameObject.SetActive(false);
            obj.transform.Find("xuetiao").gameObject.SetActive(false);
            obj.transform.Find("nuqitiao").gameObject.SetActive(false);
            obj.transform.Find("mingzi").gameObject.SetActive(false);
            obj.transform.Find("info").gameObject.SetActive(false);
            obj.transform.Find("tuijian").gameObject.SetActive(false);
            NGuiHelper.ChangeIconByLookID(obj.transform.Find("touxiang2/duizhangtouxiang_icon").GetComponent<UISprite>(), heroInfo.LookID);
            obj.transform.Find("touxiang2/huopao_bg").gameObject.SetActive(true);
            obj.transform.Find("touxiang2/touxiang_bg").gameObject.SetActive(false);
            obj.transform.Find("touxiang2/kuang_baise").gameObject.SetActive(false);
            obj.transform.Find("zhiyetubiao").gameObject.SetActive(false);
            obj.transform.Find("yizheng").gameObject.SetActive(false);
            obj.transform.Find("liangzheng").gameObject.SetActive(false);
            obj.transform.Find("sanzheng").gameObject.SetActive(false);
            obj.transform.Find("duigou").gameObject.SetActive(false);

            // Hidden on creation. RefreshHeroIcon activates the rows that pass the class filter.
            obj.SetActive(false);
            UIEventListener.Get(obj).onClick = CannonIconClick;
		}
	}

    /// <summary>
    /// Stores the clicked row in m_CurCtrlObj before asking the formation, so that SetHeroOnOrOff
    /// marks this row when the cannon is placed. The cannon ID is the part of the name before "_".
    /// </summary>
    private void CannonIconClick(GameObject obj)
    {
        m_CurCtrlObj = obj;
        if (CheckIsOnBattle(obj))
        {
            BattleTeamOff(obj);
        }
        else
        {
            string name = obj.name;
            if (name.Contains("_"))
            {
                name = name.Substring(0, name.IndexOf("_"));
            }
            BattleTeamOn(int.Parse(name));
        }
    }

    public void RefreshCurCannonData()
    {
        for (int i = 0; i < m_CannonObjInfoList.Count; i++)
        {
            if (m_CurCannonID == int.Parse(m_CannonObjInfoList[i].name))
            {
                foreach (var item in m_starObjDic.Keys)
                {
                    if (m_starObjDic[item] == m_CannonObjInfoList[i])
                    {
                        Destroy(item);
                    }
                }
                // m_CurCannonID is the SiegeWeaponID, the same key createCannonObjInfo passes to
                // GetCannonById.
                InitCannonObjInfo(m_CannonObjInfoList[i], HeroWrapper.GetCannonById(m_CurCannonID), true);
            }
        }
    }

	/// <summary>
	/// Reads the current team list only when s_State is within the range of existing teams. A
	/// missing or null RobGoldDefenseTeam is skipped.
	/// </summary>
	protected override void OpenRelationShip(GameObject go)
	{
        if (PlayerData.RobGoldDefenseTeam != null)
        {
            List<int> list = new List<int>();
            if (s_State + 1 <= PlayerData.RobGoldDefenseTeam.Count)
            {
                list = PlayerData.RobGoldDefenseTeam[s_State];
            }
        }
	}
	#endregion

	#region 防守布局设置
	/// <summary>
	/// Lays out the three lists under the current class filter. Heroes and owned cannons go into
	/// two-column grids; the weapon details go into one column. Each list's scroll is reset first.
	/// Rows filtered out are hidden and do not take a grid cell. The combat label on
	/// m_GoRelationship is then updated.
	/// </summary>
	protected override void RefreshHeroIcon()
	{
		// Undoes the current scroll. Adding clipOffset.y to the panel position and then zeroing
		// the offset puts the content back at its unscrolled origin, so the grid positions below
		// are measured from the top.
		float heroClipOffsetY = m_Panel.transform.Find ("xingxi/ScrollView").GetComponent<UIPanel> ().clipOffset.y;
		m_Panel.transform.Find ("xingxi/ScrollView").localPosition += new Vector3 (0f, heroClipOffsetY, 0f);
		m_Panel.transform.Find ("xingxi/ScrollView").GetComponent<UIPanel> ().clipOffset = new Vector2 (0f, 0f);
		Transform infoObj = m_Panel.transform.Find ("xingxi/ScrollView/ixingxi");
		infoObj.gameObject.SetActive (false);
		Transform start1 = m_Panel.transform.Find ("xingxi/ScrollView/ixingxi_wenzhi1");
		start1.gameObject.SetActive (false);
		Transform start2 = m_Panel.transform.Find ("xingxi/ScrollView/ixingxi_wenzhi2");
		start2.gameObject.SetActive (false);
		Vector3 Length = start1.localPosition - infoObj.localPosition;
		Vector3 ddddLength = start2.localPosition - infoObj.localPosition;
		int IconIndex = 0;
		for (int i = 0; i < PlayerData.Heros.Count; i++) 
		{
            if (m_HeroClassMode != HeroClassMode.All)
            {
                // Filter mode − 1 must equal the hero's Class. For example, mode 5 keeps only
                // class 4.
                if ((int)m_HeroClassMode - 1 != HeroWrapper.FindHeroInfo(PlayerData.Heros[i].id).Class)
                {
                    for (int j = 0; j < m_HeroBtnList.Count; j++)
                    {
                        if (int.Parse(m_HeroBtnList[j].name) == PlayerData.Heros[i].id)
                        {
                            m_HeroBtnList[j].SetActive(false);
                        }
                    }
                    continue;
                }
            }
            int tid = -1;
			for (int j = 0; j < m_HeroBtnList.Count; j++) 
			{
				if (int.Parse (m_HeroBtnList [j].name) == PlayerData.Heros [i].id) 
				{
					tid = j;
				}
			}
			// Heroes that have no row in m_HeroBtnList are skipped and do not take a grid cell.
			if (tid < 0)
				continue;
			m_HeroBtnList [tid].GetComponent<UIDragScrollView>().scrollView = m_Panel.transform.Find ("xingxi/ScrollView").GetComponent<UIScrollView>();
			m_HeroBtnList [tid].transform.parent = m_Panel.transform.Find ("xingxi/ScrollView");
			m_HeroBtnList [tid].transform.localScale = new Vector3 (1f, 1f, 1f);
			m_HeroBtnList [tid].transform.Find ("mingzi").gameObject.SetActive (true);
			m_HeroBtnList [tid].transform.Find ("info").gameObject.SetActive (true);
			m_HeroBtnList [tid].transform.Find ("xingxing").gameObject.SetActive (true);
			// The column is IconIndex % 2 and the row is IconIndex / 2. For example, the sixth
			// visible row (IconIndex 5) goes in column 1, row 2.
			m_HeroBtnList [tid].transform.localPosition = infoObj.localPosition + ddddLength*(IconIndex%2) + Length*(IconIndex/2);
			m_HeroBtnList [tid].SetActive (true);
			IconIndex++;
		}
        // A "point" clone of the spacer is added under the scroll view only once; the Find guard
        // prevents duplicates on later refreshes.
        if (start1.parent.Find("point") == null)
        {
            GameObject obj = Instantiate(start1.gameObject);
            obj.name = "point";
            obj.transform.parent = start1.parent;
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            obj.transform.localPosition = new Vector3(0f, -190, 0f);
            obj.SetActive(true);
        }
        float cannonClipOffsetY = m_CannonPanel.transform.Find("xingxi/ScrollView").GetComponent<UIPanel>().clipOffset.y;
        m_CannonPanel.transform.Find("xingxi/ScrollView").localPosition += new Vector3(0f, cannonClipOffsetY, 0f);
        m_CannonPanel.transform.Find("xingxi/ScrollView").GetComponent<UIPanel>().clipOffset = new Vector2(0f, 0f);
        Transform cInfoObj = m_CannonPanel.transform.Find("xingxi/ScrollView/ixingxi");
        cInfoObj.gameObject.SetActive(false);
        Transform cStart1 = m_CannonPanel.transform.Find("xingxi/ScrollView/ixingxi_wenzhi1");
        cStart1.gameObject.SetActive(false);
        Transform cStart2 = m_CannonPanel.transform.Find("xingxi/ScrollView/ixingxi_wenzhi2");
        cStart2.gameObject.SetActive(false);
        Vector3 cLength = cStart1.localPosition - cInfoObj.localPosition;
        Vector3 cddddLength = cStart2.localPosition - cInfoObj.localPosition;
        IconIndex = 0;
        for (int i = 0; i < m_CannonObjList.Count; i++)
        {
            string newStr = m_CannonObjList[i].name;
            if (newStr.Contains("_"))
            {
                newStr = newStr.Substring(0, newStr.IndexOf("_"));
            }
            if (m_HeroClassMode != HeroClassMode.All)
            {
                // The class lookup uses the full ID taken from the name before "_".
                if ((int)m_HeroClassMode - 1 != GameData.FindCharacterInfo(int.Parse(newStr)).Class)
                {                
                    m_CannonObjList[i].SetActive(false);
                    continue;
                }
            }
            m_CannonObjList[i].GetComponent<UIDragScrollView>().scrollView = m_CannonPanel.transform.Find("xingxi/ScrollView").GetComponent<UIScrollView>();
            m_CannonObjList[i].transform.parent = m_CannonPanel.transform.Find("xingxi/ScrollView");
            m_CannonObjList[i].transform.localScale = new Vector3(1f, 1f, 1f);
            m_CannonObjList[i].transform.Find("mingzi").gameObject.SetActive(true);
            m_CannonObjList[i].transform.Find("info").gameObject.SetActive(true);
            m_CannonObjList[i].transform.Find("xingxing").gameObject.SetActive(true);
            m_CannonObjList[i].transform.localPosition = cInfoObj.localPosition + cddddLength * (IconIndex % 2) + cLength * (IconIndex / 2);
            m_CannonObjList[i].SetActive(true);
            IconIndex++;
        }
        if (cStart1.parent.Find("point") == null)
        {
            GameObject obj = Instantiate(cStart1.gameObject);
            obj.name = "point";
            obj.transform.parent = cStart1.parent;
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            obj.transform.localPosition = new Vector3(0f, -190, 0f);
            obj.SetActive(true);
        }


        float cannonInfoClipOffsetY = m_CannonInfoPanel.transform.Find("huopaofenye/ScrollView").GetComponent<UIPanel>().clipOffset.y;
        m_CannonInfoPanel.transform.Find("huopaofenye/ScrollView").localPosition += new Vector3(0f, cannonInfoClipOffsetY, 0f);
        m_CannonInfoPanel.transform.Find("huopaofenye/ScrollView").GetComponent<UIPanel>().clipOffset = new Vector2(0f, 0f);
        Transform ciInfoObj = m_CannonInfoPanel.transform.Find("huopaofenye/ScrollView/huopaixinxi");
        Transform ciStart1 = m_CannonInfoPanel.transform.Find("huopaofenye/ScrollView/pos");
        IconIndex = 0;
        for (int i = 0; i < m_CannonObjInfoList.Count; i++)
        {
            if (m_HeroClassMode != HeroClassMode.All)
            {
                if ((int)m_HeroClassMode - 1 != GameData.FindCharacterInfo(int.Parse(m_CannonObjInfoList[i].name)).Class)
                {
                    m_CannonObjInfoList[i].SetActive(false);
                    continue;
                }
            }
            // Single column. Each row moves down by the y distance between the template and the
            // "pos" marker.
            m_CannonObjInfoList[i].transform.localPosition = ciInfoObj.localPosition + IconIndex * new Vector3(0f, ciStart1.localPosition.y - ciInfoObj.localPosition.y, 0f);
            m_CannonObjInfoList[i].SetActive(true);
            IconIndex++;
        }
        if (ciStart1.parent.Find("point") == null)
        {
            GameObject obj = Instantiate(ciStart1.gameObject);
            obj.name = "point";
            obj.transform.parent = ciStart1.parent;
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            obj.transform.localPosition = new Vector3(0f, -226, 0f);
            obj.SetActive(true);
        }
        
        // With no teams at all, the combat label and its picture stay hidden and the rest of the
        // method is skipped.
        if (PlayerData.RobGoldDefenseTeam.Count == 0)
		{
			m_GoRelationship.transform.Find("dwzh_zu/combat").gameObject.SetActive (false);
			m_GoRelationship.transform.Find("dwzh_zu/combat_pic").gameObject.SetActive (false);
			return;
		}
        List<int> thisList = new List<int>();
        if (s_State + 1 <= PlayerData.RobGoldDefenseTeam.Count)
        {
            thisList = PlayerData.RobGoldDefenseTeam[s_State];
        }
        int realFightValue = 0;
        if (realFightValue == 0)
        {
            m_GoRelationship.transform.Find("dwzh_zu/combat").gameObject.SetActive(false);
            m_GoRelationship.transform.Find("dwzh_zu/combat_pic").gameObject.SetActive(false);
        }
        else
        {
            m_GoRelationship.transform.Find("dwzh_zu/combat").gameObject.SetActive(true);
            m_GoRelationship.transform.Find("dwzh_zu/combat_pic").gameObject.SetActive(true);
            m_GoRelationship.transform.Find("dwzh_zu/combat").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
            m_GoRelationship.transform.Find("dwzh_zu/combat").GetComponent<UILabel>().text = "+" + realFightValue;
        }
	}

	/// <summary>
	/// Removes a row from the current team when the row is mapped to a slot in m_PosToPanelObj. The
	/// slot is passed with the ID taken from before "_". A row that is on battle but not mapped to
	/// any current slot only gets a hint.
	/// </summary>
	protected override void BattleTeamOff(GameObject obj)
	{
		bool isTrue = false;
		foreach (var item in m_PosToPanelObj)
		{
			if (obj == item.Value)
			{
                string heroID = item.Value.name;
                if (heroID.Contains("_"))
                {
                    heroID = heroID.Substring(0, heroID.IndexOf("_"));
                }
                m_Formation.HeroOffFormation(int.Parse(heroID), item.Key);
				isTrue = true;
				break;
			}
		}
		if (!isTrue && CheckIsOnBattle(obj))
		{
            string heroID = obj.name;
            if(heroID.Contains("_"))
            {
                heroID = heroID.Substring(0, heroID.IndexOf("_"));
            }
            // IDs below 80000 get the HeroCannotPutOff message, and all other IDs get the
            // WeaponCannotPutOff message.
            if (int.Parse(heroID) < 80000)
            {
                UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_RobGoldFormationDefence", "HeroCannotPutOff"));//已上阵角色不能直接下阵！
            }
            else
            {
                UI_Tips.MessageHint(this.gameObject, GameData.GetLocalText("UI_RobGoldFormationDefence", "WeaponCannotPutOff"));//已上阵火炮不能直接下阵！
            }
		}
	}

	protected override void BattleTeamOn(int heroid)
	{
        m_Formation.PutHeroOnBattle(heroid);
	}

	/// <summary>
	/// Opens the hero panel or closes it. Opening first resets the class filter through the first
	/// job button. It then shows the panel at x 460, waits 0.2 s and slides it to x 20 over 0.1 s.
	/// Closing hides the panel and resets the formation state.
	/// </summary>
	public override void ClickOpenAndClose(GameObject obj, Action callback = null)
	{
		if (CheckOpenOrClose ()) 
		{
			ClassTypeClick (m_JobBtnList [0].transform.Find ("biaoqian2/biaoqian2").gameObject);
			iAction.AddAction (m_Panel.transform.parent.gameObject, new ActionSequence (
				new ActionCallback (() =>
			{
                m_Panel.transform.localPosition = new Vector3(460f, 10f, 0f);
				m_Panel.SetActive (true);
			}),
				new ActionInterval (0.2f),
				new ActionCallback (() =>
			{
                    iAction.AddAction(m_Panel, new ActionMoveTo(0.1f, new Vector3(20f, 10f, 0f)));
			})));
		} 
		else 
		{
			m_Panel.SetActive (false);
			m_Formation.ResetState ();
		}
	}


	/// <summary>
	/// Assigns draw depths to the outer panel and the three scroll views, then lets the formation
	/// widget set its own.
	/// </summary>
	public void SetScrollViewDepth()
	{
		UIManager.SetDepth (m_PanelParen);
		UIManager.SetDepth (m_Panel.transform.Find ("xingxi/ScrollView").gameObject);
        UIManager.SetDepth(m_CannonPanel.transform.Find("xingxi/ScrollView").gameObject);
        UIManager.SetDepth(m_CannonInfoPanel.transform.Find("huopaofenye/ScrollView").gameObject);
        m_Formation.SetScrollViewDepth();
	}

	/// <summary>
	/// Stores the formation widget and wires the three team tab buttons. Each click first sends the
	/// current lineup with SendCmdHeroOnBattle(null) and then switches tabs, so the team being left
	/// is sent before the switch.
	/// </summary>
	public void SetUIFormation(UI_Formation_DefenseRobGold formation)
	{
		m_Formation = formation;
		for (int i = 0; i < m_FormationBtnList.Count; i++)
		{
			UIEventListener.Get (m_FormationBtnList [i].transform.Find ("shangzhen_but/shangzhen" + (i + 1).ToString () + "_1").gameObject).onClick = delegate(GameObject obj) 
			{
				//保存阵容信息
				m_Formation.SendCmdHeroOnBattle(null);
                m_Formation.FormationSwitchClick(obj);
			};
		}
		this.transform.Find ("bottom1").gameObject.SetActive (true);
	}
	/// <summary>
	/// Updates the team markers and the slot map after a placement. Placing marks m_CurCtrlObj, the
	/// row clicked last, with the marker for the given team and maps the slot to that row. Removing
	/// clears the markers on the row in that slot and drops the mapping. Dictionary.Remove on a
	/// missing key does nothing.
	/// </summary>
	public void SetHeroOnOrOff(int id, int team, int index, bool isOn)
	{
		if (isOn) 
		{
            // All three markers are cleared first, so a row shows at most the one marker set
            // below.
            m_CurCtrlObj.transform.Find("yizheng").gameObject.SetActive(false);
            m_CurCtrlObj.transform.Find("liangzheng").gameObject.SetActive(false);
            m_CurCtrlObj.transform.Find("sanzheng").gameObject.SetActive(false);
			switch (team) 
			{
			case 0:
                m_CurCtrlObj.transform.Find("yizheng").gameObject.SetActive(true);
				break;
			case 1:
                m_CurCtrlObj.transform.Find("liangzheng").gameObject.SetActive(true);
				break;
			case 2:
                m_CurCtrlObj.transform.Find("sanzheng").gameObject.SetActive(true);
				break;
			}
            m_PosToPanelObj[index] = m_CurCtrlObj;
        }
		else 
		{
            if (m_PosToPanelObj.ContainsKey(index))
            {
                m_PosToPanelObj[index].transform.Find("yizheng").gameObject.SetActive(false);
                m_PosToPanelObj[index].transform.Find("liangzheng").gameObject.SetActive(false);
                m_PosToPanelObj[index].transform.Find("sanzheng").gameObject.SetActive(false);
            }
            m_PosToPanelObj.Remove(index);
        }
	}
	/// <summary>
	/// Draws the small portraits on each team tab. A child "icon&lt;j&gt;" is kept for each filled
	/// slot j and destroyed for each empty one. Portraits are packed left to right over filled
	/// slots only. For example, team [0,7,0,9,0,0] puts icon1 in position 0 and icon3 in position
	/// 1. The loop stops at the first missing or null team.
	/// </summary>
	public void RefreshBtnIcon()
	{
		for (int i = 0; i < m_FormationBtnList.Count; i++) 
		{
            if (i < PlayerData.RobGoldDefenseTeam.Count && PlayerData.RobGoldDefenseTeam[i] != null)
            {
				
				m_FormationBtnList [i].transform.Find ("touxiang").gameObject.SetActive (true);
				m_FormationBtnList [i].transform.Find ("touxiang/icon").gameObject.SetActive (false);
                m_FormationBtnList[i].transform.Find("touxiang/pos").gameObject.SetActive(false);
				int posIndex = 0;
				for (int j = 0; j < PlayerData.RobGoldDefenseTeam[i].Count; j++) 
				{
					Transform tempTran = m_FormationBtnList [i].transform.Find ("touxiang/icon" + j);
					if (PlayerData.RobGoldDefenseTeam[i][j] == 0) 
					{
						if (tempTran != null) 
						{
							// Renamed before the deferred Destroy so that Find("touxiang/icon" +
							// j) cannot return this portrait again before the end of the frame.
							tempTran.name = "iconDel";
							Destroy (tempTran.gameObject);
						}
					} 
					else 
					{
						if (tempTran == null) 
						{
							tempTran = Instantiate (m_FormationBtnList [i].transform.Find ("touxiang/icon"));
							tempTran.name = "icon" + j;
							tempTran.transform.parent = m_FormationBtnList [i].transform.Find ("touxiang/icon").parent;
							tempTran.transform.localScale = new Vector3 (1f, 1f, 1f);
							tempTran.gameObject.SetActive (true);
                        }
                        tempTran.transform.localPosition = m_FormationBtnList[i].transform.Find("touxiang/icon").localPosition + posIndex * new Vector3((m_FormationBtnList[i].transform.Find("touxiang/pos").localPosition - m_FormationBtnList[i].transform.Find("touxiang/icon").localPosition).x, 0f, 0f);
						int TID;
                        if (PlayerData.RobGoldDefenseTeam[i][j] > 80000)
                        {
							TID = GameData.FindCharacterInfo(PlayerData.RobGoldDefenseTeam[i][j]).LookID;
						}
						else
						{
							TID = GameData.FindCharacterInfo(PlayerData.RobGoldDefenseTeam[i][j]).LookID;
						}
						NGuiHelper.ChangeIconByLookID(tempTran.transform.Find("icon_di1").GetComponent<UISprite>(), TID);
                        NGuiHelper.SetSpriteMask2(tempTran.transform.Find("icon_di1").GetComponent<UISprite>(), "mask_MainUI");
						posIndex++;
					}
				}
			} 
			else 
			{
				break;
			}
		}
	}
	/// <summary>
	/// Sets the current team and marks rows with their team markers. Each row gets at most one
	/// marker, for the first team in index order that contains it. It counts the current team's
	/// heroes and cannons, re-sorts, and refreshes the tabs, swap buttons and portraits. With
	/// refreshIcon false, markers and the slot map are left as they are and only the counts,
	/// sorting, labels and tabs are refreshed.
	/// </summary>
	public void RefreshTeam(int state, bool refreshIcon = true)
	{
		s_State = state;
        if (refreshIcon)
        {
            m_PosToPanelObj.Clear();
        }
        // Marks team slots already claimed by a row, so two rows with the same ID cannot both take
        // one slot. The array is sized for three teams of six slots, so a team index or slot
        // beyond that range would index out of bounds.
        bool[][] onSlot = new bool[3][];
        onSlot[0] = new bool[6];
        onSlot[1] = new bool[6];
        onSlot[2] = new bool[6];
		int realCountA = 0;
		for (int i = 0; i < m_CannonObjList.Count; i++) 
		{
            if (refreshIcon)
            {
                m_CannonObjList[i].transform.Find("yizheng").gameObject.SetActive(false);
                m_CannonObjList[i].transform.Find("liangzheng").gameObject.SetActive(false);
                m_CannonObjList[i].transform.Find("sanzheng").gameObject.SetActive(false); 
            }
            if (PlayerData.RobGoldDefenseTeam != null)
            {
                for (int j = 0; j < PlayerData.RobGoldDefenseTeam.Count; j++)
                {
                    if (PlayerData.RobGoldDefenseTeam[j] != null)
                    {
                        bool isContinue = false;
                        for (int k = 0; k < PlayerData.RobGoldDefenseTeam[j].Count; k++)
                        {
                            string newStr = m_CannonObjList[i].name;
                            if (newStr.Contains("_"))
                            {
                                newStr = newStr.Substring(0, newStr.IndexOf("_"));
                            }
                            // Cannons match when the IDs agree after integer division by 100. For
                            // example, slot ID 12345 and row "12301_0" both give 123 and match.
                            if (PlayerData.RobGoldDefenseTeam[j][k] / 100 == int.Parse(newStr) / 100 && onSlot[j][k] == false)
                            {
                                onSlot[j][k] = true;
                                if (j == s_State)
                                {
                                    if (refreshIcon)
                                    {
                                        m_PosToPanelObj[k] = m_CannonObjList[i];
                                    }
                                    realCountA += 1;
                                }
                                if (refreshIcon)
                                {
                                    switch (j)
                                    {
                                        case 0:
                                            m_CannonObjList[i].transform.Find("yizheng").gameObject.SetActive(true);
                                            break;
                                        case 1:
                                            m_CannonObjList[i].transform.Find("liangzheng").gameObject.SetActive(true);
                                            break;
                                        case 2:
                                            m_CannonObjList[i].transform.Find("sanzheng").gameObject.SetActive(true);
                                            break;
                                    }
                                }
                                isContinue = true;
                                break;
                            }
                        }
                        // After its first match the row stops scanning, so a cannon on teams 0 and
                        // 2 shows only the team 0 marker.
                        if (isContinue)
                        {
                            break;
                        }
                    }
                }
            }
		}
        onSlot[0] = new bool[6];
        onSlot[1] = new bool[6];
        onSlot[2] = new bool[6];
		int realCountB = 0;
		for (int i = 0; i < m_HeroBtnList.Count; i++) 
		{
            if (refreshIcon)
            {
                m_HeroBtnList[i].transform.Find("yizheng").gameObject.SetActive(false);
                m_HeroBtnList[i].transform.Find("liangzheng").gameObject.SetActive(false);
                m_HeroBtnList[i].transform.Find("sanzheng").gameObject.SetActive(false);
            }
            if (PlayerData.RobGoldDefenseTeam != null)
            {
                for (int j = 0; j < PlayerData.RobGoldDefenseTeam.Count; j++)
                {
                    if (PlayerData.RobGoldDefenseTeam[j] != null)
                    {
                        bool isContinue = false;
                        for (int k = 0; k < PlayerData.RobGoldDefenseTeam[j].Count; k++)
                        {
                            if (PlayerData.RobGoldDefenseTeam[j][k] == int.Parse(m_HeroBtnList[i].name) && onSlot[j][k] == false)
                            {
                                if (j == s_State)
                                {
                                    if (refreshIcon)
                                    {
                                        m_PosToPanelObj[k] = m_HeroBtnList[i];
                                    }
                                    realCountB += 1;
                                }
                                onSlot[j][k] = true;
                                if (refreshIcon)
                                {
                                    switch (j)
                                    {
                                        case 0:
                                            m_HeroBtnList[i].transform.Find("yizheng").gameObject.SetActive(true);
                                            break;
                                        case 1:
                                            m_HeroBtnList[i].transform.Find("liangzheng").gameObject.SetActive(true);
                                            break;
                                        case 2:
                                            m_HeroBtnList[i].transform.Find("sanzheng").gameObject.SetActive(true);
                                            break;
                                    }
                                }
                                isContinue = true;
                                break;
                            }
                        }
                        if (isContinue)
                        {
                            break;
                        }
                    }
                }
            }
		}
		// Sorting happens after the markers are set, because SortCannon reads the markers of the
		// current team.
		HeroWrapper.Heros.Sort( SortHero );
        //按照是否上阵排序
        m_CannonObjList.Sort(SortCannon);
		this.transform.Find ("tishi/tishizi1").GetComponent<UILabel> ().text = String.Format(GameData.GetLocalText ("UI_RobGoldFormationDefence", "HeroNumLimit"), realCountB);//上阵角色数
		this.transform.Find ("tishi/tishizi2").GetComponent<UILabel> ().text = String.Format(GameData.GetLocalText ("UI_RobGoldFormationDefence", "WeaponNumLimit"), realCountA);//上阵武器数
        // RefreshHeroIcon places the rows in their new sorted order. The scroll reset below
        // repeats the one inside RefreshHeroIcon for the hero and cannon panels.
        if (refreshIcon)
        {
            RefreshHeroIcon();
        }
        if (refreshIcon)
        {
            float clipOffsetY = m_Panel.transform.Find("xingxi/ScrollView").GetComponent<UIPanel>().clipOffset.y;
            m_Panel.transform.Find("xingxi/ScrollView").localPosition += new Vector3(0f, clipOffsetY, 0f);
            m_Panel.transform.Find("xingxi/ScrollView").GetComponent<UIPanel>().clipOffset = new Vector2(0f, 0f);
            clipOffsetY = m_CannonPanel.transform.Find("xingxi/ScrollView").GetComponent<UIPanel>().clipOffset.y;
            m_CannonPanel.transform.Find("xingxi/ScrollView").localPosition += new Vector3(0f, clipOffsetY, 0f);
            m_CannonPanel.transform.Find("xingxi/ScrollView").GetComponent<UIPanel>().clipOffset = new Vector2(0f, 0f);
        }
		// Every tab first shows its normal state "_1". Only the tab for s_State then switches to
		// its selected state "_2".
		m_FormationBtnList [0].transform.Find ("shangzhen_but/shangzhen1_1").gameObject.SetActive (true);
		m_FormationBtnList [1].transform.Find ("shangzhen_but/shangzhen2_1").gameObject.SetActive (true);
		m_FormationBtnList [2].transform.Find ("shangzhen_but/shangzhen3_1").gameObject.SetActive (true);
		m_FormationBtnList [0].transform.Find ("shangzhen_but/shangzhen1_2").gameObject.SetActive (false);
		m_FormationBtnList [1].transform.Find ("shangzhen_but/shangzhen2_2").gameObject.SetActive (false);
		m_FormationBtnList [2].transform.Find ("shangzhen_but/shangzhen3_2").gameObject.SetActive (false);
		switch (s_State) 
		{
		case 0:
			m_FormationBtnList [0].transform.Find ("shangzhen_but/shangzhen1_1").gameObject.SetActive (false);
			m_FormationBtnList [0].transform.Find ("shangzhen_but/shangzhen1_2").gameObject.SetActive (true);
			break;
		case 1:
			m_FormationBtnList [1].transform.Find ("shangzhen_but/shangzhen2_1").gameObject.SetActive (false);
			m_FormationBtnList [1].transform.Find ("shangzhen_but/shangzhen2_2").gameObject.SetActive (true);
			break;
		case 2:
			m_FormationBtnList [2].transform.Find ("shangzhen_but/shangzhen3_1").gameObject.SetActive (false);
			m_FormationBtnList [2].transform.Find ("shangzhen_but/shangzhen3_2").gameObject.SetActive (true);
			break;
		}
		// Tabs 2 and 3 are shown in grey (127/255) when the formation reports them as unavailable,
		// and in white otherwise.
		if (!m_Formation.CheckFormationSwitchBtn(1)) 
		{
            m_FormationBtnList[1].transform.Find("shangzhen_but/shangzhen2_1/Background").GetComponent<UIWidget>().color = new Color(127f/255f, 127f/255f, 127f/255f);
			m_FormationBtnList [1].transform.Find ("shangzhen_but/shangzhen2_1").GetComponent<UIButton>().defaultColor = new Color (127f/255f, 127f/255f, 127f/255f);
			m_FormationBtnList [1].transform.Find ("shangzhen_but/shangzhen2_1").GetComponent<UIButton>().hover = new Color (127f/255f, 127f/255f, 127f/255f);
		}
		else 
		{
            m_FormationBtnList[1].transform.Find("shangzhen_but/shangzhen2_1/Background").GetComponent<UIWidget>().color = new Color(1f, 1f, 1f);
			m_FormationBtnList [1].transform.Find ("shangzhen_but/shangzhen2_1").GetComponent<UIButton>().defaultColor = new Color (1f, 1f, 1f);
			m_FormationBtnList [1].transform.Find ("shangzhen_but/shangzhen2_1").GetComponent<UIButton>().hover = new Color (1f, 1f, 1f);
		}
		if (!m_Formation.CheckFormationSwitchBtn(2)) 
		{
            m_FormationBtnList[2].transform.Find("shangzhen_but/shangzhen3_1/Background").GetComponent<UIWidget>().color = new Color(127f/255f, 127f/255f, 127f/255f);
			m_FormationBtnList [2].transform.Find ("shangzhen_but/shangzhen3_1").GetComponent<UIButton>().defaultColor = new Color (127f/255f, 127f/255f, 127f/255f);
			m_FormationBtnList [2].transform.Find ("shangzhen_but/shangzhen3_1").GetComponent<UIButton>().hover = new Color (127f/255f, 127f/255f, 127f/255f);
		}
		else 
		{
            m_FormationBtnList[2].transform.Find("shangzhen_but/shangzhen3_1/Background").GetComponent<UIWidget>().color = new Color(1f, 1f, 1f);
			m_FormationBtnList [2].transform.Find ("shangzhen_but/shangzhen3_1").GetComponent<UIButton>().defaultColor = new Color (1f, 1f, 1f);
			m_FormationBtnList [2].transform.Find ("shangzhen_but/shangzhen3_1").GetComponent<UIButton>().hover = new Color (1f, 1f, 1f);
		}
        m_SwitchBtnList[0].SetActive(CheckSwitchBtn(0));
        m_SwitchBtnList[1].SetActive(CheckSwitchBtn(1));
        RefreshBtnIcon();
	}
	/// <summary>
	/// Swaps the rows mapped to two slots. A slot that had no row before ends up as a key holding
	/// null, not a missing key; GetObjPanelByIndex returns null in both cases.
	/// </summary>
	public void ExchangePosToPanel(int index1, int index2)
	{
		GameObject obj1 = null;
		GameObject obj2 = null;
		if (m_PosToPanelObj.ContainsKey(index1))
		{
			obj1 = m_PosToPanelObj[index1];
		}
		if(m_PosToPanelObj.ContainsKey(index2))
		{
			obj2 = m_PosToPanelObj[index2];
		}
		m_PosToPanelObj[index1] = null;
		m_PosToPanelObj[index2] = null;
		if (obj1 != null)
			m_PosToPanelObj[index2] = obj1;
		if (obj2 != null)
			m_PosToPanelObj[index1] = obj2;
	}

	#endregion

	/// <summary>
	/// Builds the lineup editor's data. Fight powers are refreshed before the rows are built,
	/// because the labels and the comparers read FightPower. Rows are created before RefreshTeam
	/// marks them. After 0.5 s the formation selection is cleared with ClickHero(null).
	/// </summary>
	public void InitHeroData()
	{
		UI_RobGold.s_RobState = 2;//防守阵型
        HeroWrapper.RefreshAllCannonFightPower(null);
        HeroWrapper.RefreshAllHeroFightPower(null);
		CreateHeroData (false);
		createCannonObj ();
		RefreshTeam (s_State);
		m_Formation.RefreshFormation ();
		iAction.AddAction (this.gameObject, new ActionSequence (new ActionInterval (0.5f), new ActionCallback (() =>
			{
				m_Formation.ClickHero (null);	
			})));
    }
    /// <summary>
    /// True when the cannon panel is not active in the hierarchy, meaning the next click should
    /// open it.
    /// </summary>
    public bool CheckCannonPanelOpenOrClose()
    {
        return !m_CannonPanel.activeInHierarchy;
    }
    /// <summary>
    /// Opens the cannon list and brings the class filter along. The filter is reparented from the
    /// weapon detail view at a fixed position, the first entry is selected, and the panel slides
    /// from x 460 to x 20 after 0.01 s. Closing hides the panel and resets the formation state.
    /// </summary>
    public void ClickCannonPanelOpenAndClose(GameObject obj)
    {
        if (CheckCannonPanelOpenOrClose())
        {
            m_CannonClassPanel.transform.parent = m_CannonPanel.transform;
            m_CannonClassPanel.transform.localPosition = new Vector3(-266f, 145f, 0f);
            m_CannonPanel.transform.localPosition = new Vector3(460f, 10f, 0f);
            m_CannonPanel.SetActive(true);
            cannonClassTypeClick(m_CannonClassList[0].transform.Find("biaoqian2/biaoqian2").gameObject);
            iAction.AddAction(m_CannonPanel, new ActionSequence(
                new ActionInterval(0.01f),
                new ActionMoveTo(0.1f, new Vector3(20f, 10f, 0f))
                ));
        }
        else
        {
            m_CannonPanel.SetActive(false);
            m_Formation.ResetState();
        }
    }
    /// <summary>
    /// Returns the row in the given slot of the current team, or null when the slot is empty or
    /// unmapped.
    /// </summary>
    public GameObject GetObjPanelByIndex(int index)
    {
        if (m_PosToPanelObj.ContainsKey(index))
            return m_PosToPanelObj[index];
        return null;
    }
	/// <summary>
	/// Called from Start. When s_UIState is still 1 from an earlier instance, the lineup editor is
	/// opened again; states 0 and 2 leave the main view as it is.
	/// </summary>
	public void InitBackFrame ()
	{
		switch (UI_RobGoldFormationDefence.s_UIState) 
		{
		case 0:
			break;
		case 1:
            clickDefFormation();
			break;
		case 2:
		break;
		}
	}




    private void OnBackClick(GameObject _obj)
    {
        returnBack();
    }

    /// <summary>
    /// Loads the game introduction UI and opens it on the "UI_Plunder_Array" entry once its
    /// resources are ready.
    /// </summary>
    private void OnHelpClick(GameObject _obj)
    {
        StartCoroutine(UICommon.LoadUIRes(UI_GameIntroduction.GetResName(),
            delegate
            {
                UIManager.GetGameIntroduction().InitData("UI_Plunder_Array");
            }, null));
    }

    private void OnDefFormationClick(GameObject _obj)
    {
        clickDefFormation();
    }

    /// <summary>
    /// Enters view 2. It shows the weapon title, moves the class filter into the weapon detail
    /// panel, builds one row per cannon and applies the first filter entry. The scroll area is
    /// activated only after the popup animation finishes.
    /// </summary>
    private void OnDefendWeaponClick(GameObject _obj)
    {
        s_UIState = 2;
        this.transform.Find("bottom1").gameObject.SetActive(false);
        this.transform.Find("zuoritongji").gameObject.SetActive(false);
        this.transform.Find("monizhantubiao").gameObject.SetActive(false);
        this.transform.Find("taitoubiaoti").gameObject.SetActive(true);
        this.transform.Find("taitoubiaoti/fangyu_ivon").gameObject.SetActive(false);
        this.transform.Find("taitoubiaoti/fangyukeji_icon").gameObject.SetActive(true);
        this.transform.Find("taitoubiaoti/fangyu").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldFormationDefence", "DefendWeapon");//防守火炮;
        m_CannonClassPanel.transform.parent = m_CannonInfoPanel.transform;
        m_CannonClassPanel.transform.localPosition = new Vector3(240, m_CannonClassPanel.transform.localPosition.y, 0f);
        m_CannonInfoPanel.transform.Find("huopaofenye").gameObject.SetActive(false);
        m_CannonInfoPanel.SetActive(true);
        // Keeps the scroll view drawn above this screen's panel, the same rule Start applies.
        m_CannonInfoPanel.transform.Find("huopaofenye/ScrollView").GetComponent<UIPanel>().depth = this.gameObject.GetComponent<UIPanel>().depth + 1;
        createCannonObjInfo();
        cannonClassTypeClick(m_CannonClassList[0].transform.Find("biaoqian2/biaoqian2").gameObject);
        NGuiHelper.NGuiPopup(m_CannonInfoPanel, new ActionCallback(() =>
        {
            m_CannonInfoPanel.transform.Find("huopaofenye").gameObject.SetActive(true);
        }));
    }

    /// <summary>
    /// Starts a simulated attack against the player's own defence. Each team becomes a six-slot
    /// lineup, each leader ID becomes that leader's hero index, and both sides of the VS display
    /// use the player's own name and exploit value. This screen is hidden while the attack runs.
    /// </summary>
    private void OnSimulateAttackClick(GameObject _obj)
    {
        if (!m_ClickEnable)
            return;
        UI_Formation_AttackRobGold.s_AttackMode = 1;
        UI_SkipComboSkill.s_FromType = FromType.RobSimulationAtt;

        UI_Formation_AttackRobGold formation = UIManager.GetFormation_AttackRobGold();
        // Six slots are read from every team, so each team list needs at least six entries here.
        NTM_LineUp[][] lineup = new NTM_LineUp[PlayerData.RobGoldDefenseTeam.Count][];
        for (int i = 0; i < lineup.Length; i++)
        {
            lineup[i] = new NTM_LineUp[6];
            for (int j = 0; j < lineup[i].Length; j++)
            {
                lineup[i][j] = HeroWrapper.GetHeroLineupInfo(PlayerData.RobGoldDefenseTeam[i][j], false);
            }
        }
        int[] index = new int[PlayerData.RobGoldDefenseTeamLeader.Count];
        for (int i = 0; i < index.Length; i++)
        {
            index[i] = HeroWrapper.GetHeroByID(PlayerData.RobGoldDefenseTeamLeader[i]).index;
        }
        formation.SetEnemyAllFormation(lineup, index, HeroWrapper.GetPetLineup().ToArray(), UI_HeroCollectMain.HeroTagCollectDic);
        formation.InitSimulateStartAttack();
        formation.SetSimulateVsInfo(PlayerData.NickName, PlayerData.NickName, UI_RobGold.s_RobGoldInfo.Exploit, UI_RobGold.s_RobGoldInfo.Exploit, 1);
        this.gameObject.SetActive(false);
    }

    #region 武器详情
    
    /// <summary>
    /// Fills one cannon info row (named by SiegeWeaponID): icon and name from the cannon's hero
    /// row, fight power and stars of the owned cannon (none and 0 when it is not owned). Stars are
    /// copies of the row's star templates, lit or dim for the first 5 and red for 6 to 10, kept in
    /// m_starObjDic against the row so that a refresh can remove them. The name font is set on
    /// the first fill only.
    /// </summary>
    private void InitCannonObjInfo(GameObject obj, NTM_Hero ntmCannon, bool isRefresh = false)
    {
        tbl_HeroInfo heroInfo = GameData.FindCharacterInfo(int.Parse(obj.name));
        int starNum = (ntmCannon == null) ? 0 : ntmCannon.Star;
        NGuiHelper.ChangeIconByLookID(obj.transform.Find("touxiang2/duizhangtouxiang_icon").GetComponent<UISprite>(), heroInfo.LookID);
        obj.transform.Find("mingzi").GetComponent<UILabel>().text = heroInfo.Name;
        if (!isRefresh)
        {
            NGuiHelper.SetLabelFont(obj.transform.Find("mingzi").GetComponent<UILabel>(), 1, Color.black, "FZHTJW");
        }
        obj.transform.Find("info/Lv").GetComponent<UILabel>().text = ((ntmCannon == null) ? 0 : ntmCannon.FightPower).ToString();
        GameObject star1 = obj.transform.Find("xingxing/xingxing1/xingxing_liang").gameObject;
        GameObject star2 = obj.transform.Find("xingxing/xingxing1/xingxing_an").gameObject;
        GameObject star3 = obj.transform.Find("xingxing/xingxing1/red_star_pic").gameObject;
        star1.SetActive(false);
        star2.SetActive(false);
        star3.SetActive(false);
        obj.transform.Find("xingxing/xingxing_weizhi").gameObject.SetActive(false);
        Vector3 Length = obj.transform.Find("xingxing/xingxing_weizhi").localPosition - star1.transform.localPosition;
        // Example with starNum 7: k 0 to 4 clone lit stars, k 5 and 6 clone red stars over slots 0
        // and 1, and k 7 stops the loop. With starNum 3, three lit and two dim stars are drawn and
        // no red ones.
        for (int k = 0; k < 10; k++)
        {
            if (k >= 5 && k >= starNum)
            {
                break;
            }
            // Clones are used even for the first slot, unlike createCannonObj, so the templates
            // stay hidden and a refresh can destroy every star through m_starObjDic.
            GameObject star = Instantiate(k >= 5 ? star3 : (k < starNum ? star1 : star2));
            star.transform.parent = star1.transform.parent;
            star.transform.localScale = new Vector3(1f, 1f, 1f);
            star.transform.localPosition = star1.transform.localPosition + (k % 5) * Length;
            star.SetActive(true);
            m_starObjDic[star] = obj;
        }
    }

    /// <summary>
    /// Creates one weapon detail row for each CannonDict entry whose ID is non-zero, named by
    /// SiegeWeaponID and filled through InitCannonObjInfo. Each row's click opens the cannon info
    /// popup for that cannon.
    /// </summary>
    private void createCannonObjInfo()
    {
        m_Treat.gameObject.SetActive(false);
        GameObject infoObj = m_AttackObj.transform.Find("huopaofenye/ScrollView/huopaixinxi").gameObject;
        infoObj.SetActive(false);
        foreach (var item in GameData.CannonDict)
        {
            if (item.Value.ID == 0)
                continue;
            tbl_CannonInfo cannonUIInfo = GameData.FindCannonInfo(item.Value.ID);
            // While GameSetting.IsVersionG is set, only the three SiegeWeaponIDs listed here get
            // rows.
            if (GameSetting.IsVersionG)
            {
                if (cannonUIInfo.SiegeWeaponID != 2102 && cannonUIInfo.SiegeWeaponID != 3106 && cannonUIInfo.SiegeWeaponID != 3110)
                {
                    continue;
                }
            }
            GameObject obj = Instantiate(infoObj);
            obj.name = cannonUIInfo.SiegeWeaponID.ToString();
            m_CannonObjInfoList.Add(obj);
            obj.transform.parent = this.transform;
            // The owned cannon found here, or null, is captured by the click handler below. A
            // later click passes this same object to ui.Init.
            NTM_Hero ntmCannon = HeroWrapper.GetCannonById(cannonUIInfo.SiegeWeaponID);
            InitCannonObjInfo(obj, ntmCannon);
            UIEventListener.Get(obj).onClick = delegate(GameObject __obj)
            {
                StartCoroutine(UICommon.LoadUIRes(UI_RobGoldCannonInfo.GetResName(), delegate
                {
                    m_CurCannonID = int.Parse(__obj.name);
                    UI_RobGoldCannonInfo ui = UIManager.GetRobGoldCannonInfo();
                    ui.Init(ntmCannon);
                    ui.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth - 1;
                    ui.transform.parent = transform.Find("fang").transform;
                    // The popup starts off-screen at x −580 unless it is already at x −180. It
                    // then slides to x −180 while drawn one depth below this panel, and is raised
                    // one depth above this panel once the move ends.
                    if (ui.transform.localPosition.x != -180f)
                    {
                        ui.transform.localPosition = new Vector3(-580f, 33f, 0f);
                    }
                    iAction.AddAction(ui.gameObject, new ActionSequence(
                        new ActionMoveTo(0.15f, new Vector3(-180f, 33f, 0f)),
                        new ActionCallback(()=>
                            {
                                ui.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;
                            })));
                }, null));
            };
        }
    }
    #endregion
}
