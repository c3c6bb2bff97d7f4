/*
 * Shows the result of a single tavern draw and lets the player leave or draw again. InitData fills
 * the screen from the drawn ID: name, class icon, star row, tips, cost label and a 3D hero or pet
 * model loaded asynchronously by UICommon. The back button runs returnBack, whose branch depends
 * on static UI_Pubs_New flags and on UnlockFlag. That flag stays false while a relationship screen
 * opened by AfterActInterface is still up. The buy-again button checks currency for the current
 * draw kind and sends PickSoulBox or PickChest, whose responses pass the new result to
 * UI_PubsBg.PlayAnim. The static m_IsDestroy flag stops model-load callbacks that arrive after the
 * screen is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ProtoBuf;
public class UI_PubsHero : MonoBehaviour
{
    private GameObject m_BtnBack;
    private UILabel m_uiLabelBack;

    private GameObject m_BtnBuyAgain;
    private UILabel m_uiLabelBuyAgain;

    private UILabel m_uiLabelHeroName;
    private UISprite m_uiSprClassIcon;
    private GameObject m_LabelContinue;
    private UILabel m_uiLabelSpriteTips;

    /// <summary>
    /// Rebuilt before each model load and handed to the UICommon loaders, so it holds just the one
    /// UI3DData entry for the current ID.
    /// </summary>
    private List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();
    /// <summary>
    /// Root object returned by the model loader; it is destroyed whenever a new model arrives and
    /// in OnDestroy.
    /// </summary>
    private GameObject m_3DHeroParent;
    /// <summary>
    /// Animated object inside m_3DHeroParent, looked up by the drawn ID's name.
    /// </summary>
    private GameObject m_3DHero;

    /// <summary>
    /// The default branch of returnBack leaves this screen only when this is true; it is set at
    /// once in InitData, or only after the relationship screen closes.
    /// </summary>
    public bool UnlockFlag = false; 
    /// <summary>
    /// Draw kind (-1, 0, 1, 3 or 4 are handled). It picks the cost label and icon, the tip ID in
    /// OnPress, and which currency check BtnClick runs.
    /// </summary>
    private int m_Type;
    /// <summary>
    /// When true, the buttons are hidden, a continue label appears after a delay, and OnDestroy
    /// notifies UI_PubsTenPump.
    /// </summary>
    private bool m_IsFromTenPump;
    private bool m_Combo;

    private GameObject m_kaquan;
    private GameObject m_StarObj;//星星位置
    private GameObject m_RedStarObj;//红星位置
    /// <summary>
    /// Star i is placed at the template star's position plus i times this offset.
    /// </summary>
    private Vector3 m_StarOffset;//星间距
    private List<GameObject> m_StarClones = new List<GameObject>();
    private UISprite m_money;
    private UISprite m_diam;
    private UISprite m_langmu;
    private UISprite m_boluo;

    /// <summary>
    /// Static, so it is shared by every instance: Awake clears it and OnDestroy sets it, and both
    /// model-load callbacks return early while it is true.
    /// </summary>
    private static bool m_IsDestroy = false;

    private bool m_IsChangeToSprite;

    void Awake()
    {
        m_IsDestroy = false;
        List<UIAnchor> list = new List<UIAnchor>();
        // The anchors are repositioned for the screen size before any child paths are looked up.
        list.Add(transform.Find("anniu").gameObject.GetComponent<UIAnchor>());
        list.Add(transform.Find("redian3_wenzi").gameObject.GetComponent <UIAnchor>());
        UICommon.SetAnchorPosByScreen(list, this.gameObject);

        m_BtnBack = transform.Find("anniu/fanhui_button/fanhui_skip").gameObject;
        // Both buttons share BtnClick, which tells them apart by comparing the clicked object with
        // these cached references.
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;

        m_BtnBuyAgain = transform.Find("anniu/zaimai1ci_button/zaichouyici").gameObject;
        UIEventListener.Get(m_BtnBuyAgain).onClick = BtnClick;

        m_uiLabelBack = transform.Find("anniu/fanhui_button/fanhui_wenzi").GetComponent<UILabel>();
        m_uiLabelBuyAgain = transform.Find("anniu/zaimai1ci_button/zaimai1ci_wenzi").GetComponent<UILabel>();
        // Texts are assigned before the fonts below are applied to the same labels.
        SetLabelMultiLauguage();
        NGuiHelper.SetLabelFont(m_uiLabelBack, 2, Color.black, "FZHTJW");
        NGuiHelper.SetLabelFont(m_uiLabelBuyAgain, 2, Color.black, "FZHTJW");

        m_uiLabelHeroName = transform.Find("renwushuxin/redian_wenzi").GetComponent<UILabel>();
        m_uiLabelHeroName.color = Color.yellow;
        m_uiLabelHeroName.pivot = UIWidget.Pivot.Left;
        m_uiLabelHeroName.alignment = NGUIText.Alignment.Left;
        // ResizeFreely lets a long name widen the label; the left pivot keeps it growing away from
        // its left edge.
        m_uiLabelHeroName.overflowMethod = UILabel.Overflow.ResizeFreely;

        m_uiSprClassIcon = transform.Find("renwushuxin/zhiyetubiao").GetComponent<UISprite>();
        m_LabelContinue = transform.Find("redian3_wenzi").gameObject;
        // Hidden here; only the delayed action that InitData queues for ten-draw results shows it.
        m_LabelContinue.SetActive(false);
        m_uiLabelSpriteTips = transform.Find("miaoshu_wenzi1").GetComponent<UILabel>();
        m_uiLabelSpriteTips.pivot = UIWidget.Pivot.Center;
        m_uiLabelSpriteTips.alignment = NGUIText.Alignment.Center;
        m_uiLabelSpriteTips.effectStyle = UILabel.Effect.Outline;
        m_uiLabelSpriteTips.gameObject.SetActive(false);

        m_money = transform.Find("anniu/zaimai1ci_button/money").GetComponent<UISprite>();
        m_diam = transform.Find("anniu/zaimai1ci_button/diamond").GetComponent<UISprite>();
        m_langmu = transform.Find("anniu/zaimai1ci_button/langmujiu1").GetComponent<UISprite>();
        m_boluo = transform.Find("anniu/zaimai1ci_button/boluopi1").GetComponent<UISprite>();
        // These alternative cost icons stay hidden; InitData swaps the sprite names on m_money and
        // m_diam instead of showing them.
        m_langmu.gameObject.SetActive(false);
        m_boluo.gameObject.SetActive(false);

        m_StarObj = transform.Find("renwushuxin/star/star_pic").gameObject;
        m_RedStarObj = transform.Find("renwushuxin/star/red_star_pic").gameObject;//红星
        m_StarObj.SetActive(false);
        m_RedStarObj.SetActive(false);
        // Offset is the x gap between the star_pos marker and the template star. Example: template
        // x 0 and marker x 30 give (30,0,0), so the fourth star (i = 3) lands at x 90.
        m_StarOffset = new Vector3(transform.Find("renwushuxin/star/star_pos").localPosition.x - m_StarObj.transform.localPosition.x, 0, 0);
        // The marker only serves as a position reference, so it is hidden once measured.
        transform.Find("renwushuxin/star/star_pos").gameObject.SetActive(false);

        UILabel lbltips = transform.Find("redian3_wenzi/jixuduihua_wenzi").GetComponent<UILabel>();
        NGuiHelper.SetLabelFont(lbltips, 2, Color.black, "FZHTJW");
        UICommon.SetUILayerCurtain(this.gameObject);
    }

    void Start()
    {
    }
    void OnPress(GameObject obj, bool state)
    {
        // While pressed, shows a picture tip 30 units below obj: tip 55007 when m_Type is 0, tip
        // 55008 for any other type. Releasing hides all tips.
        if (state)
        {
            Vector3 offset = new Vector3(0, -30, 0);
            PicTipsBgType type;
            type = PicTipsBgType.HorizontalTopLeft;
            if (m_Type == 0)
            {
                UI_PicTips.ShowSimpleTips(obj, 55007, 1, type, offset);
            }
            else
            {
                UI_PicTips.ShowSimpleTips(obj, 55008, 1, type, offset);
            }
        }
        else
        {
            UI_PicTips.OffAllTips();
        }
    }

    void SetLabelMultiLauguage()
    {
        m_uiLabelBack.text = GameData.GetLocalText("UI_PubsHero", "back");
        m_uiLabelBuyAgain.text = GameData.GetLocalText("UI_PubsHero", "moreAgain");
    }
    void returnBack()
    {
        // The first-visit flag takes priority: it is cleared so later back presses fall through to
        // the normal branch, and the pubs background is destroyed once the previous UI has been
        // restored.
        if (UI_Pubs_New.m_IsFirst)
        {

            UI_Pubs_New.m_IsFirst = false;
            UI_Pubs_New.m_CurMode = PubShowMode.PubsMain;
            UIManager.ReturnLastUI(this, delegate
            {
                UIManager.DestroyPubsBg();
                return;
            }, true);
        }
        else if (UI_Pubs_New.m_IsFirst2)
        {
            // BackToMain destroys this screen and starts a story; the flags are reset afterwards.
            BackToMain();
            UI_Pubs_New.m_IsFirst2 = false;
            UI_Pubs_New.m_CurMode = PubShowMode.PubsMain;
        }
        else
        {
            if (UI_Pubs_New.s_IsFromSoulBox)
            {
                UI_Pubs_New.s_IsFromSoulBox = false;
            }
            // If UnlockFlag is still false, the click does nothing beyond clearing
            // s_IsFromSoulBox.
            if (UnlockFlag)
            {
                UIManager.ReturnLastUI(this, delegate
                {
                    UIManager.DestroyPubsBg();
                    UIManager.DestroyPubsHero();
                }, true);
            }
        }
    }
    void Update()
    {
        // Re-registers an empty delegate as this screen's escape callback on each frame.
        UIManager.SetEscapeCallback<UI_PubsHero>(delegate
         {

         }
        );
    }

    public static List<string> GetResName()
    {
        // The same list is used to load this screen's resources in PickSoulBox and to release them
        // in OnDestroy.
        return new List<string>()
        {
            "Pubs/UI_PubsHero",
        };
    }

    void OnDestroy()
    {
        m_IsDestroy = true;
        // The ten-draw screen is found as a sibling under the same parent and told to drop its
        // current hero object.
        if (m_IsFromTenPump && UIManager.UIExist<UI_PubsTenPump>())
        {
            transform.parent.Find("UI_PubsTenPump").GetComponent<UI_PubsTenPump>().DisCurHeroObj();
        }
        UIManager.RemoveDict<UI_PubsHero>();
        UICommon.ReleaseAssetFromDict(GetResName());
        // The loaded 3D root is destroyed explicitly here along with the rest of the cleanup.
        Destroy(m_3DHeroParent);
    }

    private bool CheckAfterAct(bool isChangeToSprite, int heroid)
    {
        // True only when the draw was not turned into a conversion and HeroWrapper.CheckCombine
        // returns at least one hero for heroid; this decides whether the relationship screen runs.
        if (!isChangeToSprite)
        {
            var heros = HeroWrapper.CheckCombine(heroid, null);//检查绊是否可以开启
            if (heros.Count > 0)
                return true;
        }
        return false;
    }
    IEnumerator AfterActInterface(int heroId)
    {
        // After a 3-second pause the relationship screen opens; it is then polled each frame until
        // it closes, and only then is UnlockFlag set.
        yield return new WaitForSeconds(3f);
        yield return StartCoroutine(UI_Relationship.OpenUIRelationShip(heroId, true, true));

        while (UIManager.UIExist<UI_Relationship>())
        {
            yield return null;
        }
        UnlockFlag = true;
    }

    public void InitData(int heroId, int starNum, int type, bool isFromTenPump, bool isChangeToSprite, bool combo = false, bool isSetLayer = false)
    {
        // Main entry point, called after Awake. The steps run in this order: layer, flags, stars,
        // the hero or pet info, the unlock decision, the model, the ten-draw layout and the cost
        // label.
        if (isSetLayer)
        {
            UICommon.SetUILayerCurtain(this.gameObject);
            UIManager.SetDepth(this.gameObject);
        }
        m_IsChangeToSprite = isChangeToSprite;
        m_Combo = combo;
        m_IsFromTenPump = isFromTenPump;
        m_uiLabelSpriteTips.gameObject.SetActive(false);
        m_Type = type;
        InitStarData(starNum);

        // Unity's Destroy takes effect at the end of the frame, so childCount and the indices stay
        // stable during this loop.
        for (int i = 0; i < m_uiLabelHeroName.gameObject.transform.childCount; i++)
        {
            GameObject go = m_uiLabelHeroName.gameObject.transform.GetChild(i).gameObject;
            Destroy(go);
        }
        GameObject star = transform.Find("sm").gameObject;

        // IDs from 10001 to 19999 are treated as heroes; every other ID is looked up as a pet, and
        // the pet hides the class icon and the whole "sm" info block.
        if (heroId > 10000 && heroId < 20000)
        {
            var heroInfo = HeroWrapper.FindHeroInfo(heroId);
            m_uiLabelHeroName.text = heroInfo.Name;
            NGuiHelper.ChangeIconByClass(m_uiSprClassIcon, heroInfo.Class);

            var info = HeroWrapper.GetHeroStrategyInfoByID(heroId);
            var lblUse = star.transform.Find("dw_sm").GetComponent<UILabel>();
            lblUse.pivot = UIWidget.Pivot.TopLeft;
            lblUse.overflowMethod = UILabel.Overflow.ResizeHeight;
            lblUse.text = info.HeroTips2;

            var lblNixibo = star.transform.Find("ts_sm").GetComponent<UILabel>();
            lblNixibo.pivot = UIWidget.Pivot.TopLeft;
            lblNixibo.overflowMethod = UILabel.Overflow.ResizeHeight;
            lblNixibo.text = info.HeroTips3;

            var upBar = star.transform.Find("tupian").GetComponent<UISprite>();
            // The score bar shows the hero's Potential value.
            NGuiHelper.SetScore(upBar, HeroWrapper.FindHeroInfo(info.ID).Potential);

            var course = GameCourse.GetCourseObj();
            // While a course is running, heroes with Potential 11 or less hide the potential bar,
            // its caption and the frame.
            if (course.IsDoingCourse() && (HeroWrapper.FindHeroInfo(info.ID).Potential <= 11))//如果进行教学并且卡牌潜力小于等于11
            {
                star.transform.Find("tupian").gameObject.SetActive(false);
                star.transform.Find("zz_wenzi").gameObject.SetActive(false);
                star.transform.Find("jbta_FBarH").gameObject.SetActive(false);
            }

            if (isChangeToSprite == true)
            {
                m_uiLabelSpriteTips.gameObject.SetActive(true);
                // The conversion tip formats the localized "haveHero" text with the hero's
                // TransNum.
                m_uiLabelSpriteTips.text = string.Format(GameData.GetLocalText("UI_PubsHero", "haveHero"), heroInfo.TransNum);
            }

        }
        else
        {
            tbl_PetAttr petInfo = GameData.GetPetAttrInfo(heroId);
            m_uiLabelHeroName.text = petInfo.Name;
            m_uiSprClassIcon.gameObject.SetActive(false);
            star.SetActive(false);
        }
        // Either the relationship coroutine later unlocks the back button, or it is unlocked right
        // away.
        if (CheckAfterAct(m_IsChangeToSprite, heroId))
        {
            StartCoroutine(AfterActInterface(heroId));
        }
        else
        {
            UnlockFlag = true;
        }

        Show3DHeroMode(heroId);

        // A ten-draw result has no back or buy-again controls. The continue label shows after an
        // ActionInterval of 1, queued on this object.
        if (isFromTenPump)
        {
            m_BtnBack.SetActive(false);
            m_uiLabelBack.gameObject.SetActive(false);
            m_BtnBuyAgain.SetActive(false);
            m_uiLabelBuyAgain.gameObject.SetActive(false);
            var wait = new ActionInterval(1);
            var showContinueLable = new ActionCallback(delegate
                {
                    m_LabelContinue.SetActive(true);
                }
            );
            transform.Find("anniu/zaimai1ci_button").gameObject.SetActive(false);
            iAction.AddAction(this.gameObject, new ActionSequence(wait, showContinueLable));
        }

        var label = transform.Find("anniu/zaimai1ci_button/cost_lbl").GetComponent<UILabel>();
        label.overflowMethod = UILabel.Overflow.ResizeFreely;
        // The cost label is chosen by m_Type; each branch hides the currency icon that does not
        // apply.
        if (m_Type == 0)
        {
            label.text = GameConfig.drawCardPrice[0].ToString();
            transform.Find("anniu/zaimai1ci_button/diamond").gameObject.SetActive(false);
            if (UIManager.UIExist<UI_Pubs_New>())
            {
                UIManager.GetPubs_New().SetPubDetail(0);
            }
        }
        else if (m_Type == 1)
        {
            // Type 1 reads price index 2. UI_Pubs_New gets detail 2 when s_IsKorea is set and 1
            // otherwise.
            label.text = GameConfig.drawCardPrice[2].ToString();
            transform.Find("anniu/zaimai1ci_button/money").gameObject.SetActive(false);
            if (UIManager.UIExist<UI_Pubs_New>())
            {
                if (UI_Pubs_New.s_IsKorea)
                {
                    UIManager.GetPubs_New().SetPubDetail(2); //Korea
                }
                else
                {
                    UIManager.GetPubs_New().SetPubDetail(1);
                }
            }
        }
        else if (m_Type == 3)//韩国抽卡
        {
            // Remaining count is 5 minus the VIP counter under key 109. A counter of 3 leaves 2,
            // so index 5 is used; a counter of 5 leaves 0, so index 7 is used. BtnClick uses the
            // same rule for its balance checks.
            int currCount = 5 - PlayerData.GetVipCountByKey(109);
            if (currCount > 0)
            {
                label.text = GameConfig.drawCardPrice[5].ToString();
            }
            else
            {
                label.text = GameConfig.drawCardPrice[7].ToString();
            }

            transform.Find("btn/again/diamond").gameObject.SetActive(false);
            if (UIManager.UIExist<UI_Pubs_New>())
            {
                UIManager.GetPubs_New().SetPubDetail(1);
            }
        }
        else if (m_Type == 4)
        {
            UISprite iconPubs = transform.Find("btn/again/money").GetComponent<UISprite>();
            // Holding item 55027 shows a cost of "1" with that item's icon; otherwise
            // UI_BoxShop.s_OneTimesCost is shown with icon 50003.
            if (ItemWrapper.GetItemCount(55027) > 0)
            {
                label.text = "1";
                NGuiHelper.ChangeIconByID(iconPubs, 55027);
            }
            else
            {
                label.text = UI_BoxShop.s_OneTimesCost.ToString();
                NGuiHelper.ChangeIconByID(iconPubs, 50003);
            }
            transform.Find("btn/again/diamond").gameObject.SetActive(false);
        }
        else if (m_Type == -1)//魂匣抽卡
        {
            // The soul-box draw reads price index 4 and hides the money icon.
            label.text = GameConfig.drawCardPrice[4].ToString();
            transform.Find("anniu/zaimai1ci_button/money").gameObject.SetActive(false);
        }


        // For single draws of type 0 this overrides the label set above: holding item 55007 shows
        // "1" and swaps the money sprite; otherwise the coin price and money sprite return.
        if (type == 0 && !isFromTenPump)
        {

            if (ItemWrapper.GetItemCount(55007) > 0)
            {
                label.text = "1";
                m_money.spriteName = "boluopi1@sprite";
            }
            else
            {
                label.text = GameConfig.drawCardPrice[0].ToString();
                m_money.spriteName = "money@sprite";
            }
        }

        if (type == 1 && !isFromTenPump)
        {

            // Same override for type 1: holding item 55008 shows "1" with a swapped sprite;
            // otherwise price index 2 and the diamond sprite.
            if (ItemWrapper.GetItemCount(55008) > 0)
            {
                label.text = "1";
                m_diam.spriteName = "langmujiu1@sprite";
            }
            else
            {
                label.text = GameConfig.drawCardPrice[2].ToString();
                m_diam.spriteName = "diamond@sprite";
            }
        }
    }

    //星星数量为1-5个时,以及红色星星数1-9时
    private void InitStarData(int starNum)
    {
        // Clones from an earlier call are destroyed first, so repeated InitData calls don't stack
        // star rows.
        foreach (GameObject oldStar in m_StarClones)
        {
            Destroy(oldStar);
        }
        m_StarClones.Clear();
        // Up to five stars: that many plain stars, so 0 stars shows none.
        if (starNum <= 5)
        {
            for (int i = 0; i < starNum; i++)
            {
                GameObject starClone = Instantiate(m_StarObj);
                m_StarClones.Add(starClone);
                starClone.transform.parent = m_StarObj.transform.parent;
                starClone.transform.localScale = new Vector3(1, 1, 1);
                starClone.transform.localPosition = m_StarObj.transform.localPosition + i * m_StarOffset;
                starClone.SetActive(true);
            }
        }
        else
        {
            // Above five there are always five slots, and the first starNum-5 are red. Example: 7
            // gives 2 red and 3 plain; 10 or more makes all five red.
            int blueNum = starNum - 5;
            for (int i = 0; i < 5; i++)
            {
                GameObject starClone = null;
                if (i < blueNum)
                {
                    starClone = Instantiate(m_RedStarObj);
                }
                else
                {
                    starClone = Instantiate(m_StarObj);
                }
                m_StarClones.Add(starClone);
                // Each clone is parented beside the template, and its scale is reset to 1 after
                // reparenting.
                starClone.transform.parent = m_StarObj.transform.parent;
                starClone.transform.localScale = new Vector3(1, 1, 1);
                starClone.transform.localPosition = m_StarObj.transform.localPosition + i * m_StarOffset;
                starClone.SetActive(true);
            }
        }
    }

    //显示小人或动画
    private void Show3DHeroMode(int heroId)
    {
        // With combo, the removal and recreation run as a queued action sequence; otherwise the
        // old model is destroyed and the new one requested at once.
        if (m_Combo)
        {
            Create3DHeroAnim(heroId);
        }
        else
        {
            Destroy(m_3DHero);
            Create3DHeroMode(heroId);
        }
    }

    //实现动画
    private void Create3DHeroAnim(int heroId)
    {
        var action1 = new ActionCallback(delegate
        {
            Destroy(m_3DHero);
        });
        var action2 = new ActionCallback(delegate
        {
            Create3DHeroMode(heroId);
        });
        var action3 = new ActionCallback(delegate
        {

        });
        // Only action1 and action2 are queued, so destroy runs before create on this object's
        // action queue.
        iAction.AddAction(this.gameObject, new ActionSequence(action1, action2));
    }

    ///创建3d模型
    void Create3DModel(int heroId)
    {

        // The entry is named after the ID so the loader callback can find the model child by that
        // name; the non-looping "attack" action and the -90 yaw are handed to the loader.
        UICommon.UI3DData data = new UICommon.UI3DData();
        data.ModelID = heroId;
        data.IsCharacter = true;
        data.Pos = transform.Find("pos").position;
        data.Z = 100;
        data.Rot = new Vector3(0, -90, 0);
        data.IsLoop = false;
        data.name = heroId.ToString();
        data.ActionName = new List<string>();
        data.ActionName.Add("attack");
        // This appends without clearing; Create3DHeroMode clears the list before calling it.
        m_ModelSourceList.Add(data);
    }
    //显示小人
    void Create3DHeroMode(int heroId)
    {
        // Cleared so that only the current ID's model is requested.
        m_ModelSourceList.Clear();
        if (heroId > 10000 && heroId < 20000)
        {
            Create3DModel(heroId);
            // The loader reports back later through this callback, by which time the screen may
            // already be gone.
            UICommon.CreateUI3DModel(m_ModelSourceList, this, delegate(GameObject obj)
            {
                if (m_IsDestroy)
                    return;

                // The previous root is removed before the new one replaces it, so only one model
                // root is kept.
                Destroy(m_3DHeroParent);
                m_3DHeroParent = obj;

                m_3DHero = obj.transform.Find(heroId.ToString()).gameObject;
                obj.transform.Find("Directional light").light.enabled = false;
                m_3DHero.animation.Play("win");
                // "win" plays first, then "standZD" is queued to start after the other clips
                // finish; Loop wrap mode keeps the idle repeating.
                m_3DHero.animation.PlayQueued("standZD", QueueMode.CompleteOthers);
                m_3DHero.animation.wrapMode = WrapMode.Loop;

                UICommon.Set3DLayerCutscenes(m_3DHeroParent);

                // Camera depth is 4 only when UI_BigWheel exists and UI_Recharge does not; in
                // every other case it is 2.
                if (UIManager.UIExist<UI_Recharge>())
                {
                   m_3DHeroParent.transform.Find("CameraMain").GetComponent<Camera>().depth = 2;
                }
                else if (UIManager.UIExist<UI_BigWheel>())
                {
                      m_3DHeroParent.transform.Find("CameraMain").GetComponent<Camera>().depth = 4;
                }
                else
                {
                    m_3DHeroParent.transform.Find("CameraMain").GetComponent<Camera>().depth = 2;
                }
                if (m_IsFromTenPump)
                {
                    // For ten-draw results, clears the playing flag on UI_PubsBg once the model is
                    // ready.
                    UI_PubsBg.m_IsTenDis3DHeroPlaying = false;
                }


            }
                );
        }
        else
        {
            m_ModelSourceList.Clear();
            UICommon.UI3DData data = new UICommon.UI3DData();
            data.ModelID = heroId;
            // The pos point is moved to its local origin before its world position is read for the
            // pet.
            transform.Find("pos").localPosition = Vector3.zero; //把pos点置于0
            data.Pos = transform.Find("pos").position;
            data.Z = 100;
            data.Rot = new Vector3(0, -120, 0);
            data.IsLoop = false;
            data.ActionName = new List<string>();
            data.ActionName.Add("stand");
            data.name = heroId.ToString();
            m_ModelSourceList.Add(data);

            //module小人
            UICommon.CreatePet3DModel(m_ModelSourceList, this, delegate(GameObject obj)
            {
                if (m_IsDestroy)
                    return;

                Destroy(m_3DHeroParent);
                m_3DHeroParent = obj;

                //！！！！修正modle的坐标，角度
                obj.transform.Find(heroId.ToString()).localPosition += new Vector3(0, 0, 5.98f);
                // The pet root gets a fixed z shift of 5.98 and an extra -23 yaw on top of the
                // loader's placement.
                obj.transform.Find(heroId.ToString()).localEulerAngles += new Vector3(0, -23, 0);

                // For pets the animated object is nested one level deeper, at "id/id".
                m_3DHero = obj.transform.Find(heroId + "/" + heroId).gameObject;
                obj.transform.Find("Directional light").light.enabled = false;
                m_3DHero.animation.Play("stand");
                m_3DHero.animation.wrapMode = WrapMode.Loop;

                UICommon.Set3DLayerCutscenes(m_3DHeroParent);
                m_3DHeroParent.transform.Find("CameraMain").GetComponent<Camera>().depth = 2;
            }
                );

        }

    }


    bool IsChangeToSprite(string strJson, int heroId)
    {
        // Returns true when heroId is absent from the ID list parsed from the response, so that
        // hero is treated as converted.
        List<int> list = GameJson.ToIDList(strJson);
        return  !list.Contains(heroId);
    }
    /// <summary>
    /// 取灵魂匣子
    /// </summary>
    void PickSoulBox()
    {
        // Sends the soul-box draw request with a 6-second timeout; the callback updates the pubs
        // screen and player data before playing the result.
        HttpCmd cmd = HttpCmd.CmdPickSoulBoxRK(0);
        StartCoroutine(HttpBase.SendMsg(cmd,
            delegate(HttpResult ret, string strJson)
            {
                Debug.Log("PickSoulBox: " + strJson);
                PELVATIA_PubsChest result = GameJson.ToObject<PELVATIA_PubsChest>(strJson);
                if (result.rt == (int)HttpResult.Success)
                {
                    if (UIManager.UIExist<UI_Pubs_New>())
                    {
                        UI_Pubs_New ui = UIManager.GetPubs_New();
                        ui.transform.Find("jiuguan/hunxia/bar/num").GetComponent<UILabel>().text = result.ProgressBar +" / "+ result.ProgressBarMax;
                        // Bar x scale is progress over max; for example, 3 / 10 gives 0.3.
                        ui.transform.Find("jiuguan/hunxia/bar/bar").localScale = new Vector3((float)result.ProgressBar / (float)result.ProgressBarMax, 1, 1);
                    }

                    PlayerData.PubsInfo.FreeTimes = result.FreeTimes;
                    PlayerData.FreeTimes = result.FreeTimes;
                    PlayerData.UpdateItemChange(result.ItemChange, strJson);
                    // Row 0 of lotteryresult holds the ID at index 1 and the count at index 2; for
                    // heroes the count is read from index 4 instead.
                    int lotteryId = result.lotteryresult[0][1];
                    int lotteryCount = result.lotteryresult[0][2];
                    if (lotteryId > 10000 && lotteryId < 20000)
                    {
                        lotteryCount = result.lotteryresult[0][4];

                        // Hero results first load this screen's resources, then play mode 0 with
                        // type -1 and destroy the item screen.
                        StartCoroutine(UICommon.LoadUIRes(UI_PubsHero.GetResName(), delegate
                        {
                            UI_PubsBg.PlayAnim(0, lotteryId, -1, lotteryCount, IsChangeToSprite(strJson, lotteryId));
                            UIManager.DestroyPubsItem();
                        }
                            ));
                    }
                    else if (((lotteryId > 30000 && lotteryId < 40000)) || (lotteryId > 50000 && lotteryId < 60000))
                    {
                        UI_PubsBg.PlayAnim(1, lotteryId, -1, lotteryCount);
                        UIManager.DestroyPubsHero();
                    }
                }
                else
                {
                    Debug.Log(result.err);
                }
            }
        , timeOutTime: 6.0f
        ));
    }
    /// <summary>
    /// 取宝箱
    /// </summary>
    void PickChest(int type, int combo)
    {
        // Sends a chest draw of the given type and combo with a 6-second timeout; player data is
        // updated only when both the transport result and rt report success.
        HttpCmd cmd = HttpCmd.CmdPickChest(type, combo);
        StartCoroutine(HttpBase.SendMsg(cmd,
                  delegate(HttpResult ret, string strJson)
                  {
                      Debug.Log("StarUp: " + strJson);
                      if (ret == HttpResult.Success)
                      {
                          PELVATIA_PubsChest result = GameJson.ToObject<PELVATIA_PubsChest>(strJson);
                          if (result.rt == (int)HttpResult.Success)
                          {
                              if (type == 3& combo == 0)
                              {
                                  // Counting type-3 single draws under key 109 drives the
                                  // remaining-count rule used by InitData and BtnClick.
                                  PlayerData.AddVipCountByKey(109); // 韩国抽卡次数记录
                              }

                              PlayerData.PubsInfo.FreeTimes = result.FreeTimes;
                              PlayerData.NextFreeTime = result.NextFreeTime;

                              PlayerData.FreeTimes = result.FreeTimes;
                              PlayerData.UpdateItemChange(result.ItemChange, strJson);
                              PlayerData.FlagValueEx = result.FlagValueEx;
                              PlayerData.PubsInfo.countremian = result.countremian;

                              int lotteryId = result.lotteryresult[0][1];

                              int lotteryCount = result.lotteryresult[0][2];

                              //1代表物品，0代表卡牌
                              Destroy(m_3DHero);
                              // A hero result hides this screen instead of destroying it before
                              // passing the result, with its conversion flag, to UI_PubsBg.
                              if (lotteryId > 10000 && lotteryId < 20000)
                              {
                                  lotteryCount = result.lotteryresult[0][4];
                                  this.gameObject.SetActive(false);
                                  UI_PubsBg.PlayAnim(0, lotteryId, type, lotteryCount,IsChangeToSprite(strJson,lotteryId));
                              }
                              else if (((lotteryId > 30000 && lotteryId < 40000)) || (lotteryId > 50000 && lotteryId < 60000))
                              {
                                  // An item result loads the item screen's resources, then plays
                                  // mode 1 and destroys this screen.
                                  StartCoroutine(UICommon.LoadUIRes(UI_PubsItem.GetResName(), delegate
                                  {
                                      UI_PubsBg.PlayAnim(1, lotteryId, type, lotteryCount);
                                      UIManager.DestroyPubsHero();
                                  }));
                              }
                          }
                          else
                          {
                              Debug.Log(result.err);
                          }
                      }
                  }
                  , timeOutTime: 6.0f
                ));
    }

    void BackToMain()
    {
        Debug.LogError("gachaEnd");
        // The story ID depends on the player's hero ID: 10003 gives 31201, and every other ID
        // gives 31101.
        Town_Manager.SceneCtrl.ShowScene(true);
        int storyId = 0;
        if (HeroWrapper.Player.id == 10003)
        {
            storyId = 31201;
        }
        else
        {
            storyId = 31101;
        }

        // All pubs screens, this one included, are destroyed before the story starts.
        UIManager.DestroyPubs_New();
        UIManager.DestroyPubsBg();
        UIManager.DestroyPubsHero();

        string key = "story" + storyId;
        Story_Ctrl.StartStory(key, delegate
        {
            Debug.LogError("newGuyEnd");
            List<string> res_name = UI_MainUI.GetResName();
            // The main UI is loaded on UIManager's coroutine host, because coroutines started on
            // this destroyed object would not run.
            UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(res_name, delegate
            {
                UIManager.ShowMainUI(true);
                Town_Manager.SceneCtrl.FinishTalk();
            }));
        });
    }

    void BtnClick(GameObject obj)
    {
        if (obj ==  m_BtnBack)
        {
            returnBack();
        }
        else if (obj == m_BtnBuyAgain)
        {
            // Soul-box draws need at least price index 4 in diamonds; too few opens a recharge
            // dialog whose callback tears down the pubs screens.
            if (m_Type == -1)
            {
                if (PlayerData.Diamond < GameConfig.drawCardPrice[4])
                {
                    UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate
                    {
                        UI_Recharge.SetReturnFlag(false);
                        UIManager.DestroyPubs_New();
                        UIManager.DestroyPubsBg();
                        UIManager.DestroyPubsHero();
                    });
                    return;
                }
                PickSoulBox();
            }
            else
            {
                // A coin check applies to type 0 only when item 55007 is not held; holding it
                // skips the checks and goes straight to the request.
                if ((m_Type == 0) && (ItemWrapper.GetItemCount(55007) == 0))  //m_Type == 0 银币抽卡，不使用帕奴波入口时       
                {
                    if (PlayerData.Coin < GameConfig.drawCardPrice[0])
                    {
                        UI_GoldStone.CreateNoCoinGoGoldUI(null, null);
                        return;
                    }
                }
                else if (m_Type == 3)// 韩国抽卡
                {
                    // The same remaining-count rule as InitData: coins against index 5 while draws
                    // remain, diamonds against index 7 after that.
                    int currCount = 5 - PlayerData.GetVipCountByKey(109);
                    if (currCount > 0 && PlayerData.Coin < GameConfig.drawCardPrice[5])
                    {
                        UI_GoldStone.CreateNoCoinGoGoldUI(null,null);
                        return;
                    }
                    else if (currCount <= 0 && PlayerData.Diamond < GameConfig.drawCardPrice[7])
                    {
                        UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate
                        {
                            UI_Recharge.SetReturnFlag(false);
                            UIManager.DestroyPubs_New();
                            UIManager.DestroyPubsBg();
                            UIManager.DestroyPubsHero();
                        });
                        return;
                    }
                }
                else if ((m_Type == 1) && (ItemWrapper.GetItemCount(55008) == 0)) //m_Type == 1 魔钻抽卡，不使用帕奴波入口时 
                {
                    if (PlayerData.Diamond < GameConfig.drawCardPrice[2])
                    {
                        UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate
                        {
                            UI_Recharge.SetReturnFlag(false);
                            UIManager.DestroyPubs_New();
                            UIManager.DestroyPubsBg();
                            UIManager.DestroyPubsHero();
                        });
                        return;
                    }
                }
                else if ((m_Type == 4) && (ItemWrapper.GetItemCount(55027) == 0))
                {
                    if (PlayerData.Diamond < UI_BoxShop.s_OneTimesCost)
                    {
                        UI_ConfirmDialog.CreateNoDiamondGoRechargeUI(delegate
                        {
                            UI_Recharge.SetReturnFlag(false);
                            UIManager.DestroyPubsBg();
                            UIManager.DestroyPubsItem();
                        });
                        return;
                    }
                }

                // Every path that passes its check sends a chest draw with combo 0.
                PickChest(m_Type, 0);
            }
        }
    }

}
