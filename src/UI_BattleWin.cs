/*
 * Drives the battle victory window: Awake builds the star, blast-sprite, background and label
 * objects from the prefab, and Init fills in combo, gold and spoil data before starting the
 * doBattleWin coroutine. That coroutine runs the reveal in a fixed order: hero experience bars
 * over the battle models, then the window pop-up, stars, spoils, optional record, shop and entrust
 * pop-ups, and finally the continue and replay buttons. Each step is gated by a counter field that
 * the animation callbacks advance, so doBattleWin can wait on it. returnBack is the single exit,
 * used by the continue button and the escape key, and it picks the next scene from the campaign
 * type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_BattleWin : MonoBehaviour
{
	//显示动画时间间隔	
	private static float m_IncreaseExpInterver;
	/// <summary>
	/// Timing values in seconds for the reveal steps. m_IncreaseExpInterver has no initializer, so
	/// it is zero and the experience bars of all heroes start in the same frame.
	/// </summary>
	private static float m_SpoilFadeInInterver = 0.25f;
	private static float m_ShowStarInterver = 0.5f;
	private static float m_BtnFadeInTime = 0.5f;
	private static float m_SpoilFadeInTime = 0.25f;
	private static float m_IncreaseExpTime = 0.5f;

	/// <summary>
	/// Index 1 holds the star found in the prefab, and indexes 0 and 2 hold its clones under
	/// "dian1" and "dian2". ShowStar lights them in index order.
	/// </summary>
	private GameObject[] m_LightStar = new GameObject[3];
	private GameObject[] m_DarkStar = new GameObject[3];

	private GameObject m_Exp;
	private GameObject m_SpoilFood;
	private GameObject m_SpoilEquip;
	
	//新增："继续冒险"按钮
	private GameObject m_Continue;
	
	/// <summary>
	/// Maps hero id to that hero's model in the battle scene. Init replaces the whole dictionary
	/// with the caller's instance, and increaseExp reads each model's "Point_HP" child to place the
	/// bars.
	/// </summary>
	private Dictionary<int, GameObject> m_HeroPosDict = new Dictionary<int, GameObject>();
	private List<GameObject> m_ExpObjList = new List<GameObject>();
	private List<GameObject> m_SpoilObjList = new List<GameObject>();

	private UILabel m_LblExpNum;
	private UILabel m_LblGoldNum;
	
	private UILabel m_LblComboRecord;
	private UILabel m_LblComboNum;
	private UILabel m_LblComboRecordPlayerName;
	private UILabel m_LblComboNumSurpassNum;

	private UIAtlas m_atlasMask;
	private UISprite m_Circle;

	//背景
	private UI_PubsBackground m_uiBg;
	
	
	//用于动画结束后的效果
	private int m_StageExp;
	/// <summary>
	/// Star count to light. It stays 0 in Activity difficulty because Init never sets it there, so
	/// ShowStar then does nothing.
	/// </summary>
	private int m_StarNum;
	/// <summary>
	/// Completion counters that doBattleWin polls. Each is advanced by animation callbacks and
	/// compared against the number of heroes, stars or spoils.
	/// </summary>
	private int m_IncreaseExpOver = 0;
	private int m_ShowStarOver = 0;
	private int m_SpoilFadeInOver = 0;
	
	//For NoticeUI
	private List<NTM_Marquee> marlist = new List<NTM_Marquee>();
	
	//For 黑市开启
	private long m_GoblinShopTime = 0;
	
	/// <summary>
	/// Replay button. Its parent "huifang" is hidden until the end of doBattleWin, and it only
	/// appears for some campaign types.
	/// </summary>
	private GameObject m_BtnReplay;
	
	/// <summary>
	/// Set in Init and read later in doBattleWin to decide whether the record-break and
	/// time-limited shop pop-ups are loaded.
	/// </summary>
	private bool m_IsShowBreakRecord = false;
	private bool m_IsShowLimitTimeShop = false;
	
	/// <summary>
	/// Static flag read at the end of the reveal. The entrust pop-up callback clears it, so the
	/// pop-up shows once per setting.
	/// </summary>
	public static bool m_EntrustFlag;

	public GameObject m_Notice;
	
	
	/// <summary>
	/// Lists every asset this window and its embedded background and notice use. OnDestroy passes
	/// the same list to ReleaseAssetFromDict, so anything added to Awake's lookups must be added
	/// here too.
	/// </summary>
	public static List<string> GetResName()
	{
		List<string> l_ResList = new List<string>();
		l_ResList.Add("Battle/UI_BattleWin");
		l_ResList.Add("Anim/daxingxing");
		l_ResList.Add("Icons/Equip/CircleAnim");
		
		l_ResList.AddRange(UI_PubsBackground.GetResName());
		
		l_ResList.AddRange(UI_SmallNotice.GetResName());
		return l_ResList;
	}
	
	private void Awake()
	{
		// Anchors the continue and replay groups to the screen and dims the scene behind the
		// window.
		UICommon.SetAnchorPosByScreen(new List<UIAnchor>(){transform.Find("jixumaoxian").GetComponent<UIAnchor>(),transform.Find("huifang").GetComponent<UIAnchor>()},this.gameObject);
		UIManager.GrayShadeBg(-1, this.gameObject);

		// The shared notice object is reparented under "gbd" with its local transform reset, so it
		// appears at that node's origin and unscaled.
		m_Notice = UI_SmallNotice.GetUINoticeObj(); 
		m_Notice.transform.parent = transform.Find("gbd").transform;
		m_Notice.transform.localPosition = Vector3.zero;
		m_Notice.transform.localScale = new Vector3(1,1,1);

		// The prefab star becomes index 1 and is hidden until ShowStar turns it on. The clones
		// made next copy that inactive state.
		m_LightStar[1] = transform.Find("daxingxing/daxingxing").gameObject;
		m_LightStar[1].SetActive(false);
		
		m_LightStar[0] = Instantiate(m_LightStar[1]) as GameObject;
		m_LightStar[0].transform.parent = transform.Find("dian1");
		m_LightStar[0].transform.localScale = new Vector3(1,1,1);
		m_LightStar[0].transform.localPosition = new Vector3(0,0,0);
		
		m_LightStar[2] = Instantiate(m_LightStar[1]) as GameObject;
		m_LightStar[2].transform.parent = transform.Find("dian2");
		m_LightStar[2].transform.localScale = new Vector3(1,1,1);
		m_LightStar[2].transform.localPosition = new Vector3(0,0,0);
		
		
		// Atlas of numbered frames that PlayCircleAim steps through on each star's "bomb" sprite.
		m_atlasMask = (UICommon.GetAssetFromDict("Icons/Equip/CircleAnim") as GameObject).GetComponent<UIAtlas>();
		
		// Each of the three light stars gets its own child named "bomb", a 200x200 sprite at the
		// star's depth. PlayCircleAim finds it by that name.
		GameObject bomb = new GameObject();
		bomb.name = "bomb";
		bomb.transform.parent = m_LightStar[1].transform;
		bomb.transform.localScale = new Vector3(1,1,1);
		bomb.transform.localPosition = new Vector3(0,0,0);

		UISprite spriteBomb = bomb.AddComponent<UISprite>();
		spriteBomb.depth = m_LightStar[1].GetComponent<UIWidget>().depth;
		spriteBomb.SetDimensions(200,200);
		spriteBomb.atlas = m_atlasMask;
		
		GameObject bomb1 = new GameObject();
		bomb1.name = "bomb";
		bomb1.transform.parent = m_LightStar[0].transform;
		bomb1.transform.localScale = new Vector3(1,1,1);
		bomb1.transform.localPosition = new Vector3(0,0,0);

		UISprite spriteBomb1 = bomb1.AddComponent<UISprite>();
		spriteBomb1.depth = m_LightStar[0].GetComponent<UIWidget>().depth;
		spriteBomb1.SetDimensions(200,200);
		spriteBomb1.atlas = m_atlasMask;
		
		GameObject bomb2 = new GameObject();
		bomb2.name = "bomb";
		bomb2.transform.parent = m_LightStar[2].transform;
		bomb2.transform.localScale = new Vector3(1,1,1);
		bomb2.transform.localPosition = new Vector3(0,0,0);

		UISprite spriteBomb2 = bomb2.AddComponent<UISprite>();
		spriteBomb2.depth = m_LightStar[2].GetComponent<UIWidget>().depth;
		spriteBomb2.SetDimensions(200,200);
		spriteBomb2.atlas = m_atlasMask;
		
		//初始化动画
		Animation animation = m_LightStar[1].AddComponent<Animation>();
		// Each light star gets an Animation holding the "daxingxing" clip with autoplay off, so
		// the clip only runs when ShowStar calls Play.
		animation.clip = UICommon.GetAssetFromDict<AnimationClip>("Anim/daxingxing");
		animation.AddClip(animation.clip, animation.clip.name);
		animation.playAutomatically = false;

		Animation animation1 = m_LightStar[0].AddComponent<Animation>();
		animation1.clip = UICommon.GetAssetFromDict<AnimationClip>("Anim/daxingxing");
		animation1.AddClip(animation1.clip, animation1.clip.name);
		animation1.playAutomatically = false;
		
		Animation animation2 = m_LightStar[2].AddComponent<Animation>();
		animation2.clip = UICommon.GetAssetFromDict<AnimationClip>("Anim/daxingxing");
		animation2.AddClip(animation2.clip, animation2.clip.name);
		animation2.playAutomatically = false;

		// Dark stars are built the same way, with index 1 from the prefab and clones at dian1 and
		// dian2. They remain visible unless Init hides them for Activity stages.
		m_DarkStar[1] = transform.Find("daxingxing/heidaxingxing").gameObject;
		
		m_DarkStar[0] = Instantiate(m_DarkStar[1]) as GameObject;;
		m_DarkStar[0].transform.parent = transform.Find("dian1");
		m_DarkStar[0].transform.localScale = new Vector3(1,1,1);
		m_DarkStar[0].transform.localPosition = new Vector3(0,0,0);
		
		m_DarkStar[2] = Instantiate(m_DarkStar[1]) as GameObject;
		m_DarkStar[2].transform.parent = transform.Find("dian2");
		m_DarkStar[2].transform.localScale = new Vector3(1,1,1);
		m_DarkStar[2].transform.localPosition = new Vector3(0,0,0);
		
		
		// The continue group is hidden here and faded in at the end of doBattleWin. Its
		// "zhizuoyici" child triggers returnBack.
		m_Continue = transform.Find("jixumaoxian").gameObject;
		m_Continue.SetActive(false);

		m_BtnReplay = transform.Find("huifang/huifang").gameObject;
		m_BtnReplay.transform.parent.gameObject.SetActive(false);
		UIEventListener.Get(m_BtnReplay).onClick = BtnClick;
		
		UIEventListener.Get(m_Continue.transform.Find("zhizuoyici").gameObject).onClick = delegate(GameObject _obj)
		{
			returnBack();
		};
		
		
		m_LblGoldNum = transform.Find("zhandoujiesuanmianban/goldNum").GetComponent<UILabel>();
		
		m_LblComboNum = transform.Find("zhandoujiesuanmianban/comboNum").GetComponent<UILabel>();
		m_LblComboRecord = transform.Find("zhandoujiesuanmianban/comboRecord").GetComponent<UILabel>();
		m_LblComboRecordPlayerName = transform.Find("zhandoujiesuanmianban/wanjiamingi").GetComponent<UILabel>();
		m_LblComboNumSurpassNum = transform.Find("zhandoujiesuanmianban/chaoyueduishou").GetComponent<UILabel>();

		// The experience bar template is set to a left pivot, so scaling its x from 0 to 1 grows
		// the fill from the left edge. increaseExp clones this template per hero.
		m_Exp = transform.Find("xuetiao").gameObject;
		m_Exp.transform.Find("expBg").GetComponent<UIWidget>().pivot = UIWidget.Pivot.Left;
		m_Exp.SetActive(false);
		m_Exp.transform.Find("expBg1").gameObject.SetActive (false);

		
		// Spoil templates stay hidden. Init clones m_SpoilEquip once for each spoil with a
		// positive count.
		m_SpoilEquip = transform.Find("zhanlipingtubiao/zhanlipingzu").gameObject;
		m_SpoilEquip.SetActive(false);

		m_SpoilFood = transform.Find("zhanlipingtubiao/shicaikuang").gameObject;
		m_SpoilFood.SetActive(false);
		
		m_LblGoldNum.alignment = NGUIText.Alignment.Left;
		
		m_LblComboRecord.alignment = NGUIText.Alignment.Left; 
		m_LblComboNum.alignment = NGUIText.Alignment.Left;
		m_LblComboRecordPlayerName.alignment = NGUIText.Alignment.Left; 
		m_LblComboNumSurpassNum.alignment = NGUIText.Alignment.Left;


		//战斗结束界面的背景
		m_uiBg = UIManager.GetPubsBackground();
		
		// The shared pubs background is pulled into "kaitou/shengli" at half scale. Its own
		// UIPanel is destroyed so its widgets are drawn by this window's panel, one depth below
		// the "shengli" widget.
		m_uiBg.SetBgActive(true);
		m_uiBg.transform.parent = this.transform.Find("kaitou/shengli");
		m_uiBg.transform.localPosition = new Vector3(0,0,0);
        m_uiBg.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
		
		Destroy(m_uiBg.GetComponent<UIPanel>());
		UICommon.AddDephtWithChild(m_uiBg.gameObject,this.transform.Find("kaitou/shengli").GetComponent<UIWidget>().depth-1);

		//"最高记录:"修改为"最高连击:"
		UILabel lbl_MaxRecod = transform.Find("zhandoujiesuanmianban/zuigaojilu").GetComponent<UILabel>();
		// Label widths are set to resize freely so longer localized strings are not clipped.
		lbl_MaxRecod.text = GameData.GetLocalText("UI_BattleWin","TopRecord");
		lbl_MaxRecod.overflowMethod = UILabel.Overflow.ResizeFreely;

		UILabel lbl_GetGold = transform.Find("zhandoujiesuanmianban/jinbihuode").GetComponent<UILabel>();
		lbl_GetGold.overflowMethod = UILabel.Overflow.ResizeFreely;

		lbl_GetGold = transform.Find("zhandoujiesuanmianban/zuigaolianjii").GetComponent<UILabel>();
        lbl_GetGold.overflowMethod = UILabel.Overflow.ResizeFreely;
		
		
		NGuiHelper.SetLabelFont( transform.Find("huifang/hf").GetComponent<UILabel>(),1,Color.black,"FZHTJW");		
		
		//判断是否为剧情关卡来显示冒险、战棋留念标签
		if(StageWrapper.StoryStage)
		{
			// Story stages hide the record row: the record label, crown, surpass text, "from"
			// label, champion name and record combo count. Other stages show them again.
			transform.Find("zhandoujiesuanmianban/zuigaojilu").gameObject.SetActive(false);
			transform.Find("zhandoujiesuanmianban/jinhuangguan_icon").gameObject.SetActive(false);
			transform.Find("zhandoujiesuanmianban/chaoyueduishou").gameObject.SetActive(false);
			transform.Find("zhandoujiesuanmianban/laizi").gameObject.SetActive(false);
			transform.Find("zhandoujiesuanmianban/wanjiamingi").gameObject.SetActive(false);
			transform.Find("zhandoujiesuanmianban/comboRecord").gameObject.SetActive(false);
		}
        else
		{
			transform.Find("zhandoujiesuanmianban/zuigaojilu").gameObject.SetActive(true);
			transform.Find("zhandoujiesuanmianban/jinhuangguan_icon").gameObject.SetActive(true);
			transform.Find("zhandoujiesuanmianban/chaoyueduishou").gameObject.SetActive(true);
			transform.Find("zhandoujiesuanmianban/laizi").gameObject.SetActive(true);
			transform.Find("zhandoujiesuanmianban/wanjiamingi").gameObject.SetActive(true);
			transform.Find("zhandoujiesuanmianban/comboRecord").gameObject.SetActive(true);
		}

		// Tower battles hide the same record row regardless of the story check above.
		if(CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_TOWER)
		{
			m_LblComboRecordPlayerName.gameObject.SetActive(false);
			m_LblComboNumSurpassNum.gameObject.SetActive(false);
			lbl_MaxRecod.gameObject.SetActive(false);
			transform.Find("zhandoujiesuanmianban/jinhuangguan_icon").gameObject.SetActive(false);
			m_LblComboRecord.gameObject.SetActive(false);
			transform.Find("zhandoujiesuanmianban/laizi").gameObject.SetActive(false);

		}
		
		
		
		// The continuous-fight prompt group starts hidden. SetContinousLabelAnim shows it only
		// when continuous fighting is on.
		UILabel lb_ddwg = transform.Find("ddzdks_zu/ddzdks").GetComponent<UILabel>(); 
        lb_ddwg.transform.parent.gameObject.SetActive(false);
	}
	
	//按钮事件
	void BtnClick (GameObject obj)
	{
		
		// Only the replay button is routed here. The continue button has its own delegate set in
		// Awake.
		if (obj == m_BtnReplay)
		{
			StageReplay(StageWrapper.StageID);	
		}
		
		
	}

	void Start () 
	{
		// Places the notice panel two depths above this window's panel, then hides it.
		m_Notice.GetComponent<UIPanel>().depth = this.gameObject.GetComponent<UIPanel>().depth + 2;
		m_Notice.SetActive(false);
		Tools.PlaySoundByObjPath("BattleWin");
		NGuiHelper.NGuiRebindFont(transform,"Fonts/FZHTJW");
	}
	
	
	/// <summary>
	/// Returns true when continuous fighting is active. In that case it shows the waiting prompt,
	/// restarts its dot animation every 0.3 s, and relabels the continue button with the "Return"
	/// text. doBattleWin ignores the return value.
	/// </summary>
	private bool SetContinousLabelAnim()
	{
		
		UILabel continousLB = transform.Find("ddzdks_zu/ddzdks").GetComponent<UILabel>();
		continousLB.pivot = UIWidget.Pivot.Left;
        continousLB.overflowMethod = UILabel.Overflow.ResizeFreely;
		if(UI_BattleChooseLv3.s_IsContinuousFight)
		{
			
			continousLB.transform.parent.gameObject.SetActive(true);
			continousLB.text = GameData.GetLocalText("UI_BattleWin","WaitNewFight");
			// Clears earlier actions on the label first, so a repeat call does not stack a second
			// forever loop.
			iAction.ClearAction(continousLB.gameObject,false);
			iAction.AddAction(continousLB.gameObject,new ActionForever(
				new ActionSequence(
					new ActionInterval(0.3f),
					new ActionCallback(SetLabelText)
				)
			));
			
			
			UILabel returnLabel = transform.Find("jixumaoxian/jixumaoxian_wenzi").GetComponent<UILabel>();
			returnLabel.text = GameData.GetLocalText("UI_BattleWin","Return");
			
			
			return true;
		}
		else
		{
			continousLB.transform.parent.gameObject.SetActive(false);
		}
		
		return false;
		
	}
	
	/// <summary>
	/// Appends one dot per call and resets when the text reaches the base string plus six dots. The
	/// label therefore cycles from no dots to five dots, and the sixth append snaps it back.
	/// </summary>
	void SetLabelText()
	{
		
		UILabel continousLB = transform.Find("ddzdks_zu/ddzdks").GetComponent<UILabel>();
		
		continousLB.text = continousLB.text +".";
		if(continousLB.text.Equals(GameData.GetLocalText("UI_BattleWin","WaitNewFight")+ "......") )
		{
			continousLB.text = GameData.GetLocalText("UI_BattleWin","WaitNewFight");
		}
	}
	
	
	
	/// <summary>
	/// Clearing the continuous flag first also cancels a pending automatic next battle: doBattleWin
	/// re-checks this flag after its 4-second wait and stops if it is false.
	/// </summary>
	void returnBack()
	{
		UI_BattleChooseLv3.s_IsContinuousFight = false;
		UIManager.DestroyBattleWin();

		// Tower battles reload the tower map, named as the stage's BattleMap plus "_tower", for
		// the current tower id.
		if(CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_TOWER)
		{
			tbl_StageInfo info = StageWrapper.FindStage(BattleTower_Manager.GetNowTowerID());
			string mapName = info.BattleMap + "_tower";
			StageWrapper.LoadBattleScene(mapName);
		}			
		else
		{
			//剧情
			string storyID = CampaignMain.m_CurWorldLevelRound.StoryID[2];
			// The round's third story id is compared against the literal text "null". A story
			// scene plays only when an id is present and this is the first clear; otherwise the
			// home screen opens.
			if(storyID != "null" && CampaignMain.m_FirstTime)
			{
				LV_Opening.storyName = storyID;
				UIManager.GetCoroutineHost().StartCoroutine(SceneMgr.SceneSwitch("LV_Opening",false));
			}
			else
			{
				Battle_Manager.OpenHome();	
			}					
		}
	
	}
	
	
	void Update()
	{
		// Runs every frame: it polls for notices and re-registers the escape key handler, so
		// escape always leads to returnBack while this window exists.
		UI_SmallNotice.GetNotice(this);
	
		UIManager.SetEscapeCallback<UI_BattleWin>(delegate(){
       		returnBack();
        });
	}	
	
		
	void OnDestroy()
	{
		// Releases the assets that GetResName lists.
		UICommon.ReleaseAssetFromDict(GetResName());
	}

	
	
	
	/// <summary>
	/// Fills the window and starts the reveal. The window is deactivated first and only reactivated
	/// inside doBattleWin after the experience bars, so nothing shows early.
	/// </summary>
	public void Init(int stageId,int starNum, int maxComboNum,int comboNum,int goldNum,int surpassPercent,string ChampionName,Dictionary<int, int> SpoilsList,Dictionary<int, GameObject> heroPos, long goblinShopTime, int NewCombo = 0)
	{
		this.gameObject.SetActive(false);
		tbl_StageInfo stageInfo = StageWrapper.FindStage(stageId);

		// A record break needs the current combo to equal the best combo, a positive NewCombo, a
		// non-Course difficulty and a non-replay battle. When all hold, the champion name becomes
		// the player's nickname.
		if(maxComboNum == comboNum)
		{
			Debug.Log("stageid : " +StageWrapper.StageID);
			if (StageWrapper.Difficulty != HardLevel.Course && NewCombo > 0 && !BattleDisp_Util.IsModePveReplay)
			{
				m_IsShowBreakRecord = true;
				ChampionName = PlayerData.NickName;
			}
			
			maxComboNum = comboNum;
		}


		// The shop pop-up is queued only when the player's first-shop flag is set and the given
		// expiry time is still in the future.
		if (PlayerData.GoblinShopFirst && goblinShopTime > GlobalTools.GetNowTime())
		{
			m_IsShowLimitTimeShop = true;
			m_GoblinShopTime = goblinShopTime;
		}
		
		//"N连击"
		m_LblComboRecord.text =  string.Format(GameData.GetLocalText("UI_BattleWin","DoubleHit"),maxComboNum.ToString());
		m_LblComboNum.text =  string.Format(GameData.GetLocalText("UI_BattleWin","DoubleHit"),comboNum.ToString()); 
		
		
		
		m_LblComboRecordPlayerName.text = ChampionName;
		
		if (m_IsShowBreakRecord)
		{
			m_LblComboNumSurpassNum.text = GameData.GetLocalText("UI_BattleWin","OccupyTop");
		}
		else
		{
			// The label shows 100 minus surpassPercent. For example, a surpassPercent of 30 is
			// shown as 70.
			m_LblComboNumSurpassNum.text = string.Format(GameData.GetLocalText("UI_BattleWin","Surpass"),(100 - surpassPercent).ToString());
		}
		
		// Counts only the spoils actually shown, so entries with a zero or negative count leave no
		// gap in the row.
		int spoilIndex = 0;
		
		// A null spoils dictionary simply produces no spoil icons.
		if(SpoilsList != null)
		{
			//战利品显示
			foreach(var item in SpoilsList)
			{
				
				if(item.Value > 0)
				{
					//战利品类型肯定在战斗结束之前都弄好了，不会有变化
					string spoilsName = string.Empty;
	
					GameObject obj = null;
					GameObject itemObj = null;
					
					Debug.Log("item.Key: " + item.Key);
					
					// The clone is named key*100 + count, and its icon child is named with the
					// key. For example, key 30005 with count 3 gives "3000503" and "30005", which
					// the press handler decodes back into the count.
					itemObj =(GameObject)Instantiate(m_SpoilEquip);
					
					//名字对应equipid或者itemid和数值
					itemObj.name = (item.Key * 100 + item.Value).ToString();
					
					
					UISprite icon = itemObj.transform.Find("huoyanwenzhang_icon").GetComponent<UISprite>();
					// Adds a collider the size of the icon so it can receive the press events
					// registered below.
					icon.gameObject.AddComponent<BoxCollider>().size = new Vector3(icon.width,icon.height,1);
					
					obj = itemObj.transform.Find("huoyanwenzhang_icon").gameObject;
					obj.name = item.Key.ToString();
					
					//设置新图片
					NGuiHelper.ChangeIconByID(icon, item.Key, string.Empty);	
					
					// Keys from 30001 up to 39999 are looked up as equipment. All other keys are
					// looked up as items. Both branches fill the name and a right-aligned "x"
					// count label and leave the clone inactive for fadeInSpoils.
					NGuiHelper.ChangeSmallFrameByID(itemObj.transform.Find("tubiaokuang").GetComponent<UISprite>(), item.Key, -1);
					NGuiHelper.ChangeIconBackground(itemObj.transform.Find("touxiang_bg").GetComponent<UISprite>(), item.Key);
					
					//道具或装备					
					if(item.Key >= 30001 && item.Key < 40000)
					{
						//装备，名字 + 数值
						tbl_EquipInfo equipInfo = EquipWrapper.FindEquipInfo(item.Key);
						itemObj.transform.Find("spoilName").GetComponent<UILabel>().text = equipInfo.Name;
						
						//显示个数
						
						itemObj.transform.Find("spoilNum").GetComponent<UILabel>().pivot = UIWidget.Pivot.Right;
						itemObj.transform.Find("spoilNum").GetComponent<UILabel>().alignment = NGUIText.Alignment.Right; 
						itemObj.transform.Find("spoilNum").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely; 
						itemObj.transform.Find("spoilNum").GetComponent<UILabel>().text = "x" + item.Value.ToString();
						
						spoilsName = equipInfo.Description;
						itemObj.SetActive(false);
					}
					else
					{
						//道具，名字 + 数值
						tbl_ItemInfo itemInfo = ItemWrapper.FindItemInfo(item.Key);
						itemObj.transform.Find("spoilName").GetComponent<UILabel>().text = itemInfo.Name;
	
						
						//显示个数
						itemObj.transform.Find("spoilNum").GetComponent<UILabel>().pivot = UIWidget.Pivot.Right;
						itemObj.transform.Find("spoilNum").GetComponent<UILabel>().alignment = NGUIText.Alignment.Right; 
						itemObj.transform.Find("spoilNum").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely; 
						itemObj.transform.Find("spoilNum").GetComponent<UILabel>().text = "x" + item.Value.ToString();
						
						spoilsName = itemInfo.Description;
						itemObj.SetActive(false);

					}		
					
					// Pressing shows a tip for the item. The count is recovered as parent name
					// minus key*100, so "3000503" - 30005*100 = 3. Releasing closes all tips.
					UIEventListener.Get(obj).onPress = delegate(GameObject go, bool state)
					{
						if(state)
						{

							PicTipsBgType bgType = PicTipsBgType.HorizontalBottomLeft;
							Vector3 offset = new Vector3(-35f, 0f, 0f);
							UI_PicTips.ItemCommonTips(go,int.Parse(go.name),int.Parse(go.transform.parent.name)-int.Parse(go.name)*100, bgType, offset);
						}
						else
						{
							UI_PicTips.OffAllTips();
						}
					};

					itemObj.transform.parent = m_SpoilEquip.transform.parent;
					itemObj.transform.localScale = new Vector3(1,1,1);
					// Spoils are laid out in a row. The spacing is the x distance from the
					// template to "zhanlipingweizi_first". For example, a template at x=-200 and a
					// marker at x=-120 put index 2 at -200 + 80*2 = -40.
					itemObj.transform.localPosition = m_SpoilEquip.transform.localPosition + new Vector3((transform.Find("zhanlipingtubiao/zhanlipingweizi_first").localPosition.x - m_SpoilEquip.transform.localPosition.x) * spoilIndex,0,0);
					
					m_SpoilObjList.Add(itemObj);
					
					spoilIndex++;
					
				}
			}
			
		}
		
		
		
		// Replaces this window's dictionary with the caller's instance.
		m_HeroPosDict = heroPos;
		
		// Stage experience is the table's Show_Exp times the current multiplier, truncated to an
		// int. A result of 0 or less skips the experience phase in doBattleWin.
		m_StageExp = (int)(stageInfo.Show_Exp * StageWrapper.GetExpMultiple(-1));
		Debug.Log("stageId: " + stageId);
		Debug.Log("m_StageExp: " + m_StageExp);
		
		// Activity stages hide all dark stars and leave m_StarNum at its default 0.
		if (StageWrapper.Difficulty != HardLevel.Activity)
		{
			m_StarNum = starNum;
		}
		else
		{
			for (int i = 0; i < m_DarkStar.Length; i++)
			{
				m_DarkStar[i].SetActive(false);
			}
		}
		
		m_LblGoldNum.text = "+" + goldNum.ToString();
		
		// The coroutine runs on the UIManager coroutine host, while the pop-up loads later start
		// on this component.
		UIManager.GetCoroutineHost().StartCoroutine(doBattleWin());
		
	}
	
	
	
	
	//战斗胜利位置动画
	IEnumerator doBattleWin()
	{
		/// 先播放血条经验
		m_IncreaseExpOver = 0;
		// Only the experience and spoil counters are reset here. The star counter keeps its value
		// from earlier in this instance.
		m_SpoilFadeInOver = 0;
		

		// Replays and stages with no experience skip the bars. Otherwise the coroutine waits until
		// every hero entry has reported done, then pauses one second. Each entry in m_HeroPosDict
		// adds exactly one to the counter on every path through increaseExp.
		if (!BattleDisp_Util.IsModePveReplay)
		{
			//高阶宝箱没有经验
		    if (m_StageExp > 0)
		    {
			    yield return UIManager.GetCoroutineHost().StartCoroutine(increaseExp());
					
			    while(m_IncreaseExpOver < m_HeroPosDict.Count)
			    {			
				    yield return null;
			    }
			
			    yield return new WaitForSeconds(1);
		    }
		}
		
		
		// The window appears only now, and the star step waits until the pop-up action's callback
		// sets popUpOver.
		this.gameObject.SetActive(true);
		bool popUpOver = false;
		
		NGuiHelper.NGuiPopup(this.gameObject, new ActionCallback(
		() =>{
				popUpOver = true;
		}));
		
		while(!popUpOver)
		{
			yield return null;
		}
		//显示星级
		yield return UIManager.GetCoroutineHost().StartCoroutine(ShowStar());
		
		// Gates on the star counter, then on the spoil counter, which rises when each spoil's
		// scale pop finishes.
		while(m_ShowStarOver < m_StarNum)
		{			
			yield return null;
		}
		//战利品直接出现，扩展效果
		yield return UIManager.GetCoroutineHost().StartCoroutine(fadeInSpoils());
		
		while(m_SpoilFadeInOver < m_SpoilObjList.Count)
		{			
			yield return null;
		}


		// The record-break pop-up is skipped during continuous fighting. The loop after it waits
		// until any UI_BreakRecord window is closed.
		if (!UI_BattleChooseLv3.s_IsContinuousFight)
		{
			if (m_IsShowBreakRecord)
			{
				UI_BattleChooseLv3.s_IsContinuousFight = false;

				// Loads the pop-up's resources, then initializes it with a level label, the stage
				// name, the best-combo text and the player's nickname.
				yield return StartCoroutine(UICommon.LoadUIRes(UI_BreakRecord.GetResName(), delegate()
				{
					UI_BreakRecord uiBreakRecord = UIManager.GetBreakRecord();
					// The level label is built from the stage id. For example, 10203 gives (10203
					// % 10000) / 100 = 2 and 10203 % 100 = 3, so it reads "2-3".
					string levelName =  (StageWrapper.StageID % 10000/100).ToString() + "-" + (StageWrapper.StageID%100).ToString();
					uiBreakRecord.Init(levelName,StageWrapper.GetStageStatic().StageName,m_LblComboRecord.text,PlayerData.NickName);
				}));
			}

			while(UIManager.UIExist<UI_BreakRecord>())
			{
				yield return null;
			}
		}

		// The shop and entrust pop-ups both end continuous fighting. Each is followed by a wait
		// until its window no longer exists, so the pop-ups appear one after another.
		if (m_IsShowLimitTimeShop)
		{
			UI_BattleChooseLv3.s_IsContinuousFight = false;
			yield return StartCoroutine(UICommon.LoadUIRes(UI_LimitTimeShop.GetResName(), delegate()
			{
				UI_LimitTimeShop shop = UIManager.GetLimitTimeShop();

				NGuiHelper.NGuiPopup(shop.gameObject, new ActionCallback(
				() =>{
					shop.Init(m_GoblinShopTime);
				}));
			}));
		}

		while(UIManager.UIExist<UI_LimitTimeShop>())
		{
			yield return null;
		}
		
		// m_EntrustFlag is cleared only inside the pop-up callback, after Init has run.
		if (m_EntrustFlag)
		{
			UI_BattleChooseLv3.s_IsContinuousFight = false;
			yield return StartCoroutine(UICommon.LoadUIRes(UI_SkipEntrust.GetResName(), delegate()
			{
				UI_SkipEntrust uiEn = UIManager.GetSkipEntrust();

				NGuiHelper.NGuiPopup(uiEn.gameObject, new ActionCallback(
				() =>{
					uiEn.Init();
					m_EntrustFlag = false;
				}));
			}));
		}
		
		while(UIManager.UIExist<UI_SkipEntrust>())
		{
			yield return null;
		}


		
		// The continue group fades in over m_BtnFadeInTime. A UIWidget is added so the NGUI fade
		// action has a widget to drive.
		m_Continue.SetActive(true);
		m_Continue.AddComponent<UIWidget>();
		iAction.AddAction(m_Continue,new ActionFadeInNGUI(m_BtnFadeInTime,1,0));
		SetContinousLabelAnim();
		
		//If Continue
		if(UI_BattleChooseLv3.s_IsContinuousFight)
		{
			// With continuous fighting on, the next battle starts after 4 seconds unless
			// returnBack cleared the flag first. If EnterBattle2 returns false, the window is
			// destroyed and the home screen opens.
			yield return new WaitForSeconds(4);
			if(!UI_BattleChooseLv3.s_IsContinuousFight)
			{
				yield break;
			}
			if(!UI_BattleChooseLv3.EnterBattle2(false))
			{
				UIManager.DestroyBattleWin();
				Battle_Manager.OpenHome();	
			}
		}			

		//新增：如果该战斗来自剧情则不显示验证和血脉检测
		if(!StageWrapper.StoryStage)
		{
			//判断显示验证--剧情关有验证，其他验证都没有
            if (CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVE ||
                CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVE_REPLAY ||
                CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PVP ||
                CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PLUNDER ||
                CampaignMain.m_CampaignType == CampaignType.CAMPAIGN_TYPE_PLUNDER_REPLAY)
            {
				// The replay button is shown only outside story stages and only for the PvE, PvE
				// replay, PvP, plunder and plunder replay campaign types.
				m_BtnReplay.transform.parent.gameObject.SetActive(true);
				m_BtnReplay.transform.parent.gameObject.AddComponent<UIWidget>();
				iAction.AddAction(m_BtnReplay.transform.parent.gameObject,new ActionFadeInNGUI(m_BtnFadeInTime,1,0));
                
            }
		}
		
	}
	
	
	
	
	/// <summary>
	/// Spawns one experience bar per hero over that hero's model and queues its fill animation,
	/// which can include level-up steps. Each hero advances m_IncreaseExpOver exactly once, either
	/// right away or when its fill sequence ends.
	/// </summary>
	IEnumerator increaseExp()
	{
		Dictionary<GameObject,GameObject> exp2Model = new Dictionary<GameObject, GameObject>();
		Dictionary<GameObject,GameObject> exp2expLbl = new Dictionary<GameObject, GameObject>();
		Dictionary<GameObject,NTM_Hero> exp2heroInfo = new Dictionary<GameObject,NTM_Hero>();

		// Heroes that HeroWrapper cannot find, and heroes whose table Identity is 9, get no bar
		// but still count as done.
		foreach(var item in m_HeroPosDict)
		{
			NTM_Hero hero = HeroWrapper.GetHeroByID(item.Key);
			if(hero == null)
			{
				Debug.Log("item.Key: " + item.Key);
				m_IncreaseExpOver++;
				//公会副本，跳过
			}
			else
			{
				tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(hero.id);

				if (heroInfo.Identity == 9)
				{
					m_IncreaseExpOver++;
					continue;
				}
			
			// Bars are parented to the UI root rather than to this window, because the window is
			// still inactive during this phase.
			GameObject expObj =(GameObject)Instantiate(m_Exp);
			expObj.transform.parent = UIManager.GetUIRoot().transform;
			expObj.transform.localScale = new Vector3(1,1,1);
			int herolv = 0;
			float nextExp = 0;
			int curLvExp = 0;
			int heroExp = 0;
			
			// Works backwards from the post-battle experience to the starting point. If the stage
			// gain exceeds the current experience, the start is taken as the previous level.
			// Example: level 5, exp 30, gain 50, level-4 cap 100 gives start 100 + (30 - 50) = 80
			// of 100 at Lv.4, with nextExp 130.
			if(hero.exp - m_StageExp < 0)
			{
				herolv = hero.level - 1;
				curLvExp = HeroWrapper.GetHeroLevelExp(hero.id, herolv);
				heroExp = curLvExp + (hero.exp - m_StageExp);
				nextExp = heroExp + m_StageExp;
			}
			else
			{
				// Otherwise the start is on the current level. Example: exp 80 with gain 50 gives
				// start 30 and nextExp 80.
				herolv = hero.level;
				curLvExp = HeroWrapper.GetHeroLevelExp(hero.id, herolv);
				heroExp = (hero.exp - m_StageExp);
				nextExp = heroExp + m_StageExp;
			}
			
			// The lower label shows "Lv.level exp/cap". Its GameObject name stores the level,
			// which the level-up callback increments and the ticker reads.
			GameObject expLabel1 = new GameObject();
			expLabel1.name = herolv.ToString();
			expLabel1.transform.parent = expObj.transform;
			expLabel1.transform.localScale = new Vector3(1,1,1);
			expLabel1.transform.localPosition = new Vector3(0,-18,0);
			UILabel expLabelword1 = expLabel1.AddComponent<UILabel>();
			expLabelword1.alignment = NGUIText.Alignment.Center;
			expLabelword1.overflowMethod = UILabel.Overflow.ResizeFreely;
			expLabelword1.text = "Lv." + herolv + " " + heroExp + "/" + curLvExp;
			expLabelword1.SetDimensions(92,20);
			expLabelword1.effectStyle = UILabel.Effect.Outline;
			expLabelword1.effectDistance = new Vector2(1,1);
			
			GameObject expLabel2 = new GameObject();
			expLabel2.name = herolv.ToString();
			expLabel2.transform.parent = expObj.transform;
			expLabel2.transform.localScale = new Vector3(1,1,1);
			expLabel2.transform.localPosition = new Vector3(0,23,0);
			UILabel expLabelword2 = expLabel2.AddComponent<UILabel>();
			expLabelword2.alignment = NGUIText.Alignment.Center;
			expLabelword2.overflowMethod = UILabel.Overflow.ResizeFreely;

			expLabelword2.effectStyle = UILabel.Effect.Outline;
			expLabelword2.effectDistance = new Vector2(1,1);
			
			// The upper label shows the gain, or the localized full-experience text when the hero
			// is at full experience.
			if(!hero.IsFullExp)
			{
				if (heroInfo.Identity != 9)
				{
			    	expLabelword2.text = "EXP +" + m_StageExp;
				}
				else
				{
					expLabelword2.gameObject.SetActive (false);
				}
			}
			else
			{
				expLabelword2.text = GameData.GetLocalText("UI_BattleWin","ExpFull");
			}
			expLabelword2.SetDimensions(92,20);
			
			
			//屏幕转换
			Camera camera = GameObject.Find("Battle_Local_326/GroundPoints/CameraMain").GetComponent<Camera>();
			// Converts the model's "Point_HP" world position to screen space with the battle
			// camera, then back into UI world space with the UI camera. Local z is zeroed so the
			// bar sits on the UI plane.
			Vector3 screenPos = camera.WorldToScreenPoint(item.Value.transform.Find("Point_HP").position);
			expObj.transform.position = UIManager.GetUICamera().GetComponent<Camera>().ScreenToWorldPoint(screenPos);
			expObj.transform.localPosition = new Vector3(expObj.transform.localPosition.x,expObj.transform.localPosition.y,0);
		
			m_ExpObjList.Add(expObj);
			
			expObj.SetActive(true);
			// The initial fill is start over cap, so 80/100 gives an x scale of 0.8. A zero cap
			// skips the animation below.
			expObj.transform.Find("expBg").localScale = new Vector3((float)heroExp / (float)curLvExp,1,1);
			
			// These maps let the level-up callback, which only receives the fill object, find the
			// hero model, the level label and the hero data.
			exp2Model[expObj.transform.Find("expBg").gameObject] = item.Value;
			exp2expLbl[expObj.transform.Find("expBg").gameObject] = expLabel1;
			exp2heroInfo[expObj.transform.Find("expBg").gameObject] = hero;
				
			List<ActionBase> actionList = new List<ActionBase>();
			if(!hero.IsFullExp && heroInfo.Identity != 9 && curLvExp > 0)
			{
				// Each whole level crossed adds a fill-to-full step and a level-up callback, and
				// the carried-over experience is reduced by that level's cap. Example: nextExp 130
				// with cap 100 gives one level-up, leaving 30 toward the next cap.
				while(nextExp >= curLvExp)
				{
					Debug.Log("nextExp: " + nextExp);
					actionList.Add(new ActionScaleTo(m_IncreaseExpTime,new Vector3(1,1,1)));
					actionList.Add(new ActionCallback(delegate(UnityEngine.Object obj0){
						GameObject obj = (GameObject)obj0;
						
						// Empties the bar, floats and fades a gradient "Lvup" label above it,
						// loads and plays the level-up particle on the hero model with a sound,
						// and rebinds fonts on the new label.
						obj.transform.localScale = new Vector3(0,1,1);

						UILabel expLabelword = new GameObject().AddComponent<UILabel>();
						expLabelword.gameObject.transform.parent = obj.transform.parent;
						
						expLabelword.gameObject.transform.localScale = new Vector3(1,1,1);
						expLabelword.gameObject.transform.localPosition = new Vector3(0,46,0);
						expLabelword.alignment = NGUIText.Alignment.Center;
						expLabelword.overflowMethod = UILabel.Overflow.ResizeFreely;
						expLabelword.text = GameData.GetLocalText("UI_BattleWin","Lvup");
						expLabelword.SetDimensions(92,20);
						expLabelword.applyGradient = true;
						expLabelword.gradientTop = new Color(0xf4/255f,0xe9 / 255f,0x10/ 255f);
						expLabelword.gradientBottom = new Color(0xff/ 255f,0x26 / 255f, 0x00 / 255f);
						
						expLabelword.effectStyle = UILabel.Effect.Outline;
						expLabelword.effectDistance = new Vector2(1,1);
		
						iAction.AddAction(expLabelword.gameObject,new ActionMoveTo(1,new Vector3(0,45,0)));
						iAction.AddAction(expLabelword.gameObject,new ActionFadeOutNGUI(1,-1));
						
						List<string> resList = new List<string>();
						resList.Add("Prefabs/Cutscenes/Jinjie/effect_shengji");
						UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(resList, delegate()
						{
	
							Tools.PlaySoundByObjPath("HeroLevelUp");
							UIManager.GetCoroutineHost().StartCoroutine(EffectHelper.PlayParticle("Prefabs/Cutscenes/Jinjie/effect_shengji",UICommon.UILayerName.Default, 100f, exp2Model[obj]));
							
						}));

						
						UILabel parentLabel = exp2expLbl[obj].GetComponent<UILabel>();
						
						// Increments the level stored in the label name and shows 0 out of the new
						// level's cap.
						parentLabel.name = (int.Parse(parentLabel.name) + 1).ToString();
						
						int nextLvExp = HeroWrapper.GetHeroLevelExp(exp2heroInfo[obj].id, int.Parse(parentLabel.name));
						
						parentLabel.text = "Lv." + parentLabel.name + " " + 0 + "/" + nextLvExp;
						
						RebindFont(obj.transform.parent,"Fonts/FZHTJW");
					}));
						
 
					nextExp = nextExp - curLvExp;
					herolv = herolv + 1;
					curLvExp = HeroWrapper.GetHeroLevelExp(hero.id, herolv);
					heroExp = 0;
				}
				// The final step fills to the remainder over the cap of the level reached. For
				// example, 30 toward a cap of 200 fills to 0.15. The callback then marks this hero
				// done.
				actionList.Add(new ActionScaleTo(m_IncreaseExpTime,new Vector3(nextExp/curLvExp,1,1)));
				actionList.Add(new ActionCallback(delegate(){

					m_IncreaseExpOver++;
				}));

				iAction.AddAction(expObj.transform.Find("expBg").gameObject,new ActionSequence(actionList.ToArray()));
			
				// Keeps the lower label in step with the bar every frame. It reads the cap after
				// "/" and sets the current value to bar scale times cap. For example, "Lv.5
				// 80/100" at scale 0.9 becomes "Lv.5 90/100".
				iAction.AddAction(expLabel1,new ActionForever(
					new ActionCallback(delegate(UnityEngine.Object obj0)
					{
						GameObject obj = (GameObject)obj0;
						string[] strPrev = obj.GetComponent<UILabel>().text.Split('/');
						int maxExp = int.Parse(strPrev[1]);
						int prevExp = (int)(obj.transform.parent.Find("expBg").transform.localScale.x * maxExp);
						obj.GetComponent<UILabel>().text = "Lv." + obj.name + " " + prevExp.ToString() + "/" + maxExp;
					})
				));
			}//End == if
			else
			{
				//满经验，升级直接跳过
				expObj.transform.Find("expBg1").gameObject.SetActive (true);

				// Full-experience heroes, heroes with a zero cap and Identity-9 heroes get the
				// static full bar and count as done at once.
				m_IncreaseExpOver++;
			}
			RebindFont(expObj.transform,"Fonts/FZHTJW");
		
			// Staggers heroes by m_IncreaseExpInterver, which is zero unless assigned elsewhere.
			yield return new WaitForSeconds(m_IncreaseExpInterver);
		
			}
		}
	}
	
		/// <summary>
		/// Walks the whole subtree and sets the font and depth on every UILabel. Every label's
		/// depth is raised by 999, so each call shifts the labels it reaches again.
		/// </summary>
		public void RebindFont(Transform root, string fontName = "")
	{
		if(root == null)
		{
			return;
		}
		
		UILabel l_Label = root.GetComponent<UILabel>();
		if(l_Label != null)
		{
			//如果没有设置字体则使用默认字体
			if(l_Label.name.IndexOf("_HTJW_") != -1 && fontName.Equals(string.Empty))
			{
				// With an empty font name, labels named with the "_HTJW_" or "_YHJT_" markers both
				// get the FZHTJW font. Any other label gets the given font, and an empty name is
				// replaced by the FZHTJW path, which is then passed on to that label's
				// descendants.
				l_Label.trueTypeFont = ResourceMgr.GetFont("Fonts/FZHTJW") as Font;
			}
			else if(l_Label.name.IndexOf("_YHJT_") != -1 && fontName.Equals(string.Empty))
			{
				l_Label.trueTypeFont = ResourceMgr.GetFont("Fonts/FZHTJW") as Font;
			}
			else
			{
				if(fontName == string.Empty)
				{
					fontName = "Fonts/FZHTJW";
				}
				l_Label.trueTypeFont = ResourceMgr.GetFont(fontName) as Font;
			}
			l_Label.depth += 999;
		}

	  // Recursion passes the possibly replaced fontName to every child.
	  for(int i = 0; i < root.childCount; i++)
		{
			Transform trans = root.GetChild(i);
			RebindFont(trans,fontName);
		}
	}
	
	/// <summary>
	/// Lights stars one at a time in index order: it plays each star's clip once, hides its blast
	/// sprite, plays a numbered sound and starts the blast animation. The counter rises after each
	/// interval, so the gate in doBattleWin is already met when this returns.
	/// </summary>
	IEnumerator ShowStar()
	{
		for(int i = 0; i < m_StarNum; i++)
		{
			m_LightStar[i].SetActive(true);
			// m_StarNum above 3 would index past the three-element star arrays.
			m_LightStar[i].animation.Play();
			m_LightStar[i].animation.wrapMode = WrapMode.Once;

			m_LightStar[i].transform.Find("bomb").gameObject.SetActive(false);
						
			Tools.PlaySoundByObjPath("BattleWin_Star_"+ (i+1));
			StartCoroutine(PlayCircleAim(m_LightStar[i]));

			yield return new WaitForSeconds(m_ShowStarInterver);
			
			m_ShowStarOver++;
		}
	}

	/// <summary>
	/// Waits one second, then every m_SpoilFadeInInterver it shows the next spoil. Each spoil
	/// scales up from zero along a curve through 1.6 to its original scale while fading in from 0
	/// to 1 alpha.
	/// </summary>
	IEnumerator fadeInSpoils()
	{	
		yield return new WaitForSeconds(1);
		for(int i = 0; i < m_SpoilObjList.Count; i++)
		{
			m_SpoilObjList[i].SetActive(true);
			Vector3 curScale = m_SpoilObjList[i].transform.localScale;
			m_SpoilObjList[i].transform.localScale = new Vector3(0,0,0);
			m_SpoilObjList[i].AddComponent<UIWidget>();

			ActionBezierScaleTo actionPopup = new ActionBezierScaleTo(m_SpoilFadeInTime,new Vector3(1.6f,1.6f,1.6f),curScale);
			ActionFadeInNGUI actionFadeIn = new ActionFadeInNGUI(m_SpoilFadeInTime,1f, 0f);

			// Only the scale sequence advances m_SpoilFadeInOver, so doBattleWin continues when
			// the last pop finishes, not when the fades end.
			iAction.AddAction(m_SpoilObjList[i],new ActionSequence(actionPopup,new ActionCallback(delegate(){
				m_SpoilFadeInOver ++;
			})));
			iAction.AddAction(m_SpoilObjList[i],new ActionSequence(actionFadeIn));

			
			yield return new WaitForSeconds(m_SpoilFadeInInterver);
		}
	}


	/// <summary>
	/// Shakes the UI camera 0.17 s into the star animation. After another 0.33 s it shows the blast
	/// sprite and steps it through atlas frames named "1" to "18".
	/// </summary>
	IEnumerator PlayCircleAim(GameObject obj)
	{
		yield return new WaitForSeconds(0.17f);
		iAction.AddAction(UIManager.GetUICamera().gameObject,new ActionShake(0.3f,new Vector3(11.2f,11.2f,11.2f),1));		
		yield return new WaitForSeconds(0.33f);	
		obj.transform.Find("bomb").gameObject.SetActive(true);
		
		for(int i = 1; i < 19; i++)
		{
			obj.transform.Find("bomb").GetComponent<UISprite>().spriteName = i.ToString();
			yield return new WaitForSeconds(0.017361112f);
		}
	}
	
	void StageReplay(int stageid)
	{
		// Requests the stage's replay data over HTTP. A success code in the reply enters the PvE
		// replay, another code shows the localized no-record hint, and a failed request does
		// nothing.
		HttpCmd cmdStageReplay = HttpCmd.CmdStageReplay(stageid); 
		
		StartCoroutine(HttpBase.SendMsg(cmdStageReplay, delegate (HttpResult ret, string strJson)
		{
			Debug.Log("StageReplay: " + strJson);
			if(ret == HttpResult.Success)
			{
				PELVATIA_PvEBattleReplayResult retJson = GameJson.ToObject<PELVATIA_PvEBattleReplayResult>(strJson);	
				if(retJson.rt == (int)HttpResult.Success)
				{
					StageWrapper.StageEnterPvEReplay(retJson);	
				}
				else
				{
					//战报查询失败
					UI_Tips.MessageHint(null, GameData.GetLocalText("UI_BattleFailure","NoRecord"));
				}
				
			}
		}));
	}
	
	/// <summary>
	/// Sets the text of the replay button's label "huifang/hf".
	/// </summary>
	public void SetReplayBtnLabel(string label)
	{
		UILabel btnLabel = transform.Find("huifang/hf").GetComponent<UILabel>();
		btnLabel.text = label;
	}
	/// <summary>
	/// Repeats the response handling that StageReplay passes inline, as a static method taking the
	/// same result and JSON.
	/// </summary>
	static void httpCallback(HttpResult ret, string strJson) 
	{
		Debug.Log("StageReplay: " + strJson);
		if(ret == HttpResult.Success)
		{
			PELVATIA_PvEBattleReplayResult retJson = GameJson.ToObject<PELVATIA_PvEBattleReplayResult>(strJson);	
			if(retJson.rt == (int)HttpResult.Success)
			{
				StageWrapper.StageEnterPvEReplay(retJson);	
			}
			else
			{
				//战报查询失败
				UI_Tips.MessageHint(null, GameData.GetLocalText("UI_BattleFailure","NoRecord"));
			}
			
		}
	}
}
