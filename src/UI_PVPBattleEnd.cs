/*
 * Shows the end-of-battle screen for arena PvP, plunder, simulated and mercenary battles, and can
 * also pay out a pending drift-bottle reward. Awake wires both buttons, hides both result panels,
 * and shows either the continue controls or the reward controls depending on s_DrifteBottleBattle.
 * A caller then fills the screen with one method, such as ShowMode for arena results or
 * setPlunderInfo for plunder results. Arena data is read from PlayerData.CurPVPBattle and related
 * PlayerData fields, while plunder values arrive as arguments. Static fields carry state across
 * screens: SendPlunderResult fills s_PlunderResult, and s_DrifteBottleBattle marks the drift
 * bottle to pay out when the back button is pressed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_PVPBattleEnd : MonoBehaviour {

	/// <summary>
	/// Set by SendPlunderResult only when the reply parses and its rt equals HttpResult.Success;
	/// otherwise it keeps its previous value.
	/// </summary>
	public static PELVATIA_RobGoldBattleResult 		s_PlunderResult;
	private GameObject m_BtnBack;
	private GameObject m_BtnRePlay;
	private GameObject m_uiPvPEnd;
	private GameObject m_uiPlunder;
	/// <summary>
	/// Cleared while the arena rank-up popup is pending, so BtnClick ignores both buttons; the
	/// delayed callback that opens the popup sets it back to true.
	/// </summary>
	private bool 		m_ClickFlag = true;
	private UI_PubsBackground m_uiBg;
	private UI_Taitou 			m_Title;

	/// <summary>
	/// Key into PlayerData.DriftBottle for a reward waiting to be claimed. Any negative value means
	/// none, and getDriftBottleReward resets it to -1 after paying out.
	/// </summary>
	public static int s_DrifteBottleBattle = -1;

	/// <summary>
	/// Lists every asset the screen uses, including those of the nested title and mission dialog.
	/// OnDestroy releases the same list, and setPlunderInfo reads the "Anim/daxingxing" clip from
	/// the asset dictionary by this name.
	/// </summary>
	public static List<string> GetResName()
	{
		List<string> ret = new List<string>();
		ret.Add("Battle/UI_PVPBattleEnd");
		ret.Add("Anim/daxingxing");
		ret.AddRange(UI_Taitou.GetResName());
		ret.AddRange(UI_MissionDialog.GetResName());
		return ret;
	}

	void OnDestroy()
	{
		UICommon.ReleaseAssetFromDict(UI_PVPBattleEnd.GetResName());
	}

	/// <summary>
	/// Reports a plunder battle to the server. On a successful reply, the item changes are applied
	/// to PlayerData, the parsed reply is kept in s_PlunderResult, and user flag 11 is set if it
	/// was not already.
	/// </summary>
	public static IEnumerator SendPlunderResult(int result, int[] heros, List<SuperSkillNode> superskills, int[] herohp) {
		
		HttpCmd cmd = HttpCmd.CmdPlunderresult(result,
		                                       heros,
		                                       superskills,
		                                       herohp);
		
		bool getRes = false;
		
		// Started on UIManager's coroutine host, because this static method has no UI_PVPBattleEnd
		// instance to run it on.
		yield return UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson) {
			
			Debug.Log ("CmdPlunderresult: " + strJson);
			if(ret == HttpResult.Success) 
			{
				PELVATIA_RobGoldBattleResult plunderResult = GameJson.ToObject<PELVATIA_RobGoldBattleResult>(strJson);
				if(plunderResult.rt == (int)HttpResult.Success) 
				{
					PlayerData.UpdateItemChange(plunderResult.ItemChange, strJson);
					s_PlunderResult = plunderResult;
					// Flag 11 is written through UserData only when PlayerData reports it unset,
					// so later results do not write it again.
					if ( PlayerData.GetFlagValue(11) == false ) 	
					{	
						UserData.SetUserData(11, true);
					}
					getRes = true;
				}
			}
			getRes = true;
			
		}, 0, 6f, true));
		
		// The coroutine finishes once the reply callback has run; the result is stored only for a
		// reply with rt == 0.
		while(!getRes) {
			yield return null;
		}
	}

	/// <summary>
	/// Anchors the screen, darkens the background, wires BtnClick to both buttons, and starts with
	/// the arena panel, the plunder panel and the replay group hidden.
	/// </summary>
	void Awake()
	{
		UICommon.SetAnchorPosByScreen(new List<UIAnchor>() {transform.Find("jixumaoxian").GetComponent<UIAnchor>()}, gameObject, null, true);

		// 背景变暗
		UIManager.GrayShadeBg(-1, gameObject, 0.7f);

		// 直接原地卸载按钮
		m_BtnBack = transform.Find("jixumaoxian/zhizuoyici").gameObject;
		UIEventListener.Get(m_BtnBack).onClick = BtnClick;

		// PvpEnd与Plunder设为false
		m_uiPvPEnd = transform.Find("jiemian/jingjichang").gameObject;
		m_uiPvPEnd.SetActive(false);
		m_uiPlunder = transform.Find("jiemian/qiangduo").gameObject;
		m_uiPlunder.SetActive(false);

		// 战斗结算Title的Key
		UILabel label = transform.Find("jiemian/zhandoujiesuan").GetComponent<UILabel>();
		NGuiHelper.SetLabelFont(label, 1, Color.black, "FZHTJW");

		label = transform.Find("jixumaoxian/jixumaoxian_wenzi").GetComponent<UILabel>();
		label.text = GameData.GetLocalText("UI_PVPBattleEnd", "GoOn");  // 继续冒险
		NGuiHelper.SetLabelFont(label, 1, Color.black, "FZHTJW");

		
		// 回放Key
		label = transform.Find("jixumaoxian/huifang_zu/huifang_wenzi").GetComponent<UILabel>();
		label.gameObject.SetActive(false);
		UILabel label1 = transform.Find("jixumaoxian/huifang_zu/huifang_wenzi1").GetComponent<UILabel>();
		label1.text = GameData.GetLocalText("UI_PVPBattleEnd", "Replay");
		NGuiHelper.SetLabelFont(label, 1, Color.black, "FZHTJW");

		// 回放按钮
		m_BtnRePlay = transform.Find("jixumaoxian/huifang_zu/huifang").gameObject;
		UIEventListener.Get(m_BtnRePlay).onClick = BtnClick;
		// setLabelInfo shows this group again only when PlayerData.CurPVPBattleResult is null.
		transform.Find("jixumaoxian/huifang_zu").gameObject.SetActive(false);

		// Title界面
		m_Title = UI_Taitou.InitDate(gameObject, GameData.GetLocalText("UI_ArenaRankUp", "Reward"), false);

		//漂流瓶奖励处理
		if (s_DrifteBottleBattle >= 0)
		{
			transform.Find("jixumaoxian/jixumaoxian_wenzi").gameObject.SetActive(false);
			transform.Find("jixumaoxian/jiantou").gameObject.SetActive(false);
			tbl_DriftBottleInfo driftBottleInfo = GameData.GetDriftBottleInfo(PlayerData.DriftBottle[s_DrifteBottleBattle].id);
			NGuiHelper.ChangeIconByLookID(transform.Find("jixumaoxian/lingqujiangli/Icon").GetComponent<UISprite>(), driftBottleInfo.LookID);
			NGuiHelper.NGuiRebindFont(transform.Find("jixumaoxian/lingqujiangli/jiangli_wenzi"), "Fonts/FZYHJT");
		}
		else
		{
			transform.Find("jixumaoxian/lingqujiangli").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows a reveal animation for each hero or pet reward and waits for each to close. It then
	/// opens the mission dialog listing all rewards and clears the pending bottle, so the next
	/// back-button click goes home.
	/// </summary>
	IEnumerator getDriftBottleReward(tbl_DriftBottleInfo bottleInfo)
	{
		for (int i=0; i<bottleInfo.RewardID.Length; ++i)
		{
			// IDs 10001 to 19999 are treated as heroes and 40001 to 49999 as pets; any other ID
			// gets no animation and appears only in the final dialog. The extra UI_PubsBackground
			// assets are loaded only for heroes, and the third PlayAnim2 argument is true when
			// HeroWrapper returns a record for that ID.
			if (bottleInfo.RewardID[i]>=10001 && bottleInfo.RewardID[i]<20000)
			{
				List<string> resList = UI_PubsBg.GetResName();
				resList.AddRange(UI_PubsBackground.GetResName());
				yield return UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(resList, () => {}, null));
				
				NTM_Hero heroMod = HeroWrapper.GetHeroByID(bottleInfo.RewardID[i]);
				UIManager.GetPubsBg().initData(delegate() { });
				UI_PubsBg.PlayAnim2(bottleInfo.RewardID[i], HeroWrapper.FindHeroInfo(bottleInfo.RewardID[i]).InitStar, heroMod == null ? false : true, 0);
			}
			else if (bottleInfo.RewardID[i]>40000 && bottleInfo.RewardID[i]<50000)
			{
				yield return UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_PubsBg.GetResName(), () => {}, null));
				UIManager.GetPubsBg().initData(delegate() { });
				
				NTM_Pet petMod = HeroWrapper.GetPetByID(bottleInfo.RewardID[i]);
				// Pets always pass a star value of 1, where heroes pass InitStar from their hero
				// info.
				UI_PubsBg.PlayAnim2(bottleInfo.RewardID[i], 1, petMod == null ? false : true, 0);
			}
			
			// Holds the loop until the reveal screen closes, so rewards are shown one at a time;
			// when no reveal screen is open, it falls through at once.
			while (UIManager.UIExist<UI_PubsBg>())
			{
				yield return null;
			}
		}

		UI_MissionDialog missionDialog = UIManager.GetMissionDialog();
		missionDialog.InitData(bottleInfo.RewardID, bottleInfo.RewardNum, GameData.GetLocalText("UI_PVPBattleEnd", "DriftBottleAward"));
		NGuiHelper.NGuiPopup(missionDialog.gameObject);
		// Must run before the index is reset below, because the removal uses s_DrifteBottleBattle.
		PlayerData.DriftBottle.Remove(s_DrifteBottleBattle);
		UICommon.SetGameObjToCurtain(missionDialog.gameObject);
		s_DrifteBottleBattle = -1;
		transform.Find("jixumaoxian/lingqujiangli").gameObject.SetActive(false);
		transform.Find("jixumaoxian/jiantou").gameObject.SetActive(true);
		transform.Find("jixumaoxian/jixumaoxian_wenzi").gameObject.SetActive(true);
	}

	/// <summary>
	/// Does nothing while m_ClickFlag is false. Back with no pending bottle destroys this screen
	/// and opens home; with a pending bottle, it runs the reward coroutine on this object and
	/// leaves the screen open. Replay clears the stored result and re-enters the PvP stage with the
	/// same CurPVPBattle.
	/// </summary>
	private void BtnClick(GameObject obj)
	{
		if (!m_ClickFlag)
			return;

		// 退出战斗回到家园
		if (obj == m_BtnBack)
		{
			if (s_DrifteBottleBattle < 0)
			{
				UIManager.DestroyPVPBattleEnd();
				Battle_Manager.OpenHome();
			}
			else if (s_DrifteBottleBattle >= 0)
			{
				tbl_DriftBottleInfo driftBottleInfo = GameData.GetDriftBottleInfo(PlayerData.DriftBottle[s_DrifteBottleBattle].id);
				StartCoroutine(getDriftBottleReward(driftBottleInfo));
			}
		}
		// 回放
		else if (obj == m_BtnRePlay)
		{
			// If this screen is filled again after the replay, setLabelInfo takes its null-result
			// branch: it shows the replay group and hides the top-rank row.
			PlayerData.CurPVPBattleResult = null;
			StageWrapper.StageEnterPvP(PlayerData.CurPVPBattle);
		}
	}

	// PVP场景中的大结算，会传入真是的数据
	public void ShowMode(PvPEndOpenType OpenType)
	{
		if (OpenType == PvPEndOpenType.PvPEnd)
		{
			m_uiPvPEnd.SetActive(true);
			setPvpEndInfo();
		}
		else if (OpenType == PvPEndOpenType.Plunder)
		{
		}
	}

	// 设置PVP中的战斗结算信息
	void setPvpEndInfo() 
	{
		List<GameObject> ObjList = new List<GameObject>(); 
		GameObject ObjFirst = m_uiPvPEnd.transform.Find("zhandoujiesuanmianban").gameObject;
		UILabel sourInfo = ObjFirst.transform.Find("mingcibianhua").GetComponent<UILabel>();
		sourInfo.pivot = UIWidget.Pivot.Left;
		sourInfo.overflowMethod = UILabel.Overflow.ResizeFreely;
		ObjFirst.transform.Find("jiantou1").gameObject.SetActive(false);
		ObjFirst.transform.Find("jiantou2").gameObject.SetActive(false);
		ObjFirst.transform.Find("shengwang").gameObject.SetActive(false);
		ObjFirst.transform.Find("shuju").gameObject.SetActive(false);
		ObjList.Add(ObjFirst);

		ObjFirst.transform.Find("shuju1").gameObject.SetActive(false);
		for (int i = 1; i <= 3; ++i)
		{
			GameObject ObjTemp = Instantiate(ObjList[0]);
			ObjTemp.transform.parent = ObjList[0].transform.parent;
			ObjTemp.transform.localScale = ObjList[0].transform.localScale;
			ObjTemp.transform.localPosition = ObjList[0].transform.localPosition - new Vector3(0, i * 45, 0);
			ObjList.Add(ObjTemp);
		}
		// Enabled only after cloning, so row 0 gets just its value label and row 1 gets both its
		// value label and the shengwang element.
		ObjList[0].transform.Find("shuju").gameObject.SetActive(true);
		ObjList[1].transform.Find("shengwang").gameObject.SetActive(true);
		ObjList[1].transform.Find("shuju").gameObject.SetActive(true);

		setLabelInfo(ObjList);
	}

	/// <summary>
	/// Returns without touching any label when not logged in. result starts as "player was the
	/// attacker"; a CurPVPBattle.Result of 1 keeps it and any other value flips it. The title
	/// therefore reads Win for an attacker when Result is 1, and for a defender when it is not.
	/// </summary>
	void setLabelInfo(List<GameObject> ObjList)
	{
		if (!PlayerData.IsLogined)
		{
			return ;
		}
		
		int CurRank = 0;
		// Absolute gap between the two ranks, shown as the change; for example, attacker 50 and
		// defender 20 give 30.
		int DeltaRank = Mathf.Abs(PlayerData.CurPVPBattle.AttackerRank - PlayerData.CurPVPBattle.DefenderRank);
		int FameDelta = PlayerData.BattleRewardData.Fame;	

		int TopRank = PlayerData.ArenaTopRank;

		bool result;
		if (PlayerData.PID == PlayerData.CurPVPBattle.AttackerID)
		{
			// 战斗攻守双方，1为攻击方
			result = true;
			CurRank = PlayerData.CurPVPBattle.AttackerRank;
		}
		else
		{
			result = false;
			CurRank = PlayerData.CurPVPBattle.DefenderRank;
		}

		UILabel sourInfo = ObjList[0].transform.Find("mingcibianhua").GetComponent<UILabel>();
		UILabel sourValue = ObjList[0].transform.Find("shuju").GetComponent<UILabel>();
		sourValue.pivot = UIWidget.Pivot.Left;
		if (PlayerData.CurPVPBattle.Result == 1)
		{
			// 战斗结果，1为胜利
			result = result == true ? true : false;
			if (PlayerData.PID == PlayerData.CurPVPBattle.AttackerID)
			{
				// 胜利后，对方的排名在自己之上，显示原地不动
				if (PlayerData.CurPVPBattle.DefenderRank < PlayerData.CurPVPBattle.AttackerRank)
				{
					ObjList[0].transform.Find("jiantou1").gameObject.SetActive(true);
					sourValue.text = DeltaRank.ToString();
					CurRank = PlayerData.CurPVPBattle.DefenderRank;
				}
				// 胜利后，对方的排名在自己之下，显示排名不变
				else
				{
					sourInfo.text = GameData.GetLocalText("UI_PVPBattleEnd", "NoChange");
					sourValue.text = string.Empty;
				}
			}
			else
			{
				// When the player defended and Result is 1, the jiantou2 arrow and the gap are
				// shown, and the current rank becomes the attacker's former rank.
				ObjList[0].transform.Find("jiantou2").gameObject.SetActive(true);
				sourValue.text = DeltaRank.ToString();
				CurRank = PlayerData.CurPVPBattle.AttackerRank;
			}
		}
		else
		{
			result = result == true ? false : true;
			sourInfo.text = GameData.GetLocalText("UI_PVPBattleEnd", "NoChange");
			sourValue.text = string.Empty;
		}

		if (result)
		{
			m_Title.SetTitleLabel(GameData.GetLocalText("UI_PVPBattleEnd", "Win"), true);
		}
		else
		{
			m_Title.SetTitleLabel(GameData.GetLocalText("UI_PVPBattleEnd", "Failed"), false);
		}

		sourInfo = ObjList[1].transform.Find("mingcibianhua").GetComponent<UILabel>();
		sourInfo.text = GameData.GetLocalText("UI_PVPBattleEnd", "GetFame");
		sourInfo = ObjList[2].transform.Find("mingcibianhua").GetComponent<UILabel>();
		sourInfo.text = GameData.GetLocalText("UI_PVPBattleEnd", "CurRank");
		sourInfo = ObjList[2].transform.Find("shuju").GetComponent<UILabel>();
		sourInfo.pivot = UIWidget.Pivot.Left;
		sourInfo.text = CurRank.ToString();
		sourInfo.gameObject.SetActive(true);

		// TopRank was read at the start, before the popup callback below overwrites
		// PlayerData.ArenaTopRank, so row 3 shows the earlier best.
		if(PlayerData.CurPVPBattleResult == null)
		{
			transform.Find("jixumaoxian/huifang_zu").gameObject.SetActive(true);
			ObjList[3].SetActive(false);
		}
		else
		{
			sourInfo = ObjList[3].transform.Find("mingcibianhua").GetComponent<UILabel>();
			sourInfo.text = GameData.GetLocalText("UI_PVPBattleEnd", "TopRank");
			sourInfo = ObjList[3].transform.Find("shuju").GetComponent<UILabel>();
			sourInfo.pivot = UIWidget.Pivot.Left;
			sourInfo.text = TopRank.ToString();
			sourInfo.gameObject.SetActive(true);
		}

		sourInfo = ObjList[1].transform.Find("shuju").GetComponent<UILabel>();
		sourInfo.pivot = UIWidget.Pivot.Left;
		sourInfo.text = "+" + FameDelta;

		// The rank-up popup needs a stored result, non-null reward items and a positive diamond
		// count. Clicks stay blocked while its assets load and for 1.5 s after. The callback then
		// saves CurRank as the new ArenaTopRank and passes the old TopRank, CurRank, DeltaRank and
		// the diamonds to the popup.
		if (PlayerData.CurPVPBattleResult != null && PlayerData.BattleRewardsItems != null && PlayerData.BattleRewardsDiamond > 0)
		{
			m_ClickFlag = false;
			StartCoroutine(UICommon.LoadUIRes(UI_ArenaRankUp.GetResName(), delegate() {
				PlayerData.ArenaTopRank = CurRank;
				iAction.AddAction(gameObject, new ActionSequence(new ActionInterval(1.5f), 
				                                                 new ActionCallback(delegate {
					UI_ArenaRankUp scene = UIManager.GetArenaRankUp();
					NGuiHelper.NGuiPopup(scene.gameObject, new ActionCallback(delegate {
						scene.InitData(TopRank, CurRank, DeltaRank, PlayerData.BattleRewardsDiamond);
					}));
					m_ClickFlag = true;
				})));
			}, null));
		}
		else
		{
			m_ClickFlag = true;
		}
	}

	//数据部署，设置模拟战斗的战斗结算，没有传入真实数据
	public void setSimulateInfo()
	{
		// Hides the whole jiemian panel and grayObj, leaving only the title and the buttons;
		// setMercenaryInfo below does the same with a different title text.
		transform.Find("jiemian").gameObject.SetActive(false);

		m_Title.SetTitleLabel(GameData.GetLocalText("UI_PVPBattleEnd", "MockBattleVictory"), true);
		transform.Find("grayObj").gameObject.SetActive(false);
	}

	//设置佣兵战斗的战斗结算，没有传入真实数据
	public void setMercenaryInfo()
	{
		transform.Find("jiemian").gameObject.SetActive(false);

		m_Title.SetTitleLabel(GameData.GetLocalText("UI_PVPBattleEnd", "BattleWin"), true);
		transform.Find("grayObj").gameObject.SetActive(false);
	}

	/// <summary>
	/// Results 1 and 2 show the Win title and all others show Failed. Any result of 1 or more plays
	/// the intro through PlayAnim before the labels appear; lower results fill the labels at once.
	/// Rows are built like the arena rows, one template cloned three times 45 units apart, with the
	/// icons team, money, baoyu and money.
	/// </summary>
	public void setPlunderInfo(int result, int heroID, int rare, string PlayerName,
		int exploit, int coin, int gem, int itemID = 0, int itemNum = 0)
	{
		m_uiPlunder.SetActive(true);

		List<GameObject> ObjList = new List<GameObject>(); 
		GameObject ObjFirst = m_uiPlunder.transform.Find("huodeshuxing").gameObject;
		UILabel sourData = ObjFirst.transform.Find("shuzhi").GetComponent<UILabel>();
		sourData.pivot = UIWidget.Pivot.Left;
		sourData.overflowMethod = UILabel.Overflow.ResizeFreely;
		sourData = ObjFirst.transform.Find("shuxing").GetComponent<UILabel>();
		sourData.pivot = UIWidget.Pivot.Right;
		sourData.overflowMethod = UILabel.Overflow.ResizeFreely;
		ObjFirst.transform.Find("baoyu").gameObject.SetActive(false);
		ObjFirst.transform.Find("money").gameObject.SetActive(false);
		ObjFirst.transform.Find("team").gameObject.SetActive(false);
		ObjFirst.transform.Find("gongcheng").gameObject.SetActive(false);
		ObjFirst.SetActive(false);
		ObjList.Add(ObjFirst);

		for (int i = 1; i <= 3; ++i)
		{
			GameObject ObjTemp = Instantiate(ObjList[0]);
			ObjTemp.transform.parent = ObjList[0].transform.parent;
			ObjTemp.transform.localScale = ObjList[0].transform.localScale;
			ObjTemp.transform.localPosition = ObjList[0].transform.localPosition - new Vector3(0, i * 45, 0);
			ObjList.Add(ObjTemp);
		}

		ObjList[0].transform.Find("team").gameObject.SetActive(true);
		ObjList[1].transform.Find("money").gameObject.SetActive(true);
		ObjList[2].transform.Find("baoyu").gameObject.SetActive(true);
		ObjList[3].transform.Find("money").gameObject.SetActive(true);

		//头像
		UISprite sprIcon = m_uiPlunder.transform.Find("touxiang/touxiang1/touxiang_icon").GetComponent<UISprite>();
		NGuiHelper.ChangeIconByID(sprIcon, heroID);
		//品质
		sprIcon = m_uiPlunder.transform.Find("touxiang/touxiang1/youxiangkuang_icon").GetComponent<UISprite>();
		NGuiHelper.ChangeItemSmallFrameByRare(sprIcon, rare);
		//角色名
		sourData = m_uiPlunder.transform.Find("touxiang/touxiang1/wanjiamingzi_wenzi").GetComponent<UILabel>();
		sourData.text = PlayerName;

		switch(result)
		{
		case 1:
			m_Title.SetTitleLabel(GameData.GetLocalText("UI_PVPBattleEnd", "Win"), true);
			break;
		case 2 :
			m_Title.SetTitleLabel(GameData.GetLocalText("UI_PVPBattleEnd", "Win"), true);
			break;
		default :
			m_Title.SetTitleLabel(GameData.GetLocalText("UI_PVPBattleEnd", "Failed"), false);
			break;
		}

		if (result >= 1)
		{
			// sourData is the player-name label here; it and the avatar stay hidden until PlayAnim
			// reveals them.
			sourData.gameObject.SetActive(false);
			m_uiPlunder.transform.Find("touxiang/touxiang1").gameObject.SetActive(false);

			Animation ani = sourData.gameObject.AddComponent<Animation>();
			ani.clip = UICommon.GetAssetFromDict<AnimationClip>("Anim/daxingxing");
			ani.AddClip(ani.clip, ani.clip.name);
			// Autoplay is off, so nothing plays until PlayAnim calls Play on the avatar.
			ani.playAutomatically = false;
			Animation ani1 = m_uiPlunder.transform.Find("touxiang/touxiang1").gameObject.AddComponent<Animation>();
			ani1.clip = UICommon.GetAssetFromDict<AnimationClip>("Anim/daxingxing");
			ani1.AddClip(ani1.clip, ani1.clip.name);
			ani1.playAutomatically = false;
			StartCoroutine(PlayAnim(ObjList, exploit, coin, gem, itemID, itemNum));
		}
		else
		{
			SetPlunderLabel(ObjList, exploit, coin, gem, itemID, itemNum);
		}
	}

	/// <summary>
	/// Fills the exploit, coin and gem rows, each counting up through NumChange. The item row is
	/// filled only when itemID is above 0; otherwise it stays hidden, since the template was
	/// deactivated before cloning. Coin and gem are also copied into UI_RobGold's static fields.
	/// </summary>
	void SetPlunderLabel(List<GameObject> ObjList, int exploit, int coin, int gem,
	                     int itemID = 0, int itemNum = 0)
	{
		ObjList[0].SetActive(true);
		UILabel sourInfo = ObjList[0].transform.Find("shuxing").GetComponent<UILabel>();
		sourInfo.text = GameData.GetLocalText("UI_PVPBattleEnd", "Exploit");
		sourInfo = ObjList[0].transform.Find("shuzhi").GetComponent<UILabel>();
		StartCoroutine(NumChange(0, exploit, sourInfo));

		ObjList[1].SetActive(true);
		sourInfo = ObjList[1].transform.Find("shuxing").GetComponent<UILabel>();
		sourInfo.text = GameData.GetLocalText("UI_PVPBattleEnd", "Coin");
		sourInfo = ObjList[1].transform.Find("shuzhi").GetComponent<UILabel>();
		StartCoroutine(NumChange(0, coin, sourInfo));

		ObjList[2].SetActive(true);
		sourInfo = ObjList[2].transform.Find("shuxing").GetComponent<UILabel>();
		sourInfo.text = GameData.GetLocalText("UI_PVPBattleEnd", "Gem");
		sourInfo = ObjList[2].transform.Find("shuzhi").GetComponent<UILabel>();
		StartCoroutine(NumChange(0, gem, sourInfo));

		if (itemID > 0)
		{
			ObjList[3].SetActive(true);
			tbl_ItemInfo itemInfo = ItemWrapper.FindItemInfo(itemID);
			UISprite icon = ObjList[3].transform.Find("money").GetComponent<UISprite>();
			NGuiHelper.ChangeIconByID(icon, itemID);
			sourInfo = ObjList[3].transform.Find("shuxing").GetComponent<UILabel>();
			sourInfo.text = itemInfo.Name + ": ";
			sourInfo = ObjList[3].transform.Find("shuzhi").GetComponent<UILabel>();
			StartCoroutine(NumChange(0, itemNum, sourInfo));
		}

		UI_RobGold.s_RobCoin = coin;
		UI_RobGold.s_RobJade = gem;
	}

	/// <summary>
	/// Steps the label toward target over 50 frames in integer steps, then writes the exact target.
	/// Example: 0 to 123 steps by 2, reaching 100 after 50 frames, then jumps to 123; a gap under
	/// 50 steps by 0, so the label stays 0 until the end. Only positive values get a "+".
	/// </summary>
	IEnumerator NumChange(int current, int target, UILabel label)
	{
		int gap = target - current;
		for ( int i = 0; i < 50; ++i )
		{
			current += gap / 50;
			label.text = current > 0 ? "+" + current.ToString() : string.Empty + current.ToString();
			yield return 1;
		}
		label.text = target > 0 ? "+" + target.ToString() : string.Empty + target.ToString();
		yield return null;
	}

	/// <summary>
	/// Timeline: a 0.17 s wait, a 0.3 s camera shake, a 0.5 s wait, then the avatar and name are
	/// shown and the clip plays. The same pause and shake follow, so the labels start about 1.34 s
	/// after the call.
	/// </summary>
	IEnumerator PlayAnim(List<GameObject> ObjList, int exploit, int coin, int gem,
	                     int itemID = 0, int itemNum = 0)
	{
		yield return new WaitForSeconds(0.17f); 
		iAction.AddAction(UIManager.GetUICamera().gameObject, new ActionShake(0.3f, new Vector3(11.2f, 11.2f, 11.2f), 1));
		yield return new WaitForSeconds(0.5f);
		GameObject spr = m_uiPlunder.transform.Find("touxiang/touxiang1").gameObject;
		spr.SetActive(true);
		spr.transform.Find("wanjiamingzi_wenzi").gameObject.SetActive(true);
		spr.animation.Play();

		yield return new WaitForSeconds(0.17f); 
		iAction.AddAction(UIManager.GetUICamera().gameObject, new ActionShake(0.3f, new Vector3(11.2f, 11.2f, 11.2f), 1));
		yield return new WaitForSeconds(0.5f);

		SetPlunderLabel(ObjList, exploit, coin, gem, itemID, itemNum);
	}

	/// <summary>
	/// Registers an empty escape callback for this screen type again on every frame.
	/// </summary>
	void Update()
	{
		UIManager.SetEscapeCallback<UI_PVPBattleEnd>(delegate() {});
	}
}
