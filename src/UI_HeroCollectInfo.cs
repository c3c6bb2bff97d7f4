/*
 * Shows one hero-collection entry as an NGUI panel: its tag icon and name, a progress bar of owned
 * heroes, four stat labels, a star-bonus tip, five medal slots and a six-column grid of hero
 * portraits. There are two ways in. Init(info) takes a row from its caller and builds medals and
 * clickable portraits. The static ShowCollectInfoUI(heroID) keeps only the hero's tags whose owned
 * count sits exactly on a span threshold and appends them to the shared static queue. After a 1.5
 * second delay it loads the prefab and calls InitFromHero, which takes the front entry and shows
 * it with a 3D effect and portraits that cannot be clicked. The back button and Escape both close
 * through UIManager, and OnDestroy releases the assets named by GetResName.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

//图鉴解锁
public class UI_HeroCollectInfo : MonoBehaviour {

    private GameObject m_BtnClose;

    /// <summary>
    /// Hidden template portrait; every grid cell is a clone of it, placed relative to its own local
    /// position.
    /// </summary>
    private GameObject m_GoHeroItem;
    private UISprite m_SprIcon;
    /// <summary>
    /// Bar sprite whose width is set to the owned fraction times 212; the left pivot set in Awake
    /// makes it grow from the left edge.
    /// </summary>
    private UISprite m_Slider;
    private UILabel m_LabName;
    private UILabel m_LabTip;
    private UILabel m_LabStarTip;
    private UILabel m_LabCollectNum;
    /// <summary>
    /// Row currently on screen; RefreshMedal reads it, so Init or InitFromHero must have run first.
    /// </summary>
    private tbl_HeroCollectInfo m_CollectInfo;
    /// <summary>
    /// Marker for the second column; its x minus the template's x is the column spacing.
    /// </summary>
    private Transform m_PosX;
    /// <summary>
    /// Marker for the second row; the template's y minus its y is the row spacing.
    /// </summary>
    private Transform m_PosY;
    /// <summary>
    /// Shared queue of rows still to be shown, filled by ShowCollectInfoUI and consumed from the
    /// front, one per InitFromHero call.
    /// </summary>
    private static List<tbl_HeroCollectInfo> s_NeedShowCollectInfos = new List<tbl_HeroCollectInfo>();
    public static int s_HeroID = 0;
    public static bool s_OpenFlag = false;

    /// <summary>
    /// Level-up effect found inside the loaded 3D model; it stays null until the CreateUI3DModel2
    /// callback in Create3dEffect runs, and ShowIconEffect clones it.
    /// </summary>
    private GameObject m_LvUpEffect;
    private GameObject m_Medal;
    /// <summary>
    /// Stat labels filled by position from GetProsNameAndValue, so their order here must match the
    /// order of that list.
    /// </summary>
    private UILabel[] m_LabPros;
    /// <summary>
    /// Model descriptions handed to CreateUI3DModel2; Create3dEffect appends to this list on each
    /// call.
    /// </summary>
    private List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();
    /// <summary>
    /// Medal clones made by Init, kept so that RefreshMedal can update them in place.
    /// </summary>
    private List<GameObject> m_MedalObjs = new List<GameObject>();
    /// <summary>
    /// Local position of the second medal slot; its distance from the template medal sets the medal
    /// spacing.
    /// </summary>
    private Vector3 m_MedalPos;
    public static List<string> GetResName() {
        return new List<string>(new string[]{
            "Task/UI_HeroCollectInfo",
        });
    }
    /// <summary>
    /// Caches children by fixed hierarchy paths, so the prefab must contain every path, since
    /// calling .gameObject or GetComponent on a missing child throws.
    /// </summary>
    void Awake() {
        UICommon.ScreenAutoFit(this.gameObject);
        UIManager.GrayShade(-1, gameObject);
        m_BtnClose = transform.Find("back").gameObject;
        m_GoHeroItem = transform.Find("items/ScrollView/touxiang").gameObject;
        m_GoHeroItem.SetActive(false);
        m_SprIcon = transform.Find("shuxing/tupian").GetComponent<UISprite>();
        m_Slider = transform.Find("shuxing/bar").GetComponent<UISprite>();
        m_Slider.pivot = UIWidget.Pivot.Left;
        m_LabName = transform.Find("shuxing/mingzi_lbl").GetComponent<UILabel>();
        m_LabTip = transform.Find("shuxing/tishi_lbl").GetComponent<UILabel>();
        m_LabStarTip = transform.Find("shuxing/shuoming_lbl").GetComponent<UILabel>();
        m_LabCollectNum = transform.Find("shuxing/shuzi_lbl").GetComponent<UILabel>();
        m_PosX = transform.Find("items/ScrollView/pos1");
        m_PosY = transform.Find("items/ScrollView/pos2");
        m_Medal = transform.Find("shuxing/jiangpai/item").gameObject;
        m_Medal.SetActive(false);
        m_MedalPos = transform.Find("shuxing/jiangpai/pos").localPosition;
        m_LabPros = new UILabel[] {
            transform.Find("shuxing/shengming_lbl").GetComponent<UILabel>(),
            transform.Find("shuxing/sudu_lbl").GetComponent<UILabel>(),
            transform.Find("shuxing/fangyu_lbl").GetComponent<UILabel>(),
            transform.Find("shuxing/gongji_lbl").GetComponent<UILabel>(),
        };
        transform.Find("items/ScrollView").GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
        UIEventListener.Get(m_BtnClose).onClick = (GameObject btn) => {
            returnback();
        };
    }

    void returnback() {
        UIManager.DestroyHeroCollectInfo();
    }

    void OnDestroy() {
        UICommon.ReleaseAssetFromDict(GetResName());
        UIManager.RemoveDict<UI_HeroCollectInfo>();
    }

    /// <summary>
    /// The progress shown is measured against the next medal threshold, capped at the tag's hero
    /// count. Example: 10 heroes, MedalClear_HeroNumber {3,6,10}, 4 owned: GetNextLvNeedHero
    /// returns 6, Min(10,6)=6, the bar is 4/6 of 212 (about 141) and the label reads "4/6".
    /// </summary>
    public void Init(tbl_HeroCollectInfo info) {
        UIPoint.CreateIdObj(info.ID);
        m_CollectInfo = info;
        tbl_HeroTagInfo tag_info = GameData.GetHeroTagByID(info.ID);
        int hadHeroNum = 0;
        for (int i = 0; i < info.Hero.Length; i++) {
            if (HeroWrapper.GetHeroByID(info.Hero[i]) != null) {
                hadHeroNum++;
            }
        } int heroNumPerSpan = Mathf.Min(info.Hero.Length, GetNextLvNeedHero(info, hadHeroNum));
        float cent = hadHeroNum * 1.0f / heroNumPerSpan;
        NGuiHelper.SetSpriteWidth(m_Slider, cent * 212, 2);
        // The returned list needs at least four entries, one for each stat label.
        string[] pro = UI_HeroCollectMain.GetProsNameAndValue(info).ToArray();
        for (int i = 0; i < m_LabPros.Length; i++) {
            m_LabPros[i].text = pro[i];
        }
        m_LabCollectNum.text = hadHeroNum + "/" + heroNumPerSpan;
        NGuiHelper.ChangeIconByLookID(m_SprIcon, tag_info.LookID);
        m_LabName.text = tag_info.TagName;
        m_LabTip.text = GetNextLvNeedHeroStr(info, hadHeroNum);
        int count = UI_HeroCollectMain.GetHeroStars(info);
        // The bonus percent is the star count times 0.005 times 100, so 6 stars gives roughly 3
        // before the percent sign.
        string tip = string.Format(GameData.GetLocalText("UI_HeroCollectInfo", "StarTip"), UI_HeroCollectMain.GetHeroStars(info), (count * 0.005 * 100) + "%");
        // The tip is drawn as rich text under the label's parent rather than written to the
        // label's text.
        RichTextHelper.CreateRichText(m_LabStarTip.transform.parent, tip, m_LabStarTip);
        //create medal
        for (int i = 0; i < 5; i++) {
            GameObject medalObj = Instantiate(m_Medal);
            medalObj.name = i.ToString();
            medalObj.transform.parent = m_Medal.transform.parent;
            medalObj.transform.localScale = new Vector3(1, 1, 1);
            medalObj.transform.localPosition = new Vector3(i * (m_MedalPos.x - m_Medal.transform.localPosition.x ) + m_Medal.transform.localPosition.x, m_Medal.transform.localPosition.y, 0);
            medalObj.SetActive(true);
            SetMedalInfo(medalObj, info, i);
            m_MedalObjs.Add(medalObj);
        }
        //instant item
        for (int i = 0; i < info.Hero.Length; i++) {
            GameObject item = Instantiate(m_GoHeroItem);
            item.transform.parent = m_GoHeroItem.transform.parent;
            item.name = info.Hero[i].ToString();
            item.transform.localScale = new Vector3(1, 1, 1);
            item.transform.localPosition = i % 6 == 0
                ? new Vector3(m_GoHeroItem.transform.localPosition.x, m_GoHeroItem.transform.localPosition.y - (i / 6) * (m_GoHeroItem.transform.localPosition.y - m_PosY.localPosition.y), 0)
                : new Vector3((i % 6) * (m_PosX.transform.localPosition.x - m_GoHeroItem.transform.localPosition.x) + m_GoHeroItem.transform.localPosition.x, m_GoHeroItem.transform.localPosition.y - (i / 6) * (m_GoHeroItem.transform.localPosition.y - m_PosY.localPosition.y), 0);
            item.SetActive(true);
            SetItemInfo(item, info.Hero[i]);
        }
    }
    /// <summary>
    /// Passes isRefresh=true, so only the icons and lock and plus marks are updated and no second
    /// click handler or fade is attached; the stat labels are refilled as well.
    /// </summary>
    public void RefreshMedal() {
        for (int i = 0; i < m_MedalObjs.Count; i++) {
            SetMedalInfo(m_MedalObjs[i], m_CollectInfo, i, true);
        }
        string[] pro = UI_HeroCollectMain.GetProsNameAndValue(m_CollectInfo).ToArray();
        for (int i = 0; i < m_LabPros.Length; i++) {
            m_LabPros[i].text = pro[i];
        }
    }
    /// <summary>
    /// Counts owned heroes to find how many medals are unlocked, then picks the slot's icon from
    /// MedalIcon1 to MedalIcon5 by index, using the active-medal index to choose within that array.
    /// </summary>
    public void SetMedalInfo(GameObject go, tbl_HeroCollectInfo info, int index, bool isRefresh = false) {
        GameObject lock_icon = go.transform.Find("suo").gameObject;
        GameObject plus_icon = go.transform.Find("+").gameObject;
        lock_icon.SetActive(false);
        plus_icon.SetActive(false);
        int countHaveHero = 0;
        for (int i = 0; i < info.Hero.Length; i++) {
            if (HeroWrapper.GetHeroByID(info.Hero[i]) != null) {
                countHaveHero++;
            }
        }

        int count = UI_HeroCollectMain.CalculateTagUnlockMedal(info, countHaveHero);
        int ActiveMedalIndex = UI_HeroCollectMain.GetActiveMedalIndexByMedalIndex(info, index);
        switch (index) {
            case 0:
                NGuiHelper.ChangeIconByLookID(go.transform.Find("icon").GetComponent<UISprite>(), info.MedalIcon1[ActiveMedalIndex]);
                break;
            case 1:
                NGuiHelper.ChangeIconByLookID(go.transform.Find("icon").GetComponent<UISprite>(), info.MedalIcon2[ActiveMedalIndex]);
                break;
            case 2:
                NGuiHelper.ChangeIconByLookID(go.transform.Find("icon").GetComponent<UISprite>(), info.MedalIcon3[ActiveMedalIndex]);
                break;
            case 3:
                NGuiHelper.ChangeIconByLookID(go.transform.Find("icon").GetComponent<UISprite>(), info.MedalIcon4[ActiveMedalIndex]);
                break;
            case 4:
                NGuiHelper.ChangeIconByLookID(go.transform.Find("icon").GetComponent<UISprite>(), info.MedalIcon5[ActiveMedalIndex]);
                break;
            default:
                break;
        }
        // index is zero-based, so with 2 unlocked medals slots 0 and 1 are open and slots 2 to 4
        // show the lock and stop here, with no plus mark and no click handler.
        if (index + 1 > count) {
            lock_icon.SetActive(true);
            return;
        }
        // An active index of 0 shows the plus mark on an unlocked slot.
        if (ActiveMedalIndex == 0) {
            plus_icon.SetActive(true);
        }
        // Only on the first build; the handler captures index and info and opens the medal panel
        // for that slot.
        if (!isRefresh) {
            UI_HeroCollectMain.SetActionFade(plus_icon);
            UIEventListener.Get(go.transform.Find("icon").gameObject).onClick = (GameObject btn) => {
                Debug.Log("OpenSetMedal :" + index);
                UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(UI_HeroCollectPro.GetResName(),
                () => {
                    UIManager.GetHeroCollectPro().Init(new HeroCollectMedalInfo(index, info));
                }));
            };
        }
    }
    /// <summary>
    /// Returns silently while a course is in progress, while the collection system is closed, or
    /// when the hero is unknown. Each tag of the hero is matched against every table row, so a row
    /// reached through two matching tags is queued twice.
    /// </summary>
    public static void ShowCollectInfoUI(int HeroID) {
        if (GameCourse.GetCourseObj().IsDoingCourse())
            return;
        if (!GameData.GetMainUISystemIsOpen<UI_HeroCollectMain>(-1, false))
            return;
        tbl_HeroInfo heroInfo = HeroWrapper.FindHeroInfo(HeroID);
        if (heroInfo == null) {
            return;
        }
        List<tbl_HeroCollectInfo> HeroCollectTable = GameData.GetHeroCollectInfoAll();
        List<tbl_HeroCollectInfo> NeedShowCollectInfos = new List<tbl_HeroCollectInfo>();
        for (int i = 0; i < heroInfo.Tag.Length; i++) {
            for (int j = 0; j < HeroCollectTable.Count; j++) {
                if (heroInfo.Tag[i] == HeroCollectTable[j].ID && IsArriveedSpan(HeroCollectTable[j]))
                    NeedShowCollectInfos.Add(HeroCollectTable[j]);
            }
        }
        if (NeedShowCollectInfos.Count == 0) {
            return;
        }
        s_HeroID = HeroID;
        // Appends to the queue, so entries still pending from an earlier hero are kept.
        s_NeedShowCollectInfos.AddRange(NeedShowCollectInfos);
        s_OpenFlag = true;
        // Started on UIManager's coroutine host because this method is static; each call starts
        // its own OpenUI, and each OpenUI removes one queue entry.
        UIManager.GetCoroutineHost().StartCoroutine(OpenUI());
    }
    /// <summary>
    /// The 1.5 second wait comes before the load, and only then is InitFromHero called on whatever
    /// instance UIManager returns.
    /// </summary>
    static IEnumerator OpenUI() {
        yield return new WaitForSeconds(1.5f);
        yield return UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(),
                   () => {}));
        UIManager.GetHeroCollectInfo().InitFromHero();
    }
    /// <summary>
    /// Needs a non-empty queue and takes the front entry. Unlike Init, the bar measures against the
    /// full hero count: 4 of 10 owned gives 0.4 × 212 = 84.8.
    /// </summary>
    public void InitFromHero() {
        UICommon.SetUILayerCurtain(this.gameObject);
        tbl_HeroCollectInfo info = s_NeedShowCollectInfos[0];
        s_NeedShowCollectInfos.RemoveAt(0);
        m_CollectInfo = info;
        tbl_HeroTagInfo tag_info = GameData.GetHeroTagByID(info.ID);
        Create3dEffect(info);
        int maxHeroNum = info.Hero.Length;
        int hadHeroNum = 0;
        for (int i = 0; i < info.Hero.Length; i++) {
            if (HeroWrapper.GetHeroByID(info.Hero[i]) != null) {
                hadHeroNum++;
            }
        }
        float cent = hadHeroNum * 1.0f / maxHeroNum;
        NGuiHelper.SetSpriteWidth(m_Slider, cent * 212, 2);
        int unLockMedalCount = UI_HeroCollectMain.CalculateTagAddPro(info, hadHeroNum);
        m_LabTip.text = GetNextLvNeedHeroStr(info, hadHeroNum);
        int count = UI_HeroCollectMain.GetHeroStars(info);
        m_LabStarTip.text = string.Format(GameData.GetLocalText("UI_HeroCollectInfo", "StarTip"), UI_HeroCollectMain.GetHeroStars(m_CollectInfo), (count * 0.005 * 100) + "%");
        m_LabCollectNum.text = hadHeroNum + "/" + maxHeroNum;
        NGuiHelper.ChangeIconByLookID(m_SprIcon, tag_info.LookID);
        m_LabName.text = tag_info.TagName;
    }
    /// <summary>
    /// After 0.8 seconds, clones the level-up effect at 1.2 scale onto the portrait icon of the
    /// given item and destroys the clone through the delayed iAction callback.
    /// </summary>
    IEnumerator ShowIconEffect(GameObject go) {
        yield return new WaitForSeconds(0.8f);
        GameObject obj = GameObject.Instantiate(m_LvUpEffect);
        obj.transform.parent = obj.transform.parent;
        obj.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        obj.name = this.name;
        obj.transform.position = go.transform.Find("touxiang2/duizhangtouxiang_icon").position;
        obj.SetActive(true);
        iAction.AddActionCallbackDelay(obj, 1, delegate()
        {
            Destroy(obj);
        });
    }
    /// <summary>
    /// For a positive HeroID: an unowned hero shows the "weihuode" marker, its InitStar and rarity
    /// frame 0, while an owned hero shows its current Star and Rare. IsFromGetHero skips the click
    /// handler.
    /// </summary>
    void SetItemInfo(GameObject go, int HeroID,bool IsFromGetHero = false) {
        go.transform.Find("weihuode").gameObject.SetActive(false);
        go.transform.Find("wenhao").gameObject.SetActive(false);
        GameObject ItemStar = go.transform.Find("star").gameObject;
        ItemStar.SetActive(false);
        if (HeroID > 0) {
            UISprite heroIcon = go.transform.Find("touxiang2/duizhangtouxiang_icon").GetComponent<UISprite>();
            UISprite heroClass = go.transform.Find("zhiyetubiao").GetComponent<UISprite>();
            UISprite heroFrameColor = go.transform.Find("touxiang2/kuang_baise").GetComponent<UISprite>();
            if (HeroWrapper.GetHeroByID(HeroID) == null) {
                go.transform.Find("weihuode").gameObject.SetActive(true);
                setStar(ItemStar, HeroWrapper.FindHeroInfo(HeroID).InitStar);
                NGuiHelper.ChangeHeroSmallFrameByRare(heroFrameColor, 0);
            }
            else {
                setStar(ItemStar, HeroWrapper.GetHeroByID(HeroID).Star);
                NGuiHelper.ChangeHeroSmallFrameByRare(heroFrameColor, HeroWrapper.GetHeroByID(HeroID).Rare);
            }
            NGuiHelper.ChangeIconByID(heroIcon, HeroID);
            NGuiHelper.ChangeIconByClass(heroClass, HeroWrapper.FindHeroInfo(HeroID).Class);
            if (!IsFromGetHero) {
                UIEventListener.Get(go).onClick = delegate (GameObject btn) {
                    //主角逻辑：
                    if (HeroID == 10001 || HeroID == 10003) {
                        UI_Tips.MessageHint(null, GameData.GetLocalText("UI_HeroCollectInfo", "MainHero"));
                        return;
                    }
                    //打开英雄预览界面
                    StartCoroutine(UICommon.LoadUIRes(UI_HeroPreview.GetResName(),
                   () => {
                       UI_HeroPreview UI = UIManager.GetHeroPreview();
                       UI.InitData(HeroID);
                       UIManager.AddLastUI<UI_HeroCollectMain>();
                       UIManager.DestroyHeroCollectInfo();
                       UIManager.DestroyHeroCollectMain();
                   }));
                };
               
            }
        }
        else {
            // HeroID of zero or below is an empty cell: the question mark is shown and the
            // portrait and class icon are hidden.
            go.transform.Find("wenhao").gameObject.SetActive(true);
            go.transform.Find("touxiang2").gameObject.SetActive(false);
            go.transform.Find("zhiyetubiao").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Always clones seven stars from the hidden templates, filled for i &lt; starnum and empty
    /// after that: starnum 3 gives 3 filled and 4 empty, and any value over 7 gives all filled.
    /// Spacing is pos1.x minus star_pic.x, and earlier clones are not removed.
    /// </summary>
    void setStar(GameObject stargroup, int starnum) {
        stargroup.SetActive(true);
        GameObject star = stargroup.transform.Find("star_pic").gameObject;
        GameObject star_bg = stargroup.transform.Find("star_bg_pic").gameObject;
        star.SetActive(false);
        star_bg.SetActive(false);
        Vector3 pos = new Vector3(stargroup.transform.Find("pos1").localPosition.x - stargroup.transform.Find("star_pic").localPosition.x, 0, 0);
        for (int i = 0; i < 7; i++) {
            GameObject tmp = null;
            if (i < starnum) {
                tmp = Instantiate(star);
            }
            else {
                tmp = Instantiate(star_bg);
            }
            tmp.transform.parent = star.transform.parent;
            tmp.transform.localScale = new Vector3(1, 1, 1);
            tmp.transform.localPosition = star.transform.localPosition + i * pos;
            tmp.name = "star_" + i;
            tmp.SetActive(true);
        }
    }
    /// <summary>
    /// True only when the owned count equals a span value exactly: with Span {3,6}, owning 6 gives
    /// true and owning 7 gives false, so a tag is queued only at the moment a threshold is reached.
    /// </summary>
    static bool IsArriveedSpan(tbl_HeroCollectInfo info) {
        int hadHeroNum = 0;
        for (int i = 0; i < info.Hero.Length; i++) {
            if (HeroWrapper.GetHeroByID(info.Hero[i]) != null) {
                hadHeroNum++;
            }
        }
        for (int i = 0; i < info.Span.Length; i++) {
            if (hadHeroNum == info.Span[i]) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Counts the spans already reached; once every span is reached it returns the MaxPro text,
    /// otherwise the name of the tag's buff.
    /// </summary>
    string GetNextAddPro(tbl_HeroCollectInfo info, int hadHeroNum) {
        int orderLvCount = 0;
        int lvMaxCount = info.Span.Length;
        for (int i = 0; i < info.Span.Length; i++) {
            if (hadHeroNum >= info.Span[i]) {
                orderLvCount++;
            }
        }
        if (orderLvCount + 1 > lvMaxCount) {
            return GameData.GetLocalText("UI_HeroCollectInfo", "MaxPro");
        }
        return UI_HeroCollectMain.GetProNameByIndex(info.Buff);
    }
    //显示下次解锁需求
    string GetNextLvNeedHeroStr(tbl_HeroCollectInfo info, int hadHeroNum) {
        int orderLvCount = 0;
        int lvMaxCount = info.MedalClear_HeroNumber.Length;
        for (int i = 0; i < info.MedalClear_HeroNumber.Length; i++) {
            if (hadHeroNum >= info.MedalClear_HeroNumber[i]) {
                orderLvCount++;
            }
        }
        if (orderLvCount + 1 > lvMaxCount) {
            return GameData.GetLocalText("UI_HeroCollectInfo", "MaxHero");
        }
        return string.Format(GameData.GetLocalText("UI_HeroCollectInfo", "Need"), info.MedalClear_HeroNumber[orderLvCount] - hadHeroNum);
    }
    /// <summary>
    /// Same counting as the method above, but returns the next threshold itself, or the tag's hero
    /// count once every threshold is reached.
    /// </summary>
    int GetNextLvNeedHero(tbl_HeroCollectInfo info, int hadHeroNum) {
        int orderLvCount = 0;
        int lvMaxCount = info.MedalClear_HeroNumber.Length;
        for (int i = 0; i < info.MedalClear_HeroNumber.Length; i++) {
            if (hadHeroNum >= info.MedalClear_HeroNumber[i]) {
                orderLvCount++;
            }
        }
        if (orderLvCount + 1 > lvMaxCount) {
            return info.Hero.Length;
        }
        return info.MedalClear_HeroNumber[orderLvCount];
    }
    /// <summary>
    /// Puts the scroll panel one depth above the root panel so that the portraits draw over the
    /// background.
    /// </summary>
    void Start() {
        transform.Find("items/ScrollView").GetComponent<UIPanel>().depth = transform.GetComponent<UIPanel>().depth + 1;
    }

    /// <summary>
    /// Queues the level-up effect model. The callback sets its camera depth to 4, hides the LvUp
    /// child and keeps it for ShowIconEffect, then builds the portrait grid with clicks turned off,
    /// so no portraits appear until the model has loaded.
    /// </summary>
    void Create3dEffect(tbl_HeroCollectInfo info) {
        //创建3d模型
        UICommon.UI3DData data = new UICommon.UI3DData();
        data.ModelPath = "Prefabs/Effects/UI/effect_uiyingxiongliebiao_1";
        data.Pos = transform.position;
        data.IsLoop = false;
        data.Z = 12;
        data.Rot = new Vector3(0, 0, 0);
        data.name = "LvUp";
        data.ActionName = new List<string>();
        m_ModelSourceList.Add(data);
        UICommon.CreateUI3DModel2(m_ModelSourceList, this,
            delegate (GameObject obj) {
                Camera cam = obj.transform.Find("CameraMain").GetComponent<Camera>();
                cam.depth = 4;
                m_LvUpEffect = obj.transform.Find("LvUp").gameObject;
                m_LvUpEffect.SetActive(false);
                UICommon.Set3DLayerCutscenes(obj);
                for (int i = 0; i < info.Hero.Length; i++) {
                    GameObject item = Instantiate(m_GoHeroItem);
                    item.transform.parent = m_GoHeroItem.transform.parent;
                    item.name = info.Hero[i].ToString();
                    item.transform.localScale = new Vector3(1, 1, 1);
                    item.transform.localPosition = i % 6 == 0
                        ? new Vector3(m_GoHeroItem.transform.localPosition.x, m_GoHeroItem.transform.localPosition.y - (i / 6) * (m_GoHeroItem.transform.localPosition.y - m_PosY.localPosition.y), 0)
                        : new Vector3((i % 6) * (m_PosX.transform.localPosition.x - m_GoHeroItem.transform.localPosition.x) + m_GoHeroItem.transform.localPosition.x, m_GoHeroItem.transform.localPosition.y - (i / 6) * (m_GoHeroItem.transform.localPosition.y - m_PosY.localPosition.y), 0);
                    item.SetActive(true);
                    SetItemInfo(item, info.Hero[i], true);
                }
            }, true);

    }

    /// <summary>
    /// Registers the Escape handler on every frame rather than once.
    /// </summary>
    void Update() {
        UIManager.SetEscapeCallback<UI_HeroCollectInfo>(delegate () {
            returnback();
        });
    }
}
