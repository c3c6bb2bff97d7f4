/*
 * Shows a pet's star-up result: the pet portrait twice, a star row for the previous and the
 * current count, and the skill tied to the current star count. OpenPetStarUpSuccess loads the
 * prefab through a coroutine, then calls Init on the dialog that UIManager returns. Awake caches
 * the widgets, starts a spinning glow and clones the portrait block for the second column. Init
 * looks up the pet and picks the skill through GetSkillIDByStarNum. OnDestroy unregisters the
 * dialog and releases its assets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_SuccessDialog3 : MonoBehaviour
{
	private GameObject m_BtnClose;

	private UISprite m_SprIcon1;

	private UISprite m_SprFrame1;

	private UISprite m_SprIcon2;

	private UISprite m_SprFrame2;

	private UILabel m_LabSkillName;

	private UILabel m_LabSkillDes;

	private UISprite m_SprSkillIcon;

	private NTM_Pet m_Pet;

	private GameObject m_StarGroup1;

	private GameObject m_StarGroup2;

	public static List<string> GetResName()
	{
		return new List<string>
		{
			"Tips/UI_SuccessDialog3"
		};
	}

	/// <summary>
	/// Copies StarObj starNum times beside itself in i × StarOffset steps. A count of zero adds
	/// nothing, which is what the previous row gets for a one-star pet.
	/// </summary>
	private void SetStar(GameObject StarObj, Vector3 StarOffset, int starNum)
	{
		for (int i = 0; i < starNum; i++)
		{
			GameObject gameObject = null;
			if (i < starNum)
			{
				gameObject = UnityEngine.Object.Instantiate(StarObj);
				gameObject.transform.parent = StarObj.transform.parent;
				gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
				gameObject.transform.localPosition = StarObj.transform.localPosition + (float)i * StarOffset;
				gameObject.SetActive(true);
			}
		}
	}

	private void OnDestroy()
	{
		UIManager.RemoveDict<UI_SuccessDialog3>();
		UICommon.ReleaseAssetFromDict(UI_SuccessDialog3.GetResName());
	}

	private void Awake()
	{
		NGuiHelper.NGuiPopup(base.gameObject, null);
		UICommon.ScreenAutoFit(base.gameObject, true);
		UIManager.GrayShade(-1, base.gameObject, 0.7f);
		UI_PubsBackground.GetLight(base.transform.Find("bar/guangxiao_icon").gameObject, 0.3f);
		GameObject gameObject = base.transform.Find("bar/guangxiao_icon").gameObject;
		// Spins the glow one full turn around Z every 5 seconds, looping.
		gameObject.AddComponent<TweenRotation>().from = Vector3.zero;
		gameObject.GetComponent<TweenRotation>().to = new Vector3(0f, 0f, 360f);
		gameObject.GetComponent<TweenRotation>().duration = 5f;
		gameObject.GetComponent<TweenRotation>().setStyle = UITweener.Style.Loop;
		gameObject.GetComponent<TweenRotation>().PlayForward();
		base.transform.Find("weishengji/weishengji_wenzi").gameObject.SetActive(false);
		base.transform.Find("shengji/shengji_wenzi").gameObject.SetActive(false);
		this.m_BtnClose = base.transform.Find("guanbi").gameObject;
		UIEventListener.Get(this.m_BtnClose).onClick = delegate(GameObject btn)
		{
			this.returnback();
		};
		this.m_SprIcon1 = base.transform.Find("yingxiongtouxiang/touxiang/touxiang").GetComponent<UISprite>();
		this.m_SprFrame1 = base.transform.Find("yingxiongtouxiang/touxiang/touxiangkuang").GetComponent<UISprite>();
		// Clones the whole portrait block and places it at the touxiangweizi marker to form the
		// second portrait.
		GameObject gameObject2 = UnityEngine.Object.Instantiate(this.m_SprIcon1.transform.parent.gameObject);
		gameObject2.transform.parent = this.m_SprIcon1.transform.parent.parent;
		gameObject2.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject2.transform.localPosition = this.m_SprIcon1.transform.parent.parent.Find("touxiangweizi").localPosition;
		this.m_SprIcon2 = gameObject2.transform.Find("touxiang").GetComponent<UISprite>();
		this.m_SprFrame2 = gameObject2.transform.Find("touxiangkuang").GetComponent<UISprite>();
		this.m_LabSkillName = base.transform.Find("yingxiong/shuxingmingcheng2/jinengmingcheng1").GetComponent<UILabel>();
		this.m_LabSkillDes = base.transform.Find("yingxiong/shuxingmingcheng2/jinengmiaoshu").GetComponent<UILabel>();
		this.m_SprSkillIcon = base.transform.Find("yingxiong/shuxingmingcheng2/jinengtubiao").GetComponent<UISprite>();
		this.m_StarGroup1 = base.transform.Find("weishengji/xingxing/yikexinxin1").gameObject;
		this.m_StarGroup2 = base.transform.Find("shengji/xingxing/yikexinxin1").gameObject;
	}

	private void returnback()
	{
		UIManager.DestroySuccessDialog3();
	}

	private void Start()
	{
	}

	public static void OpenPetStarUpSuccess(int petID)
	{
		// Init runs inside the load callback after UICommon.LoadUIRes finishes, with petID
		// captured by the lambda.
		UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_SuccessDialog3.GetResName(), delegate
		{
			UIManager.GetSuccessDialog3().Init(petID);
		}, null));
	}

	private void Init(int petId)
	{
		UICommon.SetGameObjToCurtain(base.gameObject);
		this.m_Pet = HeroWrapper.GetPetByID(petId);
		// Star spacing is the offset from each row's group to its pos sibling. The previous row
		// shows Star − 1 copies and the current row shows Star copies, for example 3 and 4 for a
		// pet now at four stars.
		this.SetStar(this.m_StarGroup1, this.m_StarGroup1.transform.parent.Find("pos").localPosition - this.m_StarGroup1.transform.localPosition, this.m_Pet.Star - 1);
		this.SetStar(this.m_StarGroup2, this.m_StarGroup2.transform.parent.Find("pos").localPosition - this.m_StarGroup2.transform.localPosition, this.m_Pet.Star);
		tbl_PetAttr petAttrInfo = GameData.GetPetAttrInfo(this.m_Pet.id);
		tbl_PetSkill petSkillInfo = GameData.GetPetSkillInfo(petAttrInfo.BirthSkill[this.m_Pet.Star - 1]);
		NGuiHelper.ChangeIconByID2(this.m_SprIcon1, petId, string.Empty, false, false);
		NGuiHelper.ChangeIconByID2(this.m_SprIcon2, petId, string.Empty, false, false);
		int skillIDByStarNum = this.GetSkillIDByStarNum(this.m_Pet.Star);
		tbl_SkillInfo tbl_SkillInfo = GameData.FindSkillInfo(skillIDByStarNum);
		int lookID = tbl_SkillInfo.LookID;
		NGuiHelper.ChangeIconByLookID(this.m_SprSkillIcon, lookID);
		// Both frames use rarity 0, so the frame does not depend on the pet.
		NGuiHelper.ChangeItemSmallFrameByRare(this.m_SprFrame1, 0);
		NGuiHelper.ChangeItemSmallFrameByRare(this.m_SprFrame2, 0);
		this.m_LabSkillDes.text = SkillWrapper.GetPetSkillDes(this.m_Pet.id, skillIDByStarNum, -1);
		this.m_LabSkillName.text = tbl_SkillInfo.Name;
	}

	/// <summary>
	/// If StarNum is above the last Unlockstar entry, the skill is BirthSkill[StarNum − 1].
	/// Otherwise the last index whose Unlockstar equals StarNum selects a PoolID entry, falling
	/// back to index 0 when none matches. With Unlockstar {2, 4, 6}, star 4 gives PoolID[1], star 3
	/// gives PoolID[0] and star 7 gives BirthSkill[6].
	/// </summary>
	private int GetSkillIDByStarNum(int StarNum)
	{
		tbl_PetAttr petAttrInfo = GameData.GetPetAttrInfo(this.m_Pet.id);
		if (StarNum > petAttrInfo.Unlockstar[petAttrInfo.Unlockstar.Length - 1])
		{
			return petAttrInfo.BirthSkill[StarNum - 1];
		}
		int num = 0;
		for (int i = 0; i < petAttrInfo.Unlockstar.Length; i++)
		{
			if (petAttrInfo.Unlockstar[i] == StarNum)
			{
				num = i;
			}
		}
		return petAttrInfo.PoolID[num];
	}

	private void Update()
	{
	}
}
