/*
 * Shows a pet's current skill beside the new skill offered for it, and sends the player's choice
 * to keep or replace it to the server. Awake clones the skill panel so both skills share one
 * layout, and InitData must then be called with the pet id to fill both panels. OK sends a confirm
 * value of 1, while Cancel or Escape send 0. On a successful reply the pet's pending-skill entries
 * are cleared, open pet views are refreshed and the window is destroyed, which runs the stored
 * callback from OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_PetSkillChange : MonoBehaviour
{

    private GameObject                  m_BtnOK;
    private GameObject                  m_BtnCancel;
    private UILabel                     m_uiLabelCurName;       // original skill name
    private UILabel                     m_uiLabelToName;        // to skill name
    private UILabel                     m_uiLabelCurDes;        // original skill description
    private UILabel                     m_uiLabelToDes;         // to skill description
    private UISprite                    m_uiSprCurIcon;         // original skill icon
    private UISprite                    m_uiSprToIcon;          // to skill icon
    private UISprite                    m_uiSprCurFrame;        // original skill frame
    private UISprite                    m_uiSprToFrame;         // to skill frame

    /// <summary>
    /// Pet id passed to InitData; PetSkillConfirm looks the pet up again by it to get the index
    /// that the server request and the pending-skill dictionaries use.
    /// </summary>
    private int                         m_PetId;
    /// <summary>
    /// Optional action run from OnDestroy, so it fires whenever the window is destroyed, not only
    /// after a confirmed change.
    /// </summary>
    private System.Action               m_Callback;

    // Use this for initialization
    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject);
        UIManager.GrayShade(-1, gameObject);
        m_BtnOK = transform.Find("ok/ok_btn").gameObject;
        UIEventListener.Get(m_BtnOK).onClick = BtnClick;
        UILabel labelOK = transform.Find("ok/ok_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(labelOK, 2,Color.black);

        m_BtnCancel = transform.Find("cancel/cancel_btn").gameObject;
        UIEventListener.Get(m_BtnCancel).onClick = BtnClick;
        UILabel labelCancel = transform.Find("cancel/cancel_lbl").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(labelCancel, 2,Color.black);

        // The 'item' child becomes the current-skill panel, and a clone of it placed at the 'pos'
        // marker under the same parent becomes the new-skill panel, so the two always share one
        // layout.
        GameObject curObj = transform.Find("item").gameObject;
        GameObject toObj = GameObject.Instantiate(curObj);
        toObj.transform.parent = curObj.transform.parent;
        toObj.transform.localScale = Vector3.one;
        toObj.transform.localPosition = transform.Find("pos").localPosition;

        m_uiLabelCurName = curObj.transform.Find("name").GetComponent<UILabel>();
        m_uiLabelCurName.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_uiLabelToName = toObj.transform.Find("name").GetComponent<UILabel>();
        m_uiLabelToName.overflowMethod = UILabel.Overflow.ResizeFreely;

        m_uiLabelCurDes = curObj.transform.Find("des").GetComponent<UILabel>();
        // A top-left pivot with height resizing makes long descriptions grow downward from a fixed
        // top edge instead of being cut off.
        m_uiLabelCurDes.pivot = UIWidget.Pivot.TopLeft;
        m_uiLabelCurDes.overflowMethod = UILabel.Overflow.ResizeHeight;
        m_uiLabelCurDes.alignment = NGUIText.Alignment.Left;
        m_uiLabelToDes = toObj.transform.Find("des").GetComponent<UILabel>();
        m_uiLabelToDes.pivot = UIWidget.Pivot.TopLeft;
        m_uiLabelToDes.overflowMethod = UILabel.Overflow.ResizeHeight;
        m_uiLabelToDes.alignment = NGUIText.Alignment.Left;

        m_uiSprCurIcon = curObj.transform.Find("icon").GetComponent<UISprite>();
        m_uiSprToIcon = toObj.transform.Find("icon").GetComponent<UISprite>();

        m_uiSprCurFrame = curObj.transform.Find("skill_frame").GetComponent<UISprite>();
        m_uiSprToFrame = toObj.transform.Find("skill_frame").GetComponent<UISprite>();

        // Each panel hides a different background so the two panels can be told apart.
        curObj.transform.Find("blue_bg").gameObject.SetActive(false);
        toObj.transform.Find("yellow_bg").gameObject.SetActive(false);

        UILabel labelCur = curObj.transform.Find("tag").GetComponent<UILabel>();
        labelCur.text = GameData.GetLocalText("UI_PetSkillChange", "originalSkill");
        NGuiHelper.SetLabelFont(labelCur, 2,Color.black);
        UILabel labelTo = toObj.transform.Find("tag").GetComponent<UILabel>();
        labelTo.text = GameData.GetLocalText("UI_PetSkillChange", "thoughtSkill");
        NGuiHelper.SetLabelFont(labelTo, 2,Color.black);

        UILabel titleLabel = transform.Find("title").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(titleLabel,2,Color.black);
    }
    void Start()
    {
    }

    /// <summary>
    /// Backing out means keeping the current skill: it sends the same request as Cancel, with
    /// confirm value 0.
    /// </summary>
    private void returnBack()
    {
        PetSkillConfirm(0);
    }

    // Update is called once per frame
    void Update()
    {
        // Registers the escape handler again on every frame; Escape then acts like Cancel.
        UIManager.SetEscapeCallback<UI_PetSkillChange>(() =>
            {
                returnBack();
            });
    }

    public void InitData(int petId, System.Action callback = null)
    {
        m_PetId  = petId;
        m_Callback = callback;

        NTM_Pet pet = HeroWrapper.GetPetByID(m_PetId);
        m_uiLabelCurDes.text = SkillWrapper.GetPetSkillDes(m_PetId);
        int[] petId2 = HeroWrapper.GetPetNewSkillId(pet.index);
        // The current skill is the pet's birth skill for its star level, read 1-based: a 3-star
        // pet uses BirthSkill[2]. The new skill is the first id in the array returned for the
        // pet's index, and each frame uses the first rarity value of its skill.
        tbl_PetSkill curSkill = GameData.GetPetSkillInfo(GameData.GetPetAttrInfo(m_PetId).BirthSkill[pet.Star - 1]);
        tbl_PetSkill toSkill = GameData.GetPetSkillInfo(petId2[0]);
        m_uiLabelCurName.text = curSkill.Name;
        m_uiLabelToName.text = toSkill.Name;
        m_uiLabelToDes.text = SkillWrapper.GetPetSkillDes(m_PetId, petId2[0]);
        NGuiHelper.ChangeIconByLookID(m_uiSprCurIcon, curSkill.LookID);
        NGuiHelper.ChangeIconByLookID(m_uiSprToIcon, toSkill.LookID);
        NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(m_uiSprCurFrame, curSkill.Rare[0]);
        NGuiHelper.ChangeFoodOrEquipSmallFrameByRare(m_uiSprToFrame, toSkill.Rare[0]);
    }

    /// <summary>
    /// Sends confirm (0 keeps, 1 replaces) for the pet's index and handles the reply in a
    /// coroutine. If the HTTP call fails nothing happens and the window stays open; if the server's
    /// rt is not success, only its err text is logged.
    /// </summary>
    private void PetSkillConfirm(int confirm)
    {
        NTM_Pet pet = HeroWrapper.GetPetByID(m_PetId);
        HttpCmd cmd = HttpCmd.CmdPetSkillChange(pet.index, confirm);
        StartCoroutine(HttpBase.SendMsg(cmd, (ret, strJson) =>
        {
            Debug.Log("MakePet: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_PetInfo petInfoJson = GameJson.ToObject<PELVATIA_PetInfo>(strJson);
                if(petInfoJson.rt == (int)HttpResult.Success)
                {
                    PlayerData.UpdateItemChange(petInfoJson.ItemChange,strJson);

                    // Both dictionaries are keyed by the pet's index, not its id, so the pet's
                    // entries are removed from each.
                    PlayerData.PetSkillTimer.Remove(pet.index);
                    PlayerData.PetNewSkill.Remove(pet.index);

                    UIManager.GetPetDetail().InitUI(m_PetId, 1);

                    // The food list is refreshed only when it is open as a sibling of this window.
                    if(transform.parent.Find("UI_PetFoodList") != null)
                    {
                        UI_PetFoodList foodList = transform.parent.Find("UI_PetFoodList").GetComponent<UI_PetFoodList>();
                        
                        foodList.InitUI(string.Empty);
                    }

                    // Destroying the window before the hint runs OnDestroy, and with it the
                    // callback.
                    UIManager.DestroyPetSkillChange();
                    if(confirm == 0)
                    {
                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_PetSkillChange", "skillKeep"));
                    }
                    else
                    {
                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_PetSkillChange", "skillReplace"));
                    }
                }
                else
                {
                    Debug.Log(petInfoJson.err);
                }
            }
        }));
    }

    private void BtnClick(GameObject obj)
    {
        if ( obj == m_BtnCancel )
        {
            returnBack();
        }
        else if( obj == m_BtnOK)
        {
            PetSkillConfirm(1);
        }
    }

    public static List<string> GetResName()
    {
        return new List<string>() { "Pet/UI_PetSkillChange" };
    }

    private void OnDestroy()
    {
        // Unregisters the window and releases the prefab listed by GetResName before running the
        // callback.
        UIManager.RemoveDict<UI_PetSkillChange>();
        UICommon.ReleaseAssetFromDict(GetResName());

        if(m_Callback != null)
        {
            m_Callback();
        }
    }
}
