/*
 * Shows a hero morph panel. A label and a bar compare PlayerData.ActiveStar with the count that
 * GameData.GetStarPanelTimes returns for the hero's next star, and a button sends a star-upgrade
 * request. Awake caches the widgets and hides unused parts, and InitData must run after it to fill
 * in the text, the bar width and the button state. A click rechecks the level gate and the count
 * before HeroStarUpgrade sends the request, and Start draws the panel one depth above the hero
 * star-up panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_HeroMorph : MonoBehaviour
{
    public UI_HeroMorph()
    {
    }
	private GameObject m_BtnMorph;
	private UILabel m_MorphTimes;
	private UISprite m_ScrollBar;

	public static List<string> GetResName()
	{
		return new List<string> { "Hero/UI_HeroMorph" };
	}

	void OnDestroy()
	{
		UIManager.RemoveDict<UI_HeroMorph>();
		UICommon.ReleaseAssetFromDict(UI_HeroMorph.GetResName());
	}

	private void Awake()
	{
		UILabel m_BtnMorphLabel = transform.Find("bianshenzu/qianghuabianshen/biansheni").GetComponent<UILabel>();
		m_BtnMorphLabel.text = GameData.GetLocalText("UI_HeroMorph", "BtnLabel");
		NGuiHelper.SetLabelFont(m_BtnMorphLabel, 1, Color.black, "FZHTJW");

		m_MorphTimes = transform.Find("bianshenzu/juexing/juexingcishu").GetComponent<UILabel>();
		m_MorphTimes.pivot = UIWidget.Pivot.Left;
		m_MorphTimes.overflowMethod = UILabel.Overflow.ResizeFreely;
		m_BtnMorph = transform.Find("bianshenzu/qianghuabianshen/qianghuabianshenanniu").gameObject;
		UIEventListener.Get(m_BtnMorph).onClick = BtnClick;

		m_ScrollBar = transform.Find("bianshenzu/juexing/juexing_xuetiao").GetComponent<UISprite>();
		m_ScrollBar.pivot = UIWidget.Pivot.Left;

		transform.Find("bianshenzu/icon").gameObject.SetActive(false);
		transform.Find("bianshenzu/yingxiongxingxi1").gameObject.SetActive(false);
		transform.Find("bianshenzu/juexing/jinghuashuliang").gameObject.SetActive(false);
	}

	public void InitData()
	{
		// A count of zero or less means there is no further star. The label then shows the
		// max-star text and the button stays disabled.
		int Time2 = GameData.GetStarPanelTimes(HeroWrapper.Player.Star + 1);
		SetMorphTimes(PlayerData.ActiveStar, Time2);
		SetScrollBar(PlayerData.ActiveStar, Time2);

		if (Time2 > 0 && PlayerData.ActiveStar >= Time2)
		{
			m_BtnMorph.GetComponent<UIButton>().isEnabled = true;
		}
		else
		{
			m_BtnMorph.GetComponent<UIButton>().isEnabled = false;
		}
	}

	private void SetMorphTimes(int Time1, int Time2)
	{
		if (Time2 > 0)
		{
			m_MorphTimes.text = string.Format(GameData.GetLocalText("UI_HeroMorph", "Times"), Time1, Time2);
		}
		else
		{
			m_MorphTimes.text = GameData.GetLocalText("UI_HeroMorph", "HeroStarMax");
		}
	}

	private void SetScrollBar(int Time1, int Time2)
	{
		if (Time2 > 0)
		{
			// Example: ActiveStar 3 with Time2 10 gives 0.3, so the bar is drawn sliced at 30% of
			// its current width. Counts above the target clamp to full width, and rates under 0.15
			// use a simple sprite.
			float rate = (float)Time1 / Time2;
			rate = rate > 1.0f ? 1.0f : rate;

			if (rate < 0.15f)
			{
				m_ScrollBar.type = UISprite.Type.Simple;
			}
			else
			{
				m_ScrollBar.type = UISprite.Type.Sliced;
			}

			NGuiHelper.SetSpriteWidth(m_ScrollBar, m_ScrollBar.width * rate);
		}
		else
		{
			NGuiHelper.SetSpriteWidth(m_ScrollBar, m_ScrollBar.width);
		}
	}

	private void Start()
	{
		UIPanel myPanel = gameObject.GetComponent<UIPanel>();
		// Needs the hero star-up panel to exist, since its depth is read here.
		myPanel.depth = UIManager.GetHeroStarUp().GetComponent<UIPanel>().depth + 1;
	}

	private void BtnClick(GameObject obj)
	{
		if (obj == m_BtnMorph)
		{
			List<tbl_MainUIControl> tbl = GameDataBase.GetData<tbl_MainUIControl>();

			for (int i = 0; i < tbl.Count; i++)
			{
				// Rows are matched by localized name and the loop stops at the first match. If no
				// row matches, there is no level gate.
				if (tbl[i].Name == GameData.GetLocalText("UI_HeroMorph", "Biansheng"))
				{
					if (HeroWrapper.Player.level < tbl[i].OpenParam)
					{
						UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_HeroMorph", "UnOpen"));
						return;
					}
					else break;
				}
			}

			int PlayerStarTimes = GameData.GetStarPanelTimes(HeroWrapper.Player.Star + 1);

			// Same comparison as InitData, so a click with too few counts shows a hint and sends
			// nothing.
			if (PlayerData.ActiveStar < PlayerStarTimes)
			{
				UI_Tips.MessageHint(gameObject, GameData.GetLocalText("UI_HeroMorph", "LackTimes"));
				return;
			}
			
			HeroStarUpgrade();
		}
	}

	private void HeroStarUpgrade()
	{
		HttpCmd cmd = HttpCmd.CmdHeroStarUpgrade(HeroWrapper.Player.index);
		StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
		{
			Debug.Log("HeroStarUpgrade: " + strJson);

			// A transport failure or a non-success rt only logs, so the button stays enabled.
			if (ret == HttpResult.Success)
			{
				PELVATIA_Common r = GameJson.ToObject<PELVATIA_Common>(strJson);

				if (r.rt == (int)HttpResult.Success)
				{
					UIManager.GetHero().heroStarUpgradeContent();
					m_BtnMorph.GetComponent<UIButton>().isEnabled = false;
				}
				else
				{
					Debug.Log(r.err);
				}
			}
		}));
	}

    private void Update()
    {
    }
}
