/*
 * Shows an event panel featuring one hero, with its name, description, star count and a looping 3D
 * model on the left. The right side has one row per tbl_SoulRankListReward entry, listing reward
 * icons with press-and-hold tips and a rank badge. Awake caches nodes, hides the row template and
 * wires the close and preview buttons; Init must then be called to pick the hero from
 * PlayerData.EventsA and build everything. The preview button loads UI_HeroPreview, records
 * UI_Pubs_New as the screen to return to, and destroys both this panel and UI_Pubs_New. The close
 * button and Escape both end in UIManager.DestroyPubsActive, and OnDestroy unregisters the panel
 * and releases its resources.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 名将降临
/// </summary>
public class UI_PubsActive : MonoBehaviour
{
    private GameObject m_BtnClose;

    private Transform m_ModelPos;
    private UILabel m_LabHeroDes;
    private UILabel m_LabHeroName;

    private GameObject m_HeroModel;

    private List<UICommon.UI3DData> m_ModelSourceList = new List<UICommon.UI3DData>();

    private GameObject m_GoItem;

    private Transform m_ItemPos;


    /// <summary>
    /// These map each cloned reward icon object to its item ID and count; setItemInfo fills them
    /// and the press handlers read them. Keys are freshly instantiated objects, so Add does not
    /// meet a duplicate key.
    /// </summary>
    private Dictionary<GameObject , int> m_ItemIDDic = new Dictionary<GameObject, int>();
    private Dictionary<GameObject , int> m_ItemNumDic = new Dictionary<GameObject, int>();
    
    /// <summary>
    /// Hero chosen in Init, also handed to the preview screen.
    /// </summary>
    private int m_HeroID;
    public static bool s_IsOpened = false;

    public static List<string> GetResName()
    {
        List<string> list = new List<string>
        {
            "Active/UI_PubsActive"
        };
        return list;
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(this.gameObject);
        UIManager.GrayShade(-1, gameObject, 0.7f);

        m_BtnClose = transform.Find("back").gameObject;
        m_ModelPos = transform.Find("zuoce/item/pos1");
        m_LabHeroName = transform.Find("zuoce/mingcheng/wzi_zi").GetComponent<UILabel>();
        m_LabHeroDes = transform.Find("zuoce/page/page_lbl").GetComponent<UILabel>();
        m_GoItem = transform.Find("youce/paihang/neirong").gameObject;
        // The row template is hidden here; Init clones it once for each reward entry.
        m_GoItem.SetActive(false);
        m_ItemPos = transform.Find("youce/paihang/pos3");

        UIEventListener.Get(m_BtnClose).onClick = (btn) =>
        {
            returnback();
        };

        // Preview button: the screens are destroyed only inside the callback, after the
        // UI_HeroPreview resources have loaded.
        UIEventListener.Get(transform.Find("zuoce/item/tz").gameObject).onClick = (btn) =>
        {
            StartCoroutine(UICommon.LoadUIRes(UI_HeroPreview.GetResName(), () =>
            {
                UI_HeroPreview preview = UIManager.GetHeroPreview();
                preview.InitData(m_HeroID);
                UIManager.AddLastUI<UI_Pubs_New>();
                UIManager.DestroyPubsActive();
                UIManager.DestroyPubs_New();
            }));
        };
    }

    void returnback()
    {
        UIManager.DestroyPubsActive();
    }

    /// <summary>
    /// Takes the first event in EventsA with EventID 10 whose StartTime is before SystemTime, and
    /// uses the first reward ID of its second Param as the hero. If no event matches, m_HeroID
    /// keeps its earlier value, which is 0 before any match.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < PlayerData.EventsA.Length; i++)
        {
            if (PlayerData.EventsA[i].StartTime < PlayerData.SystemTime && PlayerData.EventsA[i].EventID == 10)
            {
                m_HeroID = PlayerData.EventsA[i].Param[1].Reward[0].id;
                break;
            }
        }

        tbl_HeroInfo info = HeroWrapper.FindHeroInfo(m_HeroID);
        m_LabHeroDes.text = info.Description;
        m_LabHeroName.text = info.Name;
        InitStarData(info.InitStar, transform.Find("zuoce/mingcheng/xingxing").gameObject);
        CreateModel(m_HeroID);

        List<tbl_SoulRankListReward> list = GameDataBase.GetData<tbl_SoulRankListReward>();

        for (int i = 0; i < list.Count; i++)
        {

            // The row pitch is the vertical gap between the template and pos3. With template y 100
            // and pos3 y 20, f is 80, so rows land at 100, 20, -60 and so on.
            float f = m_GoItem.transform.localPosition.y - m_ItemPos.transform.localPosition.y;

            // The row count follows list.Count, but each row's data is fetched by the 1-based
            // index i + 1, which is also passed on as the rank.
            tbl_SoulRankListReward info_1 = GameData.GetSoulRankListRewardInfoByIndex(i + 1);

            GameObject go = GameObject.Instantiate(m_GoItem);
            go.name = i.ToString();
            go.transform.parent = m_GoItem.transform.parent;
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.transform.localPosition = new Vector3(m_GoItem.transform.localPosition.x, -i * f + m_GoItem.transform.localPosition.y, 0f);
            setItemInfo(go, info_1, i + 1);
            go.SetActive(true);
        }
    }

    /// <summary>
    /// Builds one reward row: keeps only positive RewardIDs together with the counts at the same
    /// positions, clones the icon template for each kept reward, and picks a rank badge. m_ItemPos
    /// here is a local variable, not the field.
    /// </summary>
    private void setItemInfo(GameObject go, tbl_SoulRankListReward info, int index)
    {
        GameObject m_ItemClone = go.transform.Find("icon/zhanlipingzu").gameObject;
        m_ItemClone.SetActive(false);
        Transform m_ItemPos = go.transform.Find("icon/pos2");

        List<int> m_ItemList = new List<int>();
        List<int> m_NumList = new List<int>();

        for (int i = 0; i < info.RewardID.Length; i++)
        {
            if (info.RewardID[i] > 0)
            {
                m_ItemList.Add(info.RewardID[i]);
                m_NumList.Add(info.RewardNum[i]);
            }
        }

        for (int i = 0; i < m_ItemList.Count; i++)
        {
            // The icon pitch is the x gap from the template to pos2. With template x 0 and pos2 x
            // 90, icons sit at 0, 90, 180.
            float f = m_ItemPos.transform.localPosition.x - m_ItemClone.transform.localPosition.x;

            GameObject itemclone = GameObject.Instantiate(m_ItemClone);
            itemclone.name = m_ItemList[i].ToString();

            itemclone.transform.parent = m_ItemClone.transform.parent;
            itemclone.transform.localScale = new Vector3(1f, 1f, 1f);
            itemclone.transform.localPosition = new Vector3(m_ItemClone.transform.localPosition.x + f * i, m_ItemClone.transform.localPosition.y, 0f);

            NGuiHelper.ChangeIconByID(itemclone.transform.Find("touxiang_icon").GetComponent<UISprite>(), m_ItemList[i]);
            NGuiHelper.ChangeSmallFrameByID(itemclone.transform.Find("touxiangkuang_icon").GetComponent<UISprite>(), m_ItemList[i]);
            NGuiHelper.CreateSignEffect(m_ItemList[i], itemclone.transform.Find("touxiangkuang_icon").gameObject);
            NGuiHelper.ChangeIconBackground(itemclone.transform.Find("touxiang_bg").GetComponent<UISprite>(),m_ItemList[i]);
            m_ItemIDDic.Add(itemclone.transform.Find("touxiang_icon").gameObject, m_ItemList[i]);
            m_ItemNumDic.Add(itemclone.transform.Find("touxiang_icon").gameObject, m_NumList[i]);

            // itemclone is declared inside the loop, so each handler refers to its own clone.
            // Pressing closes any open tip and opens a new one: IDs above 50000 get the simple
            // item tip with count, the rest get the hero tip. Releasing closes all tips.
            UIEventListener.Get(itemclone.transform.Find("touxiang_icon").gameObject).onPress = (btn, pressed) =>
            {
                if (pressed)
                {
                    UI_PicTips.OffAllTips();
                    if (m_ItemIDDic[btn] > 50000)
                    {
                        UI_PicTips.ShowSimpleTips(itemclone.transform.Find("touxiang_icon").gameObject, m_ItemIDDic[btn], m_ItemNumDic[btn], PicTipsBgType.HorizontalBottomRight, new Vector3(0, 0, 0));
                    }
                    else
                    {
                        UI_PicTips.ShowSignInHeroTips(itemclone.transform.Find("touxiang_icon").gameObject, m_ItemIDDic[btn], null, PicTipsBgType.HorizontalBottomRight, new Vector3(0, 0, 0));
                    }
                }
                else
                {
                    UI_PicTips.OffAllTips();
                }
            };
            itemclone.transform.Find("itemnumber").GetComponent<UILabel>().text = "X" + m_NumList[i];

            itemclone.SetActive(true);
        }

        GameObject m_Pic1 = go.transform.Find("tupian1").gameObject;
        GameObject m_Pic2 = go.transform.Find("tupian2").gameObject;
        GameObject m_Pic3 = go.transform.Find("tupian3").gameObject;
        GameObject m_Pic4 = go.transform.Find("si").gameObject;
        GameObject m_Pic5 = go.transform.Find("cy").gameObject;

        // Badge by rank: 1 to 3 show tupian1 to tupian3, 4 shows si, and 5 and above show cy with
        // text formatted from info.Param[0].
        if (index <= 3)
        {
            m_Pic4.SetActive(false);
            m_Pic5.SetActive(false);
            if (index == 1)
            {
                m_Pic1.SetActive(true);
                m_Pic2.SetActive(false);
                m_Pic3.SetActive(false);
            }
            else if (index == 2)
            {
                m_Pic1.SetActive(false);
                m_Pic2.SetActive(true);
                m_Pic3.SetActive(false);
            }
            else
            {
                m_Pic1.SetActive(false);
                m_Pic2.SetActive(false);
                m_Pic3.SetActive(true);
            }
        }
        else if (index == 4)
        {
            m_Pic1.SetActive(false);
            m_Pic2.SetActive(false);
            m_Pic3.SetActive(false);
            m_Pic4.SetActive(true);
            m_Pic5.SetActive(false);
        }
        else
        {
            m_Pic1.SetActive(false);
            m_Pic2.SetActive(false);
            m_Pic3.SetActive(false);
            m_Pic4.SetActive(false);
            m_Pic5.SetActive(true);
            m_Pic5.transform.Find("shuoming").GetComponent<UILabel>().text = string.Format(GameData.GetLocalText("UI_PubsActive", "Need"), info.Param[0]);
        }
    }

    void Start()
    {
        // Depth 2000 makes NGUI draw this panel above panels with a lower depth.
        transform.GetComponent<UIPanel>().depth = 2000;
    }

    /// <summary>
    /// Clones the star template starNum times, each offset by the vector from the template to the
    /// pos node. Star i lands at template + i × offset, and a starNum of 0 leaves no stars.
    /// </summary>
    void InitStarData(int starNum, GameObject StarGroup)
    {
        GameObject m_starcopy = StarGroup.transform.Find("star_pic").gameObject;
        m_starcopy.SetActive(false);

        Vector3 f = StarGroup.transform.Find("pos").localPosition - m_starcopy.transform.localPosition;

        for (int i = 0; i < starNum; i++)
        {
            GameObject go = null;
            go = Instantiate(m_starcopy);
            go.transform.parent = m_starcopy.transform.parent;
            go.name = "starobj";
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.transform.localPosition = m_starcopy.transform.localPosition + i * f;
            go.SetActive(true);
        }
    }

    void CreateModel(int modelid)
    {
        // Cleared so the list passed to CreateUI3DModel2 holds only this hero.
        m_ModelSourceList.Clear();
        UICommon.UI3DData dataUi = new UICommon.UI3DData();
        dataUi.ModelID = modelid;
        dataUi.IsCharacter = true;
        dataUi.Pos = m_ModelPos.position;
        dataUi.Z = 100f;

        dataUi.Rot = new Vector3(0f, 136f, 0f);
        dataUi.IsLoop = true;
        dataUi.name = modelid.ToString();
        dataUi.ActionName = new List<string>();
        dataUi.ActionName.Add("standZD");

        m_ModelSourceList.Add(dataUi);

        // The callback finds the model child by its ID name, which matches dataUi.name, plays win,
        // scales the model to 3.5 and turns the directional light.
        UICommon.CreateUI3DModel2(m_ModelSourceList, this, (obj) =>
        {
            m_HeroModel = obj.transform.Find(modelid.ToString()).gameObject;
            m_HeroModel.animation.Play("win");

            m_HeroModel.transform.localScale = new Vector3(3.5f, 3.5f, 3.5f);

            GameObject deObj = obj.transform.Find("Directional light").gameObject;
            deObj.transform.localRotation = Quaternion.Euler(new Vector3(68f, -94f, 50f));
        });
    }

    void OnDestroy()
    {
        UIManager.RemoveDict<UI_PubsActive>();
        UICommon.ReleaseAssetFromDict(UI_PubsActive.GetResName());
    }

    void Update()
    {
        // The Escape callback is set again on every frame while this panel exists, routing Escape
        // to returnback.
        UIManager.SetEscapeCallback<UI_PubsActive>(() =>
        {
            returnback();
        });
    }
}
