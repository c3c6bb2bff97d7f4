/*
 * Shows the result popup after a pet's skills are changed: the new skills with their rarity and
 * icon, plus a returned bean count. Awake fits the screen and hides both layouts; InitData must
 * then be called to choose a one-row or two-row layout, clone the skill slots, fill them through
 * SetSkillInfo and hook the press handlers. BtnOnPress maps a pressed object back to an index into
 * the skill lists to show a tip, and hides it on release. The close button, the get button and the
 * escape key all close the popup through UIManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_PetChangeSkillSuccess : MonoBehaviour {
	private GameObject m_BtnBack;
	private GameObject m_BtnRefer;
	private int m_petID;
	private GameObject m_BtnTips;
	private GameObject m_BtnTips2;
	/// <summary>
	/// Slot objects in the same order as m_skills and m_skillLvs, so a slot's index here is also
	/// its skill's index, which BtnOnPress relies on.
	/// </summary>
	private List<GameObject> m_SkillObjs = new List<GameObject>();
	private List<int> m_skills = new List<int>();
	private List<int> m_skillLvs = new List<int>();
	
	/// <summary>
	/// The prefab path plus the shared background's assets; OnDestroy releases this same list.
	/// </summary>
	public static List<string> GetResName()
	{
		List<string> tmpResNameList = new List<string>();
		tmpResNameList.Add("Pet/UI_PetChangeSkillSuccess");
		tmpResNameList.AddRange(UI_PubsBackground.GetResName());
		return tmpResNameList;
	}

	void OnDestroy()
	{
		UIManager.RemoveDict<UI_PetChangeSkillSuccess>();
		UICommon.ReleaseAssetFromDict(UI_PetChangeSkillSuccess.GetResName());
	}
	
	void Awake()
	{
		UICommon.ScreenAutoFit(gameObject, true);
		UIManager.GrayShadeBg(-1, gameObject, 0.7f);
		UI_PubsBackground.GetLight(transform.Find("taitou/duandai").gameObject, 0.3f);
		m_BtnBack = transform.Find("taitou/guanbi").gameObject;
		UIEventListener.Get(m_BtnBack).onClick = BtnClick;

		// Both layouts start hidden; InitData turns on exactly one pair.
		transform.Find("chang").gameObject.SetActive(false);
		transform.Find("chang1").gameObject.SetActive(false);
		transform.Find("duan").gameObject.SetActive(false);
		transform.Find("duan1").gameObject.SetActive(false);
		
		UICommon.SetUILayerCurtain(gameObject);
	}

	/// <summary>
	/// The two-row branch reads four entries from skill and skillLv, the one-row branch two, so
	/// both lists must hold at least that many.
	/// </summary>
	public void InitData(List<int> skill, List<int> skillLv, int petID, int beanNum)
	{
		m_skills = skill;
		m_skillLvs = skillLv;
		m_petID = petID;
		m_SkillObjs.Clear();
		if (skill.Count > 2){//两行
			transform.Find("chang").gameObject.SetActive(true);
			transform.Find("chang1").gameObject.SetActive(true);
			m_BtnRefer = transform.Find("chang1/get/get_btn").gameObject;
			UIEventListener.Get(m_BtnRefer).onClick = BtnClick;
			UILabel bean = transform.Find("chang1/fanhuan/xiandou_shuzi").GetComponent<UILabel>();
			bean.text = "x" + beanNum;

			GameObject skillContainer = transform.Find("chang1/jineng_zu/jinenglan").gameObject;
			// The clone is moved onto the "pos" marker: with the slot at x = -150 and pos at x =
			// 150, offsetX is 300 and the clone lands at 150.
			float offsetX = skillContainer.transform.parent.Find("pos").localPosition.x - skillContainer.transform.localPosition.x;
			GameObject tmpSkillContainer = NGuiHelper.CopyObj(skillContainer, "jinenglan2");
			tmpSkillContainer.transform.localPosition = skillContainer.transform.localPosition + new Vector3(offsetX, 0, 0);

			// The whole row group is copied only after the second slot was cloned into it, so the
			// copy already holds both slots, found again as "jinenglan" and "jinenglan2".
			GameObject skillContainers = transform.Find("chang1/jineng_zu").gameObject;
			float offsetY = skillContainers.transform.parent.Find("pos1").localPosition.y - skillContainers.transform.localPosition.y;
			GameObject tmpSkillContainers = NGuiHelper.CopyObj(skillContainers, "jineng_zu2");
			tmpSkillContainers.transform.localPosition = skillContainers.transform.localPosition + new Vector3(0, offsetY, 0);

			GameObject tmpSkillObj1 = tmpSkillContainers.transform.Find("jinenglan").gameObject;
			GameObject tmpSkillObj2 = tmpSkillContainers.transform.Find("jinenglan2").gameObject;
			// Order gives skill 0 and 1 to the left slot of the first and copied row, and skill 2
			// and 3 to their right slots.
			m_SkillObjs.Add(skillContainer);
			m_SkillObjs.Add(tmpSkillObj1);
			m_SkillObjs.Add(tmpSkillContainer);
			m_SkillObjs.Add(tmpSkillObj2);
			for (int i = 0; i < m_SkillObjs.Count; i++){
				SetSkillInfo(m_SkillObjs[i], skill[i], skillLv[i]);
			}
			// Each row's "skip" button shows the tip of that row's right slot: index 2 for the
			// first row, 3 for the copied row.
			m_BtnTips = skillContainers.transform.Find("skip").gameObject;
			UIEventListener.Get(m_BtnTips).onPress = BtnOnPress;
			m_BtnTips2 = tmpSkillContainers.transform.Find("skip").gameObject;
			UIEventListener.Get(m_BtnTips2).onPress = BtnOnPress;
		}
		else{//一行
			transform.Find("duan").gameObject.SetActive(true);
			transform.Find("duan1").gameObject.SetActive(true);
			m_BtnRefer = transform.Find("duan1/get/get_btn").gameObject;
			UIEventListener.Get(m_BtnRefer).onClick = BtnClick;
			UILabel bean = transform.Find("duan1/fanhuan/xiandou_shuzi").GetComponent<UILabel>();
			bean.text = "x" + beanNum;

			GameObject skillContainer = transform.Find("duan1/jineng_zu/jinenglan").gameObject;
			float offsetX = skillContainer.transform.parent.Find("pos").localPosition.x - skillContainer.transform.localPosition.x;
			GameObject tmpSkillContainer = NGuiHelper.CopyObj(skillContainer, "jinenglan2");
			tmpSkillContainer.transform.localPosition = skillContainer.transform.localPosition + new Vector3(offsetX, 0, 0);

			m_SkillObjs.Add(skillContainer);
			m_SkillObjs.Add(tmpSkillContainer);
			for (int i = 0; i < m_SkillObjs.Count; i++){
				SetSkillInfo(m_SkillObjs[i], skill[i], skillLv[i]);
			}
			m_BtnTips = transform.Find("duan1/jineng_zu/skip").gameObject;
		    UIEventListener.Get(m_BtnTips).onPress = BtnOnPress;
		}
	}
	
	/// <summary>
	/// Lv is 1-based: level 1 reads Rare[0]. A BoxCollider, centred 65 units right and 220 by 80 in
	/// size, is added to the icon so presses on it reach BtnOnPress.
	/// </summary>
	void SetSkillInfo(GameObject obj, int ID, int Lv) {
		tbl_PetSkill tPetSkillInfo = GameData.GetPetSkillInfo(ID);
		UILabel tLabelName = obj.transform.Find("item_name").GetComponent<UILabel>();
		tLabelName.pivot = UIWidget.Pivot.Left;
		tLabelName.overflowMethod = UILabel.Overflow.ResizeFreely;
		tLabelName.text = tPetSkillInfo.Name;
		int rare = tPetSkillInfo.Rare[Lv - 1];
		UILabel tLabelRare = obj.transform.Find("pinzhi").GetComponent<UILabel>();
		tLabelRare.color = Color.white;
		tLabelRare.text = NGuiHelper.GetRareAndColorStr(rare);
		
		UISprite tSpriteIcon = obj.transform.Find("success_icon").GetComponent<UISprite>();
		int LookID = GameData.FindSkillInfo(ID).LookID;
		NGuiHelper.ChangeIconByLookID(tSpriteIcon, LookID);
		BoxCollider collider = tSpriteIcon.gameObject.AddComponent<BoxCollider>();
		collider.center = new Vector3(65, 0, 0);
		collider.size = new Vector3(220, 80, 1);
		UIEventListener.Get(tSpriteIcon.gameObject).onPress = BtnOnPress;
		UISprite tSpriteFrame = obj.transform.Find("success_frame").GetComponent<UISprite>();
		NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(tSpriteFrame, rare);
		// The "yongbing" marker is shown only for skills whose Type is 0.
		obj.transform.Find("yongbing").gameObject.SetActive(tPetSkillInfo.Type == 0);
	}

	
	/// <summary>
	/// state is true on press and false on release; any release hides the tip.
	/// </summary>
	void BtnOnPress(GameObject obj, bool state){
		if (state) {
			if (obj == m_BtnTips){
				Debug.Log("m_BtnTips");
				Vector3 _offsetPos = new Vector3(0, -20, 0);
				PicTipsBgType _picBgType = PicTipsBgType.VerticalBottomRight;
				// In the one-row layout the first skip button belongs to the right slot, which
				// holds index 1 rather than 2.
				if(m_skills.Count > 2){
					UI_PicTips.ShowPetSkillTips(obj.transform.Find("Background").gameObject, m_petID, _picBgType, _offsetPos, m_skills[2], m_skillLvs[2]);
				}
				else{
					UI_PicTips.ShowPetSkillTips(obj.transform.Find("Background").gameObject, m_petID, _picBgType, _offsetPos, m_skills[1], m_skillLvs[1]);
				}
			}
			else if (obj == m_BtnTips2){
				Debug.Log("m_BtnTips");
				Vector3 _offsetPos = new Vector3(0, -20, 0);
				PicTipsBgType _picBgType = PicTipsBgType.VerticalBottomRight;
				UI_PicTips.ShowPetSkillTips(obj.transform.Find("Background").gameObject, m_petID, _picBgType, _offsetPos, m_skills[3], m_skillLvs[3]);
			}
			else{
				// A pressed slot icon is matched by searching each slot's "success_icon", and the
				// tip is offset 100 to the right of it.
				for (int i = 0; i < m_SkillObjs.Count; i++){
					if(obj == m_SkillObjs[i].transform.Find("success_icon").gameObject){
						Debug.Log("m_SkillObjs" + i);
						Vector3 _offsetPos = new Vector3(100, -20, 0);
						PicTipsBgType _picBgType = PicTipsBgType.VerticalBottomLeft;
						UI_PicTips.ShowPetSkillTips(obj, m_petID, _picBgType, _offsetPos, m_skills[i], m_skillLvs[i]);
					}
				}
			}
		}
		else {
			UI_PicTips.OffTips();
		}
	}
	
	void Start () {
		
	}
	
	void BtnClick(GameObject obj)
	{
		// The get button closes the popup just like the back button.
		if (obj == m_BtnBack || obj == m_BtnRefer) {
			Debug.Log("Back");
			returnBack();
		}
	}
	
	void returnBack()
	{
		UIManager.DestroyPetChangeSkillSuccess();
	}
	
	
	/// <summary>
	/// The escape callback is set again every frame while this popup exists, so escape closes it.
	/// </summary>
	void Update () {
		UIManager.SetEscapeCallback<UI_PetChangeSkillSuccess>(() => {
			returnBack();
		});
	}
	
	
	
}
