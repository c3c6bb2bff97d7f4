/*
 * Pause screen shown during a battle, with a continue button and a give-up button that share one
 * click handler. Awake hides give-up and centres continue for plunder mode (when player flag 11 is
 * unset), course stages and guild battles. Continue restores the time scale saved by SetTimeScale,
 * clears the pause flag and destroys the screen. Give-up branches on battle mode: it loads a
 * scene, opens a confirm dialog that sends a server request, or opens home. In guild battles,
 * Update refreshes an elapsed-time label every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_BattleHoldOn : MonoBehaviour
{
	public UI_BattleHoldOn()
	{
	}

	public static List<string> GetResName()
	{
		List<string> ls = new List<string>();
		ls.Add("Hero/UI_HeroMorph");
		ls.Add("BattleItem/UI_BattleHoldOn");
		return ls;
	}

	private void OnDestroy()
	{
		// Releases the hero-morph asset listed in GetResName along with this screen's, so both
		// are freed together.
		UIManager.RemoveDict<UI_BattleHoldOn>();
		UICommon.ReleaseAssetFromDict(UI_BattleHoldOn.GetResName());
	}

	private void Awake()
	{
		UICommon.ScreenAutoFit(base.gameObject, true);
		UIManager.GrayShadeBg(-1, base.gameObject, 0.7f);
		this.m_BtnGoOn = base.transform.Find("jixu_but/lv").gameObject;
		UIEventListener.Get(this.m_BtnGoOn).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		this.m_BtnGiveUp = base.transform.Find("tuichu_but/huang").gameObject;
		UIEventListener.Get(this.m_BtnGiveUp).onClick = new UIEventListener.VoidDelegate(this.BtnClick);
		if ((BattleDisp_Util.IsModePlunder && !PlayerData.GetFlagValue(11)) || BattleDisp_Util.IsCourseStage())
		{
			this.SetOneButton();
		}
		if (BattleDisp_Util.IsModeGuildBattle)
		{
			this.SetOneButton();
			int spanTimeSec = GlobalTools.GetSpanTimeSec(StageWrapper.CurStageStartTime);
			// Elapsed seconds are shown as two-digit minutes and seconds, e.g. 125 gives "02" and
			// "05".
			base.transform.Find("xiuxi").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_BattleHoldOn", "time"), (spanTimeSec / 60).ToString("00"), (spanTimeSec % 60).ToString("00"));
		}
	}

	public void SetOneButton()
	{
		this.m_BtnGiveUp.transform.parent.gameObject.SetActive(false);
		// Subtracting the parent's own x moves it to x = 0 and keeps y and z, e.g. 120 becomes 0.
		this.m_BtnGoOn.transform.parent.localPosition -= new Vector3(this.m_BtnGoOn.transform.parent.localPosition.x, 0f, 0f);
	}

	private void Start()
	{
	}

	/// <summary>
	/// Must be called before continue is pressed, or returnBack restores the default 0 and leaves
	/// time stopped.
	/// </summary>
	public void SetTimeScale(float timeScale)
	{
		this.m_TimeScaleBak = timeScale;
	}

	private void BtnClick(GameObject obj)
	{
		if (obj == this.m_BtnGoOn)
		{
			Debug.Log("m_BtnGoOn");
			this.returnBack();
		}
		else if (obj == this.m_BtnGiveUp)
		{
			Debug.Log("m_BtnGiveUp");
			UI_BattleChooseLv3.s_IsContinuousFight = false;
			if (BattleDisp_Util.IsModeGuildBattle)
			{
				// In guild battles, give-up only clears the continuous-fight flag, and the screen
				// stays open.
				return;
			}
			if (BattleDisp_Util.IsModeWorldBoss)
			{
				UIManager.AddLastUI<UI_WorldBoss>();
				UIManager.GetCoroutineHost().StartCoroutine(SceneMgr.SceneSwitch("LV_Battle_boss", true));
				return;
			}
			if (BattleDisp_Util.IsModeTower)
			{
				tbl_StageInfo tbl_StageInfo = StageWrapper.FindStage(BattleTower_Manager.GetNowTowerID());
				string text = tbl_StageInfo.BattleMap + "_tower";
				StageWrapper.LoadBattleScene(text, false);
				return;
			}
			if (BattleDisp_Util.IsModePlunder)
			{
				Debug.Log("IsModePlunder");
				Battle_Manager.PauseFlag = false;
				// Time is nearly stopped while the dialog asset loads, then fully stopped once the
				// dialog is shown.
				Time.timeScale = 0.05f;
				LoadAssetBundle_Callback cb2 = delegate()
				{
					UI_ConfirmDialogModel1 confirmDialogModel = UIManager.GetConfirmDialogModel1();
					confirmDialogModel.InitUI(GameData.GetLocalText("UI_BattleHoldOn", "retreat"), GameData.GetLocalText("UI_BattleHoldOn", "retreat_content"), GameData.GetLocalText("UI_BadgeBag", "Confirm"), delegate()
					{
						HttpCmd cmd = HttpCmd.CmdGiveupplunder();
						UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, delegate(HttpResult ret, string strJson)
						{
							if (ret == HttpResult.Success)
							{
								Debug.Log("Giveupplunder: " + strJson);
								PELVATIA_RobGoldBattleResult robGoldBattleResult = GameJson.ToObject<PELVATIA_RobGoldBattleResult>(strJson);
								// Items are updated and home is opened only if both the transport
								// result and the payload's rt report success; otherwise nothing
								// happens.
								if (robGoldBattleResult.rt == (int)HttpResult.Success)
								{
									PlayerData.UpdateItemChange(robGoldBattleResult.ItemChange, strJson);
									Battle_Manager.OpenHome();
									UI_PVPBattleEnd.s_DrifteBottleBattle = -1;
								}
							}
						}, 0, 6f, true));
					}, null);
					// Raises the dialog panel's depth so it draws above this screen.
					confirmDialogModel.GetComponent<UIPanel>().depth += 910;
					Time.timeScale = 0f;
				};
				base.StartCoroutine(UICommon.LoadUIRes(UI_ConfirmDialogModel1.GetResName(), cb2, null));
			}
			else if (!BattleDisp_Util.IsModePvp)
			{
				Debug.Log("IsNotModePvp");
				Battle_Manager.OpenHome();
			}
		}
	}

	private void returnBack()
	{
		Time.timeScale = this.m_TimeScaleBak;
		Battle_Manager.PauseFlag = false;
		UIManager.DestroyBattleHoldOn();
	}

	private void Update()
	{
		// The escape callback is registered again every frame, so the back key acts as continue.
		UIManager.SetEscapeCallback<UI_BattleItem>(delegate
		{
			this.returnBack();
		});
		if (BattleDisp_Util.IsModeGuildBattle)
		{
			int num = GlobalTools.GetSpanTimeSec(StageWrapper.CurStageStartTime);
			// Clamped so the label never shows a negative time, e.g. when the start time lies in
			// the future.
			if (num < 0)
			{
				num = 0;
			}
			base.transform.Find("xiuxi").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_BattleHoldOn", "time"), (num / 60).ToString("00"), (num % 60).ToString("00"));
		}
	}
	
	private GameObject m_BtnGoOn;
	private GameObject m_BtnGiveUp;
	private float m_TimeScaleBak;
}
