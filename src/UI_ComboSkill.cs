/*
 * Builds and runs the combo skill screen, a horizontal scroll list of skill cards drawn in front
 * of a cloned NPC and a separate 3D camera. Awake wires the buttons and clones the NPC. InitData
 * then sorts the skill list, creates one card per entry and loads the camera. When the camera
 * glides in from the town camera, the NPC's dialog appears only after that move finishes. Clicks
 * on cards either open unlock conditions, send an unlock request or open skill details. Card
 * GameObjects and the sorted skill list are parallel lists that share indices, so both must be
 * built together.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class UI_ComboSkill : MonoBehaviour
{
    private GameObject m_BtnBack = null;
    private GameObject m_BtnGuide = null;
    private GameObject m_BtnSetCombo = null;
    private GameObject m_BtnNextCombo = null;

    private UIScrollView m_uiScrv = null;
    private Vector3 m_ScrvPosition = Vector3.zero;

    /// <summary>
    /// Sorted by SortItem, so index i here matches index i in m_ObjSkillList.
    /// </summary>
    private List<tbl_SickSkillInfo> m_SortedItems = null;
    private List<GameObject> m_ObjSkillList = new List<GameObject>();
    /// <summary>
    /// Hidden template card that every list card is cloned from.
    /// </summary>
    private GameObject m_ItemObj = null;
    /// <summary>
    /// Extra star clones per card, kept so that SetItemObj can destroy them before redrawing the
    /// same card.
    /// </summary>
    private Dictionary<GameObject, List<GameObject>> m_ObjStar = new Dictionary<GameObject, List<GameObject>>();
    private GameObject m_DialogObj = null;
    /// <summary>
    /// Dialog lines for the NPC speech bubble, consumed by RandomDialogDes.
    /// </summary>
    private List<string> m_AllDialogDes = null;
    /// <summary>
    /// Index of the last line shown, so the next random pick can avoid it.
    /// </summary>
    private int m_DialogIndex = 0;
    /// <summary>
    /// Field of view the 3D camera ends at, both after the animated move and when placed directly.
    /// </summary>
    private float m_Fov = 20.0f;

    private GameObject m_CurDialogObj = null;
    private GameObject m_3DCamera;
    private GameObject m_NpcObj = null;
    /// <summary>
    /// Target pose of the 3D camera, computed in CreateCamera and used by MoveCam.
    /// </summary>
    private Vector3 m_Pos = Vector3.one;
    private Quaternion m_Rot = Quaternion.identity;

    public static List<string> GetResName()
    {
        return new List<string>() { "ComboSkill/UI_ComboSkill" };
    }

    private tbl_SickSkillInfo m_NextUnlock = null;

    /// <summary>
    /// Comparer for List.Sort. Entries that have combo data come before those without. Inside each
    /// group, unlocked entries come before locked ones, and ties are ordered by ascending LvLimit.
    /// Example: a unlocked with LvLimit 10 and b unlocked with LvLimit 5 gives 1, so b comes first.
    /// </summary>
    private int SortItem(tbl_SickSkillInfo a, tbl_SickSkillInfo b)
    {
        NTM_ComboSkill AisCombo = SkillWrapper.GetComboSkillByID(a.ID);
        NTM_ComboSkill BisCombo = SkillWrapper.GetComboSkillByID(b.ID);

        bool AisUnlock = GameData.CheckUnlock(a.ID);
        bool BisUnlock = GameData.CheckUnlock(b.ID);

        // A positive return puts a after b.
        if (AisCombo == null && BisCombo != null)
            return 1;
        else if ((AisCombo == null && BisCombo == null) ||
                 (AisCombo != null && BisCombo != null))
        {
            if (!AisUnlock && BisUnlock)
                return 1;
            else if ((AisUnlock && BisUnlock) || (!AisUnlock && !BisUnlock))
            {
                if (a.LvLimit > b.LvLimit)
                    return 1;
                else if (a.LvLimit == b.LvLimit)
                    return 0;
                else return -1;
            }
            else return -1;
        }
        else return -1;
    }

    /// <summary>
    /// Wires the four buttons to BtnClick and stores the scroll view's starting position for later
    /// scroll moves. Hides the card template and clones the town NPC used as the 3D speaker.
    /// </summary>
    private void Awake()
    {
        UI_SkipComboSkill.s_FromType = FromType.SkillComboUp;
        UICommon.SetAnchorPosByScreen(new List<UIAnchor> { transform.Find("tag").gameObject.GetComponent<UIAnchor>(),
            transform.Find("back").GetComponent<UIAnchor>() }, gameObject);

        m_BtnBack = transform.Find("back/back_btn").gameObject;
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
        m_BtnGuide = transform.Find("back/guide/guide_btn").gameObject;
        UIEventListener.Get(m_BtnGuide).onClick = BtnClick;
        m_BtnSetCombo = transform.Find("ok_btn/ok").gameObject;
        UIEventListener.Get(m_BtnSetCombo).onClick = BtnClick;
        m_BtnNextCombo = transform.Find("jiesuo_zu/jiesuofanwei").gameObject;
        UIEventListener.Get(m_BtnNextCombo).onClick = BtnClick;

        m_uiScrv = transform.Find("items/ScrollView").GetComponent<UIScrollView>();
        m_uiScrv.movement = UIScrollView.Movement.Horizontal;
        // Saved so that ActionScrvMoveTo can scroll relative to the list's resting position.
        m_ScrvPosition = m_uiScrv.transform.localPosition;

        m_ItemObj = transform.Find("items/ScrollView/item").gameObject;

        // The template stays hidden, and only its clones in InitData are shown.
        m_ItemObj.SetActive(false);
        UILabel tagLbl = m_ItemObj.transform.Find("tag/new").GetComponent<UILabel>();
        tagLbl.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -45f));

        Town_Manager.SceneCtrl.GetCharacter().SetActive(true);

        GameObject duncan = GameObject.Find("Character/NPCRoot/NPC_Duncan");
        // A clone is used so the town NPC itself is left untouched. OnDestroy destroys this clone.
        m_NpcObj = Instantiate(duncan) as GameObject;
        m_NpcObj.transform.position = duncan.transform.position;
        m_NpcObj.transform.localScale = duncan.transform.localScale;
        CapsuleCollider collider = m_NpcObj.GetComponent<CapsuleCollider>();
        m_AllDialogDes = ResWrapper.GetFoodDialogDesByType(8);
        // Sets the capsule that ModClick's raycast tests when the NPC is tapped.
        collider.height = 2f;

        m_DialogObj = transform.Find("dialog").gameObject;

        // Hides the next-combo group, which holds m_BtnNextCombo.
        transform.Find("jiesuo_zu").gameObject.SetActive(false);
    }

    /// <summary>
    /// Collects five background sprites, huawen1 to huawen4 and then huawen, and passes them to
    /// NGuiHelper together.
    /// </summary>
    private void SetBg()
    {
        List<UISprite> widget = new List<UISprite>();
        for (int i = 0; i < 4; i++)
        {
            widget.Add(transform.Find("huawen" + (i + 1).ToString()).GetComponent<UISprite>());
        }
        widget.Add(transform.Find("huawen").GetComponent<UISprite>());
        NGuiHelper.ChangeUIBackground(widget);
    }


    /// <summary>
    /// Clones a template as a sibling under the same parent. Scale is reset to 1 because assigning
    /// transform.parent keeps the world scale rather than the local one.
    /// </summary>
    private GameObject createObj(GameObject obj, string name)
    {
        GameObject child = Instantiate(obj) as GameObject;
        child.transform.parent = obj.transform.parent;
        child.transform.localScale = new Vector3(1f, 1f, 1f);
        child.name = name;
        return child;
    }

    /// <summary>
    /// Loads the camera bundle asynchronously, then replaces any earlier 3D camera. It works out
    /// the camera's final pose from the NPC position, either animates to it or snaps to it, and
    /// shows the dialog.
    /// </summary>
    private void CreateCamera(bool isCameraMove)
    {
        List<string> resList = new List<string>();
        resList.Add("Prefabs/Cutscenes/ComboSkill/ComboSkillCamera");
        UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(resList, () =>
       {
           if (m_3DCamera != null)
               Destroy(m_3DCamera);

           m_3DCamera = ResourceMgr.CreateGameObject("Prefabs/Cutscenes/ComboSkill/ComboSkillCamera", null, false, false, true, false);

           Vector3 localP = m_3DCamera.transform.localPosition;
           Quaternion localR = m_3DCamera.transform.localRotation;

           // The offset is (0, 1.5, 0) * 3.8 = (0, 5.7, 0) above the NPC.
           m_3DCamera.transform.position = m_NpcObj.transform.position + new Vector3(0f, 1.5f, 0f) * 3.8f;
           m_3DCamera.transform.rotation = Quaternion.Euler(m_NpcObj.transform.rotation.eulerAngles + new Vector3(3f, 10f, 0f));
           Vector3 eulerAngle = m_3DCamera.transform.eulerAngles;
           // The target point lies 30 units in front of the temporary pose, at 20% of the view
           // width and 60% of its height.
           m_Pos = m_3DCamera.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.2f, 0.6f, 30f));
           // The final rotation turns the yaw by 180 degrees from the temporary pose.
           m_Rot = Quaternion.Euler(new Vector3(eulerAngle.x, eulerAngle.y - 180f, eulerAngle.z));


            // The prefab's own local pose is restored before the move, because MoveCam then starts
            // the camera at the town camera's pose.
            if (isCameraMove)
            {
                m_3DCamera.transform.localPosition = localP;
                m_3DCamera.transform.localRotation = localR;


                MoveCam();
            }

            else
            {
                m_3DCamera.GetComponent<Camera>().fieldOfView = m_Fov;
                m_3DCamera.transform.localPosition = m_Pos;
                m_3DCamera.transform.localRotation = m_Rot;



                Town_Manager.SceneCtrl.GetCharacter().SetActive(false);
                m_CurDialogObj = NGuiHelper.SetVerticalDialog(RandomDialogDes(), m_DialogObj, "talk_lbl", "talk_bg");
                UIManager.SetDepth(m_CurDialogObj);
            }


       }));
    }

    /// <summary>
    /// Copies the town main camera's pose and field of view onto the 3D camera, then hides the town
    /// camera and player names. Three parallel actions then move, zoom and rotate the 3D camera
    /// over the same duration.
    /// </summary>
    private void MoveCam()
    {
        GameObject camera = Town_Manager.SceneCtrl.GetMainCamera();
        m_3DCamera.transform.position = camera.transform.position;
        m_3DCamera.transform.rotation = camera.transform.rotation;
        m_3DCamera.GetComponent<Camera>().fieldOfView = camera.GetComponent<Camera>().fieldOfView;
        Town_Manager.SceneCtrl.GetPlayerNames().SetActive(false);
        camera.SetActive(false);

        float speed = 100f;
        // The duration grows with the square root of the distance. Example: 400 units / 100 = 4,
        // so t = 2 seconds.
        float t = Mathf.Sqrt(Vector3.Distance(m_3DCamera.transform.localPosition, m_Pos) / speed);
        // Only the move action carries the callback. When the move ends it hides the character and
        // starts the delayed dialog display.
        iAction.AddAction(m_3DCamera, new ActionSequence(new ActionAcceleratedMoveTo(t, m_Pos), new ActionCallback(() =>
        {
            Town_Manager.SceneCtrl.GetCharacter().SetActive(false);
            UIManager.GetCoroutineHost().StartCoroutine(SetComboSkillUI());
        })));
        iAction.AddAction(m_3DCamera, new ActionSequence(new ActionCameraFov(t, m_Fov)));
        iAction.AddAction(m_3DCamera, new ActionSequence(new ActionRotateTo(t, m_Rot)));
    }

    /// <summary>
    /// Queue of skill ids waiting for an unlock animation. PlayUnLockAim consumes it one id at a
    /// time.
    /// </summary>
    public static Queue<int> m_NewOpen;

    /// <summary>
    /// Rebuilds the card list. The queue is reset, the skill items are fetched and sorted, one card
    /// is cloned per item and laid out in two rows, and then the 3D camera is created.
    /// </summary>
    public void InitData(bool isCameraMove = true)
    {

        m_NewOpen = new Queue<int>();
        m_SortedItems = ItemWrapper.GetSickItemList();
        m_SortedItems.Sort(SortItem);

        m_ObjSkillList.Clear();
        // Row and column spacing come from the positions of the row_pos and col_pos marker objects
        // relative to the template.
        float rowgap = m_ItemObj.transform.parent.Find("row_pos").localPosition.y - m_ItemObj.transform.localPosition.y;
        float colgap = m_ItemObj.transform.parent.Find("col_pos").localPosition.x - m_ItemObj.transform.localPosition.x;
        for (int i = 0; i < m_SortedItems.Count; i++)
        {
            GameObject obj = createObj(m_ItemObj, m_SortedItems[i].ID.ToString());
            // Cards fill the grid column by column, two per column. Example: i = 3 goes to column
            // 3/2 = 1 and row 3%2 = 1.
            obj.transform.localPosition = m_ItemObj.transform.localPosition + new Vector3(i / 2 * colgap, i % 2 * rowgap, 0);
            // The card is named after the skill ID, and ResetItemObj and the card clicks depend on
            // that name.
            SetItemObj(obj, m_SortedItems[i]);
            obj.SetActive(true);
            UIEventListener.Get(obj).onClick = BtnClick;
            m_ObjSkillList.Add(obj);
        }


        CreateCamera(isCameraMove);

        if (m_NewOpen.Count > 0)
            PlayUnLockAim(2f);
    }
    
    /// <summary>
    /// Resets the unlock overlay and icon on each card. It then shows the "click to unlock" label
    /// on unlocked skills that have no combo data yet, and hides the label for locked skills above
    /// the player's level.
    /// </summary>
    private void CheckNextIsUnlock()
    {
        m_NextUnlock = null;
        for (int i = 0; i < m_ObjSkillList.Count; i++)
        {
            NTM_ComboSkill isCombo = SkillWrapper.GetComboSkillByID(m_SortedItems[i].ID);
            bool AisUnlock = GameData.CheckUnlock(m_SortedItems[i].ID);
            m_ObjSkillList[i].transform.Find("jiesuo").gameObject.SetActive(false);
            m_ObjSkillList[i].transform.Find("icon").gameObject.SetActive(false);

            if (isCombo == null)
            {
                if (AisUnlock)
                {
                    m_ObjSkillList[i].transform.Find("jiesuo").gameObject.SetActive(true);
                    m_ObjSkillList[i].transform.Find("jiesuo/jiesuo_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkill", "clickUnlock");
                }
                else
                {
                    if (m_SortedItems[i].LvLimit > PlayerData.GetPlayerLv())
                        m_ObjSkillList[i].transform.Find("jiesuo/jiesuo_lbl").gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Redraws the single card whose name parses to the given skill ID. It relies on card names
    /// being the ID string.
    /// </summary>
    public void ResetItemObj(int id)
    {
        for (int i = 0; i < m_ObjSkillList.Count; i++)
        {
            if (int.Parse(m_ObjSkillList[i].name) == id)
            {

                SetItemObj(m_ObjSkillList[i], ItemWrapper.FindSickItemInfo(id));
                break;
            }
        }
    }


    /// <summary>
    /// Redraws one card from its skill info. This covers the name, rarity colour, icon, frame, a
    /// centered row of stars, the tag or class icon, the trigger state, and the lock state. It can
    /// be called again on the same card, because earlier star clones are destroyed first.
    /// </summary>
    private void SetItemObj(GameObject obj, tbl_SickSkillInfo info)
    {
        // Star clones from an earlier draw are destroyed. The template star is never in this list,
        // so it survives and is reused.
        if (m_ObjStar.ContainsKey(obj))
        {
            for (int i = 0; i < m_ObjStar[obj].Count; i++)
            {
                Destroy(m_ObjStar[obj][i]);
            }
            m_ObjStar[obj].Clear();
        }


        NTM_ComboSkill isCombo = SkillWrapper.GetComboSkillByID(info.ID);

        obj.name = info.ID.ToString();
        UILabel itemL = obj.transform.Find("name").GetComponent<UILabel>();
        itemL.overflowMethod = UILabel.Overflow.ResizeFreely;
        itemL.text = info.Name;

        NGuiHelper.SetItemRareWithoutOutline(itemL, ResWrapper.GetRare(info.ID));
        UISprite itemIcon = obj.transform.Find("icon/combo_icon").GetComponent<UISprite>();

        NGuiHelper.ChangeIconByID(itemIcon, info.ID);

        if (isCombo != null)
        {


            UISprite itemFrame = obj.transform.Find("icon/combo_frame").GetComponent<UISprite>();
            NGuiHelper.ChangeItemSmallFrameByRare(itemFrame, isCombo.Rare);

            GameObject item_star = obj.transform.Find("star/star_pic").gameObject;
            item_star.SetActive(false);
            float gap = obj.transform.Find("star/pos2").localPosition.x - obj.transform.Find("star/star_pic").localPosition.x;

            // The star indices run from -Star/2 up to ceil(Star/2) minus 1, and index 0 reuses the
            // template. Example: Star 3 gives -1, 0, 1, centered on the template. Star 4 gives -2,
            // -1, 0, 1. Star 0 gives no stars, so the template stays hidden.
            for (int i = 0 - isCombo.Star / 2; i < Mathf.CeilToInt(isCombo.Star / 2f); i++)
            {
                GameObject child;
                if (i == 0)
                {
                    child = item_star;
                }
                else
                {
                    child = Instantiate(item_star) as GameObject;
                    child.transform.parent = item_star.transform.parent;
                    child.transform.localScale = new Vector3(1f, 1f, 1f);
                    // Each clone is placed i gaps from the template, and negative i places it to
                    // the left.
                    child.transform.localPosition = item_star.transform.localPosition + new Vector3(gap, 0, 0) * i;
                    if (!m_ObjStar.ContainsKey(obj))
                    {
                        m_ObjStar.Add(obj, new List<GameObject>());
                    }
                    m_ObjStar[obj].Add(child);
                }


                child.SetActive(true);
            }
        }
        else
        {
            UISprite itemFrame = obj.transform.Find("icon/combo_frame").GetComponent<UISprite>();
            NGuiHelper.ChangeItemSmallFrameByRare(itemFrame, 0);
            obj.transform.Find("star").gameObject.SetActive(false);
        }

        // A positive Tag replaces the class icon with a tag icon that shows a tooltip while
        // pressed. Otherwise the class icon is shown, unless Class is negative.
        if (info.Tag > 0)
        {
            obj.transform.Find("class_icon").gameObject.SetActive(false);
            tbl_HeroTagInfo taginfo = GameData.GetHeroTagByID(info.Tag);

            GameObject icon;
            // On the first draw the icon is found as class1_icon. It is then renamed to the tag
            // ID, so later redraws find it under that ID.
            if (obj.transform.Find("class1_icon") == null)

            {
                icon = obj.transform.Find(info.Tag.ToString()).gameObject;
            }
            else
            {
                icon = obj.transform.Find("class1_icon").gameObject;

            }

            NGuiHelper.ChangeButtonSpriteByLookID(icon, taginfo.LookID);

            icon.name = info.Tag.ToString();

            // While the icon is pressed, a tooltip is shown at its Background child using the tag
            // info captured here. Releasing the press hides all tooltips.
            UIEventListener.Get(icon).onPress = (pressedIcon, state) =>
            {
                if (state)
                {
                    tbl_HeroTagInfo namedTagInfo = GameData.GetHeroTagByID(int.Parse(pressedIcon.name));
                    UI_PicTips.HeroTagTips(pressedIcon.transform.Find("Background").gameObject,
                                           taginfo.LookID, taginfo.TagName, taginfo.TagTips,
                                           PicTipsBgType.HorizontalBottomLeft, new Vector3(-25, 0, 0), new Vector3(135, 55, 0)
                                          );
                }
                else
                {
                    UI_PicTips.OffAllTips();
                }
            };

        }
        else
        {
            obj.transform.Find("class1_icon").gameObject.SetActive(false);
            if (info.Class < 0)
            {
                obj.transform.Find("class_icon").gameObject.SetActive(false);
            }
            else
            {
                UISprite itemClass = obj.transform.Find("class_icon").GetComponent<UISprite>();
                NGuiHelper.ChangeIconByClass(itemClass, info.Class);
            }
        }

        UISprite itemState = obj.transform.Find("trigger_icon").GetComponent<UISprite>();
        NGuiHelper.ChangeAbnormalStateIconByID(itemState, info.StateID);


        UILabel itemStateLbl = obj.transform.Find("name1").GetComponent<UILabel>();
        itemStateLbl.text = GameData.GetAbnormalStateInfo(info.StateID).StateName;

        obj.transform.Find("name2").gameObject.SetActive(false);

        // An unlocked skill without combo data gets a blinking "click to unlock" prompt. An
        // unlocked skill with combo data has all lock overlays cleared.
        if (GameData.CheckUnlock(info.ID))
        {
            obj.transform.Find("jiesuo").gameObject.SetActive(false);
            obj.transform.Find("icon").gameObject.SetActive(true);

            string m_Ismark = GameSetting.GetValue("UI_ComboSkill", info.ID.ToString());
            NTM_ComboSkill comboInfo = SkillWrapper.GetComboSkillByID(info.ID);
            if (comboInfo == null)
            {
                obj.transform.Find("tag").gameObject.SetActive(true);
                obj.transform.Find("jiesuo").gameObject.SetActive(true);
                obj.transform.Find("jiesuo/wenhao").gameObject.SetActive(false);
                obj.transform.Find("icon").gameObject.SetActive(true);
                obj.transform.Find("jiesuo/jiesuo_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkill", "clickUnlock");
                NGuiHelper.XingxingBlink(obj.transform.Find("jiesuo/jiesuo_lbl").gameObject);
            }
            else
            {
                obj.transform.Find("jiesuo/wenhao").gameObject.SetActive(false);
                obj.transform.Find("icon/zhezhao").gameObject.SetActive(false);
                obj.transform.Find("tag").gameObject.SetActive(false);
            }
        }

        else
        {
            obj.transform.Find("jiesuo").gameObject.SetActive(true);
            obj.transform.Find("icon").gameObject.SetActive(false);
            obj.transform.Find("tag").gameObject.SetActive(false);


            // Above the player's level, the card hides its details and shows the "UnOpen" text.
            // Otherwise it keeps the lock and shows the "willUnlock" label.
            if (info.LvLimit > PlayerData.GetPlayerLv())
            {
                obj.transform.Find("class_icon").gameObject.SetActive(false);
                obj.transform.Find("jiesuo").gameObject.SetActive(true);
                obj.transform.Find("jiesuo/suo").gameObject.SetActive(false);
                obj.transform.Find("name1").gameObject.SetActive(false);
                obj.transform.Find("name").GetComponent<UILabel>().text = info.Name;
                obj.transform.Find("name2").gameObject.SetActive(true);
                obj.transform.Find("name2").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkill", "UnOpen");

                obj.transform.Find("trigger_icon").gameObject.SetActive(false);
                obj.transform.Find("icon").gameObject.SetActive(false);
                obj.transform.Find("jiesuo/jiesuo_lbl").gameObject.SetActive(false);
               

            }
            else
            {
                obj.transform.Find("jiesuo/jiesuo_lbl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ComboSkill", "willUnlock");
            }
        }
    }

    /// <summary>
    /// Starts the unlock animation for the next queued ID after the delay. The queue must be
    /// non-empty, because Queue.Dequeue throws on an empty queue.
    /// </summary>
    public static void PlayUnLockAim(float time = 0.5f)
    {
        UIManager.GetCoroutineHost().StartCoroutine(UnLockAim(m_NewOpen.Dequeue(), time));
    }

    /// <summary>
    /// Waits, then loads the unlock popup's resources and initialises it with the ID.
    /// </summary>
    private static IEnumerator UnLockAim(int Id, float time)
    {
        yield return new WaitForSeconds(time);

        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_ComboUnLock.GetResName(), () =>
        {
            UIManager.GetComboUnLock().InitData(Id);
        }));
    }

    /// <summary>
    /// Locked skills open the unlock conditions. Unlocked skills without combo data send the unlock
    /// request, and skills with combo data open their details.
    /// </summary>
    private void ClickObj(GameObject obj, tbl_SickSkillInfo info)
    {
        if (!GameData.CheckUnlock(info.ID))
        {
            UI_UnlockCondition.CreateUIByComboSkill(info.ID);
        }
        else
        {

            NTM_ComboSkill isCombo = SkillWrapper.GetComboSkillByID(info.ID);
            if (isCombo == null)
            {
                UnlockComboSkill(obj, info.ID);
            }
            else
            {
                UI_ComboSkillInfo.CreateComboSkillInfo(info.ID);
            }
        }
    }

    /// <summary>
    /// Sends the unlock request. Only when both the HTTP result and the response's rt field are
    /// Success does it mark the skill unlocked locally, play the unlock animation at once and
    /// redraw the card.
    /// </summary>
    private void UnlockComboSkill(GameObject obj, int id)
    {
        HttpCmd unlockComboSkillCmd = HttpCmd.CmdUnlockComboskill(id);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(unlockComboSkillCmd, (HttpResult ret, string strJson) =>
        {
            Debug.Log("CmdUnlockComboskill: " + strJson);
            if (ret == HttpResult.Success)
            {
                PELVATIA_Common getUnlockComboSkillJson = GameJson.ToObject<PELVATIA_Common>(strJson);
                if (getUnlockComboSkillJson.rt == (int)HttpResult.Success)
                {

                    SkillWrapper.UnloclComboSkillByID(id);
                    StartCoroutine(UnLockAim(id, 0));
                    SetItemObj(obj, ItemWrapper.FindSickItemInfo(id));

                }
            }

        }, 0, 6.0f, true));
    }

    /// <summary>
    /// Removes the guide finger and circle, if they exist.
    /// </summary>
    void DestroyGameArrow()
    {
        if (m_Arrow != null)
        {
            Destroy(m_Arrow);
            m_Arrow = null;
        }

        if (m_Light != null)
        {
            Destroy(m_Light);
            m_Light = null;
        }
    }

    private GameObject m_Arrow = null;
    private GameObject m_Light = null;
    /// <summary>
    /// Routes all button and card clicks. Each click first clears any guide arrow from an earlier
    /// next-combo hint.
    /// </summary>
    private void BtnClick(GameObject obj)
    {
        DestroyGameArrow();

        if (obj == m_BtnBack)
        {

            returnBack();
        }
            
        else if (obj == m_BtnSetCombo)
        {

           
                // Once the set screen's resources load, this screen is recorded as the one to
                // return to and is then destroyed.
                StartCoroutine(UICommon.LoadUIRes(UI_ComboSkillSet.GetResName(), () =>
                {
                    UI_SkipComboSkill.s_FromType = FromType.SkillComboSet;
                    UI_ComboSkillSet m_UIComboSkillSet = UIManager.GetComboSkillSet();
                    UIManager.AddLastUI<UI_ComboSkill>();
                    UIManager.DestroyComboSkill();
                }));
           
        }

        else if (obj == m_BtnGuide)
        {
            StartCoroutine(UICommon.LoadUIRes(UI_GameIntroduction.GetResName(), () =>
            {
                UI_GameIntroduction m_UI = UIManager.GetGameIntroduction();
                m_UI.InitData("UI_ComboSkill");
                NGuiHelper.NGuiPopup(m_UI.gameObject, null);
            }));
        }
        else if (obj == m_BtnNextCombo)
        {
            Debug.Log("m_BtnNextCombo");
            // Finds the card for m_NextUnlock, points the guide finger at it and scrolls the list
            // to its x position. The lambda captures i, and i keeps its value because the loop
            // breaks right after.
            for (int i = 0; i < m_SortedItems.Count;i++)
            {
                if(m_SortedItems[i] == m_NextUnlock)
                {
                    StartCoroutine(UICommon.LoadUIRes(UI_GameLvArrow.GetResName(), () =>
                    {
                        UI_GameLvArrow m_UI = UIManager.GetGameLvArrow();

                        m_Arrow = m_UI.GetFinger();
                        m_Light = m_UI.GetCircle();
                        m_UI.setFingerTo(m_ObjSkillList[i], new Vector3(0, 0, 0), new Vector3(1f, 1f, 1f), UI_GameLvArrow.FingerDir.TopLeft, true);

                    }));
                    iAction.AddAction(m_uiScrv.gameObject, new ActionScrvMoveTo(0.25f, m_ScrvPosition, new Vector3(m_ObjSkillList[i].transform.localPosition.x, 0, 0)));
                    break;
                }
            }
        }

		else 
		{
			// Card clicks map by index to m_SortedItems, because both lists are built in the same
			// order.
			for (int i = 0; i < m_ObjSkillList.Count; i++) 
			{
				if (obj == m_ObjSkillList [i]) 
				{		

                    Debug.Log("Obj" + i);

						ClickObj (obj, m_SortedItems[i]);

					return;
				}
			}
				
		}
    }

        /// <summary>
        /// Brief pause after the camera move finishes, then shows this screen and a fresh NPC
        /// speech bubble.
        /// </summary>
        private IEnumerator SetComboSkillUI()
    {
            yield return new WaitForSeconds(0.25f);

        gameObject.SetActive(true);
        m_CurDialogObj = NGuiHelper.SetVerticalDialog(RandomDialogDes(), m_DialogObj, "talk_lbl", "talk_bg");
        UIManager.SetDepth(m_CurDialogObj);

    }

    /// <summary>
    /// Sets the dialog template to grow upward from its bottom-left corner, keeps the template
    /// hidden, and subscribes to touch-up events for NPC taps.
    /// </summary>
    private void Start()
    {

        UIManager.SetDepth(m_uiScrv.gameObject);

        transform.Find("dialog/talk_bg").GetComponent<UISprite>().pivot = UIWidget.Pivot.BottomLeft;
        UILabel lbl = transform.Find("dialog/talk_lbl").GetComponent<UILabel>();
        lbl.pivot = UIWidget.Pivot.BottomLeft;
        lbl.overflowMethod = UILabel.Overflow.ResizeHeight;
        lbl.alignment = NGUIText.Alignment.Left;

        m_DialogObj.SetActive(false);
        EasyTouch.On_TouchUp += OnTouchUp;
        Town_Manager.SceneCtrl.ShowScene(true);
    }

    void OnTouchUp(Gesture act)
    {
        ModClick(act);
    }

    /// <summary>
    /// Ignores touches before the 3D camera exists or while the skill info screen is open.
    /// Otherwise it casts a ray from the 3D camera, and a hit on the NPC clone replaces the speech
    /// bubble with a new random line.
    /// </summary>
    private void ModClick(Gesture act)
    {
        if (m_3DCamera == null || UIManager.UIExist<UI_ComboSkillInfo>())
            return;

        Ray mRay = m_3DCamera.GetComponent<Camera>().ScreenPointToRay(act.position);
        RaycastHit hit;
        if (Physics.Raycast(mRay, out hit))
        {
            // The name compared is the clone's name, which Instantiate gives a "(Clone)" suffix,
            // so only the clone matches and not the town NPC.
            if (hit.transform.name.Equals(m_NpcObj.name))
            {

                if (m_CurDialogObj != null)
                {
                    Destroy(m_CurDialogObj);
                    m_CurDialogObj = null;
                }

                m_CurDialogObj = NGuiHelper.SetVerticalDialog(RandomDialogDes(), m_DialogObj, "talk_lbl", "talk_bg");
                UIManager.SetDepth(m_CurDialogObj);
            }
        }
    }

    /// <summary>
    /// Returns a random dialog line that differs from the one shown last. With no lines it returns
    /// an empty string, and with one line it always returns that line. Since m_DialogIndex starts
    /// at 0, the first pick from two or more lines is never index 0.
    /// </summary>
    private string RandomDialogDes()
    {
        if (m_AllDialogDes.Count <= 1)
        {
            m_DialogIndex = 0;
            return m_AllDialogDes.Count == 1 ? m_AllDialogDes[0] : string.Empty;
        }

        while (true)
        {
            // Range(int, int) excludes the upper bound, so the index is always valid.
            int index = UnityEngine.Random.Range(0, m_AllDialogDes.Count);

            if (index != m_DialogIndex)
            {
                m_DialogIndex = index;
                break;
            }
        }
        return m_AllDialogDes[m_DialogIndex];
    }

    private void returnBack()
    {

        UIManager.ReturnLastUI(this);
    }

    /// <summary>
    /// Registers the escape-key handler again every frame, so Escape returns to the previous UI.
    /// </summary>
    private void Update()
    {
        UIManager.SetEscapeCallback<UI_ComboSkill>(returnBack);
    }


    /// <summary>
    /// Destroys the 3D camera and NPC clone created by this screen. It also removes this screen
    /// from UIManager and releases the assets listed by GetResName.
    /// </summary>
    void OnDestroy()
    {
        if (m_3DCamera != null)
            Destroy(m_3DCamera);

        if (m_NpcObj != null)
            Destroy(m_NpcObj);

        UIManager.RemoveDict<UI_ComboSkill>();
		UICommon.ReleaseAssetFromDict(GetResName());
    }

}
