/*
 * Shows a popup with an icon chosen by ID over a gray shade and a rotating light effect. Clicking
 * the shade or pressing escape runs returnBack. returnBack loads the battle-end resources,
 * destroys this popup and pops up the battle-end window in PvPEnd mode. InitData sets the time
 * that gates dismissal. LabelShow reveals the prompt that Awake hides. OnDestroy unregisters the
 * popup and releases every asset GetResName lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_ArenaTop : MonoBehaviour {
	private GameObject m_BtnBack;

	private long CreateTime;

	public UI_ArenaTop() {
	}

	public static List<string> GetResName() {
		var list = new List<string>();

		list.Add("Arena/UI_ArenaTop");
		list.AddRange((UI_PubsBackground.GetResName()));

		return list;
	}

	private void OnDestroy() {
		UIManager.RemoveDict<UI_ArenaTop>();

		UICommon.ReleaseAssetFromDict(GetResName());
	}

	// Use this for initialization
	private void Awake() {
		var list = new List<UIAnchor>();
		list.Add(transform.Find("jixuduihua").gameObject.GetComponent<UIAnchor>());
		UICommon.SetAnchorPosByScreen(list, gameObject, null, true);
		// The returned shade object acts as the dismiss button.
		m_BtnBack = UIManager.GrayShade(-1, gameObject, 0.7f);
		UIEventListener.Get(m_BtnBack).onClick = BtnClick;
		transform.Find("jixuduihua").gameObject.SetActive(false);
		UI_PubsBackground.GetLight(transform.Find("guangxiao").gameObject, 0.3f);
		iAction.AddAction(transform.Find("guangxiao").gameObject,new ActionForever(new ActionRotateBy(1,Quaternion.Euler(new Vector3(0,0,45)))));
	}

	public void InitData(int ID) {
		var icon = transform.Find("jinse/duizhangtouxiang1").GetComponent<UISprite>();
		NGuiHelper.ChangeIconByID(icon, ID, string.Empty, false, false);
		NGuiHelper.SetSpriteMask2(icon, "mask_MainUI");
		CreateTime = PlayerData.SystemTime;
	}

	public void LabelShow() {
		transform.Find("jixuduihua").gameObject.SetActive(true);
	}

	private void Start() {
	}

	private void BtnClick(GameObject obj) {
		if (obj == m_BtnBack) {
			Debug.Log("m_BtnBack");
			returnBack();
		}
	}

	private void returnBack() {
		// Dismissal is ignored until SystemTime exceeds CreateTime by more than 3000. For example,
		// CreateTime 10000 passes only from 13001 onward. If InitData never ran, CreateTime is 0
		// and the guard passes at once.
		if (CreateTime + (3 * 1000) < PlayerData.SystemTime) {
			StartCoroutine(UICommon.LoadUIRes(UI_PVPBattleEnd.GetResName(), () => {
				UIManager.DestroyArenaTop();

				var battleWin = UIManager.GetPVPBattleEnd();
				NGuiHelper.NGuiPopup(battleWin.transform.Find("jiemian").gameObject, new ActionCallback(delegate {
					battleWin.ShowMode(PvPEndOpenType.PvPEnd);
				}));
			}, null));
		}
	}

	private void Update() {
		// Registered every frame, so escape always goes through the same delayed returnBack.
		UIManager.SetEscapeCallback<UI_ArenaTop>(delegate {
			returnBack();
		});
	}
}
