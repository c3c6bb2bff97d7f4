/*
 * Builds a before-and-after comparison window for raising a cannon's star, showing max HP, attack
 * and star rows for a current cannon id and a target cannon id. Awake lays out the shared widgets
 * and clones the first cannon display under a second anchor, so both sides share one layout. The
 * caller must then call Init with the two ids; it fills the stat labels and both star rows.
 * Closing through the close button or the escape callback asks UIManager to destroy the window,
 * and OnDestroy unregisters it and releases its assets.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;

public class UI_CannonStarRaise : MonoBehaviour
{
    /// <summary>
    /// Display for the current cannon, found in the prefab; m_CannonObj2 is its clone for the
    /// target cannon.
    /// </summary>
    private GameObject m_CannonObj1;
    private GameObject m_CannonObj2;
    private UI_Taitou m_TitleObj;

    public UI_CannonStarRaise()
    {
    }

    /// <summary>
    /// The list covers this prefab plus every resource UI_Taitou needs, so OnDestroy releases both
    /// sets through the same list.
    /// </summary>
    public static List<string> GetResName()
    {
        List<string> reslist = new List<string>();
        reslist.Add("Prefabs/UI/RobGold/UI_CannonStarRaise");
        reslist.AddRange(UI_Taitou.GetResName());
        return reslist;
    }

    void Awake()
    {
        UICommon.ScreenAutoFit(this.gameObject, true);
        UIManager.GrayShade(-1, this.gameObject, 0.7f);
        m_CannonObj1 = transform.Find("yingxiongtouxiang/fangyuta").gameObject;
        // The clone is made before Init puts any stars in, so both copies start with only the
        // hidden star templates.
        m_CannonObj2 = Instantiate(m_CannonObj1) as GameObject;
        m_CannonObj2.transform.parent = transform.Find("yingxiongtouxiang/touxiangweizi");
        // Reset scale and position after reparenting so the clone sits at the new anchor's origin.
        m_CannonObj2.transform.localScale = new Vector3(1, 1, 1);
        m_CannonObj2.transform.localPosition = new Vector3(0, 0, 0);
        // Entry 13 of the attribute index table supplies the label text, followed by a full-width
        // colon.
        tbl_AttrIndexInfo attrIndexObj = GameData.GetAttrIndexInfoByID(13);
        transform.Find("zhuangbei1/suxing4/shuxing1").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
        transform.Find("zhuangbei1/suxing4/shuxing1").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        transform.Find("zhuangbei1/suxing4/shuxing1").GetComponent<UILabel>().pivot = UIWidget.Pivot.Left;
        transform.Find("zhuangbei1/suxing4/shuxing1").GetComponent<UILabel>().text = attrIndexObj.Name + "：";
        m_TitleObj = UI_Taitou.InitDate(gameObject, GameData.GetLocalText("UI_CannonStarRaise", "StarRaise"), true);
        UIEventListener.Get(transform.Find("guanbi").gameObject).onClick = delegate(GameObject _obj)
        {
            returnBack();
        };
    }

    void Start()
    {
        
    }
    void returnBack()
    {
        UIManager.DestroyCannonStarRaise();
    }
    void Update()
    {
        // Runs every frame, so the escape key keeps mapping to closing this window for as long as
        // it exists.
        UIManager.SetEscapeCallback<UI_CannonStarRaise>(() =>
        {
            returnBack();
        });
    }
    void OnDestroy()
    {
        UIManager.RemoveDict<UI_CannonStarRaise>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    /// <summary>
    /// Both ids must resolve in the hero and cannon tables, because their fields are read without
    /// checks. The last two digits of each id give the star count, so an id of 10503 means 3 stars.
    /// </summary>
    public void Init(int cannonId1,int cannonId2)
    {
        tbl_HeroInfo cannonObj1 = GameData.FindCharacterInfo(cannonId1);
        tbl_HeroInfo cannonObj2 = GameData.FindCharacterInfo(cannonId2);
        tbl_CannonInfo cannonValueInfo1 = GameData.FindCannonInfoByID(cannonId1);
        tbl_CannonInfo cannonValueInfo2 = GameData.FindCannonInfoByID(cannonId2);
        // The current attack is base power plus five increments, e.g. BasePow 100 and IncPow 20
        // give 200. The target side shows base power only.
        int attack = cannonValueInfo1.BasePow+cannonValueInfo1.IncPow*5;
        int attack1 = cannonValueInfo2.BasePow;

        // The current cannon is evaluated at level 5 and the target at level 0, and the
        // BattleCannon for each supplies the max HP shown.
        BattleMember battleMember = new BattleMember();
        battleMember.RoleID =  cannonObj1.ID;
        battleMember.Star = cannonId1%100;
        battleMember.Level = 5;
        BattleCannon battleCannon1 = new BattleCannon(0, cannonId1, battleMember, null);

        BattleMember battleMember1 = new BattleMember();
        battleMember1.RoleID = cannonObj2.ID;
        battleMember1.Star = cannonId2%100;
        battleMember1.Level = 0;
        BattleCannon battleCannon2 = new BattleCannon(0, cannonId2, battleMember1, null);

        setlab(transform.Find("zhuangbei1/suxing4/shuxing2").GetComponent<UILabel>());
        setlab(transform.Find("zhuangbei1/suxing5/shuxing2").GetComponent<UILabel>());
        setlab(transform.Find("zhuangbei1/suxing4/shuxingshengjihou").GetComponent<UILabel>());
        setlab(transform.Find("zhuangbei1/suxing5/shuxingshengjihou").GetComponent<UILabel>());
        transform.Find("zhuangbei1/suxing4/shuxing2").GetComponent<UILabel>().text = ((int)battleCannon1.GetValue(ObjectFields.OBJECT_FIELD_MAXHP)).ToString();
        transform.Find("zhuangbei1/suxing4/shuxingshengjihou").GetComponent<UILabel>().text = ((int)battleCannon2.GetValue(ObjectFields.OBJECT_FIELD_MAXHP)).ToString();
        transform.Find("zhuangbei1/suxing5/shuxing2").GetComponent<UILabel>().text = attack.ToString();
        transform.Find("zhuangbei1/suxing5/shuxingshengjihou").GetComponent<UILabel>().text = attack1.ToString();
        initCannonObj(cannonObj1, battleMember.Star, m_CannonObj1);
        initCannonObj(cannonObj2, battleMember1.Star, m_CannonObj2);
    }

    /// <summary>
    /// Left pivot with free resizing lets the number grow to the right from its anchor.
    /// </summary>
    void setlab(UILabel lab)
    {
        lab.overflowMethod = UILabel.Overflow.ResizeFreely;
        lab.pivot = UIWidget.Pivot.Left;
    }

    /// <summary>
    /// Hides the three star templates and lays out clones in a row spaced by the offset from
    /// star_pic to star_pos. The first loop always makes five stars, bright for indices below star
    /// and dark for the rest. The second loop adds red stars for indices 5 to 9 that are still
    /// below star, placed over row slots 0 onward. For example, star 7 gives five bright stars with
    /// red ones over slots 0 and 1.
    /// </summary>
    void initCannonObj(tbl_HeroInfo cannonInfo, int star, GameObject obj)
    {
        

        NGuiHelper.ChangeIconByLookID(obj.transform.Find("touxiang/icon").GetComponent<UISprite>(), cannonInfo.LookID);
        
        GameObject starObj = obj.transform.Find("star/star_pic").gameObject;
        starObj.SetActive(false);
        GameObject starObj1 = obj.transform.Find("star/star_bg_pic").gameObject;
        starObj1.SetActive(false);
        GameObject starObj2 = obj.transform.Find("star/red_star_pic").gameObject;
        starObj2.SetActive(false);
        Vector3 distance = obj.transform.Find("star_pos").position - starObj.transform.position;
        for (int i = 0; i < 5; i++)
        {
            GameObject star_rare = null;
            if (i < star)
            {
                star_rare = GameObject.Instantiate(starObj) as GameObject;
                star_rare.name = "star_bright" + i.ToString();
            }
            else
            {
                star_rare = GameObject.Instantiate(starObj1) as GameObject;
                star_rare.name = "star_dark" + i.ToString();
            }
            star_rare.transform.parent = starObj.transform.parent;
            star_rare.transform.localScale = new Vector3(1, 1, 1);
            star_rare.transform.position = starObj.transform.position + i * distance;
            star_rare.SetActive(true);
        }
        for (int i = 5; i < 10; i++)
        {
            GameObject star_rare = null;
            if (i < star)
            {
                star_rare = GameObject.Instantiate(starObj2) as GameObject;
                star_rare.name = "red_star_pic" + i.ToString();
            }
            else
            {
                // Red stars are filled from the left, so the first index not below star ends the
                // loop.
                break;
            }
            star_rare.transform.parent = starObj.transform.parent;
            star_rare.transform.localScale = new Vector3(1, 1, 1);
            star_rare.transform.position = starObj.transform.position + (i-5) * distance;
            star_rare.SetActive(true);
        }
    }
}
