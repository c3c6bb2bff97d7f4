/*
 * Shows one hero's preview screen: its name, class, potential, strategy tips, signature line, six
 * skills and a rotatable 3D model. Awake finds the widgets, wires the buttons and clones six skill
 * rows from a hidden template. InitData then fills those rows and widgets for a hero ID and starts
 * a delayed model load. The model callback sets m_InitFinsih, and until then button clicks and the
 * back action do nothing. The static hero ID and ID list are shared by the click handlers, the
 * arrows, ResetDate and the coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class UI_HeroPreview : MonoBehaviour
{
    /// <summary>
    /// Rebuilt on each model load: it is cleared and then given exactly one entry for the current
    /// hero.
    /// </summary>
    List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();

    GameObject m_BtnBack;
    GameObject m_BtnGet;
    GameObject m_BtnLeft;
    GameObject m_BtnRight;
    GameObject m_BtnPreview;
    GameObject m_BtnStrategy;

    GameObject m_SkillDes;
    /// <summary>
    /// The six press targets; index i here lines up with m_SkillList[i] and with the row named
    /// "jinene" + (i + 1).
    /// </summary>
    List<GameObject> m_SkillBtns;
    /// <summary>
    /// Holds skills in the order Skill0, 1, 2, 3, 6, 7, so OnPress can pick a description by button
    /// index.
    /// </summary>
    List<tbl_SkillInfo> m_SkillList;

    GameObject m_playerMod;
    GameObject m_ModelParent;

    /// <summary>
    /// False from each InitData call until the model callback finishes, which blocks clicks during
    /// loading.
    /// </summary>
    bool m_InitFinsih = false;

    GameObject m_BtnRelationship;

    /// <summary>
    /// Static, so the value outlives this instance and is read by the click handlers and the
    /// relationship lambda.
    /// </summary>
    static int m_HeroID = 0;

    /// <summary>
    /// Either the handbook-filtered list built by InitData or null; when it is null, both arrows
    /// stay hidden.
    /// </summary>
    static List<int> m_HeroIDs;

    /// <summary>
    /// Lists the assets this screen needs loaded; OnDestroy releases the same list.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> resList = new List<string>();

        //Pubs
        resList.Add("Pubs/UI_HeroPreview");
        resList.AddRange(UI_PubsBg.GetResName()); 
        resList.Add("Prefabs/Cutscenes/UI3DCamera/UI3DCamera");

        return resList;
    }

    /// <summary>
    /// Undoes what Awake registered: it clears the escape lock, drops the screen from the manager
    /// and releases its assets.
    /// </summary>
    void OnDestroy()
    {
        UIManager.s_EscapeHolderClassLock = string.Empty;
        UIManager.RemoveDict<UI_HeroPreview>();
        UICommon.ReleaseAssetFromDict(GetResName()); 
    }

    void Awake()
    {
        // Records HeroPreview as the source type for UI_SkipComboSkill; BtnClick sets it again
        // before opening the get-path screen.
        UI_SkipComboSkill.s_FromType = FromType.HeroPreview;
        UIManager.s_EscapeHolderClassLock = this.name;

        // These anchors are repositioned together to fit the current screen size.
        List<UIAnchor> list = new List<UIAnchor>();
        list.Add(this.transform.Find("chuangjiantaitou").gameObject.GetComponent<UIAnchor>());
        list.Add(this.transform.Find("jineng").gameObject.GetComponent<UIAnchor>());
        list.Add(this.transform.Find("zhiyeshuoming").gameObject.GetComponent<UIAnchor>());
        list.Add(this.transform.Find("anniu/huoqutujing_button").gameObject.GetComponent<UIAnchor>());
        list.Add(this.transform.Find("anniu/fanhui").gameObject.GetComponent<UIAnchor>());
        list.Add(this.transform.Find("anniu/yingxiong").gameObject.GetComponent<UIAnchor>());
        list.Add(this.transform.Find("anniu/tubiao_zuo").gameObject.GetComponent<UIAnchor>());
        list.Add(this.transform.Find("anniu/tubiao_you").gameObject.GetComponent<UIAnchor>());
        list.Add(this.transform.Find("duihua/duihuakuang").gameObject.GetComponent<UIAnchor>());
        UICommon.SetAnchorPosByScreen(list, this.gameObject);


        UIManager.CreateUIBg(-1, this.gameObject, 0.0f);

        m_BtnGet = this.transform.Find("anniu/huoqutujing_button/huoqutujing").gameObject;
        m_BtnBack = this.transform.Find("anniu/fanhui/liaolifanhui").gameObject;
        m_BtnStrategy = this.transform.Find("anniu/fanhui/strategy/strategy_btn").gameObject;
        m_BtnPreview = this.transform.Find("anniu/huoqutujing_button/jnyl").gameObject;

        m_BtnLeft = this.transform.Find("anniu/tubiao_zuo").gameObject;
        m_BtnRight = this.transform.Find("anniu/tubiao_you").gameObject;

        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
        UIEventListener.Get(m_BtnGet).onClick = BtnClick;
        UIEventListener.Get(m_BtnPreview).onClick = BtnClick;
        UIEventListener.Get(m_BtnStrategy).onClick = BtnClick;
        UIEventListener.Get(m_BtnLeft).onClick = BtnClick;
        UIEventListener.Get(m_BtnRight).onClick = BtnClick;


        m_SkillDes = this.transform.Find("jineng/jinengmiaoshu").gameObject;
        m_SkillDes.SetActive(false);
        UILabel label = m_SkillDes.transform.Find("jinengmiaoshu").GetComponent<UILabel>();
        label.pivot = UIWidget.Pivot.Right;
        label.overflowMethod = UILabel.Overflow.ResizeHeight;


        m_BtnRelationship = this.transform.Find("anniu/huoqutujing_button/dwzh_but").gameObject;
        UIEventListener.Get(this.m_BtnRelationship).onClick = (obj) =>
            {
                StartCoroutine(UI_Relationship.OpenUIRelationShip(m_HeroID, false, false, true, -1));
            };

        // Tilts the model spot by -15 degrees about X; the model is later created at this
        // transform's world position.
        this.transform.Find("duihua/pos").transform.localRotation = Quaternion.Euler(new Vector3(-15, 0, 0));

        // The template row "jinene0" stays hidden and serves only as the source for the clones.
        GameObject skill = this.transform.Find("jineng/jinene0").gameObject;
        skill.SetActive(false);

        // Gives the row spacing. For example, a template at y = 0 and pos1 at y = -80 place the
        // rows at 0, -80, ..., -400.
        float offsetY = this.transform.Find("jineng/pos1").localPosition.y - skill.transform.localPosition.y;

        m_SkillBtns = new List<GameObject>();

        // Makes six clones, jinene1 to jinene6, with clone 1 on the template's spot; InitData
        // finds them by these names, so the count must match its six skills.
        for (int i = 1; i < 7; ++i)
        {
            GameObject item = Instantiate(skill);
            item.transform.parent = skill.transform.parent;
            item.transform.localScale = skill.transform.localScale;
            item.transform.localPosition = skill.transform.localPosition + new Vector3(0, offsetY * (i - 1), 0);
            item.name = "jinene" + i;
            item.SetActive(true);

            GameObject btn = item.transform.Find("jinengtiao_di").gameObject;

            UIEventListener.Get(btn).onPress = OnPress;

            m_SkillBtns.Add(btn);
        }

        //BGLayer
        UI_PubsBg bg = UIManager.GetPubsBg();
        // Parents the shared background under this screen and moves it to the GUI layer so the UI
        // camera renders it.
        bg.transform.parent = this.transform;
        UICommon.SetLayerWithChild(bg.gameObject, (int)UICommon.UILayerName.GUI);
    }

    void BtnClick(GameObject obj)
    {
        // Ignores every button until the model has loaded.
        if (m_InitFinsih == false)
        {
            return;
        }
        if (obj == m_BtnBack)
        {
            returnBack();
        }
        else if (obj == m_BtnGet)
        {
            // Hides the model before the get-path screen opens; Update keeps it hidden while that
            // screen exists.
            m_playerMod.SetActive(false);
            StartCoroutine(UICommon.LoadUIRes(UI_HeroGetPath.GetResName(), delegate
            {
                UI_SkipComboSkill.s_FromType = FromType.HeroPreview;
                UI_HeroGetPath heroGetPath = UIManager.GetHeroGetPath();
                heroGetPath.InitData(m_HeroID);                
            }));
        }
        else if(obj == m_BtnPreview)
        {
            // Resets the loading bar before the skill-preview assets load.
            UIManager.GetLoading().StartLoadModule(99.0f, 2, -1);//重置读条
            List<string> resNames = UI_HeroSkillPreview.GetResName();
            StartCoroutine(UICommon.LoadUIRes(resNames, delegate
            {
                UI_HeroSkillPreview heroSkillPreview = UIManager.GetHeroSkillPreview();
                heroSkillPreview.InitData(m_HeroID);

                // This screen is destroyed only after the skill preview has been created and
                // initialised.
                UIManager.DestroyHeroPreview();
            }));
        }
        else if (obj == m_BtnStrategy)
        {
            StartCoroutine(UICommon.LoadUIRes(UI_Strategy.GetResName(), delegate
            {
                UI_Strategy strategy = UIManager.GetStrategy();
                strategy.InitData(m_HeroID);
                // The strategy screen is shown as a popup over this one.
                NGuiHelper.NGuiPopup(strategy.gameObject, null);
            }));
        }
        else if (obj == m_BtnLeft)
        {
            Debug.Log("m_BtnLeft");
            // This screen's arrows are hidden at the ends of the list, and the left one also when
            // the current hero is not in the list, so the index stays in range.
            int newIndex = m_HeroIDs.IndexOf(m_HeroID) - 1;
            InitData(m_HeroIDs[newIndex], m_HeroIDs);
            // The new ID is also written to UI_Hero.HeroID; InitData filters the list again, which
            // leaves it unchanged.
            UI_Hero.HeroID = m_HeroIDs[newIndex];
        }
        else if (obj == m_BtnRight)
        {
            Debug.Log("m_BtnRight");
            // The right arrow is hidden on the last entry, so the +1 index stays within the list.
            int newIndex = m_HeroIDs.IndexOf(m_HeroID) + 1;
            InitData(m_HeroIDs[newIndex], m_HeroIDs);
            UI_Hero.HeroID = m_HeroIDs[newIndex];
        }
    }

    void setAutoDialogSize(GameObject item, string des)
    {
        UILabel label = item.transform.Find("jinengmiaoshu").GetComponent<UILabel>();
        UISprite background = item.transform.Find("jinengmiaoshu_xiai").GetComponent<UISprite>();
        label.pivot = UIWidget.Pivot.Left;
        label.overflowMethod = UILabel.Overflow.ResizeHeight;
        label.text = des;
        background.pivot = UIWidget.Pivot.Right;
        // Sizes the background to the label's drawn height plus 20. A label drawn from y = -30 to
        // y = 30 gives 60 + 20 = 80.
        background.SetDimensions(background.width, (int)(label.drawingDimensions.w - label.drawingDimensions.y) + 20);
    }

    void OnPress(GameObject obj, bool state)
    {
        // On press, only the row matching obj shows a tip; on release, the tips are closed below.
        for (int i = 0; i < m_SkillBtns.Count; i++)
        {
            if (m_SkillBtns[i].gameObject == obj && state)
            {
                TipsBgType tempBgType = TipsBgType.VerticalTopRight;
                Vector3 bgOffset = new Vector3(0, 0, 0);

                // The top two rows open the tip above and to the right, 30 units up; the lower
                // rows open it below, 30 units down.
                if (i == 0 || i == 1)
                {
                    tempBgType = TipsBgType.VerticalTopRight;
                    bgOffset = new Vector3(0, 30, 0);
                }
                else
                {
                    tempBgType = TipsBgType.VerticalBottomRight;
                    bgOffset = new Vector3(0, -30, 0);
                }
                string skillDes;

                // Builds the description for the hero's skill at the same index as the pressed
                // button.
                skillDes = SkillWrapper.GetSkillDes(m_HeroID, m_SkillList[i], false, 0);

                UI_CommonTips.ShowVerticalTips(m_SkillBtns[i].transform.Find("Background").gameObject, skillDes, tempBgType, bgOffset);
            }
        }
        if (state == false)
        {
            UI_CommonTips.OffTips();
        }
    }

    /// <summary>
    /// Rebuilds everything for the current hero and list, including a new model load.
    /// </summary>
    public void ResetDate()
    {
        InitData(m_HeroID, m_HeroIDs);
    }

    private void SetLeftRightBtn()
    {
        if (m_HeroIDs != null)
        {
            // index <= 0 covers both the first entry and a hero missing from the list (-1). For
            // [5, 8, 9], hero 8 shows both arrows and hero 9 hides the right one.
            int index = m_HeroIDs.IndexOf(m_HeroID);
            if (index <= 0)
            {
                m_BtnLeft.SetActive(false);
            }
            else
            {
                m_BtnLeft.SetActive(true);
            }

            // With an empty list, Count - 1 is -1, which matches a missing hero, so the right
            // arrow is hidden too.
            if (index == m_HeroIDs.Count - 1)
            {
                m_BtnRight.SetActive(false);
            }
            else
            {
                m_BtnRight.SetActive(true);
            }
            NGuiHelper.SetArrowFade(m_BtnLeft);
            NGuiHelper.SetArrowFade(m_BtnRight);
        }
        else
        {
            m_BtnLeft.SetActive(false);
            m_BtnRight.SetActive(false);
        }
    }

    public void InitData(int HeroID, List<int> heroIDs = null)
    {
        m_HeroID = HeroID;

        // Keeps only heroes whose handbook value is 1, in their original order. For example, [3,
        // 4, 7] with hero 4 at handbook 0 becomes [3, 7].
        if (heroIDs != null)
        {
            List<int> tempList = new List<int>();
            for (int i = 0; i < heroIDs.Count; i++)
            {
                tbl_HeroInfo temp = GameData.FindCharacterInfo(heroIDs[i]);
                if (temp.handbook == 1)
                {
                    tempList.Add(heroIDs[i]);
                }
            }
            heroIDs = tempList;
        }
        // A null argument is stored as null, which hides both arrows.
        m_HeroIDs = heroIDs;

        SetLeftRightBtn();

        tbl_HeroInfo ethoInfo = HeroWrapper.FindHeroInfo(m_HeroID);
        this.transform.Find("chuangjiantaitou/jinengmiaoshu").GetComponent<UILabel>().text = ethoInfo.Name;

        List<string> classList = ResWrapper.GetClassNameList(false);

        UISprite tubiao = this.transform.Find("zhiyeshuoming/zhiyetubiao").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByClass(tubiao, ethoInfo.Class);

        UILabel label1 = this.transform.Find("zhiyeshuoming/jinengmiaoshu1").GetComponent<UILabel>();
            // The class name comes from ethoInfo.Class used as an index into the class-name list.
            label1.text = string.Format(GameData.GetLocalText("UI_HeroPreview", "JobText"), classList[ethoInfo.Class]);
            label1.pivot = UIWidget.Pivot.Left;

        UILabel labelMiaoshu = this.transform.Find("zhiyeshuoming/jinengmiaoshu").GetComponent<UILabel>();
        labelMiaoshu.pivot = UIWidget.Pivot.Left;

        UISprite jindu = this.transform.Find("zhiyeshuoming/tupian").GetComponent<UISprite>();
        NGuiHelper.SetScore(jindu, ethoInfo.Potential);

        tbl_HeroStrategyInfo hetoStrategyInfo = HeroWrapper.GetHeroStrategyInfoByID(HeroID);

        UILabel skillLabel = this.transform.Find("zhiyeshuoming/seka/kongzhi_wenzi").GetComponent<UILabel>();
        skillLabel.text = hetoStrategyInfo.HeroTips2;

        UILabel miaoshuLable = this.transform.Find("zhiyeshuoming/seka/miaoshu_wenzi").GetComponent<UILabel>();    
        miaoshuLable.pivot = UIWidget.Pivot.TopLeft;
        miaoshuLable.overflowMethod = UILabel.Overflow.ResizeHeight;
        miaoshuLable.text = hetoStrategyInfo.HeroTips3;

        UILabel duihuakuang = this.transform.Find("duihua/duihuakuang/duihua_wenzi").GetComponent<UILabel>();
        duihuakuang.pivot = UIWidget.Pivot.Left;
        duihuakuang.text = ethoInfo.Signature;

        UISprite heroHead = this.transform.Find("duihua/duihuakuang/remwutouxiang").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(heroHead, ethoInfo.ID, string.Empty);
        NGuiHelper.SetSpriteMask2(heroHead, "mask_MainUI");

        // Only the first ID of each skill array is shown.
        tbl_SkillInfo skill0Info = SkillWrapper.FindSkillInfo(ethoInfo.Skill0[0]);
        tbl_SkillInfo skill1Info = SkillWrapper.FindSkillInfo(ethoInfo.Skill1[0]);
        tbl_SkillInfo skill2Info = SkillWrapper.FindSkillInfo(ethoInfo.Skill2[0]);
        tbl_SkillInfo skill3Info = SkillWrapper.FindSkillInfo(ethoInfo.Skill3[0]);
        tbl_SkillInfo skill6Info = SkillWrapper.FindSkillInfo(ethoInfo.Skill6[0]);
        tbl_SkillInfo skill7Info = SkillWrapper.FindSkillInfo(ethoInfo.Skill7[0]);

        m_SkillList = new List<tbl_SkillInfo>();
        m_SkillList.Add(skill0Info);
        m_SkillList.Add(skill1Info);
        m_SkillList.Add(skill2Info);
        m_SkillList.Add(skill3Info);
        m_SkillList.Add(skill6Info);
        m_SkillList.Add(skill7Info);
        for (int i = 0; i < m_SkillList.Count; i++)
        {
            UILabel label = this.transform.Find("jineng/jinene" + (i + 1) + "/jinengmingcheng").GetComponent<UILabel>();
            label.text = m_SkillList[i].Name;
            label.pivot = UIWidget.Pivot.Left;
            label.overflowMethod = UILabel.Overflow.ResizeFreely;            

            UISprite skillTubiao = this.transform.Find("jineng/jinene" + (i + 1) + "/jinengtubiao").GetComponent<UISprite>();
            NGuiHelper.ChangeSkillIconByID(skillTubiao, m_SkillList[i].ID);

            UISprite skillXiaotubiao = this.transform.Find("jineng/jinene" + (i + 1) + "/xiaotubiao").GetComponent<UISprite>();
            // A StateID of -1 or less means no status icon.
            if (m_SkillList[i].StateID > -1)
            {
                skillXiaotubiao.gameObject.SetActive(true);
                NGuiHelper.ChangeAbnormalStateIconByID(skillXiaotubiao, m_SkillList[i].StateID);
                // Places the status icon the label's drawn width plus 15 units to the right of the
                // name label. A 120-unit name puts it 135 units away.
                skillXiaotubiao.transform.localPosition = label.transform.localPosition + new Vector3(label.drawingDimensions.z - label.drawingDimensions.x + 15, 0, 0);
            }
            else
            {
                skillXiaotubiao.gameObject.SetActive(false);
            }
        }


        // Destroys the previous model's root and blocks input until the new model finishes
        // loading.
        if (m_ModelParent != null)
        {
            Destroy(m_ModelParent);
            m_ModelParent = null;
        }
        m_InitFinsih = false;
        StartCoroutine(CreatePlayerRoleAsyn());
    }

    /// <summary>
    /// Builds a one-entry model list and loads it. The callback takes child "0" as the model, plays
    /// "attack" and finally sets m_InitFinsih.
    /// </summary>
    void CreatePlayerRole(int HeroID)
    {            
        m_ModelSourceList.Clear();
        CreatePlayerRole(this.transform.Find("duihua/pos").gameObject, HeroID);

        UICommon.CreateUI3DModel2(m_ModelSourceList, this, (GameObject obj) =>
        {
            m_ModelParent = obj;

            m_playerMod = obj.transform.Find("0").gameObject;
            m_playerMod.animation.Play("attack");

            //根据宽高比的缩放
            float scale = (1.7777778f / Screen.width * Screen.height - 1) * 0.6f + 1;
            m_playerMod.transform.localScale *= scale;

            // The collider makes the model spot draggable, and BtnDrag turns the model.
            BoxCollider box = this.transform.Find("duihua/pos").gameObject.AddComponent<BoxCollider>();
            box.size = new Vector3(400, 400, 1);
            box.center = new Vector3(0, 0.6f, 0);
            UIEventListener.Get(box.gameObject).onDrag = BtnDrag;

            obj.transform.Find("Directional light").GetComponent<Light>().intensity = 0.4f;

            // Set last, so clicks unlock only once the model and its drag setup exist.
            m_InitFinsih = true;
        }, false);
    }

    /// <summary>
    /// Describes one character model at pos's world position, with Z depth taken from the hero's
    /// preview setting, turned -120 degrees on Y and looping "standZD".
    /// </summary>
    void CreatePlayerRole(GameObject pos, int Heroid)
    {
        UICommon.UI3DData tempData = new UICommon.UI3DData();

        tempData.ModelID = Heroid;
        tempData.IsCharacter = true;
        tempData.Pos = pos.transform.position;
        tempData.Z = HeroWrapper.FindHeroInfo(Heroid).HeroPreview_Z;
        tempData.Rot = new Vector3(0, -120, 0);
        tempData.IsLoop = true;
        tempData.ActionName = new List<string>();
        tempData.ActionName.Add("standZD");
        m_ModelSourceList.Add(tempData);
    }

    void BtnDrag(GameObject go, Vector2 delta)
    {
        if (go == this.transform.Find("duihua/pos").gameObject)
        {
            // Yaw drops by the horizontal drag delta, so dragging 10 units right turns the model
            // by -10 degrees.
            m_playerMod.transform.localEulerAngles = new Vector3(m_playerMod.transform.localEulerAngles.x, m_playerMod.transform.localEulerAngles.y - delta.x, m_playerMod.transform.localEulerAngles.z);
        }
    }

	void Start () {
        
	}

    IEnumerator CreatePlayerRoleAsyn()
    {
        // Waits half a second before creating the model.
        yield return new WaitForSeconds(0.5f);
        CreatePlayerRole(m_HeroID);
    }


    /// <summary>
    /// Closes one covering screen per call, in this priority: strategy, then get-path, then
    /// relationship. Only when none is open does it return to the previous UI.
    /// </summary>
    void returnBack()
    {
        if (m_InitFinsih == false)
        {
            return;
        }
        if (UIManager.UIExist<UI_Strategy>() == true)
        {
            UIManager.DestroyStrategy();
        }
        else if (UIManager.UIExist<UI_HeroGetPath>() == true)
        {
            UIManager.DestroyHeroGetPath();
        }
        else if (UIManager.UIExist<UI_Relationship>() == true)
        {
            UIManager.DestroyRelationship();
        }
        else
        {
            UIManager.ReturnLastUI(this, null, true);
        }
    }

    void Update()
    {
        // The escape callback is registered again every frame and routes to returnBack.
        UIManager.SetEscapeCallback<UI_HeroPreview>(() =>
        {
            returnBack();
        });

        //以下为隐藏预览人物
        if (m_playerMod != null)
        {
            // Hides the model while the get-path or level-choice screen exists, and shows it again
            // once neither does.
            if (UIManager.UIExist<UI_HeroGetPath>() == true ||
                UIManager.UIExist<UI_BattleChooseLv3>() == true)
            {
                m_playerMod.SetActive(false);
            }
            else
            {
                if (m_playerMod.activeInHierarchy == false)
                {
                    m_playerMod.SetActive(true);
                }
            }
        }
    }
}
