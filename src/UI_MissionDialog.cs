/*
 * Shows a reward dialog. Awake prepares a hidden item template and the confirm button. One of the
 * Init methods then fills the reward ID and count lists, picks a start position that centres the
 * items in four slots, and clones the template once per reward through createObj. m_ItemsIDs,
 * m_ItemNums and m_uiSprIcons share indices, which OnPress relies on to match a pressed icon to
 * its reward. Confirm or Escape destroys the dialog through UIManager, and OnDestroy then releases
 * resources and runs the optional callback.
 */
using UnityEngine;
using System.Collections.Generic;
public class UI_MissionDialog : MonoBehaviour {
	private GameObject m_BtnGet;
	private GameObject m_ItemObj;
	/// <summary>
	/// Horizontal step between slots, measured in Awake as the x distance from the template item to
	/// the item_pos marker.
	/// </summary>
	private Vector3 m_ItemOffset;
	private Vector3 m_FirstPos;
	private MissionInfo	m_MissionInfo;
	private List<UISprite> m_uiSprIcons = new List<UISprite>();
	private List<int> m_ItemsIDs = new List<int>();
	private List<int> m_ItemNums = new List<int>();
	private ItemRewardCallBack m_CallBack;
	private void Awake() {
		UICommon.ScreenAutoFit (gameObject, true);
		UIManager.GrayShade (-1, gameObject, 0.7f);
		UICommon.SetUILayerCurtain (gameObject);
		m_BtnGet = transform.Find ("get/get_btn").gameObject;
		UILabel lbl = transform.Find ("get/get_lbl").GetComponent<UILabel>();
		lbl.text = GameData.GetLocalText ("UI_MissionDialog", "confirm");
		NGuiHelper.SetLabelFont(lbl, 2, Color.black, "FZHTJW");
		UIEventListener.Get (m_BtnGet).onClick = BtnClick;

		m_ItemObj = transform.Find ("items/item").gameObject;
		m_ItemObj.transform.Find("jlfb_zu").gameObject.SetActive(false);
		// Items are laid out along x only, so y and z of the step stay zero.
		m_ItemOffset = new Vector3 (transform.Find ("items/item_pos").localPosition.x - m_ItemObj.transform.localPosition.x, 0, 0);
		UISprite spr =transform.Find ("items/item/icon").GetComponent<UISprite>() ;
		// The collider is added to the template before it is cloned, so every clone's icon can
		// receive press events for OnPress.
		spr.gameObject.AddComponent<BoxCollider>().size = new Vector3(spr.width, spr.height, 1);
		m_ItemObj.SetActive (false);
		UILabel  itemNum = m_ItemObj.transform.Find ("num").GetComponent<UILabel> ();
		itemNum.alignment = NGUIText.Alignment.Right;
		itemNum.overflowMethod = UILabel.Overflow.ResizeFreely;
		// With a right pivot and free resizing, longer counts grow leftward from a fixed right
		// edge.
		itemNum.pivot = UIWidget.Pivot.Right;

	}

	private void Start() {
		
	}

	private void returnBack() {
		UIManager.DestroyMissionDialog ();

	}

	void Update() {
		// The escape handler is registered again on every frame, so Escape always routes to
		// returnBack while this dialog exists.
		UIManager.SetEscapeCallback<UI_MissionDialog>(() => {returnBack();});
	}

	private GameObject createObj(int index, int itemId, int itemNum) {
		// Clones the hidden template under the same parent. The local scale is reset afterwards
		// because reparenting in Unity can change it.
		GameObject item = Instantiate (m_ItemObj) as GameObject;
		item.transform.parent = m_ItemObj.transform.parent;
		item.transform.localScale = new Vector3 (1, 1, 1);
		item.transform.localPosition = m_FirstPos + index*m_ItemOffset;
		item.SetActive (true);
		UISprite icon =item.transform.Find ("icon").GetComponent<UISprite>() ;
		UIEventListener.Get(icon.gameObject).onPress = OnPress;
		// Icons are appended in creation order, so the icon at index i belongs to reward i in the
		// ID and count lists.
		m_uiSprIcons.Add(icon);
		NGuiHelper.ChangeIconByID(icon, itemId, string.Empty, false);
		UISprite frame = item.transform.Find ("frame").GetComponent<UISprite>() ;
		// IDs strictly between 10000 and 20000 get the rarity-0 frame. All other IDs get a frame
		// chosen by ID.
		if (itemId > 10000 && itemId < 20000) {
			NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(frame, 0);
		} else {
			NGuiHelper.ChangeSmallFrameByID (frame, itemId);
		}
			
		UILabel lbl_num = item.transform.Find ("num").GetComponent<UILabel> ();
		// For example, a count of 5 is shown as "X5".
		lbl_num.text = "X" + (itemNum);

		UISprite bg = item.transform.Find("icon_bg").GetComponent<UISprite>();
		NGuiHelper.ChangeIconBackground(bg, itemId);
		return item;
	}

	public void InitData(MissionInfo info) {
		CreateTitle (GameData.GetLocalText ("UI_MissionDialog", "congratulation"));
		m_MissionInfo = info;
		// Rewards for this quest type come from the recharge table row for m_MonthID. The Extra1
		// entry is always added, and the other three only when positive.
		if (m_MissionInfo.m_QuestType == 2 && m_MissionInfo.m_DailyTaskType == 2) {
			tbl_Recharge tbl=GameData.GetRechargeByID(info.m_MonthID);
			m_ItemsIDs.Add (50003);
			m_ItemNums.Add (tbl.Extra1);
			if (tbl.ExtarCoin>0) {
				m_ItemsIDs.Add (50002);
				m_ItemNums.Add (tbl.ExtarCoin);
			}
			if (tbl.ExtarGem>0) {
				m_ItemsIDs.Add (50005);
				m_ItemNums.Add (tbl.ExtarGem);
			}
			if (tbl.ExtarTicket>0) {
				m_ItemsIDs.Add (55002);
				m_ItemNums.Add (tbl.ExtarTicket);		
			}
		} else {
			if (info.m_Exp > 0) {
				m_ItemsIDs.Add (50001);
				m_ItemNums.Add (info.m_Exp);
			}
			if (info.m_Gold > 0) {
				m_ItemsIDs.Add (50002);
				m_ItemNums.Add (info.m_Gold);
			}
			// Rewards are paired by index, so m_RewardNums needs at least as many entries as
			// m_RewardIds.
			for (int i = 0; i < info.m_RewardIds.Count; i++) {
				m_ItemsIDs.Add (info.m_RewardIds [i]);
				m_ItemNums.Add (info.m_RewardNums [i]);
			}
		}
		// Offsets centre n items within four slots by shifting them (4 - n) / 2 steps. For
		// example, 1 item shifts 1.5 steps to the middle, and 2 items shift 1 step. Any other
		// count leaves m_FirstPos unchanged.
		if (m_ItemsIDs.Count == 4) {
			m_FirstPos = m_ItemObj.transform.localPosition;
		} else if (m_ItemsIDs.Count == 3) {
			m_FirstPos = m_ItemObj.transform.localPosition + 0.5f*m_ItemOffset;
		} else if (m_ItemsIDs.Count == 2) {
			m_FirstPos = m_ItemObj.transform.localPosition + m_ItemOffset;
		} else if (m_ItemsIDs.Count == 1) {
			m_FirstPos = m_ItemObj.transform.localPosition + 1.5f*m_ItemOffset;
		}
		for (int i = 0; i < m_ItemsIDs.Count; i++) {
			createObj (i, m_ItemsIDs [i], m_ItemNums [i]);
		}
	}

	public void InitNoticeData(PELVATIA_Notice notice) {
		CreateTitle (GameData.GetLocalText ("UI_MissionDialog", "congratulation"));
		// Only the first notice item is shown, centred as a single slot. The notice must hold at
		// least one item.
		m_ItemsIDs.Add (notice.items [0].id);
		m_ItemNums.Add (notice.items [0].count);
		m_FirstPos = m_ItemObj.transform.localPosition + 1.5f*m_ItemOffset;
		createObj (0, m_ItemsIDs [0], m_ItemNums [0]);
	}

	public void InitData(int[] itemIDs, int[] itemNums, string TitleDes) {
		CreateTitle (TitleDes);
		// Centring uses the full array length, so -1 entries skipped below still count toward the
		// offset.
		if (itemIDs.Length == 4) {
			m_FirstPos = m_ItemObj.transform.localPosition;
		} else if (itemIDs.Length == 3) {
			m_FirstPos = m_ItemObj.transform.localPosition + 0.5f*m_ItemOffset;
		} else if (itemIDs.Length == 2) {
			m_FirstPos = m_ItemObj.transform.localPosition + m_ItemOffset;
		} else if (itemIDs.Length == 1) {
			m_FirstPos = m_ItemObj.transform.localPosition + 1.5f*m_ItemOffset;
		}
		for (int i = 0; i < itemIDs.Length; i++) {
			// An ID of -1 means the slot is skipped. Remaining items are packed into consecutive
			// slot indices.
			if (itemIDs [i] == -1) {
				continue;
			}
			m_ItemsIDs.Add (itemIDs [i]);
			m_ItemNums.Add (itemNums [i]);
		}
		for (int i = 0; i < m_ItemsIDs.Count; i++) {
			createObj (i, m_ItemsIDs [i], m_ItemNums [i]);
		}
		UICommon.SetUILayerCurtain (gameObject);
	}
    /// <summary>
    /// The only initializer that stores a callback, which OnDestroy invokes.
    /// </summary>
    public void InitData(List<int> itemIDs, List<int> itemNums, string TitleDes, ItemRewardCallBack callback = null)
    {
        m_CallBack = callback;
        CreateTitle (TitleDes);
        if (itemIDs.Count == 4) {
            m_FirstPos = m_ItemObj.transform.localPosition;
        } else if (itemIDs.Count == 3) {
            m_FirstPos = m_ItemObj.transform.localPosition + 0.5f*m_ItemOffset;
        } else if (itemIDs.Count == 2) {
            m_FirstPos = m_ItemObj.transform.localPosition + m_ItemOffset;
        } else if (itemIDs.Count == 1) {
            m_FirstPos = m_ItemObj.transform.localPosition + 1.5f*m_ItemOffset;
        }
        for (int i = 0; i < itemIDs.Count; i++) {
            if (itemIDs [i] == -1) {
                continue;
            }
            m_ItemsIDs.Add (itemIDs [i]);
            m_ItemNums.Add (itemNums [i]);
        }
        for (int i = 0; i < m_ItemsIDs.Count; i++) {
            createObj (i, m_ItemsIDs [i], m_ItemNums [i]);
        }
        UICommon.SetUILayerCurtain (gameObject);
    }

	/// <summary>
	/// Shows one centred clone with its jlfb_zu child enabled and no icon set. It is not added to
	/// m_uiSprIcons, so pressing it shows no tip.
	/// </summary>
	public void InitDataBigWheel(string TitleDes) {
		CreateTitle (TitleDes);
		m_FirstPos = m_ItemObj.transform.localPosition + 1.5f*m_ItemOffset;
		GameObject item = Instantiate (m_ItemObj) as GameObject;
		item.transform.parent = m_ItemObj.transform.parent;
		item.transform.localScale = new Vector3 (1, 1, 1);
		item.transform.localPosition = m_FirstPos + 0*m_ItemOffset;
		item.transform.Find("jlfb_zu").gameObject.SetActive(true);
		item.SetActive (true);
		UICommon.SetUILayerCurtain (gameObject);
	}

	private void CreateTitle(string des) {
		var go = UI_Taitou.InitDate(gameObject, des, true);
		UICommon.SetLayerWithChild (go.gameObject, 10);
	}

	private void BtnClick(GameObject obj) {
		if (obj == m_BtnGet) {
			returnBack ();
		}
	}

	private void OnPress(GameObject go, bool state) {
		for (int i = 0; i < m_uiSprIcons.Count; i++) {
			// A press down shows a tip for the matching icon. Its side follows the icon's world x:
			// a positive x opens to the bottom right with a +35 offset, otherwise to the bottom
			// left with -35.
			if (go == m_uiSprIcons[i].gameObject && state) {
				PicTipsBgType lt = PicTipsBgType.HorizontalBottomLeft;
				Vector3 offset = new Vector3(-35, 0, 0);
				if (m_uiSprIcons[i].transform.position.x > 0) {
					lt = PicTipsBgType.HorizontalBottomRight;
					offset = new Vector3(35, 0, 0);
				}
				if (m_ItemsIDs[i] > 10000 && m_ItemsIDs[i] < 20000) {
					UI_PicTips.ShowSignInHeroTips (m_uiSprIcons[i].gameObject, m_ItemsIDs[i], string.Empty, lt, offset);
				} else {
					UI_PicTips.ShowSimpleTips(m_uiSprIcons[i].gameObject, m_ItemsIDs[i], m_ItemNums[i], lt, offset);
				}
			}
		}
		// Any release hides all tips, whichever object was pressed.
		if (!state) {
			UI_PicTips.OffAllTips ();
		}
	}

	public static List<string> GetResName() {
		List<string> resName = new List<string> ();
		resName.Add ("Task/UI_MissionDialog");
		// These resources are released together in OnDestroy.
		resName.AddRange(UI_Taitou.GetResName());
		return resName;
	}

	new void OnDestroy() {
		if (PlayerData.LeaderLevelUp > 0) {
			UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_HeroLvUp.GetResName(), () => {
				// The level-up window starts from the level before the gain. For example, level 12
				// with LeaderLevelUp 2 shows 10 to 12.
				UIManager.GetHeroLvUp().InitData(HeroWrapper.Player.level - PlayerData.LeaderLevelUp, HeroWrapper.Player.level, HeroLevelUpOpenType.Normal);
			}));
		}
		UIManager.RemoveDict<UI_MissionDialog>();
        UICommon.ReleaseAssetFromDict(GetResName());

        // The callback runs last, after the dialog has been unregistered and its assets released.
        if (m_CallBack != null)
        {
            m_CallBack ();
        }

	}
}
