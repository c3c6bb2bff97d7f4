/*
 * Runs the pet lineup screen: a formation controller renders the lineup pets to a texture, and
 * invisible touch areas over that texture let the player drag pets between slots or tap a slot to
 * place the current pet. PlayerData.PetLineup is the shared state: each entry is a pet index, with
 * 0 meaning empty, and the methods write to it and then pass the resulting id list back to the
 * controller. Start builds the touch areas only after the arrow resources load, and m_InitFinish
 * keeps Update from showing tap hints before that. InitData rebuilds the row of skill icons and
 * lock markers from the lineup.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_PetTeam : MonoBehaviour {
    private PetFomationCtrl             m_FormationCtrl;
    private GameObject                  m_FormatPanel;
    private GameObject                  m_Tex;
    /// <summary>
    /// Skill icon clones built by InitData, one per occupied slot; m_PetIds holds the matching pet
    /// id at the same position so OnPress can find the skill text.
    /// </summary>
    private List<GameObject>            m_ItemObjs = new List<GameObject>();
    private List<int>                   m_PetIds = new List<int>();
    private GameObject                  m_ItemObj;
    /// <summary>
    /// Horizontal step between skill icons, taken from the distance between the 'pos' marker and
    /// the template icon.
    /// </summary>
    private Vector3                     m_Offset;

    /// <summary>
    /// Touch areas for lineup slots, named by their 1-based slot number so the handlers read their
    /// slot from the name.
    /// </summary>
    private GameObject[]                m_TouchObj = new GameObject[3];
    /// <summary>
    /// Tap-to-place mode: set by SetCtrlState, cleared by InitData or a placement;
    /// m_OrgIsShowFinger holds the value last shown so Update reacts only to changes.
    /// </summary>
    private bool                        m_IsShowFinger;
    private bool                        m_OrgIsShowFinger;
    private int                         m_CurId;
    private bool                        m_InitFinish = false;
    private UI_PetDetail                m_PetDetail;
    private UI_GameLvArrow              m_GameLvArrow;
    private List<GameObject>            m_LockObjs = new List<GameObject>();
    /// <summary>
    /// Hint text for each lock marker, indexed like m_LockObjs.
    /// </summary>
    private List<string>                m_UnLockDes;

    public static List<string> GetResName()
    {
        List<string> reslist = new List<string>();
        reslist.AddRange(UI_GameLvArrow.GetResName());
        reslist.AddRange(PetFomationCtrl.GetResName());
        reslist.Add("Formation/UI_Formation");
        return reslist;
    }
    void Awake () 
    {
        transform.Find("zhengxiing").gameObject.SetActive(true);
        transform.Find("anniu").gameObject.SetActive(false);
        transform.Find("zhengxiing/dangqianguanghuan").gameObject.SetActive(false);
        transform.Find("zhengxiing/duizhangbutton").gameObject.SetActive(false);
        transform.Find("zhengxiing/fangshouzhenrong").gameObject.SetActive(false);
        transform.Find("zhengxiing/guanbi").gameObject.SetActive(false);
        transform.Find("zhengxiing/icon_wo").gameObject.SetActive(false);
        transform.Find("zhengxiing/jinengtubiao").gameObject.SetActive(false);
        transform.Find("zhengxiing/teamLeader").gameObject.SetActive(false);
        transform.Find("zhengxiing/yongqiguanghuan").gameObject.SetActive(false);

        m_ItemObj = transform.Find("chongwu/skill").gameObject;
        m_Offset = new Vector3(transform.Find("chongwu/pos").localPosition.x- m_ItemObj.transform.localPosition.x, 0f,0f);

        UISprite icon = m_ItemObj.transform.Find("skill_icon").GetComponent<UISprite>();
        // The collider lets the icon, and each clone made from this template, receive the press
        // events that OnPress uses.
        icon.gameObject.AddComponent<BoxCollider>().size = new Vector3(icon.width, icon.height, 1f);
        m_ItemObj.SetActive(false);

        UILabel lblowner = transform.Find("zhengxiing/shouhu_wenzi").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(lblowner,2,Color.black);

        GameObject lockObj = transform.Find("chongwu/lock").gameObject;
        lockObj.transform.Find("lbl").gameObject.SetActive(false);
        // Three lock markers are cloned at fixed positions, one per slot; the template itself is
        // then hidden.
        Vector3[] arrPos = new Vector3[3]{new Vector3(52,278,0),new Vector3(52,165,0),new Vector3(52,37,0)};
        for(int i = 0; i < 3; i++)
        {
            GameObject newobj = GameObject.Instantiate(lockObj);
            newobj.transform.parent = lockObj.transform.parent;
            newobj.transform.localPosition = arrPos[i];
            newobj.transform.localScale = Vector3.one;
            m_LockObjs.Add(newobj);

            UIEventListener.Get(newobj.transform.Find("lock_pic").gameObject).onClick = btnClick;
        }

        lockObj.SetActive(false);

        m_FormatPanel = transform.Find("zhengxiing").gameObject;
        m_Tex = m_FormatPanel.transform.Find("fanwei").gameObject;
        // The render texture is moved under a new soft-clipping panel of 340 by 460, so only that
        // window of it shows, where the texture used to be.
        GameObject texParent = new GameObject();
        UIPanel panel = texParent.AddComponent<UIPanel>();

        panel.clipping = UIDrawCall.Clipping.SoftClip;
        panel.clipRange = new Vector4(0,0,340,460);
        texParent.name = "texParent";
        texParent.transform.parent = m_Tex.transform.parent;
        texParent.transform.localScale = new Vector3(1f, 1f, 1f);
        texParent.transform.localPosition = m_Tex.transform.localPosition;

        m_Tex.transform.parent = texParent.transform;
        m_Tex.transform.localScale = new Vector3(1f, 1f, 1f);
        m_Tex.transform.localPosition = new Vector3(0f, 0f, 0f);
        UITexture tex = m_Tex.AddComponent<UITexture>();
        // Width follows the screen's aspect ratio at a height of 640: on a 1920 by 1080 screen it
        // is ceil(640 × 1.777…) = 1138.
        tex.SetDimensions((int)Mathf.Ceil(640 * ((float)Screen.width / (float)Screen.height)),(int)Mathf.Ceil(640));

        UICommon.SetLayerWithChild(texParent, (int)UICommon.UILayerName.GUI);
        UIManager.SetDepth(texParent);
    }

    void Start () 
    {
        // The controller is created and given the lineup's pet ids before its camera texture is
        // assigned to the UI texture.
        m_FormationCtrl = PetFomationCtrl.CreateFormationCtrl(gameObject);
        m_FormationCtrl.SetUIControl(this);
        List<int> petIds = HeroWrapper.GetPetLineupID();
        m_FormationCtrl.SetPetList(petIds);

        UITexture tex = m_Tex.GetComponent<UITexture>();
        tex.mainTexture = m_FormationCtrl.GetCamRenderTexture();

        GameObject touchPanel = new GameObject();
        touchPanel.name = "touchPanel";
        touchPanel.transform.parent = m_FormatPanel.transform;
        touchPanel.transform.localScale = new Vector3(1f, 1f, 1f);
        // The touch panel sits at the clip panel's position so the touch areas line up over the
        // rendered models.
        touchPanel.transform.localPosition = m_Tex.transform.parent.localPosition;

        StartCoroutine(UICommon.LoadUIRes(UI_GameLvArrow.GetResName(), () =>
        {
            m_GameLvArrow = UIManager.GetGameLvArrow();

            // Touch areas are stacked 144 units apart from y = 144: slot 1 at 144, slot 2 at 0,
            // slot 3 at -144.
            for (int i = 0; i < HeroWrapper.GetPetProtectNum(); i++)
            {
                m_TouchObj[i] = new GameObject();
                m_TouchObj[i].name = (i + 1).ToString();
                m_TouchObj[i].transform.parent = touchPanel.transform;
                m_TouchObj[i].transform.localScale = new Vector3(1f, 1f, 1f);
                m_TouchObj[i].transform.localPosition = new Vector3(0f, 144 - i * 144, 0f);
                UILabel touchLabel = m_TouchObj[i].AddComponent<UILabel>();
                touchLabel.text = string.Empty;
                touchLabel.SetDimensions(324,144);
                // Drag start lifts the model of the dragged slot.
                NGuiHelper.SetDragItem(m_TouchObj[i], (GameObject obj) =>
                {
                    m_FormationCtrl.SetModelDrag(int.Parse(obj.name));
                }, (GameObject obj) =>
                {
                    // While dragging, the area is held within -180 to 180 on both axes, and the
                    // model follows it, lowered by half the area's 144-unit height (72).
                    if (obj.transform.localPosition.x < -180)
                    {
                        obj.transform.localPosition = new Vector3(-180, obj.transform.localPosition.y, 0f);
                    }
                    else if (obj.transform.localPosition.x > 180)
                    {
                        obj.transform.localPosition = new Vector3(180, obj.transform.localPosition.y, 0f);
                    }
                    if (obj.transform.localPosition.y < -180)
                    {
                        obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, -180, 0f);
                    }
                    else if (obj.transform.localPosition.y > 180)
                    {
                        obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, 180, 0f);
                    }
                    m_FormationCtrl.SetModelPos(int.Parse(obj.name), new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y - obj.GetComponent<UILabel>().height / 2f, obj.transform.localPosition.z));
                }, (GameObject obj) =>
                {
                    // On drop, the area's y picks the target slot: above 72 is slot 1, between -72
                    // and 72 slot 2, between -216 and -72 slot 3; e.g. slot 3 dropped at y = 100
                    // asks ExchangeModel(3, 1). A y of exactly 72 or -72 matches no slot.
                    bool isChg = false;

                    if (obj.transform.localPosition.y > 72)
                    {
                        isChg = m_FormationCtrl.ExchangeModel(int.Parse(obj.name), 1);

                        // After an exchange, the target slot's drag is enabled only if its lineup
                        // entry is filled.
                        Transform trans = obj.transform.parent.Find("1");
                        if (trans != null)
                        {
                            trans.GetComponent<UIDragDropItem2>().enabled = PlayerData.PetLineup[0] > 0;
                        }
                    }
                    else if (obj.transform.localPosition.y > -72 && obj.transform.localPosition.y < 72)
                    {
                        isChg = m_FormationCtrl.ExchangeModel(int.Parse(obj.name), 2);

                        Transform trans = obj.transform.parent.Find("2");
                        if (trans != null)
                        {
                            trans.GetComponent<UIDragDropItem2>().enabled = PlayerData.PetLineup[1] > 0;
                        }
                    }
                    else if (obj.transform.localPosition.y < -72 && obj.transform.localPosition.y > -216)
                    {
                        isChg = m_FormationCtrl.ExchangeModel(int.Parse(obj.name), 3);

                        Transform trans = obj.transform.parent.Find("3");
                        if (trans != null)
                        {
                            trans.GetComponent<UIDragDropItem2>().enabled = PlayerData.PetLineup[2] > 0;
                        }
                    }

                    // When no exchange happened, the dragged model is put back into its own slot.
                    if (!isChg)
                    {
                        m_FormationCtrl.SetModelDrop(int.Parse(obj.name));
                    }

                    // Every drop ends with the area snapped back to the home y for its slot name,
                    // with drag enabled only if that slot is filled.
                    obj.GetComponent<UIDragDropItem2>().enabled = PlayerData.PetLineup[int.Parse(obj.name) -1] > 0;
                    obj.transform.localPosition = new Vector3(0f, 144 - (int.Parse(obj.name) - 1) * 144, 0f);
                });
                UIEventListener.Get(m_TouchObj[i]).onClick = (GameObject obj) =>
                {
                    // Taps do nothing unless tap-to-place mode is on. The current pet is written
                    // into the tapped slot, its model placed, the mode turned off and the skill
                    // row rebuilt through InitData for the same pet.
                    if (m_IsShowFinger)
                    {
                        NTM_Pet petInfo = HeroWrapper.GetPetByID(m_CurId);
                        if (petInfo != null)
                        {
                            int lineupPos = int.Parse(obj.name);
                            PlayerData.PetLineup[lineupPos - 1] = petInfo.index;
                            m_FormationCtrl.PutNewModel(m_CurId, lineupPos);

                            m_IsShowFinger = false;

                            obj.GetComponent<UIDragDropItem2>().enabled = PlayerData.PetLineup[lineupPos - 1] > 0;

                            List<int> lineupIds = HeroWrapper.GetPetLineupID();
                            m_FormationCtrl.SetPetList(lineupIds);

                            InitData(m_CurId);

                            m_PetDetail.RefreshLineUpBtn(true);

                            if (!PlayerData.GetFlagValue(27))
                            {
                                UserData.SetUserData(27, true);
                                PlayerData.SetFlagValue(27, false);
                            }
                        }
                    }
                };

                // Empty slots cannot be dragged.
                m_TouchObj[i].GetComponent<UIDragDropItem2>().enabled = PlayerData.PetLineup[i] > 0;

                // A copy of the arrow prefab gives each area a pointing finger; its 'shouzhi'
                // child is hidden until ShowFinger turns it on.
                GameObject tutor = GameObject.Instantiate(m_GameLvArrow.gameObject);
                UI_GameLvArrow arrow = tutor.AddComponent<UI_GameLvArrow>();
                arrow.setFingerTo(m_TouchObj[i],new Vector3(0f,20f,0f),new Vector3(0.6f,0.6f,0.6f),UI_GameLvArrow.FingerDir.BottomLeft,false);
                m_TouchObj[i].transform.Find("shouzhi").gameObject.SetActive(false);
            }

            // Set last, so Update shows or hides fingers only once all touch areas exist.
            m_InitFinish = true;
        }));

        
    }

    void Update()
    {
        // Calls ShowFinger only when the mode has changed since it was last applied.
        if (m_OrgIsShowFinger != m_IsShowFinger && m_InitFinish)
        {
            ShowFinger(m_IsShowFinger);
            m_OrgIsShowFinger = m_IsShowFinger;
        }
    }

    private void btnClick(GameObject obj)
    {
        // Finds which lock marker was clicked and shows its hint from m_UnLockDes at the same
        // index.
        for(int i = 0; i < 3; i++)
        {
            if(m_LockObjs[i].transform.Find("lock_pic").gameObject == obj)
            {
                UI_Tips.MessageHint(null, m_UnLockDes[i]);
                break;
            }
        }
    }
    private void ShowFinger(bool isShow)
    {
        // Areas without a finger child are skipped; the finger animation, when present, is
        // restarted so it plays from its start each time it is shown.
        for (int i = 0; i < HeroWrapper.GetPetProtectNum(); i++)
        {
            if (m_TouchObj[i].transform.Find("shouzhi") == null)
            {
                continue;
            }

            if (m_TouchObj[i].transform.Find("shouzhi/shouzhi").GetComponent<ActionHandler>() != null)
            {
                m_TouchObj[i].transform.Find("shouzhi/shouzhi").GetComponent<ActionHandler>().Restart();
            }
            m_TouchObj[i].transform.Find("shouzhi").gameObject.SetActive(isShow);
        }
    }

    public void PetOffLine(int petID)
    {
        // Lineup entries hold pet indexes, so each is looked up to compare its pet id. Every slot
        // holding that pet is emptied, its model removed by 1-based slot and its drag turned off.
        for(int i = 0; i < PlayerData.PetLineup.Count; i++)
        {
            NTM_Pet pet = HeroWrapper.GetPetByIndex(PlayerData.PetLineup[i]);
            if(pet != null)
            {
                if(pet.id == petID)
                {
                    PlayerData.PetLineup[i] = 0;
                    m_FormationCtrl.DeleteModel(i+1);
                    m_TouchObj[i].GetComponent<UIDragDropItem2>().enabled = PlayerData.PetLineup[i] > 0;
                }
            }
        }
    }

    /// <summary>
    /// Swaps two lineup slots given 1-based: ExchangeHero(1, 3) swaps PetLineup[0] and
    /// PetLineup[2], then sends the new id order to the controller.
    /// </summary>
    public void ExchangeHero(int index1, int index2)
    {
        List<int> pets = PlayerData.PetLineup;
        int index = pets[index1-1];
        pets[index1 - 1] = pets[index2-1];
        pets[index2 - 1] = index;

        List<int> petIds = HeroWrapper.GetPetLineupID();
        m_FormationCtrl.SetPetList(petIds);
    }

    public void InitData(int petId)
    {
        // Icons are rebuilt from scratch: earlier clones are destroyed and both parallel lists
        // cleared first.
        m_PetDetail = transform.parent.GetComponent<UI_PetDetail>();

        for (int i = 0; i < m_ItemObjs.Count; i++)
        {
            Destroy(m_ItemObjs[i]);
        }
        m_ItemObjs.Clear();
        m_PetIds.Clear();

        List<int> pets = PlayerData.PetLineup;

        m_UnLockDes = HeroWrapper.GetPetTeamUnlockDes();
        int itemIndex = 0;
        // Icons are packed left to right by itemIndex, so empty slots leave no gap: a lineup of
        // [5, 0, 7] puts icons at offsets 0 and 1 × m_Offset.
        for (int i = 0; i < pets.Count; i++)
        {
            m_LockObjs[i].SetActive(false);
            // Fetching the hints anew and prepending one empty string per lineup entry shifts them
            // so m_UnLockDes[i] matches lock marker i: with 2 entries, lock 3 (i = 2) shows the
            // first fetched hint.
            m_UnLockDes.Insert(0,string.Empty);
            if (pets[i] == 0)
            {
                continue;
            }
            GameObject itemObj = GameObject.Instantiate(m_ItemObj);
            itemObj.transform.parent = m_ItemObj.transform.parent;
            itemObj.transform.localPosition = m_ItemObj.transform.localPosition + itemIndex * m_Offset;
            itemObj.transform.localScale = Vector3.one;
            itemObj.SetActive(true);

            m_ItemObjs.Add(itemObj);

            NTM_Pet petItem = HeroWrapper.GetPetByIndex(pets[i]);
            m_PetIds.Add(petItem.id);

            UISprite icon = itemObj.transform.Find("skill_icon").GetComponent<UISprite>();
            itemObj.transform.Find("shuoming").gameObject.SetActive(false);
            UIEventListener.Get(icon.gameObject).onPress = OnPress;
            icon.SetDimensions(69, 69);
            icon.transform.localPosition = Vector3.zero;
            UISprite frame = itemObj.transform.Find("skill_frame").GetComponent<UISprite>();

            itemIndex++;
        }

        // Lock markers are shown for slots past the lineup's length; with a lineup of 2 entries
        // only lock 3 shows.
        for(int i = pets.Count; i < 3; i++)
        {
            m_LockObjs[i].SetActive(true);
        }

        // Any open tap-to-place mode is cancelled, and m_CurId is set to the pet that a later tap
        // would place.
        m_IsShowFinger = false;
        m_CurId = petId;
    }

    public void SetCtrlState(bool isCtrl)
    {
        // Turns tap-to-place mode on; Update then shows the fingers.
        m_IsShowFinger = true;
    }

    private void OnPress(GameObject go,bool state)
    {
        for (int i = 0; i < m_ItemObjs.Count; i++)
        {
            // On press, shows the skill text of the pet whose icon was pressed; any release closes
            // the tips.
            if (go == m_ItemObjs[i].transform.Find("skill_icon").gameObject && state)
            {
                UI_CommonTips.ShowVerticalTips(go, SkillWrapper.GetPetSkillDes(m_PetIds[i]), TipsBgType.HorizontalBottomLeft, new Vector3(-30, 0, 0), 0);
            }
        }

        if(!state)
        {
            UI_CommonTips.OffTips();
        }
    }

    private void OnDestroy()
    {
        // The arrow prefab copy is released through UIManager and its object destroyed before the
        // resources listed by GetResName are released.
        if(m_GameLvArrow != null)
        {
            UIManager.DestroyGameLvArrow();
            Destroy(m_GameLvArrow.gameObject);
            m_GameLvArrow = null;
        }
        UIManager.RemoveDict<UI_PetTeam>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }
}
