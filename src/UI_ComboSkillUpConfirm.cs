/*
 * Shows a popup comparing a combo skill before and after an upgrade. CreateConfirm requests the UI
 * resources; the load callback then gets the instance from UIManager, fills it with init1 or
 * init2, and pops it up. Both init paths rebuild the "before" state from the current one (one
 * lower Rare, or one lower Star) and pass both states to initUpBlock, which draws icon, frame,
 * stars and name for each side. init1 also fills stat rows by effect type, while init2 hides them
 * and shows the new ability. The close button and Escape both end in returnBack, which destroys
 * the popup through UIManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_ComboSkillUpConfirm : MonoBehaviour 
{
	/// <summary>
	/// The list passed to UICommon.LoadUIRes before the popup can be built.
	/// </summary>
	public static List<string> GetResName()
	{
		List<string> resList = new List<string>();
		
		resList.Add("ComboSkill/UI_ComboSkillUpConfirm");
		
		return resList;
	}

	/// <summary>
	/// ncsInfo is the state after the upgrade. A type of 0 takes init1 (rarity view); any other
	/// value takes init2 (star view).
	/// </summary>
	public static void CreateConfirm(NTM_ComboSkill ncsInfo, int type)// 0=up 1=step
	{
		// Runs as the load callback, so the popup is filled and shown only after the resource
		// request; init must come before NGuiPopup.
		LoadAssetBundle_Callback call = delegate ()
		{
			UI_ComboSkillUpConfirm uic = UIManager.GetComboSkillUpConfirm();
			if (type == 0)
				uic.init1(ncsInfo);
			else
				uic.init2(ncsInfo);
			NGuiHelper.NGuiPopup(uic.gameObject);
		};
		// Uses UIManager's coroutine host because this method is static and no popup instance
		// exists yet.
		UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(), call, null));
	}

	void Awake()
	{
		UICommon.ScreenAutoFit(gameObject);
		UIManager.GrayShade(-1, gameObject, 0.7f);
		
		// The close button child calls returnBack.
		UIEventListener.Get(transform.Find("guanbi").gameObject).onClick = (GameObject _obj) => 
		{
			returnBack();
		};

		UI_PubsBackground.GetLight(transform.Find("bar/guangxiao_icon").gameObject, 0.3f);
		// Applied to every child so the whole popup sits on layer 10.
		UICommon.SetLayerWithChild(gameObject, 10);
	}

	/// <summary>
	/// The "weishengji" block gets ncsInfo1 (before) and the "shengji" block gets ncsInfo2 (after),
	/// using the same steps for each side.
	/// </summary>
	private void initUpBlock(NTM_ComboSkill ncsInfo1, NTM_ComboSkill ncsInfo2)//before -> now
	{
		NGuiHelper.ChangeIconByID(transform.Find("weishengji/icon/baoshi_icon").GetComponent<UISprite>(), ncsInfo1.id, string.Empty, false);
		NGuiHelper.ChangeItemSmallFrameByRare(transform.Find("weishengji/icon/baoshiikuang").GetComponent<UISprite>(), ncsInfo1.Rare);
		NGuiHelper.ChangeIconBackground(transform.Find("weishengji/icon/baoshi_bg").GetComponent<UISprite>(), ncsInfo1.id);
		GameObject starObj = transform.Find("weishengji/star/star_pic").gameObject;
		// The star spacing is the template's x minus the x of the pos1 marker.
		float offset = transform.Find("weishengji/star/star_pic").localPosition.x - transform.Find("weishengji/star/pos1").localPosition.x;
		// The template stays hidden and only its clones are shown.
		starObj.SetActive(false);
		// Centres the stars around the template. For Star=3, Star/2 is 1 and CeilToInt(1.5) is 2,
		// so i runs -1..1 and gives three stars at -offset, 0 and +offset. For Star=4, i runs
		// -2..1 and gives four stars, one slot further left. Star=0 draws none.
		for (int i = 0 - (ncsInfo1.Star/2); i < Mathf.CeilToInt(ncsInfo1.Star/2.0f); ++i)
		{
			GameObject star1 = Instantiate(starObj) as GameObject;
			// Assigning a Unity parent keeps the world transform, so the local scale is reset to 1
			// afterwards.
			star1.transform.parent = starObj.transform.parent;
			star1.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			star1.transform.localPosition = transform.Find("weishengji/star/star_pic").localPosition + new Vector3(i*offset, 0, 0);
			star1.SetActive(true);
		}
		transform.Find("weishengji/baoshidengji_shuzi").GetComponent<UILabel>().text = ItemWrapper.FindSickItemInfo(ncsInfo1.id).Name;
		NGuiHelper.SetItemRareWithOutline(transform.Find("weishengji/baoshidengji_shuzi").GetComponent<UILabel>(), ncsInfo1.Rare);
		//after
		NGuiHelper.ChangeIconByID(transform.Find("shengji/icon/baoshi_icon").GetComponent<UISprite>(), ncsInfo2.id, string.Empty, false);
		NGuiHelper.ChangeItemSmallFrameByRare(transform.Find("shengji/icon/baoshiikuang").GetComponent<UISprite>(), ncsInfo2.Rare);
		NGuiHelper.ChangeIconBackground(transform.Find("shengji/icon/baoshi_bg").GetComponent<UISprite>(), ncsInfo2.id);
		GameObject starObj2 = transform.Find("shengji/star/star_pic").gameObject;
		float offset2 = transform.Find("shengji/star/star_pic").localPosition.x - transform.Find("shengji/star/pos1").localPosition.x;
		starObj2.SetActive(false);
		// Same centring as the before side, using this block's own template and spacing.
		for (int i = 0 - (ncsInfo2.Star/2); i < Mathf.CeilToInt(ncsInfo2.Star/2.0f); ++i)
		{
			GameObject star1 = Instantiate(starObj2) as GameObject;
			star1.transform.parent = starObj2.transform.parent;
			star1.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			star1.transform.localPosition = transform.Find("shengji/star/star_pic").localPosition + new Vector3(i*offset2, 0, 0);
			star1.SetActive(true);
		}
		transform.Find("shengji/baoshidengji_shuzi").GetComponent<UILabel>().text = ItemWrapper.FindSickItemInfo(ncsInfo2.id).Name;
		NGuiHelper.SetItemRareWithOutline(transform.Find("shengji/baoshidengji_shuzi").GetComponent<UILabel>(), ncsInfo2.Rare);
	}

	/// <summary>
	/// Rarity upgrade: the before state keeps id and Star but has Rare-1, and the new-ability block
	/// is hidden.
	/// </summary>
	private void init1(NTM_ComboSkill ncsInfo)
	{
		transform.Find("xinnengli").gameObject.SetActive(false);
		transform.Find("bar/chenggong_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillUpConfirm", "enhance");
		NTM_ComboSkill oldComboSkill = new NTM_ComboSkill();
		oldComboSkill.id = ncsInfo.id;
		oldComboSkill.Star = ncsInfo.Star;
		oldComboSkill.Rare = ncsInfo.Rare - 1;
		initUpBlock(oldComboSkill, ncsInfo);

		// The effect and its params depend on id and Star, and rarity selects a point on a linear
		// scale.
		tbl_EffectInfo effect = SkillWrapper.GetEffectByComboSkill(ncsInfo.id, ncsInfo.Star);
		int[] param = SkillWrapper.GetEffectParamByComboSkill(ncsInfo.id, ncsInfo.Star);
		transform.Find("shuxing/suxing5/shuxing1").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "fightPower");
		// Row 3 shows a percent (param[0]+param[1]*rare)/100 and row 4 a flat value
		// param[3]+param[4]*rare. For example, with param[0]=500, param[1]=50 and Rare=3, the row
		// shows (500+100)/100 = 6.00% before and 6.50% after; "{0:F}" gives two decimals.
		if(effect.EffectType == 1)
		{
			transform.Find("shuxing/suxing3/shuxing1").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "hitUp");
			transform.Find("shuxing/suxing4/shuxing1").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "exHit");
			float percent = (float)(param[0]+param[1]*(ncsInfo.Rare-1))/100.0f;
			transform.Find("shuxing/suxing3/shuxing2").GetComponent<UILabel>().text = String.Format("{0:F}",percent) + "%";
			transform.Find("shuxing/suxing4/shuxing2").GetComponent<UILabel>().text = (param[3]+param[4]*(ncsInfo.Rare-1)).ToString();
			percent = (float)(param[0]+param[1]*ncsInfo.Rare)/100.0f;
			transform.Find("shuxing/suxing3/shuxingshengjihou").GetComponent<UILabel>().text = String.Format("{0:F}",percent) + "%";
			transform.Find("shuxing/suxing4/shuxingshengjihou").GetComponent<UILabel>().text = (param[3]+param[4]*ncsInfo.Rare).ToString();
		}
		else if(effect.EffectType == 3)
		{
			// Type 3 takes its flat row from param[2] and param[3], unlike type 1.
			transform.Find("shuxing/suxing3/shuxing1").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "recoverUp");
			float percent = (float)(param[0]+param[1]*(ncsInfo.Rare-1))/100.0f;
			transform.Find("shuxing/suxing3/shuxing2").GetComponent<UILabel>().text = String.Format("{0:F}",percent) + "%";
			transform.Find("shuxing/suxing4/shuxing2").GetComponent<UILabel>().text = (param[2]+param[3]*(ncsInfo.Rare-1)).ToString();
			transform.Find("shuxing/suxing4/shuxing1").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "recoverExtra");
			percent = (float)(param[0]+param[1]*ncsInfo.Rare)/100.0f;
			transform.Find("shuxing/suxing3/shuxingshengjihou").GetComponent<UILabel>().text = String.Format("{0:F}",percent) + "%";
			transform.Find("shuxing/suxing4/shuxingshengjihou").GetComponent<UILabel>().text = (param[2]+param[3]*ncsInfo.Rare).ToString();
		}
		else if(effect.EffectType == 100)
		{
			// Type 100 has a single stat row, so row 4 is hidden and row 5 is moved up to row 4's
			// y to close the gap.
			transform.Find("shuxing/suxing4").gameObject.SetActive(false);
			transform.Find("shuxing/suxing3/shuxing1").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillInfo", "atkUp");
			float percent = (float)(param[2]+param[3]*(ncsInfo.Rare-1))/100.0f;
			transform.Find("shuxing/suxing3/shuxing2").GetComponent<UILabel>().text = String.Format("{0:F}",percent) + "%";
			percent = (float)(param[2]+param[3]*ncsInfo.Rare)/100.0f;
			transform.Find("shuxing/suxing3/shuxingshengjihou").GetComponent<UILabel>().text = String.Format("{0:F}",percent) + "%";
			transform.Find("shuxing/suxing5").localPosition = new Vector3(transform.Find("shuxing/suxing5").localPosition.x, transform.Find("shuxing/suxing4").localPosition.y, transform.Find("shuxing/suxing5").localPosition.z);
		}
		// Combat weight is shown for every effect type; for any other type, rows 3 and 4 keep
		// their prefab text.
		transform.Find("shuxing/suxing5/shuxing2").GetComponent<UILabel>().text = HeroWrapper.GetComboWeight(ncsInfo.id, ncsInfo.Rare-1, ncsInfo.Star).ToString();
		transform.Find("shuxing/suxing5/shuxingshengjihou").GetComponent<UILabel>().text = HeroWrapper.GetComboWeight(ncsInfo.id, ncsInfo.Rare, ncsInfo.Star).ToString();
	}

	/// <summary>
	/// Star evolve: the before state has Star-1 and the same Rare, and the stats block is hidden in
	/// favour of the ability unlocked at the current Star.
	/// </summary>
	private void init2(NTM_ComboSkill ncsInfo)
	{
		transform.Find("shuxing").gameObject.SetActive(false);
		transform.Find("bar/chenggong_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkillUpConfirm", "evolve");
		NTM_ComboSkill oldComboSkill = new NTM_ComboSkill();
		oldComboSkill.id = ncsInfo.id;
		oldComboSkill.Star = ncsInfo.Star - 1;
		oldComboSkill.Rare = ncsInfo.Rare;
		initUpBlock(oldComboSkill, ncsInfo);

		transform.Find("xinnengli/znmz").GetComponent<UILabel>().text = SkillWrapper.GetComboSkillEffectNameByStar(ncsInfo.id, ncsInfo.Star);
		// ResizeHeight is set before the text so the label grows down to fit the description.
		transform.Find("xinnengli/pingzhif").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeHeight;
		transform.Find("xinnengli/pingzhif").GetComponent<UILabel>().text = SkillWrapper.GetComboSkillEffectDesByStar(ncsInfo.id, ncsInfo.Star);
		int lookId = SkillWrapper.GetComboSkillEffectLookIDByStar(ncsInfo.id, ncsInfo.Star);
		NGuiHelper.ChangeIconByLookID(transform.Find("xinnengli/tubiao/baosh1i_icon").GetComponent<UISprite>(), lookId);
	}

	/// <summary>
	/// Both the close button and the Escape handler route here.
	/// </summary>
	private void returnBack()
	{
		UIManager.DestroyComboSkillUpConfirm();
	}

	void Start() 
	{
		
	}

	void Update() 
	{
		// Registered again every frame, so Escape keyed to this type calls this instance's
		// returnBack.
		UIManager.SetEscapeCallback <UI_ComboSkillUpConfirm>(delegate() {
			this.returnBack();
		});
	}			
}
