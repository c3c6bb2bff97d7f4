/*
 * Drives a dialog that sends roll requests for one player equipment's four bonus properties and
 * then accepts or cancels the returned result. After Awake, the caller must call initData with the
 * equipment index. initData fills names, limits and current bonuses. It then shows either the roll
 * buttons or, when PlayerData holds a pending roll for this same equipment, the cancel and accept
 * buttons with the preview deltas. EquipArouse stores the server's result both here and in
 * PlayerData, so reopening the dialog restores the pending state; EquipConfirm settles it and
 * clears PlayerData. The chosen cost option lives in the static m_FrameIndex, which all instances
 * share.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_ArouseDialog : MonoBehaviour
{
	GameObject m_BtnBack;

	UILabel m_uiLabelName;

	UISprite m_uiSprIcon;
	UISprite m_uiSprFrame;
	UILabel m_uiLabelLevel;

	List<UILabel> m_uiLabelPros;
	List<UILabel> m_uiLabelValues;
	List<UILabel> m_uiLabelLimits;
	List<UILabel> m_uiLabelResults;
	List<GameObject> m_UpArrows;
	List<GameObject> m_LowArrows;

	GameObject m_BtnArouseOne;
	UILabel m_uiLabelOne;
	GameObject m_BtnArouseTen;
	UILabel m_uiLabelTen;

	/// <summary>
	/// Indexes 0, 2 and 4 are checked against the count of item 55003 for choices 0, 1 and 2. Index
	/// 1 is checked against Coin for choice 1 only, and index 3 against Diamond for choice 2 only.
	/// The ten-roll button requires ten times each amount.
	/// </summary>
	int[] m_Cost = new int[5] { 3, 4500, 2, 5, 1 };
	List<UILabel> m_uiLabelCosts;
	List<GameObject> m_DotObjs;
	List<GameObject> m_FrameObjs;
	/// <summary>
	/// Static, so the selected choice survives closing and reopening the dialog; Start lights the
	/// dot that matches it.
	/// </summary>
	static int m_FrameIndex = 0;

	UILabel m_uiLabelHave;

	int m_EquipIndex;
	/// <summary>
	/// Raw per-row values from the last roll, in the same order as the four property rows;
	/// initResultData reads indexes 0 to 3.
	/// </summary>
	int[] m_ActiveInfo;
	/// <summary>
	/// Per-row multipliers from the equipment table that turn raw pool values into displayed
	/// bonuses; values are truncated to int after multiplying.
	/// </summary>
	float[] m_Ratios;

	UISprite m_uiSprCircle;
	/// <summary>
	/// Coloured "name+delta" lines built for the current preview, handed to the floating tips only
	/// when the roll is accepted.
	/// </summary>
	List<string> m_ProDes;

    private void Awake()
    {
		UICommon.ScreenAutoFit(gameObject,true);
		UIManager.GrayShade(-1, gameObject, 0.7f);

		UILabel uiLabel = transform.Find ("tag").GetComponent<UILabel> ();
		NGuiHelper.SetLabelFont(uiLabel, 2, Color.black, "FZHTJW");

		m_BtnBack = transform.Find ("close").gameObject;
		UIEventListener.Get(m_BtnBack).onClick = BtnClick;

		m_uiLabelName = transform.Find ("name").GetComponent<UILabel> ();

		m_uiSprIcon = transform.Find ("equip/icon").GetComponent<UISprite> ();
		m_uiSprFrame = transform.Find ("equip/frame").GetComponent<UISprite> ();

		m_uiLabelLevel = transform.Find ("equip/level").GetComponent<UILabel> ();

		m_uiLabelPros = new List<UILabel>();
		m_uiLabelValues = new List<UILabel>();
		m_uiLabelLimits = new List<UILabel>();
		m_uiLabelResults = new List<UILabel>();
		m_UpArrows = new List<GameObject>();
		m_LowArrows = new List<GameObject>();

		GameObject goCopy = transform.Find ("pro/item").gameObject;
		// Row spacing is the vertical gap from the template row to the item_pos marker, so clone i
		// sits i gaps away and clone 0 overlaps the template's position.
		Vector3 posOffset = new Vector3(0, transform.Find ("pro/item_pos").localPosition.y - goCopy.transform.localPosition.y, 0);

		// Exactly four rows are built; every later loop and index into these lists assumes at most
		// four properties.
		for(int i=0; i < 4; i++)
		{
			GameObject goClone = GameObject.Instantiate (goCopy) as GameObject;

			goClone.transform.parent = goCopy.transform.parent;
			goClone.transform.localScale = new Vector3(1, 1, 1);
			goClone.transform.localPosition = goCopy.transform.localPosition + i * posOffset;

			m_uiLabelPros.Add (goClone.transform.Find ("pro").GetComponent<UILabel> ());
			SetUILabel (m_uiLabelPros[i]);

			UILabel uiLabelTmp;
			uiLabelTmp = goClone.transform.Find ("value").GetComponent<UILabel> ();
			m_uiLabelValues.Add (uiLabelTmp);
			SetUILabel (m_uiLabelValues[i]);
			goClone.transform.Find ("value").GetComponent<UILabel> ().color = NGuiHelper.ColorTransform (0x0D5500);

			m_uiLabelLimits.Add (goClone.transform.Find ("limit").GetComponent<UILabel> ());
			SetUILabel (m_uiLabelLimits[i]);

			m_uiLabelResults.Add (goClone.transform.Find ("result/grow").GetComponent<UILabel> ());
			SetUILabel2 (m_uiLabelResults[i]);

			m_UpArrows.Add (goClone.transform.Find ("result/uparrow").gameObject);
			m_LowArrows.Add (goClone.transform.Find ("result/lowarrow").gameObject);
		}
		// The template stays only as a source for cloning, so it is hidden once the clones exist.
		goCopy.SetActive (false);

		m_BtnArouseOne = transform.Find ("arouseone/arouseone_btn").gameObject;
		UIEventListener.Get(m_BtnArouseOne).onClick = BtnClick;
		m_uiLabelOne = transform.Find ("arouseone/arouseone_lbl").GetComponent<UILabel> ();
		NGuiHelper.SetLabelFont (m_uiLabelOne, 2, Color.black, "FZHTJW");

		m_BtnArouseTen = transform.Find ("arouseten/arouseten_btn").gameObject;
		UIEventListener.Get(m_BtnArouseTen).onClick = BtnClick;
		m_uiLabelTen = transform.Find ("arouseten/arouseten_lbl").GetComponent<UILabel> ();
		NGuiHelper.SetLabelFont (m_uiLabelTen, 2, Color.black, "FZHTJW");

		m_uiLabelCosts = new List<UILabel>();
		for(int i = 0; i < 5; i++)
		{
			m_uiLabelCosts.Add (transform.Find ("arouse/cost/cost" + i).GetComponent<UILabel> ());
			SetUILabel (m_uiLabelCosts[i]);

			m_uiLabelCosts[i].text = m_Cost[i].ToString();
		}

		List<UILabel> uiLabeltitles = new List<UILabel>();
		for (int i = 0; i < 3; i++) {
			uiLabeltitles.Add(transform.Find ("arouse/choice/lbl" + i).GetComponent<UILabel> ());
		}

		m_DotObjs = new List<GameObject>();
		for(int i = 0; i < 3; i++)
		{
			m_DotObjs.Add(transform.Find ("arouse/choice/dot" + i).gameObject);
			m_DotObjs[i].SetActive(false);
		}

		m_FrameObjs = new List<GameObject>();
		for(int i = 0; i < 3; i++)
		{
			m_FrameObjs.Add(transform.Find("arouse/choice/frame" + i).gameObject);
			UIEventListener.Get (m_FrameObjs[i]).onClick = BtnClick;
		}

		m_uiLabelHave = transform.Find ("havenum").GetComponent<UILabel> ();
		SetUILabel(m_uiLabelHave);

		UIAtlas atlas = UICommon.GetAssetFromDict ("Icons/Equip/CircleAnim").GetComponent<UIAtlas> ();
		m_uiSprCircle = transform.Find ("light").GetComponent<UISprite> ();
		m_uiSprCircle.SetDimensions (150, 150);
		m_uiSprCircle.atlas = atlas;
		// Hidden until a successful roll starts PlayCircleAim.
		m_uiSprCircle.gameObject.SetActive(false);

		m_ProDes = new List<string>();
		UICommon.SetUILayerCurtain(gameObject);
    }

	void Start ()
	{
		// Runs after Awake has filled m_DotObjs; Awake turned every dot off, so only the
		// remembered choice is lit.
		m_DotObjs[m_FrameIndex].SetActive(true);
	}

	void returnBack()
	{
		UIManager.DestroyArouseDialog ();
	}

	void Update ()
	{
		// Re-registered every frame so the escape key closes this dialog through UIManager.
		UIManager.SetEscapeCallback<UI_ArouseDialog>(() => {
			returnBack();
		});
	}

	IEnumerator PlayCircleAim()
	{
		m_uiSprCircle.gameObject.SetActive (true);
		// Steps through sprites named "1" to "18", about 0.0174 s each (roughly 0.31 s in total),
		// and hides the circle after the last frame's wait.
		for (int i = 1; i < 19; i++) {
			m_uiSprCircle.spriteName = i.ToString ();
			yield return new WaitForSeconds(0.017361112f);
			if (i == 18) m_uiSprCircle.gameObject.SetActive (false);
		}
	}

	void SetUILabel(UILabel uiLabel)
	{
		uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		uiLabel.pivot = UIWidget.Pivot.Left;
		uiLabel.alignment = NGUIText.Alignment.Left;
	}
	void SetUILabel2(UILabel uiLabel)
	{
		uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		uiLabel.pivot = UIWidget.Pivot.Right;
		uiLabel.alignment = NGUIText.Alignment.Right;
	}

	/// <summary>
	/// Entry point after Awake: caches the index, loads ratios, fills the static labels, then picks
	/// roll mode or result mode.
	/// </summary>
	public void initData(int equipIndex)
	{
		m_EquipIndex = equipIndex;
		NTM_Equipment equip = EquipWrapper.GetPlayerEquipByIndex (m_EquipIndex);
		int equipid = equip.id;
		tbl_EquipInfo info = EquipWrapper.FindEquipInfo (equipid);
		m_Ratios = new float[] { info.PotentialRatio1, info.PotentialRatio2, info.PotentialRatio3, info.PotentialRatio4 };

		m_uiLabelName.text = ResWrapper.GetName (equipid, false);
		NGuiHelper.SetItemRareWithOutline(m_uiLabelName, info.Rare, true);

		NGuiHelper.ChangeIconByID (m_uiSprIcon, equipid);
		NGuiHelper.ChangeSmallFrameByID (m_uiSprFrame, equipid);

		m_uiLabelLevel.text = "Lv." + equip.level;

		List<string> strs = EquipWrapper.GetEquipArouseProName (m_EquipIndex);
		// A list longer than four would index past the cloned rows.
		for (int i = 0; i < strs.Count; i++) {
			m_uiLabelPros [i].text = strs [i];
		}

		List<int> arousePro = EquipWrapper.GetEquipArouseProLimit (m_EquipIndex);
		for (int i=0; i < arousePro.Count; i++) {
			m_uiLabelLimits [i].text = string.Format(GameData.GetLocalText("UI_ArouseDialog", "upperLimit"),arousePro[i]);
		}

		// A pending roll counts only if it belongs to this equipment; otherwise the dialog opens
		// in roll mode even when another equipment has one stored.
		if (PlayerData.ActiveIndex == m_EquipIndex && PlayerData.ActiveInfo != null) {
			m_ActiveInfo = PlayerData.ActiveInfo;
			initResultData ();
		} else {
			initArouseData ();
		}
	}

	void initArouseData()
	{
		m_uiLabelOne.text = GameData.GetLocalText ("UI_ArouseDialog", "activeOnce");
		m_uiLabelTen.text = GameData.GetLocalText ("UI_ArouseDialog", "activeTen");

		for (var i=0; i < m_UpArrows.Count; i++) {
			// Hides each row's whole result group (the arrows' parent) and shows the limit text
			// instead.
			m_UpArrows [i].transform.parent.gameObject.SetActive (false);
			m_uiLabelLimits [i].gameObject.SetActive (true);
		}

		InitBaseData ();
	}

	void initResultData()
	{
		m_uiLabelOne.text = GameData.GetLocalText ("UI_ArouseDialog", "cancel");
		m_uiLabelTen.text = GameData.GetLocalText ("UI_ArouseDialog", "accept");

		for (var i=0; i < m_UpArrows.Count; i++) {
			m_uiLabelLimits [i].gameObject.SetActive (false);
		}

		// Cleared so that repeated rolls do not pile up lines from earlier previews.
		m_ProDes.Clear ();

		NTM_Equipment equip = EquipWrapper.GetPlayerEquipByIndex (m_EquipIndex);
		int[] PotentialPool = equip.PotentialPool;
		// An equipment with no pool yet is treated as four zero values.
		if (PotentialPool == null) {
			PotentialPool = new int[4];
		}

		for (int i = 0; i < m_uiLabelResults.Count; i++) {
			// Delta is the displayed bonus after the roll minus the displayed bonus now. For
			// example, roll 5, pool 10 and ratio 1.5 give (int)22.5 = 22 minus (int)15 = 15, so
			// delta is 7.
			int delta = (int)((m_ActiveInfo[i] + PotentialPool[i]) * m_Ratios[i]) - (int)(PotentialPool[i] * m_Ratios[i]);

			if (delta != 0) {
				string strDesTmp = string.Empty;

				m_UpArrows[i].transform.parent.gameObject.SetActive (true);
				if (delta > 0) {
					m_UpArrows[i].SetActive (true);
					m_LowArrows[i].SetActive (false);
					m_uiLabelResults[i].text = "+" + delta;
					m_uiLabelResults[i].color = NGuiHelper.ColorTransform(0x0D5500);

					strDesTmp = m_uiLabelPros[i].text + "+" + delta;
				} else {
					m_UpArrows[i].SetActive (false);
					m_LowArrows[i].SetActive (true);
					m_uiLabelResults[i].text = delta.ToString ();
					m_uiLabelResults[i].color = Color.red;

					// delta already carries its minus sign; the bracket tags colour the line in
					// NGUI markup.
					strDesTmp = "[ff3b3b]" + m_uiLabelPros[i].text + delta + "[-]";
				}

				m_ProDes.Add(strDesTmp);
			} else {
				// Rows whose displayed value would not change show no arrow or number.
				m_UpArrows[i].transform.parent.gameObject.SetActive (false);
			}
		}

		InitBaseData ();
	}

	void InitBaseData()
	{
		// The remaining count of item 55003 is appended to the localised prefix.
		m_uiLabelHave.text = GameData.GetLocalText ("UI_ArouseDialog", "left") + ItemWrapper.GetItemCount (55003);
		NTM_Equipment equip = EquipWrapper.GetPlayerEquipByIndex (m_EquipIndex);
		int[] PotentialPool = equip.PotentialPool;
		if (PotentialPool == null) {
			PotentialPool = new int[4];
		}
		for(int i = 0; i < m_uiLabelValues.Count; i++){
			// Shows the current bonus as pool × ratio truncated; a pool with fewer than four
			// entries would throw here.
			m_uiLabelValues[i].text = "+" + ((int)(PotentialPool[i] * m_Ratios[i])).ToString();
		}

		initCostData ();
	}

	/// <summary>
	/// Marks each cost label red when the player holds less than one roll's worth. This only
	/// colours the labels; BtnClick does the real checks, including the ×10 case.
	/// </summary>
	void initCostData()
	{
		int count = ItemWrapper.GetItemCount (55003);
		if (count < m_Cost [0]) {
			m_uiLabelCosts [0].color = Color.red;
		} else {
			m_uiLabelCosts [0].color = Color.black;
		}
		if (count < m_Cost [2]) {
			m_uiLabelCosts [2].color = Color.red;
		} else {
			m_uiLabelCosts [2].color = Color.black;
		}
		if (count < m_Cost [4]) {
			m_uiLabelCosts [4].color = Color.red;
		} else {
			m_uiLabelCosts [4].color = Color.black;
		}
		if (PlayerData.Coin < m_Cost [1]) {
			m_uiLabelCosts [1].color = Color.red;
		} else {
			m_uiLabelCosts [1].color = Color.black;
		}
		if (PlayerData.Diamond < m_Cost [3]) {
			m_uiLabelCosts [3].color = Color.red;
		} else {
			m_uiLabelCosts [3].color = Color.black;
		}
	}

	void EquipArouse(int combo)
	{
		// combo 0 is a single roll and 1 is a ten-roll; the current m_FrameIndex is sent as the
		// chosen cost option.
		HttpCmd st = HttpCmd.CmdActiveEquip (m_EquipIndex, m_FrameIndex, combo);
		StartCoroutine (HttpBase.SendMsg (st, delegate(HttpResult ret, string strJson) {
			Debug.Log("EquipArouse: " + strJson);
			PELVATIA_EquipArouse r = GameJson.ToObject<PELVATIA_EquipArouse>(strJson);
			if(ret == HttpResult.Success) {
				if(r.rt == (int)HttpResult.Success){
					PlayerData.UpdateItemChange(r.ItemChange, strJson);
					// The result is kept in PlayerData as well, so a reopened dialog for the same
					// equipment comes back in result mode.
					m_ActiveInfo = r.ActiveInfo;

					PlayerData.ActiveInfo = r.ActiveInfo;
					PlayerData.ActiveIndex = m_EquipIndex;

					initResultData();
					// The circle animation plays only after the labels switch to the preview.
					StartCoroutine(PlayCircleAim());
				} else {
					Debug.Log(r.err);
				}
			}
		}));
	}

	void EquipConfirm(int type)
	{
		// type 1 comes from the cancel button and 0 from the accept button; only 0 shows the
		// floating bonus tips.
		HttpCmd st = HttpCmd.CmdConfirmActive (type);
		StartCoroutine (HttpBase.SendMsg (st, delegate(HttpResult ret, string strJson) {
			Debug.Log("EquipLvup: " + strJson);
			PELVATIA_EquipArouse r = GameJson.ToObject<PELVATIA_EquipArouse>(strJson);
			if(ret == HttpResult.Success) {
				if(r.rt == (int)HttpResult.Success){
					PlayerData.UpdateItemChange(r.ItemChange, strJson);

					initArouseData();
					// Refreshes the sibling equipment panel, which must exist under the same
					// parent or this line throws.
					transform.parent.Find("UI_EquipPowerUp").GetComponent<UI_EquipPowerUp>().ResetData(m_EquipIndex);

					if (type == 0) {
						UI_UpTips.CreateBuoyAim (m_uiSprIcon.gameObject, m_ProDes);
					}

					// Clears the pending roll so no dialog reopens it.
					PlayerData.ActiveIndex = 0;
					PlayerData.ActiveInfo = null;
				} else {
					Debug.Log(r.err);
				}
			}
		}));
	}

	void BtnClick(GameObject obj)
	{
		if (obj == m_BtnBack) {
			returnBack ();
		}
		else if (obj == m_BtnArouseOne)
		{
			// The button's current label acts as the mode flag: the roll text means roll mode,
			// anything else means the button is Cancel.
			if (m_uiLabelOne.text.Equals (GameData.GetLocalText ("UI_ArouseDialog", "activeOnce"))) {
				int count = ItemWrapper.GetItemCount (55003);
				// The checks run in order: property limit, then item count for the chosen option,
				// then Coin (option 1) or Diamond (option 2); the request is sent only when all
				// pass.
				if (EquipWrapper.IsEquipArouseToProLimit (m_EquipIndex)) {
					UI_Tips.MessageHint (gameObject, GameData.GetLocalText ("UI_ArouseDialog", "equipMax"));
				} else if (m_FrameIndex == 0 && count < m_Cost [0] ||
					m_FrameIndex == 1 && count < m_Cost [2] ||
					m_FrameIndex == 2 && count < m_Cost [4]) {
					UI_Tips.MessageHint (gameObject, GameData.GetLocalText ("UI_ArouseDialog", "notEnoughStone"));
				} else if (m_FrameIndex == 1 && PlayerData.Coin < m_Cost [1]) {
					// Once the coin dialog returns, the cost colours are recomputed in case Coin
					// changed.
					UI_GoldStone.CreateNoCoinGoGoldUI (() => {
						initCostData();
					}
					, null);
				} else if (m_FrameIndex == 2 && PlayerData.Diamond < m_Cost [3]) {
					
					UI_ConfirmDialog.CreateNoDiamondGoRechargeUI (null);
				} else {
					EquipArouse(0);
				}
			} else {
				EquipConfirm(1);
			}
		}
		else if (obj == m_BtnArouseTen)
		{
			// Same flow as the single roll, with every price multiplied by ten. In result mode
			// this button means Accept.
			if (m_uiLabelTen.text.Equals (GameData.GetLocalText ("UI_ArouseDialog", "activeTen"))) {
				int count = ItemWrapper.GetItemCount (55003);
				if (EquipWrapper.IsEquipArouseToProLimit (m_EquipIndex)) {
					UI_Tips.MessageHint (gameObject, GameData.GetLocalText ("UI_ArouseDialog", "equipMax"));
				} else if (m_FrameIndex == 0 && count < 10 * m_Cost [0] ||
					m_FrameIndex == 1 && count < 10 * m_Cost [2] ||
					m_FrameIndex == 2 && count < 10 * m_Cost [4]) {
					UI_Tips.MessageHint (gameObject, GameData.GetLocalText ("UI_ArouseDialog", "notEnoughStone"));
				} else if (m_FrameIndex == 1 && PlayerData.Coin < 10 * m_Cost [1]) {
					UI_GoldStone.CreateNoCoinGoGoldUI (() => {
						initCostData();
					}
					, null);
				} else if (m_FrameIndex == 2 && PlayerData.Diamond < 10 * m_Cost [3]) {

					UI_ConfirmDialog.CreateNoDiamondGoRechargeUI (null);
				} else {
					EquipArouse(1);
				}
			} else {
				EquipConfirm(0);
			}
		}
		else
		{
			// Any other click is one of the three choice frames; selecting a different one moves
			// the dot and updates the shared static index.
			for(int i = 0; i < m_FrameObjs.Count; i++)
			{
				if(obj == m_FrameObjs[i])
				{
					if(i!=m_FrameIndex)
					{
						m_DotObjs[m_FrameIndex].SetActive(false);
						m_DotObjs[i].SetActive(true);
						m_FrameIndex = i;
					}
				}
			}
		}
	}

	public static List<string> GetResName()
	{
		return new List<string> {"Equipment/UI_ArouseDialog"};
	}

	void OnDestroy()
	{
		UIManager.RemoveDict<UI_ArouseDialog> ();
		// Releases the same resource list that GetResName reports.
		UICommon.ReleaseAssetFromDict (GetResName ());
	}
}
