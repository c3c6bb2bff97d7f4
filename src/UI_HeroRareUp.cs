/*
 * Shows the six food items a hero needs to raise its rare and sends the upgrade request. Awake
 * clones one hidden food template into six slots and routes every clickable part to BtnClick, and
 * initData fills those slots from the hero's food info. BtnClick either starts the rare-up request
 * or opens a screen for the clicked food. A successful reply runs the rareUp coroutine, which
 * flies icon copies away and then shows a success dialog whose callback restores the parent
 * UI_Hero. m_BtnIsOperational blocks clicks during that sequence, and initData must run before any
 * click because it sets m_HeroId and m_FoodInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_HeroRareUp : MonoBehaviour
{
    public UI_HeroRareUp()
    {
    }
	/// <summary>
	/// Click target for the rare-up request; BtnClick compares the clicked object against it to
	/// choose the request path.
	/// </summary>
	private GameObject m_BtnRareUp;
	private GameObject m_FoodObj;
	/// <summary>
	/// Set by initData; BtnClick reads Item, Number and Lvlimit from it, so it is null until
	/// initData has run.
	/// </summary>
	private tbl_FoodInfo m_FoodInfo;
    private int m_HeroId;

	private UISprite m_Circle;

	//List of Food Items
	private GameObject[] m_ItemList = new GameObject[6];

	// List of Icons
	private GameObject[] m_IconList = new GameObject[6];

	// End Position
	private Vector3 EndPos = new Vector3(510f, -80f, 0);

	// Flag to know whether  button can be clicked
	private bool m_BtnIsOperational = true;

    /// <summary>
    /// Resource list for this panel plus UI_HeroCircle's; OnDestroy releases the same list.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> res = new List<string>();
        res.Add("Hero/UI_HeroRareUp");
		res.AddRange(UI_HeroCircle.GetResName());
        return res;
    }

	void OnDestroy()
	{
		UIManager.RemoveDict<UI_HeroRareUp>();
        UICommon.ReleaseAssetFromDict(UI_HeroRareUp.GetResName());
	}

	private void Awake()
	{
		m_BtnRareUp = transform.Find("liaoli/shengjiebutton/sj_anniu").gameObject;
		UIEventListener.Get(m_BtnRareUp).onClick = BtnClick;

		transform.Find("liaoli/shengjiebutton/anniu").gameObject.GetComponent<UIButton>().enabled = false;
		transform.Find("liaoli/shengjiebutton/anniu").gameObject.SetActive(false);

		// The template gets a collider the size of its "meishi_bg" sprite so it can be clicked.
		// Because it is set up before copying, each copy has a collider too. The template is then
		// hidden.
		m_FoodObj = transform.Find("liaoli/zuobiao/shiwu1").gameObject;
		m_FoodObj.transform.Find("shiwumingzi_wenzi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
		UISprite m_PhotoBG = transform.Find("liaoli/zuobiao/shiwu1/meishi_bg").GetComponent<UISprite>();
		BoxCollider collider = m_FoodObj.AddComponent<BoxCollider>();
		collider.size = new Vector3(m_PhotoBG.width, m_PhotoBG.height, 1);
		m_FoodObj.SetActive(false);
		
		// Slot 0 reuses the template's own position; the other five come from marker objects,
		// taken in the order listed here rather than by their number suffix.
		Vector3[] pos = new Vector3[6]{
			m_FoodObj.transform.localPosition,
            transform.Find("liaoli/zuobiao/zoubiao2").localPosition,
            transform.Find("liaoli/zuobiao/zoubiao5").localPosition,
            transform.Find("liaoli/zuobiao/zoubiao3").localPosition,
            transform.Find("liaoli/zuobiao/zoubiao6").localPosition,
            transform.Find("liaoli/zuobiao/zoubiao4").localPosition,
 		};

		// Create 6 foodItems
		for (int i = 0; i < 6; i++)
		{
			GameObject newItem = NGuiHelper.CopyObj(m_FoodObj, "Food" + i);
			newItem.SetActive(true);
			newItem.transform.localPosition = pos[i];
			UIEventListener.Get(newItem).onClick = BtnClick;
			UIEventListener.Get(newItem.transform.Find("jia/jia1").gameObject).onClick = BtnClick;
			UIEventListener.Get(newItem.transform.Find("jia/jia2").gameObject).onClick = BtnClick;
			UIEventListener.Get(newItem.transform.Find("kuang/kuang_bg").gameObject).onClick = BtnClick;
			m_ItemList[i] = newItem;
		}
		// The "guangxiao" sprite becomes a hidden template for CircleAim: it is resized, drawn 200
		// depth above its old value and given the CircleAnim atlas.
		UIAtlas atlas = UICommon.GetAssetFromDict("Icons/Equip/CircleAnim").GetComponent<UIAtlas>();
		m_Circle = transform.Find("liaoli/zuobiao/guangxiao").GetComponent<UISprite>();
		m_Circle.SetDimensions(150, 150);
		m_Circle.depth += 200;
		m_Circle.atlas = atlas;
		m_Circle.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Clones the hidden circle template over slot index, shifted by (-5, 6), and plays it. The
	/// coroutine runs on UIManager's coroutine host rather than on this component.
	/// </summary>
	public void CircleAim(int index)
	{
		GameObject CircleAim = Instantiate(m_Circle.gameObject);
		CircleAim.transform.parent = m_Circle.transform.parent;
		CircleAim.transform.localScale = m_Circle.transform.localScale;
		CircleAim.transform.localPosition = m_ItemList[index].transform.localPosition + new Vector3(-5, 6, 0);
		UIManager.GetCoroutineHost().StartCoroutine(PlayCircleAim(CircleAim.GetComponent<UISprite>()));
	}

	/// <summary>
	/// Shows frames "1" to "18", each for about 0.0174 s (about 0.31 s in all), then destroys the
	/// clone after the last wait.
	/// </summary>
	IEnumerator PlayCircleAim(UISprite spr)
	{
		spr.gameObject.SetActive(true);

		for (int i = 1; i < 19; i ++)
		{
			spr.spriteName = i.ToString();
			yield return new WaitForSeconds(0.017361112f);
			if (i == 18)
			{
				Destroy(spr.gameObject);
			}
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// Rebuilds the panel for the hero set by the last initData call.
	/// </summary>
	public void ResetData()
	{
		initData(m_HeroId);
	}

	public void initData(int id)
	{
		transform.Find("liaoli/tishi").gameObject.SetActive(false);

		m_HeroId = id;
		tbl_HeroInfo info = HeroWrapper.FindHeroInfo(id);
		NTM_Hero hero = HeroWrapper.GetHeroByID(id);
		m_FoodInfo = ItemWrapper.GetHeroFoodList(id);

		// Init foodItems
		for (int i = 0; i < 6; i++)
		{
			// Each slot is renamed to its item id, so a slot's name shows which food it holds.
			m_ItemList[i].name = m_FoodInfo.Item[i].ToString();
			m_ItemList[i].transform.Find("shiwumingzi_wenzi").GetComponent<UILabel>().text = ResWrapper.GetName(m_FoodInfo.Item[i]);

			UISprite sprIcon = m_ItemList[i].transform.Find("kuang/tubiao").GetComponent<UISprite>();
			NGuiHelper.ChangeIconByID(sprIcon, m_FoodInfo.Item[i]);
			UISprite kuang = m_ItemList[i].transform.Find("kuang/tubiaokuang").GetComponent<UISprite>();
			NGuiHelper.ChangeSmallFrameByID(kuang, m_FoodInfo.Item[i]);
			GameObject goAdd2 = m_ItemList[i].transform.Find("jia/jia2").gameObject;
			goAdd2.SetActive(false);
			GameObject goAdd1 = m_ItemList[i].transform.Find("jia/jia1").gameObject;
			GameObject goLimit = m_ItemList[i].transform.Find("kepenren_wenzi").gameObject;
			goLimit.SetActive(false);
			GameObject goCanNotUse = m_ItemList[i].transform.Find("keshiyong_wenzi").gameObject;
			goCanNotUse.SetActive(false);

			UILabel num = m_ItemList[i].transform.Find("dengjibuzu_wenzi").GetComponent<UILabel>();
			int oldNum = ItemWrapper.GetItemCount(m_FoodInfo.Item[i]);
			int needNum = m_FoodInfo.Number[i];

			// For item 50002 the label shows only the required count. Every other item shows
			// owned/needed; for example, 3 owned and 5 needed gives "3/5".
			if (m_FoodInfo.Item[i] == 50002)
			{
				num.text = needNum.ToString();
			}
			else
			{
				num.text = oldNum + "/" + needNum;
			}

			// At max rare every icon is greyed, its add marker is hidden and the count label is
			// hidden. Below max, enough stock gives a yellow count and a full-colour icon, while
			// too little gives a red count, a grey icon and a visible "jia1" add marker.
			if (hero.Rare >= GameConfig.maxRare)
			{
				sprIcon.color = new Color(0.5f, 0.5f, 0.5f);
				goAdd1.SetActive(false);
				num.gameObject.SetActive(false);
			}
			else
			{
				num.gameObject.SetActive(true);
				if (oldNum >= needNum)
				{
					num.color = Color.yellow;
					sprIcon.color = new Color(1f, 1f, 1f);
					goAdd1.SetActive(false);
				}
				else
				{
					num.color = Color.red;
					sprIcon.color = new Color(0.5f, 0.5f, 0.5f);
					goAdd1.SetActive(true);
				}
			}
		}

		// LvLimit used to rare up
		
		UILabel lvLimit = transform.Find("liaoli/xqdji_wenzi").GetComponent<UILabel>();
		// At max rare the level text, the rare-up button, its "shengjie_wz" label and every count
		// text are cleared or hidden, and "tishi" is shown. Otherwise the required level is shown
		// in red when the hero's level is below Lvlimit.
		if (hero.Rare >= GameConfig.maxRare)
		{
			transform.Find("liaoli/xqdji_wenzi").GetComponent<UILabel>().text = string.Empty;
			m_BtnRareUp.gameObject.SetActive(false);
			m_BtnRareUp.transform.parent.Find("shengjie_wz").gameObject.SetActive(false);
			for (int i = 0; i < 6; i++)
			{
				m_ItemList[i].transform.Find("dengjibuzu_wenzi").GetComponent<UILabel>().text = string.Empty;
			}

			transform.Find("liaoli/tishi").gameObject.SetActive(true);
		}
		else
		{
			m_BtnRareUp.gameObject.SetActive(true);
			m_BtnRareUp.transform.parent.Find("shengjie_wz").gameObject.SetActive(true);
			lvLimit.text = string.Format(GameData.GetLocalText("UI_HeroRareUp", "NeedLv"), m_FoodInfo.Lvlimit);
			if (hero.level < m_FoodInfo.Lvlimit)
			{
				lvLimit.color = Color.red;
			}
			else
			{
				lvLimit.color = Color.white;
			}
		}

		// Clear old Icons to have a new one
		for (int i = 0; i < m_IconList.Length; i++)
		{
			if (m_IconList[i] != null)
			{
				Destroy(m_IconList[i]);
			}
		}

		// Make a copy of the Icon
		for (int i = 0; i < 6; i ++)
		{
			GameObject goIcons = m_ItemList[i].transform.Find("kuang").gameObject;
			GameObject newIcon = Instantiate(goIcons);
			// Each copy is parented under its slot and named "icon". BtnClick finds it under the
			// slot by that name to match clicks on its "kuang_bg".
			newIcon.transform.parent = goIcons.transform.parent;
			newIcon.name = "icon";
			newIcon.transform.localPosition = goIcons.transform.localPosition;
			newIcon.transform.localScale = new Vector3(1f, 1f, 1f);
			UISprite kuang = m_ItemList[i].transform.Find("kuang/tubiaokuang").GetComponent<UISprite>();
			UIEventListener.Get(newIcon.transform.Find("kuang_bg").gameObject).onClick = BtnClick;
			m_IconList[i] = newIcon;
		}
	}

	/// <summary>
	/// Sends the upgrade request for the hero's index. Item changes, the sound, the animation and
	/// the one-time HeroRareUp user flag apply only when both the transport result and the reply's
	/// rt equal Success; otherwise only the log runs.
	/// </summary>
	private void RareUp()
	{
		HttpCmd cmd = HttpCmd.CmdHeroUpgrade(HeroWrapper.GetHeroByID(m_HeroId).index);
		StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
		{
			Debug.Log("HeroRareUp: " + strJson);

			if (ret == HttpResult.Success)
			{
				PELVATIA_Common r = GameJson.ToObject<PELVATIA_Common>(strJson);

				if (r.rt == (int)HttpResult.Success)
				{
					Tools.PlaySoundByObjPath("HeroRareUp");

					PlayerData.UpdateItemChange(r.ItemChange, strJson);

					rareUpContent();

					if (!PlayerData.GetFlagValue(UserData.UserKey.HeroRareUp))
					{
						UserData.SetUserData(UserData.UserKey.HeroRareUp, true);
					}
				}
				else
				{
					Debug.Log(r.err);
				}
			}
		}));
	}

	// Play all animation effects
	private IEnumerator rareUp()
	{
		m_BtnIsOperational = false;
		UI_Hero uiHero = transform.parent.GetComponent<UI_Hero>();
		uiHero.SetBtnIsOperate(false);
		uiHero.StartRareUpAnim();
		for (int i = 0; i < m_IconList.Length; i++)
		{
			// Icons form two columns and three rows: i=0 goes to (510,-80), i=1 to (356,-80), i=2
			// to (510,42) and i=5 to (356,164). Each starts 0.1 s after the previous one, so the
			// last finishes at 1.0 s, within the 1.1 s wait below.
			ActionMoveTo moveTo = new ActionMoveTo(0.5f, EndPos + new Vector3(-154 * (i % 2), 122 * (i / 2), 0f));
			ActionScaleTo scaleTo = new ActionScaleTo(0.5f, new Vector3(0.3f, 0.3f, 0.3f));
			ActionInterval delay = new ActionInterval(i * 0.1f);
			iAction.AddAction(m_IconList[i], new ActionSequence(delay, moveTo));
			iAction.AddAction(m_IconList[i], new ActionSequence(delay, scaleTo));
		}

		yield return new WaitForSeconds(1.1f);

		for (int i = 0; i < m_IconList.Length; i++)
		{
			m_IconList[i].SetActive(false);
		}

		yield return new WaitForSeconds(0.9f);
		// The parent hero screen's resources and the success dialog's resources are loaded before
		// the dialog is shown.
		List<string> name = UI_Hero.GetResName();
		name.AddRange(UI_SuccessDialog2.GetResName());
		StartCoroutine(UICommon.LoadUIRes(name, () =>
		{
			UI_SuccessDialog2 success = UIManager.GetSuccessDialog2();
			UICommon.SetUILayerCurtain(success.gameObject);
			// Closing the dialog refreshes UI_Hero, re-enables its buttons, removes its rare-up
			// effect and unblocks this panel.
			success.InitHeroRareUp(m_HeroId, () =>
			{
				uiHero.ResetData(m_HeroId, false, true);
				uiHero.SetBtnIsOperate(true);
				uiHero.DestroyRareUpEffect();

				m_BtnIsOperational = true;
			});

			NGuiHelper.NGuiPopup(success.gameObject);
		}));
	}

	// Called after a successful rare up
	private void rareUpContent()
	{
		// To Start display of animation
		StartCoroutine(rareUp());
	}

	private void BtnClick(GameObject button)
	{
		if (!m_BtnIsOperational)
		{
			return;
		}

		if (button == m_BtnRareUp)
		{
			NTM_Hero hero = HeroWrapper.GetHeroByID(m_HeroId);

			// Food stock is checked before hero level, so a hero short on both gets only the
			// missing-item hint.
			if(! HeroWrapper.IsHeroFoodEnough(m_HeroId))
            {
				UI_Tips.MessageHint(null, GameData.GetLocalText("UI_HeroRareUp", "notEnoughItem"));
			}
			else if (hero.level < m_FoodInfo.Lvlimit)
			{
				UI_Tips.MessageHint(null, string.Format(GameData.GetLocalText("UI_HeroRareUp", "NeedLvToRareUp"), m_FoodInfo.Lvlimit));
			}
			else
			{
				RareUp();
			}
		}
		else
		{
			for (int i = 0; i < m_ItemList.Length; i++)
			{
				// A click matches a slot through the slot itself, its add markers, its frame
				// background or the background of its "icon" copy. The null check covers the case
				// where no copy exists yet.
				if (button == m_ItemList[i]
					|| button == m_ItemList[i].transform.Find("jia/jia1").gameObject
					|| button == m_ItemList[i].transform.Find("jia/jia2").gameObject
					|| button == m_ItemList[i].transform.Find("kuang/kuang_bg").gameObject
					|| (m_ItemList[i].transform.Find("icon") != null && button == m_ItemList[i].transform.Find("icon/kuang_bg").gameObject))
				{
					// The index is copied into a local so the load callback below captures this
					// slot.
					int index = i;
					// Item 50002 opens the gold screen instead of the food list and rebuilds this
					// panel when that screen's callback runs.
					if(m_FoodInfo.Item[index] == 50002){
						UI_GoldStone.CreateNoCoinGoGoldUI(()=>{
							initData(m_HeroId);
						});
						return;
					}
					//Food List
					StartCoroutine(UICommon.LoadUIRes(UI_FoodLv4.GetResName(),()=>{
						UI_FoodLv4 foodLv4 = UIManager.GetFoodLv4();
                        foodLv4.transform.Find("foodLv4").localPosition = new Vector3(0, foodLv4.transform.Find("foodLv4").localPosition.y,0);
						foodLv4.transform.Find("foodLv4/shiwutubiaoxinx/ScrollView/shiwutubiaoxinxi1").gameObject.SetActive(false);
						foodLv4.initData(m_FoodInfo, m_HeroId, index);
						foodLv4.setCompSrcCurItemActive(true);
						UICommon.SetUILayerCurtain(foodLv4.gameObject);
					}));
					return;
				}
			}
		}
	}
}
