/*
 * Runs a rename dialog for a hero skill or a pet. Awake caches and styles the widgets and hooks
 * both buttons to BtnClick. The opener then calls InitData, which fills the icon, title, old name
 * and starting input text and stores the callback that receives the new name. BtnClick checks the
 * diamond balance against m_Cost and rejects forbidden characters, blank names, the name set by
 * SetLastName and an untouched input; otherwise it hands the trimmed name to that callback. The
 * back button, escape key and recharge path close the dialog through UIManager.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class UI_ChangeSkillName : MonoBehaviour
{
	UISprite	m_SprSkill;
	GameObject	m_BtnChange;
	GameObject	m_BtnBack;
	UILabel		m_LblSkillName;
	UIInput		m_uiInputName;
	/// <summary>
	/// Stays true until the input is first selected; while true the input still holds the text
	/// InitData put there, and BtnClick refuses to submit it.
	/// </summary>
	bool	    m_IsSearchIdFirst = true;
	/// <summary>
	/// Shown on the cost label in Start and compared with PlayerData.Diamond before a rename is
	/// sent; with 100, a balance of 99 opens the recharge prompt instead.
	/// </summary>
	int 		m_Cost = 100;
	/// <summary>
	/// Set only by InitData and invoked by BtnClick, so InitData must run before the change button
	/// is pressed.
	/// </summary>
	ChangeName_ClickEvent m_ClickEvent;

	public static List<string> GetResName()
	{
		List<string> resName = new List<string>{ "Hero/UI_ChangeSkillName" } ;
		return resName;
	}

	void OnDestroy()
	{
		UIManager.RemoveDict<UI_ChangeSkillName>();
		UICommon.ReleaseAssetFromDict(GetResName());
	}

	void Awake()
	{
		UICommon.ScreenAutoFit(gameObject);
        UIManager.GrayShade(-1, gameObject);
        m_SprSkill				= transform.Find("changename/changename_dialog/jinengtubiao").GetComponent<UISprite>();
        // The skill icon takes the place of the zhuangbei_wuqi node, which is then hidden.
        m_SprSkill.transform.localPosition = transform.Find("changename/changename_dialog/zhuangbei_wuqi").localPosition;
        transform.Find("changename/changename_dialog/zhuangbei_wuqi").gameObject.SetActive(false);
		m_LblSkillName			= transform.Find("changename/changename_dialog/name").GetComponent<UILabel>() ;
        m_LblSkillName.pivot    = UIWidget.Pivot.Left;
        UILabel lblChangeName = transform.Find("changename/changename_btn/changename_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(lblChangeName, 1, Color.black, "FZHTJW");
		m_BtnChange				= transform.Find("changename/changename_btn/search_btn").gameObject;
		m_BtnBack				= transform.Find("changename/back").gameObject;
		UIEventListener.Get (m_BtnChange).onClick = BtnClick;
		UIEventListener.Get (m_BtnBack).onClick = BtnClick;
		m_uiInputName       = transform.Find ("changename/changename_dialog/name_edit").GetComponent<UIInput> ();
        // Limits names to 16 characters and shifts the input's label 173 units right.
        SetUIInput(m_uiInputName, 16, 173);
	
		// The first selection wipes the prefilled text so the player types from empty; later
		// selections leave the text alone.
		UIEventListener.Get(m_uiInputName.gameObject).onSelect = delegate(GameObject _obj, bool _isSelected)
		{
			if (_obj == m_uiInputName.gameObject)
			{
					if (_isSelected && m_IsSearchIdFirst)
				{
                    m_uiInputName.value	= string.Empty;
					Debug.Log ("m_uiInputSearchId.value: " + m_uiInputName.value);	
					m_IsSearchIdFirst	= false;
					return;
				}
			}
		};
	}

    string m_LastName = string.Empty;
    public void SetLastName(string LastName)
    {
        m_LastName = LastName;
    }

	void BtnClick(GameObject obj)
	{
		if (obj == m_BtnChange)
		{
            Debug.Log("m_BtnChange");
            // The balance is checked first, so a player without enough diamonds gets the recharge
            // prompt even for an invalid name.
            if(PlayerData.Diamond < m_Cost)
            {
                // Runs if the player accepts recharging: this dialog closes, and if the pet detail
                // screen is also open it is recorded as the screen to return to and closed too.
                UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate() {

                    UI_PetDetail.IsHeroPath = false;
                    UIManager.DestroyChangeSkillName();
                    if(UIManager.UIExist<UI_PetDetail>()) // 说明是从宠物界面打开的充值。
                    {
                        UIManager.AddLastUI<UI_PetDetail>();
                        UIManager.DestroyPetDetail();
                        UI_Recharge.SetReturnFlag(false);
                    }
                });
                return;
            }
            if(m_uiInputName.value.Contains("*") || m_uiInputName.value.Contains("\r") || m_uiInputName.value.Contains("\n"))
            {
                UI_Tips.MessageHint(null, GameData.GetLocalText("UI_ChangeNameConfirm", "Forbid2"));
                return ;
            }
            // Blank input fails because the check trims first, e.g. three spaces trim to length 0;
            // an input never selected also fails since it still shows the prefilled text.
            if (m_IsSearchIdFirst || m_uiInputName.value.Trim().Length == 0 || m_uiInputName.value.Equals(m_LastName))
            {
                UI_Tips.MessageHint(null, GameData.GetLocalText("UI_ChangeSkillName", "NeedNewName"));
                return;
            }
            // The trimmed text is written back before the callback, so the field shows exactly
            // what was sent.
            m_uiInputName.value = m_uiInputName.value.Trim();
			m_ClickEvent(m_uiInputName.value);
		}
		else if (obj == m_BtnBack)
		{
			Debug.Log ("m_BtnBack");
			UIManager.DestroyChangeSkillName();
		}
	}

	public void InitData(string TitleLabel, string OldName, int ID, ChangeName_ClickEvent ClickEvent)
	{
        // The hero range fills the icon and input from the first skill in the hero's skill list;
        // the pet range uses the pet's own icon. An ID in neither range skips both, leaving icon,
        // frame and input as the prefab set them.
        if (ID > 10000 && ID < 20000) // 主角
        {
            List<int[]> heroSkillIdList = SkillWrapper.GetHeroSkills(ID);
            tbl_SkillInfo skillInfo = SkillWrapper.FindSkillInfo(heroSkillIdList[0][0]);
            NGuiHelper.ChangeSkillIconByID(m_SprSkill, skillInfo.ID);

            string skillname = SkillWrapper.GetSkillNameChange(skillInfo.ID, ID, SkillWrapper.SkillNameChangeType.Player);
            // A stored name equal to the table name counts as not renamed, so the input shows the
            // NewName prompt instead.
            if (skillname == null || skillname.Equals(skillInfo.Name))
            {
                m_uiInputName.value	= GameData.GetLocalText("UI_ChangeSkillName", "NewName");
            }
            else
            {
                m_uiInputName.value	= skillname;
            }

            transform.Find("changename/changename_dialog/zhuangbeikuang").gameObject.SetActive(false);
        }
        else if (ID > 40000 && ID < 50000) // 宠物
        {
            NGuiHelper.ChangeIconByID(m_SprSkill, ID);

            NTM_Pet pet = HeroWrapper.GetPetByID(ID);
            UISprite spr = transform.Find("changename/changename_dialog/zhuangbeikuang").GetComponent<UISprite>();
            // The frame colour comes from a rarity derived from the pet's level.
            NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(spr, UI_Pet.GetPetRareByLevel(pet.level));

            m_uiInputName.value = GameData.GetLocalText("UI_ChangeSkillName", "NewName");
        }

        UILabel lblTitle		= transform.Find("changename/changename_dialog/changename_title").GetComponent<UILabel>();
        lblTitle.text			= TitleLabel;
        NGuiHelper.SetLabelFont(lblTitle, 1, Color.black, "FZHTJW");
        m_LblSkillName.text		= OldName;
		m_ClickEvent			= ClickEvent;
	}	

    private void SetUIInput(UIInput uiInput, int charLimit, int offSet)
    {
        uiInput.validation       = UIInput.Validation.Name;
        uiInput.characterLimit   = charLimit;
        uiInput.activeTextColor = Color.white;

        UILabel uiLabel          = uiInput.gameObject.transform.Find("Label").GetComponent<UILabel>();
        uiLabel.gameObject.transform.localPosition += new Vector3(offSet, 0, 0);
        uiLabel.pivot            = UIWidget.Pivot.Left;
        uiLabel.overflowMethod   = UILabel.Overflow.ResizeFreely;
        uiLabel.alignment        = NGUIText.Alignment.Left;
        uiLabel.width            = 250;
        uiLabel.fontSize         = 20;
        uiLabel.color            = Color.white;
        uiLabel.trueTypeFont     = ResourceMgr.GetFont("Fonts/FZHTJW");
    }

	// Use this for initialization
	void Start ()
	{
		UILabel Cost            = transform.Find("changename/changename_btn/cost").GetComponent<UILabel>(); 
		Cost.text				= m_Cost.ToString();	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Registered again on every frame while this dialog exists, so escape closes it.
		UIManager.SetEscapeCallback<UI_ChangeSkillName>(delegate()
        { 
			UIManager.DestroyChangeSkillName(); 
		});
	}	
}
