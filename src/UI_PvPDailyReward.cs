/*
 * Shows a daily PvP reward popup. Awake builds the shade, the title and a hidden reward template.
 * InitData writes the dated rank text and clones the template once per reward ID, spacing the
 * copies in a row. The claim button or escape destroys the popup and shows a success hint.
 * OnDestroy unregisters the popup and releases the assets listed by GetResName.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_PvPDailyReward : MonoBehaviour {
	private GameObject m_BtnReward;
	private GameObject m_ObjReward;

	private UILabel m_LblTitel;
	private UI_Taitou m_Title;

	public UI_PvPDailyReward() {
	}

	public static List<string> GetResName() {
		var list = new List<string>();
		list.Add("Arena/UI_PvPDailyReward");
		list.AddRange(UI_Taitou.GetResName());

		return list;
	}

	// Use this for initialization
	private void Awake() {
		UICommon.ScreenAutoFit(gameObject, true);

		UIManager.GrayShade(-1, gameObject, 0.7f);
		m_BtnReward = transform.Find("lingqu_button/lingqujiangli").gameObject;
		UIEventListener.Get(m_BtnReward).onClick = BtnClick;

		m_LblTitel = transform.Find("shuoming").GetComponent<UILabel>();
		m_ObjReward = transform.Find("item/jiangli_icon").gameObject;
		// The template stays hidden and only its copies made in InitData are shown.
		m_ObjReward.SetActive(false);
		var dailyReward = UI_Taitou.InitDate(gameObject, GameData.GetLocalText("UI_PvPDailyReward", "GetReward"), true);
	}


	private void OnDestroy() {
		UIManager.RemoveDict<UI_PvPDailyReward>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}

	private void BtnClick(GameObject obj) {
		if (obj == m_BtnReward) {
			Debug.Log("m_BtnReward");
			returnBack();
		}
	}

	public void InitData(int[] rewardIDs, int[] rewardNums, int rank, long date) {
		var monthAndDay = GlobalTools.GetMonthAndDay(date);
		// Elements 1 and 2 of the date array fill the first two placeholders and rank fills the
		// third.
		m_LblTitel.text = string.Format(GameData.GetLocalText("UI_PvPDailyReward", "Content"),
			monthAndDay[1], monthAndDay[2], rank);

		int GIFTCOUNT = rewardIDs.Length;
		// The spacing between copies is the x gap from the template to the pos1 marker.
		float itemPosDistance = transform.Find("item/pos1").localPosition.x - m_ObjReward.transform.localPosition.x;

		for (int i = 0; i < rewardIDs.Length; i++) {
			GameObject itemReward = NGuiHelper.CopyObj(m_ObjReward, "reward" + i.ToString());
			// The row shifts left by 51 for each extra item. For example, with 3 rewards and a
			// spacing of 102, the offsets are -102, 0 and 102 from the template.
			itemReward.transform.localPosition = m_ObjReward.transform.localPosition +
			                                     new Vector3(
				                                     -51 * (GIFTCOUNT - 1) + itemPosDistance * i,
				                                     0, 0);
			itemReward.SetActive(true);

			var giftIcon = itemReward.transform.Find("baoshi_icon").GetComponent<UISprite>();
			NGuiHelper.ChangeIconByID(giftIcon, rewardIDs[i], string.Empty, false, false);

			var giftFrame = itemReward.transform.Find("baoshiikuang").GetComponent<UISprite>();
			NGuiHelper.ChangeSmallFrameByID(giftFrame, rewardIDs[i], -1);
			var giftBg = itemReward.transform.Find("baoshi_bg").GetComponent<UISprite>();
			NGuiHelper.ChangeIconBackground(giftBg, rewardIDs[i]);

			var gemCountLabel = itemReward.transform.Find("geshu_shuzi").GetComponent<UILabel>();
			// rewardNums is read at each rewardIDs index, so it must be at least as long.
			gemCountLabel.text = "x" + rewardNums[i];
		}
	}

	private void Start() {
	}

	private void returnBack() {
		// Closes the popup, then posts the success hint on the UI root.
		UIManager.DestroyPvPDailyReward();
		UI_Tips.MessageHint(UIManager.GetUIRoot(), GameData.GetLocalText("UI_PvPDailyReward", "GetRewardSuccess"));
	}

	private void Update() {
		UIManager.SetEscapeCallback<UI_PvPDailyReward>(delegate {
			returnBack();
		});
	}
}
