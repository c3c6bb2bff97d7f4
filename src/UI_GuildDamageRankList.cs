/*
 * A guild damage ranking window that shows per-player damage for one stage. It also shows, in the
 * "All" view, a progress bar toward the next damage reward the player can claim.
 * OpenGuildDamageRanklist is the entry point: it fetches the list from the server, loads the
 * window, copies the response into the instance, then calls Init, which calls InitUI to build the
 * rows. The two tab buttons refetch the list through GetDamageListInfo, and the reward icon click
 * claims a tier. m_rewardIndex and m_SelfAllDamage are shared by all of these and are overwritten
 * by every server response before the UI is redrawn.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_GuildDamageRankList : MonoBehaviour {
	public static List<string> GetResName() {
		return new List<string>() {
			"Union/UI_GuildDamageRankList",
		};
	}

	UILabel m_LabTitle;
	GameObject m_BtnClose;
	GameObject m_BtnAllDamage;
	GameObject m_BtnAllDamageChoosed;
	GameObject m_BtnOnceDamage;
	GameObject m_BtnOnceDamageChoosed;
	GuildDamageType m_DamageType;
	GameObject m_GoItem;
	GameObject m_GoRewardGroup;
	UIPanel m_ScrollView;
	int m_StageID;
	Transform m_TranItemPos;

	/// <summary>
	/// The player's total damage from the latest server response, compared against each reward
	/// tier's MIN threshold.
	/// </summary>
	long m_SelfAllDamage = 0;
	/// <summary>
	/// Number of reward tiers already reached, as reported by the server; the next tier to show is
	/// the entry whose ID equals this plus one.
	/// </summary>
	int m_rewardIndex = 0;
	List<NTM_GuildDamageInfo> m_DamageList = new List<NTM_GuildDamageInfo>();
	List<GameObject> m_Itemslist = new List<GameObject>();
	/// <summary>
	/// Reward tiers for the current stage, filled in Init.
	/// </summary>
	List<tbl_GuildDamageRewardInfo> m_RewardInfoList = new List<tbl_GuildDamageRewardInfo>();// 奖励物品信息

    private void Awake()
	{	
		// Caches child references, hides the row template and the "selected" button variants, and
		// wires the close and tab buttons.
		UIManager.GrayShadeBg(-1, this.gameObject, 0.7f);
		UICommon.ScreenAutoFit (gameObject, true);
		m_LabTitle = transform.Find ("shishishanghai").GetComponent<UILabel>();
		m_BtnClose = transform.Find ("back").gameObject;
		m_BtnAllDamage = transform.Find ("chongwu/chongwu4").gameObject;
		m_BtnAllDamageChoosed = transform.Find ("chongwu/chongwu2").gameObject;
		m_BtnAllDamageChoosed.SetActive (false);
		m_BtnOnceDamage = transform.Find ("tiaozhangannoiu/anniu/zhengxinganniu_bg4").gameObject;
		m_BtnOnceDamageChoosed = transform.Find ("tiaozhangannoiu/anniu/zhengxinganniu_bg2").gameObject;
		m_BtnOnceDamageChoosed.SetActive (false);

		// 最上方排名信息
		m_GoItem = transform.Find ("items/ScrollView/item").gameObject;
		m_GoItem.SetActive (false);
		m_TranItemPos = transform.Find ("items/ScrollView/pos5");
		m_GoRewardGroup = transform.Find ("wodepaiming").gameObject;// 奖励信息
		// The glow under the reward icon spins continuously: a looping rotation from 0 to 360
		// degrees every 5 seconds.
		m_GoRewardGroup.transform.Find ("guangxiao").gameObject.AddComponent<TweenRotation> ().style = UITweener.Style.Loop;
		m_GoRewardGroup.transform.Find ("guangxiao").gameObject.GetComponent<TweenRotation> ().from = new Vector3 (0f, 0f, 0f);
		m_GoRewardGroup.transform.Find ("guangxiao").gameObject.GetComponent<TweenRotation> ().to = new Vector3 (0f, 0f, 360f);
		m_GoRewardGroup.transform.Find ("guangxiao").gameObject.GetComponent<TweenRotation> ().duration = 5.0f;

		m_ScrollView = transform.Find ("items/ScrollView").GetComponent<UIPanel>();
		m_ScrollView.GetComponent <UIScrollView> ().movement = UIScrollView.Movement.Vertical;

		UIEventListener.Get (m_BtnClose).onClick = delegate (GameObject btn)
        {
            returnBack();
        };
		// Each tab stores its type before requesting, because InitUI reads m_DamageType to choose
		// the layout once the response arrives.
		UIEventListener.Get (m_BtnAllDamage).onClick = delegate(GameObject btn) {
			m_DamageType = GuildDamageType.All;
			GetDamageListInfo(m_DamageType);
		};
		UIEventListener.Get (m_BtnOnceDamage).onClick = delegate(GameObject btn) {
			m_DamageType = GuildDamageType.Once;
			GetDamageListInfo(m_DamageType);
		};

		UICommon.SetGameObjToCurtain (gameObject);
	}

	private void Start()
    {
		// The scroll panel draws one depth above this window's own panel, so the rows render over
		// the window background.
		m_ScrollView.depth = GetComponent < UIPanel > ().depth + 1;
	}

	private void SetRewardInfo() {
		// Once every tier has been reached, the maximum-reward state is shown: a full 350-unit
		// bar, and the last tier's threshold in the progress text.
		if (m_rewardIndex >= m_RewardInfoList.Count) {
			m_GoRewardGroup.transform.Find ("pic").gameObject.SetActive (true);
			m_GoRewardGroup.transform.Find ("guangxiao").gameObject.SetActive (false);
			m_GoRewardGroup.transform.Find ("zhuangbei1").gameObject.SetActive (false);
			m_GoRewardGroup.transform.Find ("name_lbl").GetComponent<UILabel> ().text = GameData.GetLocalText ("UI_GuildDamageRankList", "MaxReward");
			m_GoRewardGroup.transform.Find ("progress_lbl").GetComponent<UILabel> ().text = string.Format(GameData.GetLocalText ("UI_GuildDamageRankList", "GetAward"),GlobalTools.GetDamadgeString (m_SelfAllDamage), GlobalTools.
				GetDamadgeString(m_RewardInfoList [m_RewardInfoList.Count - 1].MIN));
			NGuiHelper.SetSpriteWidth (m_GoRewardGroup.transform.Find ("process_bar").GetComponent<UISprite>(), 350f, 2);
			return;
		}

		m_GoRewardGroup.transform.Find ("zhuangbei1").gameObject.SetActive (true);
		m_GoRewardGroup.transform.Find ("pic").gameObject.SetActive (false);
		m_GoRewardGroup.transform.Find ("name_lbl").GetComponent<UILabel> ().text = GameData.GetLocalText ("UI_GuildDamageRankList", "HaveReward");

		tbl_GuildDamageRewardInfo rewardinfo = new tbl_GuildDamageRewardInfo ();
		// Scans for the tier with ID m_rewardIndex + 1. If no tier matches, the
		// default-constructed entry stays in use.
		for (int i = 0; i < m_RewardInfoList.Count; ++i) {
			if (m_RewardInfoList [i].ID == m_rewardIndex + 1) {
				rewardinfo = m_RewardInfoList [i];
			}
		}
		m_GoRewardGroup.transform.Find ("progress_lbl").GetComponent<UILabel> ().text = string.Format(GameData.GetLocalText ("UI_GuildDamageRankList", "GetAward"),GlobalTools.GetDamadgeString (m_SelfAllDamage), GlobalTools.GetDamadgeString(rewardinfo.MIN));
		
		UISprite progress_bar = m_GoRewardGroup.transform.Find ("process_bar").GetComponent<UISprite> ();		
		progress_bar.pivot = UIWidget.Pivot.Left;
		// Bar fill is damage divided by the tier threshold, capped at 1. For example, 3000 damage
		// against MIN 10000 gives 0.3, so the width is 350 × 0.3 = 105.
		float tmp = (float)m_SelfAllDamage / (float)rewardinfo.MIN;
		tmp = tmp > 1f ? 1f : tmp;
		NGuiHelper.SetSpriteWidth (progress_bar, 350f * tmp, 2);
		
		UISprite zhuangbei1= m_GoRewardGroup.transform.Find ("zhuangbei1/zhuangbei").GetComponent<UISprite> ();
		UISprite zhuangbeikuang= m_GoRewardGroup.transform.Find ("zhuangbei1/zhuangbeikuang").GetComponent<UISprite> ();
		UILabel meiguankabiaoti= m_GoRewardGroup.transform.Find ("zhuangbei1/meiguankabiaoti").GetComponent<UILabel> ();

		// Reward[0] is used as the item id for the icon, frame and background, and Reward[1] is
		// shown as the quantity.
		NGuiHelper.ChangeIconByID (zhuangbei1, rewardinfo.Reward [0],string.Empty,false,false); 
		NGuiHelper.ChangeSmallFrameByID (zhuangbeikuang, rewardinfo.Reward [0], -1);
		NGuiHelper.ChangeIconBackground (m_GoRewardGroup.transform.Find ("zhuangbei1/zhuangbei4_icon/Background").GetComponent<UISprite>(), rewardinfo.Reward [0]);
		meiguankabiaoti.text = "X" + rewardinfo.Reward [1];
		// The glow is shown only when the threshold is met, which is the same test the click
		// handler uses to allow a claim.
		if (m_SelfAllDamage < rewardinfo.MIN) {
			m_GoRewardGroup.transform.Find ("guangxiao").gameObject.SetActive (false);
		} else {
			m_GoRewardGroup.transform.Find ("guangxiao").gameObject.SetActive (true);
		}

		// These handlers are assigned with "=", so each SetRewardInfo call replaces the previous
		// ones, and the closures capture only the current tier's rewardinfo.
		UIEventListener.Get (m_GoRewardGroup.transform.Find ("zhuangbei1/zhuangbei4_icon").gameObject).onPress = delegate(GameObject _btn, bool pressed)
        {
            if (pressed)
            {
                UI_PicTips.ShowSimpleTips(m_GoRewardGroup.transform.Find("zhuangbei1/zhuangbei4_icon/Background").gameObject, rewardinfo.Reward[0], rewardinfo.Reward[1], PicTipsBgType.HorizontalBottomLeft, new Vector3(-35.0f, 0.0f, 0.0f));
            }
            else
            {
                UI_PicTips.OffAllTips();
            }
        };

		UIEventListener.Get (m_GoRewardGroup.transform.Find ("zhuangbei1/zhuangbei4_icon").gameObject).onClick = delegate(GameObject btn) {
			if (m_SelfAllDamage < rewardinfo.MIN) {
				return;
			}

			// Claims the reward for this stage. On success, the server's new tier index and damage
			// replace the local values, the reward dialog shows the claimed item, and
			// SetRewardInfo redraws the panel for the next tier.
			HttpCmd cmd = HttpCmd.CmdGetGuildDamageReward (m_StageID); 
			UIManager.GetCoroutineHost().StartCoroutine( HttpBase.SendMsg (cmd, delegate(HttpResult ret, string strJson) {
				Debug.Log("GetGuildDamageReward: " + strJson);
				if (ret == HttpResult.Success) {
					PELVATIA_GuildDamageReward toObject = GameJson.ToObject<PELVATIA_GuildDamageReward>(strJson);
					if (toObject.rt == (int)HttpResult.Success) {
						m_rewardIndex = toObject.reward_point;
						m_SelfAllDamage = toObject.damage_value;
						PlayerData.UpdateItemChange(toObject.ItemChange, strJson);
						
						StartCoroutine(UICommon.LoadUIRes(UI_MissionDialog.GetResName(), delegate() {
							List<int> rewardID = new List<int>();
							List<int> rewardValue = new List<int>();
							rewardID.Add(rewardinfo.Reward[0]);
							rewardValue.Add(rewardinfo.Reward[1]);
							UI_MissionDialog dialog = UIManager.GetMissionDialog();
							dialog.InitData(rewardID, rewardValue, GameData.GetLocalText("UI_BackpackList", "GetAward"), null);
						}));
						SetRewardInfo();
					}
				}
				
			}, 0, 6.0f, true));

		
		};
	}

	/// <summary>
	/// Must run after m_DamageList, m_rewardIndex and m_SelfAllDamage are set, because InitUI
	/// builds the rows from them immediately. The view starts on the Once tab.
	/// </summary>
	public void Init(int ID) {
		m_StageID = ID;
		m_RewardInfoList = GameData.GetGuildDamageRewardByStageID (ID);
		m_DamageType = GuildDamageType.Once;
		InitUI ();
	}
		
	private void SendMsgGetReward() {    
        HttpCmd cmd = HttpCmd.CmdGetGuildDamageReward (m_StageID); 
		UIManager.GetCoroutineHost().StartCoroutine( HttpBase.SendMsg (cmd, OnGetRewardResponse, 0, 6.0f, true));
	}

	private void OnGetRewardResponse(HttpResult ret, string strJson) {		
		Debug.Log("GetGuildDamageReward: " + strJson);
		if (ret == HttpResult.Success) {
			PELVATIA_GuildDamageReward toObject = GameJson.ToObject<PELVATIA_GuildDamageReward>(strJson);
			if (toObject.rt == (int)HttpResult.Success) {				
				m_rewardIndex = toObject.reward_point;
				m_SelfAllDamage = toObject.damage_value;
				PlayerData.UpdateItemChange(toObject.ItemChange, strJson);
				
				StartCoroutine(UICommon.LoadUIRes(UI_MissionDialog.GetResName(), delegate() {					
				}));
				SetRewardInfo();
			}
		}
	}	

	/// <summary>
	/// index is the 1-based rank. Ranks 1 to 3 turn on the matching badge child, and every other
	/// rank hides all three.
	/// </summary>
	private void SetItemInfo(GameObject go,int index,NTM_GuildDamageInfo info) {
		UILabel Name = go.transform.Find ("neirong/wanjiamingzi_wenzi").GetComponent<UILabel> ();
		UILabel Rank = go.transform.Find ("neirong/siming_wenzi").GetComponent<UILabel> ();
		UILabel damage = go.transform.Find ("neirong/zuanshi_wenzi2").GetComponent<UILabel> ();
		
		damage.overflowMethod = UILabel.Overflow.ResizeFreely;
		Name.overflowMethod = UILabel.Overflow.ResizeFreely;
		
		Name.text = info.player_name;
		Rank.text = index.ToString ();
		damage.text = GlobalTools.GetDamadgeString(info.damage_value).ToString ();		
		
		switch (index) {
		case 1:
			go.transform.Find ("1").gameObject.SetActive (true);
			go.transform.Find ("2").gameObject.SetActive (false);
			go.transform.Find ("3").gameObject.SetActive (false);
			break;
		case 2:
			go.transform.Find ("1").gameObject.SetActive (false);
			go.transform.Find ("2").gameObject.SetActive (true);
			go.transform.Find ("3").gameObject.SetActive (false);
			break;
		case 3:
			go.transform.Find ("1").gameObject.SetActive (false);
			go.transform.Find ("2").gameObject.SetActive (false);
			go.transform.Find ("3").gameObject.SetActive (true);
			break;
		default:
			go.transform.Find ("1").gameObject.SetActive (false);
			go.transform.Find ("2").gameObject.SetActive (false);
			go.transform.Find ("3").gameObject.SetActive (false);
			break;
		}
	}

	private void InitUI() {
		// Old rows are destroyed first, so switching tabs never stacks rows on top of each other.
		for (int i = 0; i < m_Itemslist.Count; ++i) {
			Destroy (m_Itemslist[i]);
		}
		m_Itemslist.Clear ();
		// Reverses the list in place, so the server's last entry gets rank 1. Each caller assigns
		// a fresh list before InitUI runs, so the list is reversed once per response.
		m_DamageList.Reverse ();
		
        
		// The All view shrinks the background and clip region to make room for the reward panel.
		// The Once view hides the reward panel and shows the tips label instead.
		if (m_DamageType == GuildDamageType.All) {
			m_LabTitle.text = GameData.GetLocalText ("UI_GuildDamageRankList", "TitleAll");
			transform.Find ("disanming_di").GetComponent<UISprite> ().pivot = UIWidget.Pivot.Top;
			transform.Find ("disanming_di").GetComponent<UISprite> ().height = 366;

			m_ScrollView.baseClipRegion = new Vector4 (0f, 10f, 536f, 355f);
			SetRewardInfo ();
			m_GoRewardGroup.SetActive (true);
			m_BtnAllDamageChoosed.SetActive (true);
			m_BtnOnceDamageChoosed.SetActive (false);
			transform.Find ("tips").gameObject.SetActive (false);
		} else {
			m_LabTitle.text = GameData.GetLocalText ("UI_GuildDamageRankList", "TitleOnce");
			transform.Find ("tips").gameObject.SetActive (true);
			transform.Find ("disanming_di").GetComponent<UISprite> ().pivot = UIWidget.Pivot.Top;
			transform.Find ("disanming_di").GetComponent<UISprite> ().height = 444;
			

			m_ScrollView.baseClipRegion = new Vector4 (0f, -20f, 536f, 420f);
			m_GoRewardGroup.SetActive (false);
			m_BtnAllDamageChoosed.SetActive (false);
			m_BtnOnceDamageChoosed.SetActive (true);
		}

		for (int i = 0; i < m_DamageList.Count; ++i) {

			GameObject _item = Instantiate (m_GoItem);
			_item.transform.parent = m_GoItem.transform.parent;
			_item.name = i.ToString ();
			_item.transform.localScale = new Vector3 (1, 1, 1);
			// Rows step down by the distance between the template and the pos5 marker. For
			// example, template y 0 and marker y -80 put row i = 2 at y -160.
			_item.transform.localPosition = new Vector3 (m_GoItem.transform.localPosition.x, m_GoItem.transform.localPosition.y - (m_GoItem.transform.localPosition.y - m_TranItemPos.localPosition.y) * i, 0);

			_item.gameObject.SetActive (true);
			m_Itemslist.Add (_item);
			// The template is left inactive and only the clones are shown, so the template can be
			// cloned again on the next refresh.
			SetItemInfo (_item, i + 1, m_DamageList[i]);
		}
		if (m_DamageList.Count <= 0) {
			// The empty-list hint is shown when the server returned no ranks.
			transform.Find ("herotips").gameObject.SetActive (true);
		} else {
			transform.Find ("herotips").gameObject.SetActive (false);
		}
		// Scrolls back to the top after the rows are rebuilt.
		m_ScrollView.GetComponent <UIScrollView> ().ResetPosition ();
	}

	private void GetDamageListInfo(GuildDamageType type) {
		// The list is refetched on every tab click and nothing is cached; the response also
		// refreshes the reward progress values before InitUI runs.
		HttpCmd cmd = HttpCmd.CmdOpenGuildDamageList (m_StageID, (int)type); 
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
		{
			Debug.Log("GetGuildDamageList: " + strJson);
			if(ret == HttpResult.Success)
			{
				PELVATIA_GuildDamageList toObject = GameJson.ToObject<PELVATIA_GuildDamageList>(strJson);
				if (toObject.rt == (int)HttpResult.Success)
				{
					m_rewardIndex = toObject.reward_point;
					m_SelfAllDamage = toObject.damage_value;
					m_DamageList = new List<NTM_GuildDamageInfo>(toObject.rank_list);
					InitUI();
				}
			}
		}, 0, 6.0f, true));
	}

	/// <summary>
	/// The window's UI resources are loaded only after a successful list response, so the window
	/// never opens without data. The request always asks for type 0.
	/// </summary>
	public static void OpenGuildDamageRanklist(int ID) {
		HttpCmd cmd = HttpCmd.CmdOpenGuildDamageList (ID, 0);
		UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd , delegate(HttpResult ret, string strJson) {
			Debug.Log ("GetGuildDamageList: " + strJson);
			if (ret == HttpResult.Success) {
				PELVATIA_GuildDamageList toObject = GameJson.ToObject <PELVATIA_GuildDamageList>(strJson);
				if (toObject.rt == (int)HttpResult.Success) {
					UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(), delegate() {
						UI_GuildDamageRankList tmpList = UIManager.GetGuildDamageRankList();
						tmpList.m_rewardIndex = toObject.reward_point;
						tmpList.m_SelfAllDamage = toObject.damage_value;
						tmpList.m_DamageList = new List<NTM_GuildDamageInfo>(toObject.rank_list);
						tmpList.Init(ID);
					}));
				}
			}
		}, 0, 6.0f, true));
	}

    /// <summary>
    /// 关闭界面
    /// </summary>
    private void returnBack()
    {
		// Closes the window by handing it to UIManager to destroy.
		UIManager.DestroyGuildDamageRankList();
    }

    private void Update()
    {
        // The escape callback is re-registered every frame, so the back key keeps closing this
        // window while it is open.
        UIManager.SetEscapeCallback<UI_GuildDamageRankList>(delegate()
        {
            returnBack();
        });
    }
}
