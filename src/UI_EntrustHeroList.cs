/*
 * Builds the screen where the player picks their own heroes and guild friends' leaders for one
 * consignation mission, then sends the dispatch to the server. Awake finds the prefab nodes,
 * clones four class tabs, and clones the finished hero panel to make the friend panel. InitUI must
 * run after Awake, because it uses the labels and templates found there. It computes each
 * candidate's state and active bonus rewards, sorts both full lists and builds the rows for the
 * current tabs. BtnClick handles every click: it slides between the two panels, re-filters and
 * rebuilds rows when a class tab changes, and toggles picks in the sibling UI_ConsignationInfo
 * panel. The dispatch buttons post the team and update PlayerData once the story has played.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//派遣--英雄选择界面
public class UI_EntrustHeroList : MonoBehaviour
{
    /// <summary>
    /// Holds the inner "btn" child of each cloned hero tab, in tab order: index 0 is the all tab
    /// and index n is class n - 1. BtnClick finds the clicked tab by comparing against these
    /// objects.
    /// </summary>
    private List<GameObject> m_BtnHeroTypeList = new List<GameObject>();//英雄按钮类型列表
    /// <summary>
    /// Friend-panel counterpart of m_BtnHeroTypeList, filled in Awake from the cloned panel's
    /// btn0..btn3.
    /// </summary>
    private List<GameObject> m_BtnFriendTypeList = new List<GameObject>();//朋友按钮类型列表
    /// <summary>
    /// Root of the hero panel. Awake clones it to make m_FriendObj, so anything set on it before
    /// the clone also appears on the friend panel.
    /// </summary>
    private GameObject m_HeroObj;
    private GameObject m_FriendObj;
    /// <summary>
    /// Index into m_BtnHeroTypeList of the selected tab. GetHeros reads it, where 0 means no class
    /// filter.
    /// </summary>
    private int m_BtnHeroIndex;//英雄选中类型序号
    private int m_BtnFriendIndex;//朋友选中类型序号
    /// <summary>
    /// Vertical scroll view holding the hero rows. initHeroData resets its position each time it
    /// rebuilds.
    /// </summary>
    private UIScrollView m_uiScrvHero;//英雄列表
    private UIScrollView m_uiScrvFriend;//朋友列表
    /// <summary>
    /// Row objects for m_HeroItems, one per item and in the same order. Skipped mercenaries hold a
    /// null so the two lists stay index-aligned.
    /// </summary>
    private List<GameObject> m_HeroItemObjs = new List<GameObject>();
    /// <summary>
    /// Row objects for m_FriendItems, one per item. Friends have no skipped entries, so there are
    /// no nulls here.
    /// </summary>
    private List<GameObject> m_FriendItemObjs = new List<GameObject>();
    /// <summary>
    /// Hidden template row that each hero row is instantiated from. It stays in the scroll view as
    /// the position origin.
    /// </summary>
    private GameObject m_HeroItemObj;
    private GameObject m_FriendItemObj;
    /// <summary>
    /// Vector from one grid row to the next, measured from the row_pos marker. Both lists use it.
    /// </summary>
    private Vector3 m_RowOffset;
    /// <summary>
    /// Vector from column 0 to column 1, measured from the col_pos marker.
    /// </summary>
    private Vector3 m_ColOffset;
    /// <summary>
    /// Top button that switches to the hero panel. Its normal sprite shows which panel is current.
    /// </summary>
    private GameObject m_BtnHero;
    private GameObject m_BtnFriend;
    /// <summary>
    /// Dispatch buttons on each panel. Both lead to the same dispatch code in BtnClick.
    /// </summary>
    private GameObject m_BtnHeroGo;
    private GameObject m_BtnFriendGo;
    /// <summary>
    /// The mission being staffed, set by InitUI. GetActiveExReward reads its conditions and
    /// rewards, and dispatch reads its ID and Index.
    /// </summary>
    private PELVATIA_Consignation m_Consignation;
    /// <summary>
    /// Current panel. It is updated only in the slide callback, so it changes once the slide has
    /// finished.
    /// </summary>
    private int m_BtnIndex = 0;//0是hero 1是friend
    /// <summary>
    /// Set while a panel slide is running so a second panel switch is ignored until the callback
    /// clears it.
    /// </summary>
    private bool m_IsMoved;
    /// <summary>
    /// Time labels showing the mission's HangTime on each panel. Their text is set in InitUI.
    /// </summary>
    private UILabel m_uiLabelHeroTime;
    private UILabel m_uiLabelFriendTime;

    /// <summary>
    /// Every hero as built by InitUI, sorted with heroSortedFunc. The filtered lists hold
    /// references to these same objects, so a pick flag set on a filtered item is seen here too.
    /// </summary>
    private List<EntrustHero> m_AllHeroItems;//全部武将项
    /// <summary>
    /// Every guild member other than the player, sorted with friendSortedFunc. BtnClick scans it to
    /// allow only one friend.
    /// </summary>
    private List<EntrustFriend> m_AllFriendItems;//全部朋友项
    /// <summary>
    /// Heroes that pass the current class tab, in sorted order. It is rebuilt by initHeroData on
    /// each tab change.
    /// </summary>
    private List<EntrustHero> m_HeroItems;//武将项
    /// <summary>
    /// Friends that pass the current friend class tab, rebuilt by initFriendData.
    /// </summary>
    private List<EntrustFriend> m_FriendItems;//朋友项

    /// <summary>
    /// Finds and styles the prefab nodes and registers every click on BtnClick. The order matters:
    /// the item templates and the collider are prepared before the hero panel is cloned, and the
    /// templates are hidden only afterwards.
    /// </summary>
    private void Awake()
    {
        // Fits the screen root to the device screen and adds the grey shade behind it.
        UICommon.ScreenAutoFit(gameObject);
        UIManager.GrayShade(-1, gameObject, 0.7f);

        //*********************************底部提示***************************************
        {
            // The tips label grows to fit its text instead of wrapping or clipping.
            UILabel uiLabelTips = transform.Find("info/tips").GetComponent<UILabel>();
            uiLabelTips.overflowMethod = UILabel.Overflow.ResizeFreely;
            NGuiHelper.SetLabelFont(uiLabelTips, 1, Color.black, "FZHTJW");
        }

        //*********************************英雄界面****************************************
        //英雄列表标题
        {
            // Styling the label on the item template means every instantiated row, and the friend
            // panel clone, get the rotated label without further work.
            UILabel uiLabelHeroState = transform.Find("info/hero/items/ScrollView/item/pic/pic_lbl").GetComponent<UILabel>();
            uiLabelHeroState.transform.localEulerAngles = new Vector3(0, 0, -45);
            NGuiHelper.SetLabelFont(uiLabelHeroState, 1, Color.black, "FZHTJW");
        }
        //标题
        {
            UILabel uiLabelState = transform.Find("info/hero/items/ScrollView/item/state").GetComponent<UILabel>();
            NGuiHelper.SetLabelFont(uiLabelState, 2, Color.black, "FZHTJW");
        }
        //*********************************英雄选项卡按钮界面****************************************
        UILabel classLabel = transform.Find("info/hero/class/btn/btn_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(classLabel, 2, Color.black, "FZHTJW");

        // Template tab button. Each clone is offset from it by perOffset times its index. For
        // example, if btn_pos sits 50 units below btn, perOffset.y is -50 and tab 3 sits 150 units
        // below.
        GameObject btn = transform.Find("info/hero/class/btn").gameObject;
        Vector3 perOffset = new Vector3(0, transform.Find("info/hero/class/btn_pos").localPosition.y - btn.transform.localPosition.y, 0);


        List<UILabel> uiLabel = new List<UILabel>();
        // Index 0 of this list is the all tab's name, followed by the class names. The loop reads
        // indices 0 to 3, so the list needs at least four entries.
        string[] classNameList = ResWrapper.GetClassNameList(true).ToArray();
        // Makes four tabs: all, and one each for classes 0, 1 and 2.
        for (int i = 0; i < 4; i++)
        {
            // Each clone keeps the template's children, including the inner btn, label, icon and
            // press overlays used below and in BtnClick.
            GameObject obj = Instantiate(btn) as GameObject;
            obj.transform.parent = btn.transform.parent;
            obj.transform.localScale = Vector3.one;
            // The clones are named btn0 to btn3. The friend loop below finds its copies by these
            // names.
            obj.name = "btn" + i;
            obj.transform.localPosition = btn.transform.localPosition + perOffset * i;
            // Only the inner "btn" child gets the click listener, so BtnClick receives that child,
            // not the clone root.
            m_BtnHeroTypeList.Add(obj.transform.Find("btn").gameObject);
            uiLabel.Add(obj.transform.Find("btn_lbl").GetComponent<UILabel>());
            //2014-08-18如果是“全部” 就不改变图标，隐藏图标，只需要改文字名称
            if (i == 0)
            {
                // The "all" tab has no class icon, so its label is re-centred.
                obj.transform.Find("type_icon").gameObject.SetActive(false);
                uiLabel[i].transform.localPosition = new Vector3(0, -3, 0);
            }
            else
            {
                // Tab i shows the icon of class i - 1, because tab 0 is "all".
                NGuiHelper.ChangeIconByClass(obj.transform.Find("type_icon").GetComponent<UISprite>(), i - 1);    
            }
            // Sets the tab label from the class name list, using the same index as the tab.
            uiLabel[i].text = classNameList[i];
            uiLabel[i].overflowMethod = UILabel.Overflow.ResizeFreely;
            UIEventListener.Get(m_BtnHeroTypeList[i]).onClick = BtnClick;
            // Both press overlays start hidden. Start then marks tab 0 as selected.
            obj.transform.Find("press").gameObject.SetActive(false);
            obj.transform.Find("press1").gameObject.SetActive(false);
        }

        // The template tab button is hidden, and only its four clones are used.
        btn.SetActive(false);

        // Styles the herotips label. The friend panel's clone of it is the friend list's empty
        // hint.
        NGuiHelper.SetLabelFont(transform.Find("info/hero/herotips").GetComponent<UILabel>(), 2, Color.black, "FZHTJW");

        // The hero scroll view is set to scroll vertically, which matches rows laid out in two
        // columns going down.
        m_uiScrvHero = transform.Find("info/hero/items/ScrollView").GetComponent<UIScrollView>();
        m_uiScrvHero.movement = UIScrollView.Movement.Vertical;
        // This must be found before the clone below, which is made from this object.
        m_HeroObj = transform.Find("info/hero").gameObject;
        {
            // The name label is pivoted left and left-aligned, so names of any length start at the
            // same x.
            UILabel uiLabelHeroName = transform.Find("info/hero/items/ScrollView/item/hero/hero_name").GetComponent<UILabel>();
            NGuiHelper.setLabelStyle(uiLabelHeroName, UIWidget.Pivot.Left, NGUIText.Alignment.Left, UILabel.Overflow.ResizeFreely);
            NGuiHelper.SetLabelFont(uiLabelHeroName, 1, Color.black, "FZHTJW");
        }

        // Gives the kuang_d frame a BoxCollider the size of its sprite. The depth is 0 because
        // only width and height are passed.
        GameObject uiKuangObj = transform.Find("info/hero/kuang_d").gameObject;
        UISprite kuangSp = uiKuangObj.GetComponent<UISprite>();
        uiKuangObj.AddComponent<BoxCollider>();
        uiKuangObj.GetComponent<BoxCollider>().size = new Vector3(kuangSp.width, kuangSp.height);

        // The friend panel is a clone of the hero panel made after the hero panel is set up, so
        // the clone carries the collider added above. The "info/friend" lookups below find this
        // clone.
        m_FriendObj = Instantiate(m_HeroObj) as GameObject;
        // The friend panel gets the same parent, scale and position as the hero panel, so the two
        // overlap exactly. Only their active state decides which one shows.
        m_FriendObj.transform.parent = m_HeroObj.transform.parent;
        m_FriendObj.transform.localScale = Vector3.one;
        m_FriendObj.name = "friend";
        m_FriendObj.transform.localPosition = m_HeroObj.transform.localPosition;

        //*******************************朋友选项按钮部分****************************

        for (int i = 0; i < 4; i++)
        {
            // Sets each friend tab's label text and registers its inner button on BtnClick, in the
            // same tab order as the hero tabs.
            transform.Find("info/friend/class/btn" + i + "/btn_lbl").GetComponent<UILabel>().text = classNameList[i];
            m_BtnFriendTypeList.Add(transform.Find("info/friend/class/btn" + i + "/btn").gameObject);
            UIEventListener.Get(m_BtnFriendTypeList[i]).onClick = BtnClick;
        }

        // The friend scroll view comes from the clone, so it inherits the vertical movement set
        // above.
        m_uiScrvFriend = transform.Find("info/friend/items/ScrollView").GetComponent<UIScrollView>();

        //*******************************
        m_HeroItemObj = transform.Find("info/hero/items/ScrollView/item").gameObject;
        // Column and row steps are taken from marker objects in the prefab. The friend list reuses
        // the same steps.
        m_ColOffset = new Vector3(transform.Find("info/hero/items/ScrollView/col_pos").localPosition.x - m_HeroItemObj.transform.localPosition.x, 0, 0);
        m_RowOffset = new Vector3(0, transform.Find("info/hero/items/ScrollView/row_pos").localPosition.y - m_HeroItemObj.transform.localPosition.y, 0);
        // The friend row template is the clone of the hero template, with the same children, so
        // initFriendData can use the same child paths as initHeroData.
        m_FriendItemObj = transform.Find("info/friend/items/ScrollView/item").gameObject;


        // The item templates are hidden only after the friend panel has been cloned with them.
        // Rows are always instantiated from these hidden templates.
        m_HeroItemObj.SetActive(false);
        m_FriendItemObj.SetActive(false);

        //*******************************英雄部分****************************
        m_BtnHero = transform.Find("info/btn/hero/hero_btn").gameObject;
        // The hero switch button and its pressed overlay. The overlay starts hidden, and the
        // button's sprite shows the selected panel.
        UIEventListener.Get(m_BtnHero).onClick = BtnClick;
        m_BtnHero.transform.parent.Find("hero_press").gameObject.SetActive(false);

        //*******************************朋友部分****************************
        m_BtnFriend = transform.Find("info/btn/friend/friend_btn").gameObject;
        // Same setup for the friend switch button.
        UIEventListener.Get(m_BtnFriend).onClick = BtnClick;
        m_BtnFriend.transform.parent.Find("friend_press").gameObject.SetActive(false);

        //派遣按钮
        {
            // Dispatch button and label on the hero panel. The friend panel has its own copies,
            // found under info/friend below.
            m_BtnHeroGo = transform.Find("info/hero/go/go_btn").gameObject;
            UIEventListener.Get(m_BtnHeroGo).onClick = BtnClick;
            UILabel goLabel = transform.Find("info/hero/go/go_lbl").GetComponent<UILabel>();
            NGuiHelper.SetLabelFont(goLabel, 2, Color.black, "FZHTJW");
        }
        //派遣朋友按钮
        {
            m_BtnFriendGo = transform.Find("info/friend/go/go_btn").gameObject;
            UIEventListener.Get(m_BtnFriendGo).onClick = BtnClick;
            UILabel goLabel = transform.Find("info/friend/go/go_lbl").GetComponent<UILabel>();
            NGuiHelper.SetLabelFont(goLabel, 2, Color.black, "FZHTJW");
        }

        // Time labels on both panels grow to fit their text. InitUI fills them.
        m_uiLabelHeroTime = transform.Find("info/hero/time").GetComponent<UILabel>();
        m_uiLabelHeroTime.overflowMethod = UILabel.Overflow.ResizeFreely;

        m_uiLabelFriendTime = transform.Find("info/friend/time").GetComponent<UILabel>();
        m_uiLabelFriendTime.overflowMethod = UILabel.Overflow.ResizeFreely;
    }

    /// <summary>
    /// Runs after Awake, before the first frame. It sets the scroll panel depths and marks tab 0 as
    /// selected on both panels.
    /// </summary>
    void Start()
    {
        // Sets the depth for both scroll views' panels through UIManager.
        UIManager.SetDepth(m_uiScrvFriend.gameObject);
        UIManager.SetDepth(m_uiScrvHero.gameObject);

        // Both filters start on the all tab, which GetHeros and GetFriends read as no filter.
        m_BtnHeroIndex = 0;
        m_BtnFriendIndex = 0;
        // The first tab starts selected in both lists.
        m_BtnHeroTypeList[m_BtnHeroIndex].transform.parent.Find("press1").gameObject.SetActive(true);
        m_BtnHeroTypeList[m_BtnHeroIndex].transform.parent.Find("btn1").gameObject.SetActive(false);
        // Sets the first tab's normal sprite to the pressed look, the same sprite BtnClick gives a
        // newly chosen tab.
        m_BtnHeroTypeList[m_BtnHeroIndex].GetComponent<UIButton>().normalSprite = "press@sprite";

        m_BtnFriendTypeList[m_BtnHeroIndex].transform.parent.Find("press1").gameObject.SetActive(true);
        m_BtnFriendTypeList[m_BtnHeroIndex].transform.parent.Find("btn1").gameObject.SetActive(false);
        m_BtnFriendTypeList[m_BtnFriendIndex].GetComponent<UIButton>().normalSprite = "press@sprite";

        // The hero panel is the starting panel, matching InitUI hiding the friend panel.
        m_BtnIndex = 0;
    }

    //返回
    void returnBack()
    {

    }

    /// <summary>
    /// Each frame passes a delegate that calls the empty returnBack, so the escape callback for
    /// this screen runs no code.
    /// </summary>
    void Update()
    {
        // The escape callback is registered again every frame while the screen exists.
        UIManager.SetEscapeCallback<UI_EntrustHeroList>(delegate() { returnBack(); });
    }

	//2014-10-16修改武将排序（如果在主线里且在可招募列表里的武将让他排在最前面）
	void getCourseHeroSortIndex(ref int index1,ref int index2)
	{
		// Outside a course the method leaves both indices unchanged. InitUI passes -1, which
		// matches no hero.
		if(GameCourse.GetCourseObj().IsDoingCourse())
		{
			//处理武将列表中的主线武将排序
			List<NTM_Hero> hero=new List<NTM_Hero>();

			// The sort is done on a new list, so the order of PlayerData.Heros itself is left as
			// it is.
			hero.AddRange(PlayerData.Heros);
			// Sorts by the hero's index field, lowest first. For example, indices 7, 2 and 5
			// become 2, 5, 7.
			hero.Sort
			(
				delegate (NTM_Hero left, NTM_Hero right)
				{
					if(left.index>right.index)
					{
						return 1;
					}
					else if(left.index<right.index)
					{
						return -1;
					}
					return 0;
				}
			);

			// After sorting, hero[0] has the lowest index. index2 starts as the second-lowest,
			// then becomes the lowest-index hero whose class differs from hero[0]'s. Both heroes
			// found this way are later given priority 0.
			if(hero.Count>0)
				index1=hero[0].index;
			if(hero.Count>1)
				index2=hero[1].index;//现在是后面两个武将是索引最少的，两个武将都不是同一国家的
			// With exactly two heroes, index2 stays hero[1]'s index even if both share a class.
			if(hero.Count>2)
			{
				// The search starts at hero[1] and stops at the first hero whose class differs
				// from the lowest-index hero's class. If all share one class, index2 stays
				// hero[1]'s index.
				int nFirst=HeroWrapper.FindHeroInfo(hero[0].id).Class;
				for(int i=1;i<hero.Count;i++)
				{
					if(HeroWrapper.FindHeroInfo(hero[i].id).Class!=nFirst)
					{
						index2=hero[i].index;
						break;
					}
				}
			}
		}
	}

	
    //初始化显示数据
    public void InitUI(PELVATIA_Consignation consignation)
    {
        // Sets the mission, then builds both time labels, both candidate lists and their rows. It
        // needs Awake's labels and templates to exist.
        m_Consignation = consignation;
        // Static mission data for this consignation, looked up by ID. HangTime is read as a number
        // of minutes.
        tbl_ConsignationInfo consignationInfo = GameData.GetConsignationInfo(m_Consignation.ID);

        // Below 60 minutes the label shows whole minutes. For example, 45 fills the needMinute
        // text with 45.
        if (consignationInfo.HangTime < 60)
        {
            m_uiLabelHeroTime.text = string.Format(GameData.GetLocalText("UI_EntrustHeroList", "needMinute"), consignationInfo.HangTime); ;
        }
        else
        {
            // Integer math truncates the hours to one decimal before the float division. For
            // example, 90 minutes gives 900 / 60 = 15, shown as 1.5, and 100 minutes gives 1000 /
            // 60 = 16, shown as 1.6, not 1.67.
            m_uiLabelHeroTime.text = string.Format(GameData.GetLocalText("UI_EntrustHeroList", "needHour"), consignationInfo.HangTime * 10 / 60 / 10.0f); ;
        }
        // The friend panel's time label follows the same minutes-or-hours rule.
        if (consignationInfo.HangTime < 60)
        {
            m_uiLabelFriendTime.text = string.Format(GameData.GetLocalText("UI_EntrustHeroList", "needMinute"), consignationInfo.HangTime); ;
        }
        else
        {
            m_uiLabelFriendTime.text = string.Format(GameData.GetLocalText("UI_EntrustHeroList", "needHour"), consignationInfo.HangTime * 10 / 60 / 10.0f); ;
        }

        //英雄
        List<int> entrustHeroIds = new List<int>();
        // Friend ids come from each dispatch's Friends PlayerID and are compared later with the
        // guild member's EntrustMember.id.
        List<int> entrustFriendIds = new List<int>();
        // These are the ids of heroes and friends already used by this player's current
        // dispatches. They drive states 2 and 3 below.
        for (int i = 0; i < PlayerData.CurrEntrusts.Count; i++)
        {
            // Empty dispatch slots are stored as null and are skipped.
            if (PlayerData.CurrEntrusts[i] == null)
                continue;

            // A dispatch with no Heros or Friends array adds nothing to these lists.
            if (PlayerData.CurrEntrusts[i].Heros != null)
            {
                for (int j = 0; j < PlayerData.CurrEntrusts[i].Heros.Length; j++)
                {
                    entrustHeroIds.Add(PlayerData.CurrEntrusts[i].Heros[j].ID);
                }
            }
            if (PlayerData.CurrEntrusts[i].Friends != null)
            {
                for (int j = 0; j < PlayerData.CurrEntrusts[i].Friends.Length; j++)
                {
                    entrustFriendIds.Add(PlayerData.CurrEntrusts[i].Friends[j].PlayerID);
                }
            }
        }

        // The full lists are created anew on every call, replacing any earlier items and their
        // pick flags.
        m_AllHeroItems = new List<EntrustHero>();

		//2014-10-16 如果在主线获取索引要排前面的武将
		int heroIndex1=-1;
		int heroIndex2=-1;
		getCourseHeroSortIndex(ref heroIndex1,ref heroIndex2);

        // Builds one item for every hero the player owns. Mercenaries are still built here and
        // only hidden when rows are drawn.
        for (int i = 0; i < PlayerData.Heros.Count; i++)
        {
            EntrustHero item = new EntrustHero();
            item.m_Hero = PlayerData.Heros[i];
            // The class stored here is what GetHeros compares with the tab index minus one.
            item.m_Class = HeroWrapper.FindHeroInfo(PlayerData.Heros[i].id).Class;
            // Own heroes pass player id 0, which the bonus checks treat as "not a friend".
            item.m_ExReward = GetActiveExReward(PlayerData.Heros[i].id, PlayerData.Heros[i].level, PlayerData.Heros[i].Rare, PlayerData.Heros[i].Star, 0);
            int heroState = -1;
            // Hero states are 0 = meets at least one bonus condition, 1 = free with no bonus, 2 =
            // already on a dispatch. Being on a dispatch wins over having a bonus.
            if (entrustHeroIds.Contains(PlayerData.Heros[i].id))
                heroState = 2;
            else if (item.m_ExReward.Count > 0)
                heroState = 0;
            else
                heroState = 1;
            // The state decides the sort group, the label text and whether the hero can be picked.
            item.m_State = heroState;
            //2014-09-02 这里修改战力计算，改为由精灵和标签参与计算
            item.m_Combat = HeroWrapper.GetHeroCombatPower(HeroWrapper.GetHeroLineupInfo(PlayerData.Heros[i].id), PlayerData.Pets.ToArray(), UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic);
            // The name shown on the row.
            item.m_Name = ResWrapper.GetName(PlayerData.Heros[i].id);
            // Priority 1 is the default. 0 sorts first.
            item.m_prior=1;
			//主线特殊武将
			if(GameCourse.GetCourseObj().IsDoingCourse())
			{
				// Only the heroes picked by getCourseHeroSortIndex get priority 0. The default of
				// -1 matches no hero when no course is running.
				if(item.m_Hero.index==heroIndex1||item.m_Hero.index==heroIndex2)
				{
					item.m_prior=0;
				}
			}
            // Every hero is added, including mercenaries and heroes already on a dispatch.
            m_AllHeroItems.Add(item);
        }
        // Sort order: priority 0 first, then state 0, 1, 2, then reward count and combat power.
        m_AllHeroItems.Sort(heroSortedFunc);

        m_AllFriendItems = new List<EntrustFriend>();
        //朋友
        for (int i = 0; i < PlayerData.GuildMember.Count; i++)
        {
            // The player also appears in the guild member list and must not be offered as their
            // own friend.
            if (PlayerData.GuildMember[i].id == PlayerData.PID)
                continue;

            // Builds one item per guild member, skipping the player, from the member's dispatch
            // data.
            EntrustFriend item = new EntrustFriend();
            item.m_Friend = PlayerData.GuildMember[i].EntrustMember;
            // The friend's class is taken from their leader hero, so the friend tabs filter by the
            // leader's class.
            item.m_Class = HeroWrapper.FindHeroInfo(PlayerData.GuildMember[i].EntrustMember.Leader).Class;
            // A friend's leader passes the friend's player id, so the friend-only conditions
            // apply.
            item.m_ExReward = GetActiveExReward(PlayerData.GuildMember[i].EntrustMember.Leader, PlayerData.GuildMember[i].EntrustMember.LeaderLv, PlayerData.GuildMember[i].EntrustMember.Rare, PlayerData.GuildMember[i].EntrustMember.Star, PlayerData.GuildMember[i].EntrustMember.id);
            int heroState = -1;
            // A friend is busy while their EntrustTime is still in the future. If this player
            // hired them the state is 2, otherwise it is 3, meaning hired by someone else.
            if (PlayerData.GuildMember[i].EntrustMember.EntrustTime > PlayerData.SystemTime)
            {
                if (entrustFriendIds.Contains(PlayerData.GuildMember[i].EntrustMember.id))
                    heroState = 2;
                else
                    heroState = 3;
            }
            else if (item.m_ExReward.Count > 0)
            {
                heroState = 0;
            }
            else
            {
                heroState = 1;
            }
            // Friend states are 0 to 3, with 3 possible only for friends.
            item.m_State = heroState;

            m_AllFriendItems.Add(item);
        }
        // Friends are sorted by state first. Ties are broken by level, VIP level and id, as in
        // friendSortedFunc.
        m_AllFriendItems.Sort(friendSortedFunc);

        // Both panels' rows are built now using whichever tab indices are current.
        initHeroData();//2014-08-14家将
        initFriendData();//2014-08-14好友

        // The friend panel is hidden so the hero panel shows first, matching m_BtnIndex 0.
        m_FriendObj.SetActive(false);

        // Gives the hero switch button its pressed look to match the visible panel.
        m_BtnHero.GetComponent<UIButton>().normalSprite = "hero_press@sprite";
    }

    //根据筛选获得英雄
    private void initHeroData()
    {
        // Rebuilds the hero grid for the current tab. It filters, resets the scroll, destroys the
        // old rows and creates new ones from the hidden template.
        m_HeroItems = GetHeros();

        // The scroll position and clip offset are reset so a freshly filtered list starts at the
        // top.
        m_uiScrvHero.transform.localPosition = new Vector3(76, -43, 0);
        // The fixed position 76, -43 is where the scroll view is put back for each rebuild.
        m_uiScrvHero.GetComponent<UIPanel>().clipOffset = Vector2.zero;

        // All old rows are destroyed before the list is rebuilt, so no row from the previous
        // filter remains.
        for (int i = 0; i < m_HeroItemObjs.Count; i++)
        {
            Destroy(m_HeroItemObjs[i]);
        }
        m_HeroItemObjs.Clear();
        // Counts mercenaries skipped so far in this pass, so later rows move up to fill the gaps.
        int jumpOver = 0;
        for (int i = 0; i < m_HeroItems.Count; i++)
        {
            // The static hero record is needed only to check Identity for the mercenary skip.
            tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(m_HeroItems[i].m_Hero.id);
            //2014-09-01这类武将不显示，包括武将数量也不算进去
            if (heroInfo.Identity == (int)HeroIdentity.Mercenary)
            {
                jumpOver++;
                // A skipped hero still gets a null slot. This keeps m_HeroItemObjs index-aligned
                // with m_HeroItems, which the click handler relies on when it looks up
                // m_HeroItems[index].
                m_HeroItemObjs.Add(null);
                continue;
            }
            GameObject hero = Instantiate(m_HeroItemObj) as GameObject;
            hero.transform.parent = m_HeroItemObj.transform.parent;
            hero.transform.localScale = Vector3.one;
            // Two columns are filled row by row, and subtracting jumpOver closes the gaps left by
            // skipped heroes. For example, i = 5 with one skip is slot 4, which is column 0, row
            // 2.
            hero.transform.localPosition = m_HeroItemObj.transform.localPosition + ((i - jumpOver) % 2) * m_ColOffset + ((i - jumpOver) / 2) * m_RowOffset;
            // The row is named after its index in m_HeroItems, not its grid slot. With skips, the
            // two differ.
            hero.name = i.ToString();
            // The template is inactive, so each clone has to be switched on here.
            hero.SetActive(true);

            m_HeroItemObjs.Add(hero);
            // Each row sends its clicks to BtnClick, which finds the row by searching
            // m_HeroItemObjs.
            UIEventListener.Get(hero).onClick = BtnClick;

            UISprite uiSpriteClass = hero.transform.Find("hero/class_icon").GetComponent<UISprite>();
            // The row's class icon comes from the item's class, the same value the tabs filter on.
            NGuiHelper.ChangeIconByClass(uiSpriteClass, m_HeroItems[i].m_Class);

            UISprite uiSpriteHero = hero.transform.Find("hero/hero_icon").GetComponent<UISprite>();
            NGuiHelper.ChangeIconByID(uiSpriteHero, m_HeroItems[i].m_Hero.id);

            UISprite uiSpriteFrame = hero.transform.Find("hero/hero_frame").GetComponent<UISprite>();
            // The hero frame is picked by the hero's rarity.
            NGuiHelper.ChangeHeroSmallFrameByRare(uiSpriteFrame, m_HeroItems[i].m_Hero.Rare);

            UILabel uiLabelName = hero.transform.Find("hero/hero_name").GetComponent<UILabel>();
            uiLabelName.text = m_HeroItems[i].m_Name;

            //**************************英雄星级*************************
            {
                // The template star and empty star are hidden, and InitStarData places seven
                // clones next to them.
                GameObject starObj = hero.transform.Find("star/star_pic").gameObject;
                GameObject starBg = hero.transform.Find("star/star_bg_pic").gameObject;
                starObj.SetActive(false);
                starBg.SetActive(false);
                Vector3 starOffset = new Vector3(hero.transform.Find("star/star_pos").localPosition.x - starObj.transform.localPosition.x, 0, 0);
                InitStarData(m_HeroItems[i].m_Hero.Star, starObj, starBg, starOffset);
            }

            GameObject uiItem1 = hero.transform.Find("item").gameObject;
            GameObject uiItemObj = hero.transform.Find("pic").gameObject;
            UILabel uiLabel = hero.transform.Find("state").GetComponent<UILabel>();
            // The reward template, the reward strip and the state label start hidden, and then one
            // of the two displays is switched on.
            uiItem1.SetActive(false);
            uiItemObj.SetActive(false);
            uiLabel.gameObject.SetActive(false);

            // During a course, priority heroes show the reward row even when they have no bonus,
            // so the row may be empty.
            if (m_HeroItems[i].m_State == 0 || (GameCourse.GetCourseObj().IsDoingCourse()&& m_HeroItems[i].m_prior==0))
            {
                uiItemObj.SetActive(true);
                // Horizontal step between reward icons, taken from the item_pos marker.
                Vector3 uiitemOffset = new Vector3(hero.transform.Find("item_pos").localPosition.x - uiItem1.transform.localPosition.x, 0, 0);
                for (int iReward = 0; iReward < m_HeroItems[i].m_ExReward.Count; iReward++)
                {
                    GameObject uiItem = Instantiate(uiItem1) as GameObject;
                    uiItem.transform.parent = uiItem1.transform.parent;
                    // Reward k sits k steps to the right. For example, the third reward, iReward
                    // 2, sits two steps from the template.
                    uiItem.transform.localPosition = uiItem1.transform.localPosition + iReward * uiitemOffset;
                    uiItem.transform.localScale = Vector3.one;
                    uiItem.SetActive(true);

                    UISprite icon = uiItem.transform.Find("item_icon").GetComponent<UISprite>();
                    UISprite border = uiItem.transform.Find("item_frame").GetComponent<UISprite>();
                    // Reward ids in these ranges get a masked icon background.
                    if (((m_HeroItems[i].m_ExReward[iReward] > 52000 && m_HeroItems[i].m_ExReward[iReward] < 52600) || (m_HeroItems[i].m_ExReward[iReward] >= 51166 && m_HeroItems[i].m_ExReward[iReward] <= 51223)))
                    {
                        NGuiHelper.SetSpriteMask2(uiItem.transform.FindChild("hero_icon_bg").GetComponent<UISprite>(), "mask_Sprite");
                    }
                    // The item icon and its small frame are both chosen by the reward's id.
                    NGuiHelper.ChangeIconByID(icon, m_HeroItems[i].m_ExReward[iReward]);
                    NGuiHelper.ChangeSmallFrameByID(border, m_HeroItems[i].m_ExReward[iReward]);
                    // Some frame prefabs have no "pic" child, so it is scaled only when present.
                    if(uiItem.transform.Find("item_frame/pic")!=null)
                    {
                        uiItem.transform.Find("item_frame/pic").localScale = new Vector3(0.5f, 0.5f, 0.5f);
                    }
                }
            }
            else
            {
                uiLabel.gameObject.SetActive(true);
                // In this branch the state is 1 or 2, shown as idle or entrusting.
                if (m_HeroItems[i].m_State == 1)
                {
                    uiLabel.text = GameData.GetLocalText("UI_EntrustHeroList", "idle");
                }
                else if (m_HeroItems[i].m_State == 2)
                {
                    uiLabel.text = GameData.GetLocalText("UI_EntrustHeroList", "entrusting");
                }
            }

            //2014-08-24 增加箭头显示
            GameObject objArrow = hero.transform.Find("arrow").gameObject;
            objArrow.SetActive(false);
            // The arrow is restored from m_IsChoice, so a picked hero still shows it after a tab
            // change rebuilds the rows.
            if (m_HeroItems[i].m_IsChoice == 1)
            {
                objArrow.SetActive(true);
            }


        }
        // The empty-list hint counts filtered items, including the hidden ones skipped above.
        if (m_HeroItems.Count == 0)
        {
            // The hint uses the hero panel's own herotips. The friend panel uses its cloned copy.
            m_HeroObj.transform.Find("herotips").gameObject.SetActive(true);
        }
        else
        {
            m_HeroObj.transform.Find("herotips").gameObject.SetActive(false);
        }
    }

    //2014-08-14 显示星级
    void InitStarData(int starNum, GameObject starObj, GameObject starBg, Vector3 starOffset)
    {
        // There are always 7 star slots. The first starNum are filled and the rest show the
        // background star. For example, 3 stars give 3 filled and 4 empty.
        for (int j = 0; j < 7; j++)
        {
            GameObject hero1;
            // The first starNum slots copy the filled star, and the rest copy the empty one.
            if (j < starNum)
            {
                hero1 = Instantiate(starObj) as GameObject;
            }
            else
            {
                hero1 = Instantiate(starBg) as GameObject;
            }
            // The stars are children of the row's star node, so they are destroyed with the row.
            hero1.transform.parent = starObj.transform.parent;
            hero1.transform.localScale = new Vector3(1, 1, 1);
            // Slot j sits j steps from the template. For example, slot 3 is three star offsets to
            // the right.
            hero1.transform.localPosition = starObj.transform.localPosition + j * starOffset;
            hero1.SetActive(true);
        }
    }

    //根据筛选获得朋友
    private void initFriendData()
    {
        // Rebuilds the friend grid for the current friend tab in the same way as initHeroData, but
        // no friend is skipped.
        m_FriendItems = GetFriends();

        // The friend scroll view is reset to the same start position and clip offset as the hero
        // list.
        m_uiScrvFriend.transform.localPosition = new Vector3(76, -43, 0);
        m_uiScrvFriend.GetComponent<UIPanel>().clipOffset = Vector2.zero;

        // The previous filter's rows are destroyed and the list cleared before the new rows are
        // made.
        for (int i = 0; i < m_FriendItemObjs.Count; i++)
        {
            Destroy(m_FriendItemObjs[i]);
        }
        m_FriendItemObjs.Clear();
        for (int i = 0; i < m_FriendItems.Count; i++)
        {
            GameObject hero = Instantiate(m_FriendItemObj) as GameObject;
            hero.transform.parent = m_FriendItemObj.transform.parent;
            hero.transform.localScale = Vector3.one;
            // With no skips the slot is i itself. For example, i = 5 is column 1, row 2.
            hero.transform.localPosition = m_FriendItemObj.transform.localPosition + (i % 2) * m_ColOffset + (i / 2) * m_RowOffset;
            hero.name = i.ToString();
            hero.SetActive(true);

            m_FriendItemObjs.Add(hero);
            UIEventListener.Get(hero).onClick = BtnClick;

            UISprite uiSpriteClass = hero.transform.Find("hero/class_icon").GetComponent<UISprite>();
            NGuiHelper.ChangeIconByClass(uiSpriteClass, m_FriendItems[i].m_Class);

            UISprite uiSpriteHero = hero.transform.Find("hero/hero_icon").GetComponent<UISprite>();
            // The row shows the friend's leader hero icon. The name label below shows the friend's
            // own Name.
            NGuiHelper.ChangeIconByID(uiSpriteHero, m_FriendItems[i].m_Friend.Leader);

            UISprite uiSpriteFrame = hero.transform.Find("hero/hero_frame").GetComponent<UISprite>();
            // The frame uses the rarity stored with the friend's dispatch data.
            NGuiHelper.ChangeHeroSmallFrameByRare(uiSpriteFrame, m_FriendItems[i].m_Friend.Rare);

            UILabel uiLabelName = hero.transform.Find("hero/hero_name").GetComponent<UILabel>();
            uiLabelName.text = m_FriendItems[i].m_Friend.Name;

            //2014-08-15 添加英雄的星级
            //**************************英雄星级*************************
            {
                GameObject starObj = hero.transform.Find("star/star_pic").gameObject;
                GameObject starBg = hero.transform.Find("star/star_bg_pic").gameObject;
                starObj.SetActive(false);
                starBg.SetActive(false);
                Vector3 starOffset = new Vector3(hero.transform.Find("star/star_pos").localPosition.x - starObj.transform.localPosition.x, 0, 0);
                // The stars use the friend's Star value from the same dispatch data.
                InitStarData(m_FriendItems[i].m_Friend.Star, starObj, starBg, starOffset);
            }

            GameObject uiItem1 = hero.transform.Find("item").gameObject;
            GameObject uiItemObj = hero.transform.Find("pic").gameObject;
            UILabel uiLabel = hero.transform.Find("state").GetComponent<UILabel>();
            uiItem1.SetActive(false);
            uiItemObj.SetActive(false);
            uiLabel.gameObject.SetActive(false);

            // Friend rows show the reward strip only in state 0. The course priority rule applies
            // only to heroes.
            if (m_FriendItems[i].m_State == 0)
            {
                uiItemObj.SetActive(true);
                Vector3 uiitemOffset = new Vector3(hero.transform.Find("item_pos").localPosition.x - uiItem1.transform.localPosition.x, 0, 0);
                for (int iReward = 0; iReward < m_FriendItems[i].m_ExReward.Count; iReward++)
                {
                    GameObject uiItem = Instantiate(uiItem1) as GameObject;
                    uiItem.transform.parent = uiItem1.transform.parent;
                    uiItem.transform.localPosition = uiItem1.transform.localPosition + iReward * uiitemOffset;
                    uiItem.transform.localScale = Vector3.one;
                    uiItem.SetActive(true);

                    UISprite icon = uiItem.transform.Find("item_icon").GetComponent<UISprite>();
                    UISprite border = uiItem.transform.Find("item_frame").GetComponent<UISprite>();
                    // Icons and frames are set by reward id as for heroes, without the masked
                    // background step.
                    NGuiHelper.ChangeIconByID(icon, m_FriendItems[i].m_ExReward[iReward]);
                    NGuiHelper.ChangeSmallFrameByID(border, m_FriendItems[i].m_ExReward[iReward]);
                    if (uiItem.transform.Find("item_frame/pic") != null)
                    {
                        uiItem.transform.Find("item_frame/pic").localScale = new Vector3(0.5f, 0.5f, 0.5f);
                    }
                }
            }
            else
            {
                uiLabel.gameObject.SetActive(true);
                // Each busy state has its own text: entrusting for a friend this player hired,
                // beHired for one hired elsewhere.
                if (m_FriendItems[i].m_State == 1)
                {
                    uiLabel.text = GameData.GetLocalText("UI_EntrustHeroList", "idle");
                }
                else if (m_FriendItems[i].m_State == 2)
                {
                    uiLabel.text = GameData.GetLocalText("UI_EntrustHeroList", "entrusting");
                }
                else if (m_FriendItems[i].m_State == 3)
                {
                    uiLabel.text = GameData.GetLocalText("UI_EntrustHeroList", "beHired");
                }
            }
            GameObject objArrow = hero.transform.Find("arrow").gameObject;
            objArrow.SetActive(false);
            // As with heroes, the arrow follows the shared item's m_IsChoice across rebuilds.
            if (m_FriendItems[i].m_IsChoice == 1)
            {
                objArrow.SetActive(true);
            }
        }
        // The empty hint is based on the filtered friend count.
        if (m_FriendItems.Count == 0)
        {
            m_FriendObj.transform.Find("herotips").gameObject.SetActive(true);
        }
        else
        {
            m_FriendObj.transform.Find("herotips").gameObject.SetActive(false);
        }
    }

    //按选中类型筛选英雄
    private List<EntrustHero> GetHeros()
    {
        // Returns the heroes that pass the current tab, keeping their sorted order. For example,
        // tab 2 keeps only class 1.
        List<EntrustHero> items = new List<EntrustHero>();
        for (int i = 0; i < m_AllHeroItems.Count; i++)
        {
            // Tab 0 is "all". Tab n shows class n - 1, matching the icons set with i - 1 in Awake.
            if (m_BtnHeroIndex == 0 || m_AllHeroItems[i].m_Class == m_BtnHeroIndex - 1)
            {
                items.Add(m_AllHeroItems[i]);
            }
        }
        return items;
    }
    //按选中类型筛选朋友
    private List<EntrustFriend> GetFriends()
    {
        // Returns the friends that pass the current friend tab, keeping their sorted order.
        List<EntrustFriend> items = new List<EntrustFriend>();
        for (int i = 0; i < m_AllFriendItems.Count; i++)
        {
            // Same rule as for heroes: tab 0 shows all, tab n shows class n - 1.
            if (m_BtnFriendIndex == 0 || m_AllFriendItems[i].m_Class == m_BtnFriendIndex - 1)
            {
                items.Add(m_AllFriendItems[i]);
            }
        }
        return items;
    }
    //获取英雄当前满足的额外奖励
    private List<int> GetActiveExReward(int heroId, int lv, int rare, int star, int playerId)
    {
        // Marks each met condition as a bit in relayStar, then returns the LookID of every mission
        // reward whose bit is set. An empty result puts the candidate in state 1 instead of 0.
        List<int> exRewards = new List<int>();

        // The config fetched here is not read below.
        tbl_ConsignationConfig config = GameData.GetConsignationConfig(m_Consignation.DES);

        // relayStar holds one bit per condition position. temp holds the threshold worked out for
        // the current condition.
        long relayStar = 0;
        int temp = 0;
        // Condition slots holding -1 are skipped, so the reward at that position can never be
        // unlocked.
        for (int i = 0; i < m_Consignation.Condition.Length; i++)
        {
            if (m_Consignation.Condition[i] == -1)
                continue;

            // The condition record's ExRewardInfo[0] picks the type of check, and the later
            // entries hold its values.
            tbl_ConsignationCondition info = GameData.GetConsignationCondition(m_Consignation.Condition[i]);
            switch (info.ExRewardInfo[0])
            {
                case 0://门派
                    // Met when the hero's class equals ExRewardInfo[1].
                    if (HeroWrapper.FindHeroInfo(heroId).Class == info.ExRewardInfo[1])
                    {
                        // Bit i of relayStar records that condition i is met. The `& 0x1f` keeps
                        // the shift count within 0..31, so condition 33 would land on bit 1.
                        relayStar = relayStar | (1 << (i & 0x1f));
                    }
                    break;
                case 1://阵法
                    // Met when any of the first four entries of the hero's State array equals
                    // ExRewardInfo[1].
                    for (int j = 0; j < 4; j++)
                    {
                        if (HeroWrapper.FindHeroInfo(heroId).State[j] == info.ExRewardInfo[1])
                        {
                            relayStar = relayStar | (1 << (i & 0x1f));
                            break;
                        }
                    }
                    break;
                case 2://属性值
                    // The attribute threshold grows with the mission level. For example, base 100,
                    // step 5, mission Lv 12 and LimitLv 10 give 100 + (12 - 10) * 5 = 110.
                    temp = info.ExRewardInfo[2] + (m_Consignation.Lv - info.LimitLv[0]) * info.ExRewardInfo[3];

                    // Only the player's own heroes (playerId 0) are tested against battle stats. A
                    // friend's leader never meets an attribute condition.
                    if (playerId == 0)
                    {
                        //2014-09-02 这里要获取战斗数据
                        BattleObject battleData = HeroWrapper.GetBattleHeroData(HeroWrapper.GetHeroLineupInfo(heroId), PlayerData.Pets.ToArray(), UI_HeroCollectMain.HeroTagCollectDic, PlayerData.ActiveStar, UI_HeroCollectMain.HeroTagCollectHeroStarsDic);
                        // The battle stat picked by ExRewardInfo[1] must reach the scaled
                        // threshold. Equal counts as met.
                        if (battleData.GetValue((ObjectFields)info.ExRewardInfo[1]) >= temp)
                        {
                            relayStar = relayStar | (1 << (i & 0x1f));
                        }
                    }
                    break;
                case 3://英雄星级
                    // Met when the hero's star count is at least ExRewardInfo[1].
                    if (star >= info.ExRewardInfo[1])
                    {
                        relayStar = relayStar | (1 << (i & 0x1f));
                    }
                    break;
                case 4://英雄等级
                    // The hero's level is compared with the player's level, not with a value from
                    // the condition. For example, a level 30 hero meets it when the player is
                    // level 30.
                    temp = PlayerData.GetPlayerLv();
                    if (lv >= temp)
                    {
                        relayStar = relayStar | (1 << (i & 0x1f));
                    }
                    break;
                case 5://是否护送好友
                    // Any friend's leader meets this condition, whatever the hero is.
                    if (playerId != 0)
                    {
                        relayStar = relayStar | (1 << (i & 0x1f));
                    }
                    break;

                //英雄稀有度
                case 6:
                    // Met when the rarity is at least ExRewardInfo[1].
                    temp = info.ExRewardInfo[1];
                    if (rare >= temp)
                    {
                        relayStar = relayStar | (1 << (i & 0x1f));
                    }
                    break;
                case 7:
                    temp = info.ExRewardInfo[1];
                    // This condition counts only when it is the player's own copy of the hero.
                    // Case 8 below also accepts a friend's leader with that id.
                    if (heroId == temp && playerId == 0)
                    {
                        relayStar = relayStar | (1 << (i & 0x1f));
                    }
                    break;
                case 8:
                    // Met for any candidate whose hero id equals ExRewardInfo[1], whether own or a
                    // friend's leader.
                    temp = info.ExRewardInfo[1];
                    if (heroId == temp)
                    {
                        relayStar = relayStar | (1 << (i & 0x1f));
                    }
                    break;

            }
        }
        // A mission with no ExReward array gives an empty list, so every candidate is in state 1
        // or busy.
        if (m_Consignation.ExReward != null)
        {
            for (int i = 0; i < m_Consignation.ExReward.Length; i++)
            {
                // The reward record's LookID is what rows later use as the icon and frame id.
                tbl_ConsignationReward reward = GameData.GetConsignationReward(m_Consignation.ExReward[i]);
                // Reward i is paired with condition i by position alone. Bit i set by condition i
                // unlocks ExReward[i], so the two arrays must stay in the same order.
                bool mark =( (relayStar & (1 << (i & 0x1f))) != 0);
                if (mark)
                {
                    exRewards.Add(reward.LookID);
                }
            }
        }

        // The number of rewards returned decides state 0 and is the second sort key within state
        // 0.
        return exRewards;
    }

    /// <summary>
    /// Counts the entries in PlayerData.CurrEntrusts whose State is STATE_DOING.
    /// </summary>
    private int GetDoingNum()
    {
        int doingNum = 0;
        for (int i = 0; i < PlayerData.CurrEntrusts.Count; i++)
        {
            if (PlayerData.CurrEntrusts[i].State == (int)ConsignationState.STATE_DOING)
            {
                doingNum++;
            }
        }
        return doingNum;
    }

    //按钮事件
    private void BtnClick(GameObject obj)
    {
        // Each branch matches the clicked object: the panel switch buttons, then the dispatch
        // buttons, then the tabs and rows, which are found by searching their lists.
        if (obj == m_BtnHero)
        {
            // m_IsMoved blocks a second tab switch while the slide is running. The callback at the
            // end of the sequence clears it and records the new tab.
            if (m_BtnIndex == 0 || m_IsMoved)
                return;
            m_IsMoved = true;
            // Target of the slide. Both panels end at -16, -20.
            ActionMoveTo heroObjMove = new ActionMoveTo(0.1f, new Vector3(-16, -20, 0));

            // The panel starts off to the left at x = -200 and slides to x = -16 over 0.1 seconds.
            m_HeroObj.transform.localPosition = new Vector3(-200, -20, 0);
            // The target panel is shown at its start point and the other is hidden at once, before
            // the slide begins.
            m_HeroObj.SetActive(true);
            m_FriendObj.SetActive(false);
            // The two switch buttons swap between the normal and pressed sprites.
            m_BtnFriend.GetComponent<UIButton>().normalSprite = "friend_btn@button";
            m_BtnHero.GetComponent<UIButton>().normalSprite = "hero_press@sprite";
            // The sequence waits 0.01 seconds, runs the 0.1-second move and then calls back to
            // commit the panel change.
            iAction.AddAction(m_HeroObj, new ActionSequence(new ActionBase[]{
                            new ActionInterval(0.01f),
                            heroObjMove,
                            new ActionCallback(delegate(){
                                m_BtnIndex = 0;
                                m_IsMoved = false;
                            })
                        }));


        }
        else if (obj == m_BtnFriend)
        {
            if (m_BtnIndex == 1 || m_IsMoved)
                return;
            m_IsMoved = true;
            // Mirror of the hero branch, sliding the friend panel in and committing m_BtnIndex 1
            // in the callback.
            ActionMoveTo heroObjMove = new ActionMoveTo(0.1f, new Vector3(-16, -20, 0));

            m_FriendObj.transform.localPosition = new Vector3(-200, -20, 0);
            m_FriendObj.SetActive(true);
            m_HeroObj.SetActive(false);
            m_BtnHero.GetComponent<UIButton>().normalSprite = "hero_btn@button";
            m_BtnFriend.GetComponent<UIButton>().normalSprite = "friend_press@sprite";
            iAction.AddAction(m_FriendObj, new ActionSequence(new ActionBase[]{
                            new ActionInterval(0.01f),
                            heroObjMove,
                            new ActionCallback(delegate(){
                                m_BtnIndex = 1;
                                m_IsMoved = false;
                            })
                        }));
        }
        else if (obj == m_BtnHeroGo || obj == m_BtnFriendGo)
        {
            // The current team is kept by the sibling UI_ConsignationInfo screen, not by this
            // screen.
            UI_ConsignationInfo uiInfo = transform.parent.Find("UI_ConsignationInfo").GetComponent<UI_ConsignationInfo>();
            List<PELVATIA_ConsignationHeroInfo> heroInfoList = uiInfo.m_Heros;
            tbl_ConsignationInfo info = GameData.GetConsignationInfo(m_Consignation.ID);
            // HeroNum is both the team size required to dispatch and the cap on picks.
            int maxHeroNum = info.HeroNum;

            // Dispatch is only allowed with a full team. This also guarantees heroInfos, sized to
            // maxHeroNum, can hold every entry.
            if (heroInfoList.Count < maxHeroNum)
            {
                UI_Tips.MessageHint(null, GameData.GetLocalText("UI_EntrustHeroList", "notEnoughPeople"));
                return;
            }

            // Entry i of heroInfos is [playerId, heroId] for pick i, and this array is sent to the
            // server as JSON.
            int[][] heroInfos = new int[maxHeroNum][];
            List<int> heroIds = new List<int>();

            // Stays 0 when the team has no friend, so no guild member gets a new EntrustTime.
            int friendPlayerId = 0;

            for (int i = 0; i < heroInfoList.Count; i++)
            {
                // Each entry is [playerId, heroId], where playerId is 0 for the player's own
                // heroes. The last entry with a positive playerId is taken as the hired friend.
                int[] info1 = new int[2];
                info1[0] = heroInfoList[i].PlayerId;
                info1[1] = heroInfoList[i].ID;
                if (info1[0] > 0)
                    friendPlayerId = info1[0];

                heroInfos[i] = info1;
                // The hero ids are kept for the dispatch story that plays after the server agrees.
                heroIds.Add(heroInfoList[i].ID);
            }

            // Loads the confirm screen's resources, then starts it with the mission, the reward
            // and a callback. That callback sends the request.
            StartCoroutine(UICommon.LoadUIRes(UI_EntrustStartConfirm.GetResName(), delegate
            {
                UIManager.GetEntrustStartConfirm().Initdata(m_Consignation, uiInfo.m_Reward, delegate
                {
                    // The request carries the mission's slot index and the team as JSON.
                    HttpCmd httpCmd = HttpCmd.CmdStartEntrust(m_Consignation.Index, GameJson.ToJson(heroInfos));
                    // The request runs on UIManager's coroutine host, not on this component.
                    UIManager.GetCoroutineHost().StartCoroutine(
                     HttpBase.SendMsg(httpCmd, delegate(HttpResult ret, string strJson)
                     {
                         // If the HTTP result is not Success, the callback does nothing.
                         if (ret == HttpResult.Success)
                         {
                             PELVATIA_ResfreshEntrust refresh = GameJson.ToObject<PELVATIA_ResfreshEntrust>(strJson);
                             // rt 0 means success. Any other value only logs the error and leaves
                             // the screen open.
                             if (refresh.rt == (int)HttpResult.Success)
                             {
                                 // The EntrustCourse flag is written only while it is still false.
                                 if(!PlayerData.GetFlagValue((int)GameFlags.EntrustCourse))
                                 {
                                     UserData.SetUserData((int)GameFlags.EntrustCourse, true);
                                 }
                                 // The NPC on the UI_Entrust screen is hidden while the story
                                 // plays and shown again in the story callback.
                                 UI_Entrust uiEntrust = transform.parent.Find("UI_Entrust").GetComponent<UI_Entrust>();
                                 uiEntrust.m_NpcObj.SetActive(false);
                                 Story_Util.StartStory_Entrust(heroIds, delegate
                                 {
                                     // Player data changes only after the story callback finishes,
                                     // not as soon as the server answers.
                                     PlayerData.CurrEntrusts[m_Consignation.Index] = refresh.Entrust;

                                     if (friendPlayerId > 0)
                                     {
                                         for (int i = 0; i < PlayerData.GuildMember.Count; i++)
                                         {
                                             
                                             if (PlayerData.GuildMember[i].EntrustMember.id == friendPlayerId)
                                             {
                                                 // HangTime is in minutes and EntrustTime is in
                                                 // milliseconds. For example, 30 minutes gives 30 *
                                                 // 60 * 1000 = 1,800,000 ms.
                                                 long times = info.HangTime * 60 * 1000;
                                                 // Marks the hired friend busy locally until
                                                 // SystemTime plus the hang time, so the friend shows
                                                 // as busy here until a later server update.
                                                 PlayerData.GuildMember[i].EntrustTime = PlayerData.SystemTime + times;
                                                 break;
                                             }
                                         }
                                     }

                                     // Item changes from the response are applied, then the
                                     // dispatch screen is refreshed with the new entry.
                                     PlayerData.UpdateItemChange(refresh.ItemChange, strJson);
                                     uiEntrust.InitUI();
                                     uiEntrust.m_NpcObj.SetActive(true);
                                     // Destroying this screen also runs OnDestroy, which closes
                                     // the info panel.
                                     UIManager.DestroyEntrustHeroList();
                                 });
                             }
                             else
                             {
                                 // Only the error text is logged. The team and the screen stay as
                                 // they were.
                                 Debug.Log(refresh.err);
                             }
                         }
                     }, 0, 6));
                });
            }));

        }
        else
        {
            // Tab and row clicks fall through to here. After a matching tab rebuilds, break leaves
            // that loop and the later searches find no match for this object.
            for (int index = 0; index < m_BtnHeroTypeList.Count; index++)
            {
                if (obj == m_BtnHeroTypeList[index])
                {
                    // Clicking the current tab does nothing. The return also skips the remaining
                    // item loops for this click.
                    if (m_BtnHeroIndex == index)
                        return;

                    // The old tab gets its normal sprite and overlays back and is enabled again.
                    m_BtnHeroTypeList[m_BtnHeroIndex].GetComponent<UIButton>().normalSprite = "btn@button";
                    m_BtnHeroTypeList[m_BtnHeroIndex].GetComponent<UIButton>().enabled = true;
                    m_BtnHeroTypeList[m_BtnHeroIndex].transform.parent.Find("press1").gameObject.SetActive(false);
                    m_BtnHeroTypeList[m_BtnHeroIndex].transform.parent.Find("btn1").gameObject.SetActive(true);
                    m_BtnHeroIndex = index;
                    m_BtnHeroTypeList[m_BtnHeroIndex].GetComponent<UIButton>().normalSprite = "press@sprite";
                    // The new tab is disabled so it cannot be clicked while it is the current one.
                    m_BtnHeroTypeList[m_BtnHeroIndex].GetComponent<UIButton>().enabled = false;
                    m_BtnHeroTypeList[m_BtnHeroIndex].transform.parent.Find("press1").gameObject.SetActive(true);
                    m_BtnHeroTypeList[m_BtnHeroIndex].transform.parent.Find("btn1").gameObject.SetActive(false);
                    // Turning the scroll view off and on again before the rebuild resets its
                    // state. initHeroData then places it back at its start position.
                    m_uiScrvHero.gameObject.SetActive(false);
                    m_uiScrvHero.gameObject.SetActive(true);
                    initHeroData();//2014-08-14家将
                    break;
                }
            }
            // Friend tab handling, the same as for hero tabs but rebuilding the friend grid.
            for (int index = 0; index < m_BtnFriendTypeList.Count; index++)
            {
                if (obj == m_BtnFriendTypeList[index])
                {
                    if (m_BtnFriendIndex == index)
                        return;

                    m_BtnFriendTypeList[m_BtnFriendIndex].GetComponent<UIButton>().normalSprite = "btn@button";
                    m_BtnFriendTypeList[m_BtnFriendIndex].GetComponent<UIButton>().enabled = true;
                    m_BtnFriendTypeList[m_BtnFriendIndex].transform.parent.Find("press1").gameObject.SetActive(false);
                    m_BtnFriendTypeList[m_BtnFriendIndex].transform.parent.Find("btn1").gameObject.SetActive(true);
                    m_BtnFriendIndex = index;
                    m_BtnFriendTypeList[m_BtnFriendIndex].GetComponent<UIButton>().normalSprite = "press@sprite";
                    m_BtnFriendTypeList[m_BtnFriendIndex].GetComponent<UIButton>().enabled = false;
                    m_BtnFriendTypeList[m_BtnFriendIndex].transform.parent.Find("press1").gameObject.SetActive(true);
                    m_BtnFriendTypeList[m_BtnFriendIndex].transform.parent.Find("btn1").gameObject.SetActive(false);
                    m_uiScrvFriend.gameObject.SetActive(false);
                    m_uiScrvFriend.gameObject.SetActive(true);
                    initFriendData();//2014-08-14好友
                    break;
                }
            }
            // The null slots for skipped mercenaries never equal a clicked object, so the index
            // found here is valid for m_HeroItems.
            for (int index = 0; index < m_HeroItemObjs.Count; index++)
            {
                if (obj == m_HeroItemObjs[index])
                {
                    // Heroes already on a dispatch cannot be selected.
                    if (m_HeroItems[index].m_State == 2)
                    {
                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_EntrustHeroList", "entrustingNow"));
                        return;
                    }

                    //2014-08-24 处理武将选择
                    if (m_HeroItems[index].m_IsChoice == 0)
                    {
                        // A new pick is refused once the info panel already holds HeroNum entries.
                        UI_ConsignationInfo uiInfo = transform.parent.Find("UI_ConsignationInfo").GetComponent<UI_ConsignationInfo>();
                        // The team is full once the selected count reaches the mission's HeroNum.
                        // Further picks are refused until one is removed.
                        if (uiInfo.m_Heros.Count == GameData.GetConsignationInfo(m_Consignation.ID).HeroNum)
                        {
                            UI_Tips.MessageHint(null, GameData.GetLocalText("UI_EntrustHeroList", "peopleMax"));
                            return;
                        }
                        // The arrow and m_IsChoice are kept in step with the entry added to the
                        // info panel.
                        m_HeroItems[index].m_IsChoice = 1;
                        obj.transform.Find("arrow").gameObject.SetActive(true);

                        // Builds the info panel entry from the hero's id, star, level and rarity.
                        // Player id 0 marks it as the player's own hero.
                        PELVATIA_ConsignationHeroInfo heroInfo1 = new PELVATIA_ConsignationHeroInfo();
                        heroInfo1.ID = m_HeroItems[index].m_Hero.id;
                        heroInfo1.PlayerId = 0;
                        heroInfo1.Star = m_HeroItems[index].m_Hero.Star;
                        heroInfo1.Level = m_HeroItems[index].m_Hero.level;
                        heroInfo1.Rare = m_HeroItems[index].m_Hero.Rare;
                        // The row's transform is also passed to AddHero.
                        uiInfo.AddHero(heroInfo1, obj.transform);
                    }
                    else
                    {
                        UI_ConsignationInfo uiInfo = transform.parent.Find("UI_ConsignationInfo").GetComponent<UI_ConsignationInfo>();
                        m_HeroItems[index].m_IsChoice = 0;
                        obj.transform.Find("arrow").gameObject.SetActive(false);
                        // Own heroes are removed with player id 0, the same id they were added
                        // with.
                        uiInfo.RemoveHero(0, m_HeroItems[index].m_Hero.id);
                    }
                    break;
                }
            }

            // Friend rows are handled like hero rows, with an extra limit of one friend per team.
            for (int index = 0; index < m_FriendItemObjs.Count; index++)
            {
                if (obj == m_FriendItemObjs[index])
                {

                    // Friends hired by this player or by someone else cannot be chosen.
                    if (m_FriendItems[index].m_State == 2 || m_FriendItems[index].m_State == 3)
                    {
                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_EntrustHeroList", "hireOrBeHired"));
                        return;
                    }

                    //2014-08-24 处理朋友武将选择
                    if (m_FriendItems[index].m_IsChoice == 0)
                    {
                        UI_ConsignationInfo uiInfo = transform.parent.Find("UI_ConsignationInfo").GetComponent<UI_ConsignationInfo>();
                        if (uiInfo.m_Heros.Count == GameData.GetConsignationInfo(m_Consignation.ID).HeroNum)
                        {
                            UI_Tips.MessageHint(null, GameData.GetLocalText("UI_EntrustHeroList", "peopleMax"));
                            return;
                        }

                        //检查朋友中是否已经装备了一个朋友
                        for (int i = 0; i < m_AllFriendItems.Count; i++)
                        {
                            if (m_AllFriendItems[i].m_IsChoice == 1)
                            {
                                UI_Tips.MessageHint(null, GameData.GetLocalText("UI_EntrustHeroList", "oneFriend"));
                                return;
                            }
                        }

                        // The flag is stored on the shared item object, so it stays set across
                        // filter rebuilds.
                        m_FriendItems[index].m_IsChoice = 1;
                        obj.transform.Find("arrow").gameObject.SetActive(true);
                        PELVATIA_ConsignationHeroInfo friendInfo = new PELVATIA_ConsignationHeroInfo();
                        // ID is the leader hero and PlayerId is the friend. Dispatch reads them as
                        // [playerId, heroId], and removal uses the same pair.
                        friendInfo.ID = m_FriendItems[index].m_Friend.Leader;
                        friendInfo.PlayerId = m_FriendItems[index].m_Friend.id;
                        friendInfo.Star = m_FriendItems[index].m_Friend.Star;//2014-08-28 添加了朋友的信息
                        friendInfo.Level = m_FriendItems[index].m_Friend.LeaderLv;
                        friendInfo.Rare = m_FriendItems[index].m_Friend.Rare;
                        uiInfo.AddHero(friendInfo, obj.transform);
                    }
                    else
                    {
                        UI_ConsignationInfo uiInfo = transform.parent.Find("UI_ConsignationInfo").GetComponent<UI_ConsignationInfo>();
                        m_FriendItems[index].m_IsChoice = 0;
                        obj.transform.Find("arrow").gameObject.SetActive(false);
                        // A friend entry is identified by player id together with leader hero id.
                        uiInfo.RemoveHero(m_FriendItems[index].m_Friend.id, m_FriendItems[index].m_Friend.Leader);
                    }
                    break;
                }
            }
        }
    }
    //武将排序规则：可派遣（特殊更靠前），已派遣 0优先
    static int heroSortedFunc(EntrustHero item1, EntrustHero item2)
    {
		//重中之重，
		if(item1.m_prior<item2.m_prior)
			return -1;
		// Priority decides first: a priority-0 course hero sorts ahead even if its state is 2.
		if(item1.m_prior>item2.m_prior)
			return 1;
        // With equal priority, lower state sorts first: 0 has a bonus, 1 is free, 2 is on a
        // dispatch.
        if (item1.m_State < item2.m_State)
            return -1;
        else if (item1.m_State > item2.m_State)
            return 1;

        // The states are equal here. In state 0, more bonus rewards come first. For example, 3
        // rewards sort before 2, and equal counts fall back to combat power.
        if (item1.m_State == 0)
        {
            if (item1.m_ExReward.Count > item2.m_ExReward.Count)
            {
                return -1;
            }
            else if (item1.m_ExReward.Count < item2.m_ExReward.Count)
            {
                return 1;
            }
            else
            {
                // Higher combat power sorts earlier. Equal power returns 0, leaving the order to
                // List.Sort.
                if (item1.m_Combat > item2.m_Combat)
                {
                    return -1;
                }
                else if (item1.m_Combat < item2.m_Combat)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }
        else
        {
            // States 1 and 2 are ordered only by combat power, highest first.
            if (item1.m_Combat > item2.m_Combat)
            {
                return -1;
            }
            else if (item1.m_Combat < item2.m_Combat)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }
    //朋友排序规则：可护送，已护送或被护送 0优先
    static int friendSortedFunc(EntrustFriend item1, EntrustFriend item2)
    {

        // Lower state sorts first: 0 bonus, 1 free, 2 hired by this player, 3 hired by someone
        // else.
        if (item1.m_State < item2.m_State)
            return -1;
        else if (item1.m_State > item2.m_State)
            return 1;

        // Only state 0 uses the reward count, with more rewards first, before the shared level,
        // VIP and id keys.
        if (item1.m_State == 0)
        {
            if (item1.m_ExReward.Count > item2.m_ExReward.Count)
            {
                return -1;
            }
            else if (item1.m_ExReward.Count < item2.m_ExReward.Count)
            {
                return 1;
            }
            else
            {
                // Reward counts are equal: higher level first, then higher VIP level, then the
                // lower id.
                if (item1.m_Friend.Lv > item2.m_Friend.Lv)
                {
                    return -1;
                }
                else if (item1.m_Friend.Lv < item2.m_Friend.Lv)
                {
                    return 1;
                }
                else
                {
                    if (item1.m_Friend.Viplv > item2.m_Friend.Viplv)
                    {
                        return -1;
                    }
                    else if (item1.m_Friend.Viplv < item2.m_Friend.Viplv)
                    {
                        return 1;
                    }
                    else
                    {
                        if (item1.m_Friend.id < item2.m_Friend.id)
                        {
                            return -1;
                        }
                        else if (item1.m_Friend.id > item2.m_Friend.id)
                        {
                            return 1;
                        }

                        return 0;
                    }
                }
            }

        }
        else
        {
            // Outside state 0, friends are ordered by level, then VIP level, both highest first,
            // then by the lower id.
            if (item1.m_Friend.Lv > item2.m_Friend.Lv)
            {
                return -1;
            }
            else if (item1.m_Friend.Lv < item2.m_Friend.Lv)
            {
                return 1;
            }
            else
            {
                if (item1.m_Friend.Viplv > item2.m_Friend.Viplv)
                {
                    return -1;
                }
                else if (item1.m_Friend.Viplv < item2.m_Friend.Viplv)
                {
                    return 1;
                }
                else
                {
                    if (item1.m_Friend.id < item2.m_Friend.id)
                    {
                        return -1;
                    }
                    else if (item1.m_Friend.id > item2.m_Friend.id)
                    {
                        return 1;
                    }

                    return 0;
                }
            }
        }

    }

    /// <summary>
    /// The resource path of this screen's prefab. OnDestroy releases the same list.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string> { "Entrust/UI_EntrustHeroList" };
    }

    private void OnDestroy()
    {
        // Removes this screen's entry from UIManager's dictionary.
        UIManager.RemoveDict<UI_EntrustHeroList>();
        // Releases the asset loaded for this screen's resource path.
        UICommon.ReleaseAssetFromDict(GetResName());

        // Closing this screen also closes the consignation info panel that holds the selection.
        UIManager.DestroyConsignationInfo();
    }
}
