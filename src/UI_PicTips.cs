/*
 * A picture tooltip, driven only through its static entry points. Each entry point calls Open,
 * which puts the single tips instance under the curtain and clears what the last tip left behind.
 * It then sets the icon (by id, by look id, or hidden) and, for reward tips, calls SetItems. Show
 * comes last: it reads the reward row that SetItems built to size the background, so SetItems must
 * run before it. The only state shared between calls, apart from the instance itself, is the
 * static enemy owner name that SetEnemyPlayerName stores for SetFormationHero.
 */
using System.Collections.Generic;
using UnityEngine;

// Picture tooltip (Tips/UI_PicTips, preloaded at start): an icon with a name, a count line, a
// description and, for chests and reward bands, a row of reward icons. Like UI_CommonTips it lives
// under the "UI Curtain", shows one of eight backgrounds picked by PicTipsBgType at the pressed
// object plus an offset, and is destroyed when the press ends.
public class UI_PicTips : MonoBehaviour
{
    /// <summary>
    /// Static, so it outlives any one tips instance; SetFormationHero uses it whenever the
    /// playerName it is given is null or empty.
    /// </summary>
    private static string s_EnemyPlayerName = string.Empty;

    /// <summary>
    /// Index i is the background for PicTipsBgType value i, because Show indexes this list with
    /// (int)type.
    /// </summary>
    private List<UISprite> m_uiSprBgs = null;
    private GameObject m_Content = null;
    private UISprite m_uiSprIcon = null;
    private UISprite m_uiSprFrame = null;
    private UILabel m_uiLabelName = null;
    private UILabel m_uiLabelNum = null;
    private UILabel m_uiLabelDes = null;
    private GameObject m_Arrow = null;
    private GameObject m_ItemObj = null;
    /// <summary>
    /// Horizontal step between reward icons; y and z stay zero, so the row runs in a straight line.
    /// </summary>
    private Vector3 m_ItemOffset;
    /// <summary>
    /// Reward copies made by SetItems; Clear destroys them before the next tip.
    /// </summary>
    private List<GameObject> m_Items = new List<GameObject>();

    private void Awake()
    {
        UICommon.ScreenAutoFit(gameObject);
        m_uiSprBgs = new List<UISprite>();
        // The order of these names fixes the index each background gets in m_uiSprBgs.
        string[] bgs = { "lb1", "rb1", "lt1", "rt1", "lb2", "rb2", "lt2", "rt2" };
        for (int i = 0; i < bgs.Length; i++)
        {
            m_uiSprBgs.Add(transform.Find("tip/" + bgs[i]).GetComponent<UISprite>());
            m_uiSprBgs[i].gameObject.SetActive(false);
        }
        m_Content = transform.Find("tip/content").gameObject;
        m_uiSprIcon = m_Content.transform.Find("icon").GetComponent<UISprite>();
        m_uiSprFrame = m_Content.transform.Find("frame").GetComponent<UISprite>();
        m_uiLabelName = m_Content.transform.Find("name").GetComponent<UILabel>();
        m_uiLabelName.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_uiLabelNum = m_Content.transform.Find("num").GetComponent<UILabel>();
        m_uiLabelNum.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_uiLabelDes = m_Content.transform.Find("des").GetComponent<UILabel>();
        // With a top-left pivot and ResizeHeight, the description keeps its width and grows
        // downward; Show measures that height to size the background.
        m_uiLabelDes.pivot = UIWidget.Pivot.TopLeft;
        m_uiLabelDes.alignment = NGUIText.Alignment.Left;
        m_uiLabelDes.overflowMethod = UILabel.Overflow.ResizeHeight;
        m_Arrow = m_Content.transform.Find("arrow").gameObject;
        m_ItemObj = m_Content.transform.Find("item").gameObject;
        // The template stays hidden, and only its copies appear.
        m_ItemObj.SetActive(false);
        // Example: if "pos" is at x = 120 and the template at x = 20, the step is (100, 0, 0).
        m_ItemOffset = new Vector3(m_Content.transform.Find("pos").localPosition.x - m_ItemObj.transform.localPosition.x, 0, 0);
    }

    // The tips screen under the "UI Curtain", created from its asset the first time.
    private static UI_PicTips Open()
    {
        GameObject uiCurtain = GameObject.Find("UI Curtain");
        if (uiCurtain == null)
        {
            uiCurtain = Instantiate(UICommon.GetAssetFromDict("Camera/UI_Curtain"));
            uiCurtain.name = "UI Curtain";
        }
        UI_PicTips tips = UIManager.GetPicTips();
        tips.transform.parent = uiCurtain.transform;
        // Without this, the previous tip's background would stay active and its reward copies
        // would pile up under the new ones.
        tips.Clear();
        return tips;
    }

    // A tip shown again while the screen is up starts from no background and no reward row.
    private void Clear()
    {
        for (int i = 0; i < m_uiSprBgs.Count; i++)
        {
            m_uiSprBgs[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_Items.Count; i++)
        {
            Destroy(m_Items[i]);
        }
        // Emptied after destroying, so the next Clear does not destroy the same copies again.
        m_Items.Clear();
    }

    private void SetIconByID(int id)
    {
        m_uiSprIcon.gameObject.SetActive(true);
        m_uiSprFrame.gameObject.SetActive(true);
        NGuiHelper.ChangeIconByID(m_uiSprIcon, id);
        NGuiHelper.ChangeSmallFrameByID(m_uiSprFrame, id);
        // Colours the name by the item's rarity; callers such as SetFormationHero overwrite this
        // afterwards with their own rarity.
        NGuiHelper.SetItemRareWithOutline(m_uiLabelName, ResWrapper.GetRare(id));
    }

    private void SetIconByLookID(int lookID)
    {
        m_uiSprIcon.gameObject.SetActive(true);
        // Look-id icons are shown without the rarity frame.
        m_uiSprFrame.gameObject.SetActive(false);
        NGuiHelper.ChangeIconByLookID(m_uiSprIcon, lookID);
    }

    // A row of reward icons below the description; a negative id ends the list.
    private void SetItems(IList<int> ids, IList<int> nums)
    {
        // Stops at the end of ids or at the first negative id. For example, ids {5, 7, -1, 9} give
        // two icons.
        for (int i = 0; i < ids.Count && ids[i] >= 0; i++)
        {
            GameObject obj = Instantiate(m_ItemObj);
            obj.transform.parent = m_ItemObj.transform.parent;
            obj.transform.localScale = Vector3.one;
            // Copy i sits i steps to the right of the template: with a step of 100, copy 2 is at
            // template.x + 200.
            obj.transform.localPosition = m_ItemObj.transform.localPosition + i * m_ItemOffset;
            obj.SetActive(true);
            NGuiHelper.ChangeIconByID(obj.transform.Find("icon").GetComponent<UISprite>(), ids[i]);
            NGuiHelper.ChangeSmallFrameByID(obj.transform.Find("frame").GetComponent<UISprite>(), ids[i]);
            // With nums null or shorter than ids, the count text is empty; otherwise it reads like
            // "X5".
            obj.transform.Find("num").GetComponent<UILabel>().text = nums != null && i < nums.Count ? "X" + nums[i] : string.Empty;
            m_Items.Add(obj);
        }
    }

    // Fills the texts, sizes the background to the description (and reward row) and puts it on parent.
    private void Show(GameObject parent, PicTipsBgType type, Vector3 sprPos, string name, string num, string des)
    {
        // type must be 0 to 7 to stay within the eight backgrounds.
        UISprite uiSpr = m_uiSprBgs[(int)type];
        uiSpr.gameObject.SetActive(true);
        // The content moves under the chosen background, so it follows that background's pivot and
        // position.
        m_Content.transform.parent = uiSpr.transform;
        m_uiLabelName.text = name;
        m_uiLabelNum.text = num;
        m_uiLabelDes.text = des;
        // drawingDimensions holds left, bottom, right, top, so w - y is the drawn description
        // height. Types 0 to 3 add 63 and types 4 to 7 add 43. For example, an 80-high description
        // with type 2 gives 143.
        int height = (int)(m_uiLabelDes.drawingDimensions.w - m_uiLabelDes.drawingDimensions.y) + ((int)type > 3 ? 63 - 20 : 63);
        if (m_Items.Count > 0)
        {
            // Rewards add one icon height; with an 80-high icon the example above becomes 223.
            height += m_ItemObj.transform.Find("icon").GetComponent<UISprite>().height;
        }
        uiSpr.SetDimensions(uiSpr.width, height);
        // The pivot picks which corner of the background is held at the position set below.
        switch (type)
        {
            case PicTipsBgType.HorizontalBottomLeft:
            case PicTipsBgType.VerticalBottomLeft:
                uiSpr.pivot = UIWidget.Pivot.BottomLeft;
                break;
            case PicTipsBgType.HorizontalBottomRight:
            case PicTipsBgType.VerticalBottomRight:
                uiSpr.pivot = UIWidget.Pivot.BottomRight;
                break;
            case PicTipsBgType.HorizontalTopLeft:
            case PicTipsBgType.VerticalTopLeft:
                uiSpr.pivot = UIWidget.Pivot.TopLeft;
                break;
            default:
                uiSpr.pivot = UIWidget.Pivot.TopRight;
                break;
        }
        if (parent != null)
        {
            // With a parent, the tip starts at the parent's world position and sprPos is added in
            // local space.
            uiSpr.transform.position = parent.transform.position;
            uiSpr.transform.localPosition += sprPos;
        }
        else
        {
            // With no parent, as in SetFormationHero, sprPos is the background's local position.
            uiSpr.transform.localPosition = sprPos;
        }
        // Runs after SetItems and content reparenting, so the reward copies also get the curtain
        // layer.
        UICommon.SetLayerWithChild(gameObject, (int)UICommon.UILayerName.Curtain);
    }

    public static void ShowSimpleTips(GameObject parent, int id, int num, PicTipsBgType type, Vector3 sprPos = default(Vector3))
    {
        ShowSimpleTipsWithDes(parent, id, num, ResWrapper.GetDescription(id), type, sprPos);
    }

    // An item of the bag: the count shown is the one the player holds.
    public static void ShowSimpleTips(GameObject parent, int id, ITEM_TYPE itemType, PicTipsBgType type, Vector3 sprPos)
    {
        // The count shown is taken from ItemWrapper.GetItemCount rather than passed in.
        ShowSimpleTips(parent, id, ItemWrapper.GetItemCount(id), type, sprPos);
    }

    public static void ShowSimpleTipsWithDes(GameObject parent, int id, int num, string des, PicTipsBgType type, Vector3 sprPos)
    {
        UI_PicTips tips = Open();
        tips.SetIconByID(id);
        // For example, a count of 3 is shown as "X3".
        tips.Show(parent, type, sprPos, ResWrapper.GetName(id), "X" + num, des);
    }

    // Hero ids (10001..19999) show the hero tip, anything else the item tip.
    public static void ItemCommonTips(GameObject parent, int id, int num, PicTipsBgType type, Vector3 sprPos)
    {
        // The bounds are exclusive: 10000 and 20000 take the item tip.
        if (id > 10000 && id < 20000)
        {
            // For heroes num is not shown; the count line is left empty.
            ShowSignInHeroTips(parent, id, string.Empty, type, sprPos);
        }
        else
        {
            ShowSimpleTips(parent, id, num, type, sprPos);
        }
    }

    // A hero given as a reward; des is the condition line (such as the sign-in days needed).
    public static void ShowSignInHeroTips(GameObject parent, int heroID, string des, PicTipsBgType type, Vector3 sprPos)
    {
        UI_PicTips tips = Open();
        tips.SetIconByID(heroID);
        // A null condition line becomes an empty one.
        tips.Show(parent, type, sprPos, ResWrapper.GetName(heroID), des ?? string.Empty, ResWrapper.GetDescription(heroID));
    }

    // A hero tag; arrowPos places the arrow that points at the tag.
    public static void HeroTagTips(GameObject parent, int lookID, string tagName, string tagTips, PicTipsBgType type, Vector3 sprPos, Vector3 arrowPos)
    {
        UI_PicTips tips = Open();
        tips.SetIconByLookID(lookID);
        // The arrow is positioned only here.
        tips.m_Arrow.transform.localPosition = arrowPos;
        tips.Show(parent, type, sprPos, tagName, string.Empty, tagTips);
    }

    public static void PVEActiveTips(GameObject parent, string name, List<int> items, string time)
    {
        UI_PicTips tips = Open();
        tips.m_uiSprIcon.gameObject.SetActive(false);
        tips.m_uiSprFrame.gameObject.SetActive(false);
        // Without counts, the reward copies show no "X" text; the time string fills the
        // description.
        tips.SetItems(items, null);
        // This tip always uses the first background type with no offset from parent.
        tips.Show(parent, PicTipsBgType.HorizontalBottomLeft, Vector3.zero, name, string.Empty, time);
    }

    public static void StarBoxTips(GameObject parent, string title, List<int> itemIDs, List<int> itemNums)
    {
        UI_PicTips tips = Open();
        tips.m_uiSprIcon.gameObject.SetActive(false);
        tips.m_uiSprFrame.gameObject.SetActive(false);
        tips.SetItems(itemIDs, itemNums);
        tips.Show(parent, PicTipsBgType.HorizontalBottomLeft, Vector3.zero, title, string.Empty, string.Empty);
    }

    public static void PickChestUP(GameObject parent, string title, string des)
    {
        UI_PicTips tips = Open();
        tips.m_uiSprIcon.gameObject.SetActive(false);
        tips.m_uiSprFrame.gameObject.SetActive(false);
        tips.Show(parent, PicTipsBgType.HorizontalBottomLeft, Vector3.zero, title, string.Empty, des);
    }

    // The owner shown on the next formation hero tips that name no player (the enemy's team).
    public static void SetEnemyPlayerName(string name)
    {
        s_EnemyPlayerName = name;
    }

    // A hero of a formation at pos (UI coordinates of the pressed slot): level, combat power, owner and
    // whether it leads the team.
    public static void SetFormationHero(List<NTM_LineUp> heros, int index, int leaderIndex, PicTipsBgType type, Vector3 pos, string playerName,
        Dictionary<int, List<int>> tags = null, int activeStar = 0, Dictionary<int, int> tagStar = null, NTM_Pet[] pets = null)
    {
        // An empty slot returns before Open, so nothing is shown or cleared. An index outside the
        // list throws.
        NTM_LineUp hero = heros[index];
        if (hero == null)
        {
            return;
        }
        UI_PicTips tips = Open();
        tips.SetIconByID(hero.id);
        // The hero's own rarity replaces the one SetIconByID took from the id.
        NGuiHelper.SetItemRareWithOutline(tips.m_uiLabelName, hero.Rare);
        string des = string.IsNullOrEmpty(playerName) ? s_EnemyPlayerName : playerName;
        if (index == leaderIndex)
        {
            // The leader gets an extra line under the owner name.
            des += "\n" + GameData.GetLocalText("UI_PicTips", "leader");
        }
        // parent is null here, so pos is taken directly as the background's local position. The
        // name reads like "Name Lv.30".
        tips.Show(null, type, pos, ResWrapper.GetName(hero.id, false, hero.Rare) + " Lv." + hero.level,
            GameData.GetLocalText("UI_HeroAttr", "FPower") + HeroWrapper.GetHeroCombatPower(hero, pets, tags, activeStar, tagStar), des);
    }

    public static void ShowComboTips(GameObject parent, tbl_SickSkillInfo info, PicTipsBgType type, Vector3 sprPos)
    {
        UI_PicTips tips = Open();
        tips.SetIconByLookID(info.LookID);
        tips.Show(parent, type, sprPos, info.Name, info.Target, info.TriggerState);
    }

    // A pet's skill; with no skill given, the birth skill of the pet's star.
    public static void ShowPetSkillTips(GameObject parent, int petID, PicTipsBgType type, Vector3 sprPos, int skillID = -1, int skillLv = -1)
    {
        int id = skillID;
        if (id == -1)
        {
            NTM_Pet pet = HeroWrapper.GetPetByID(petID);
            // The birth skill is picked by star: star 3 reads index 2. A pet the player does not
            // have reads index 0.
            id = GameData.GetPetAttrInfo(petID).BirthSkill[pet != null ? pet.Star - 1 : 0];
        }
        tbl_PetSkill skill = GameData.GetPetSkillInfo(id);
        UI_PicTips tips = Open();
        tips.SetIconByLookID(skill.LookID);
        // The level line appears only for a positive skillLv.
        tips.Show(parent, type, sprPos, skill.Name, skillLv > 0 ? "Lv." + skillLv : string.Empty, SkillWrapper.GetPetSkillDes(petID, skillID, skillLv));
    }

    // A state that the team's combo skills trigger, and how many skills give it.
    public static void SickSkillStateTips(GameObject parent, int stateID, int count, PicTipsBgType type, Vector3 sprPos)
    {
        tbl_AbnormalStateInfo info = GameData.GetAbnormalStateInfo(stateID);
        UI_PicTips tips = Open();
        tips.m_uiSprIcon.gameObject.SetActive(true);
        tips.m_uiSprFrame.gameObject.SetActive(false);
        NGuiHelper.ChangeAbnormalStateIconByID(tips.m_uiSprIcon, stateID);
        // count is clamped into the tips array. With 3 tips, count 5 reads index 2 and count 0
        // reads index 0. A null or empty array gives no description.
        string des = info.StateTips != null && info.StateTips.Length > 0 ? info.StateTips[Mathf.Clamp(count - 1, 0, info.StateTips.Length - 1)] : string.Empty;
        tips.Show(parent, type, sprPos, info.StateName, "X" + count, des);
    }

    // The gold robbery title that the exploit reaches, with its rewards.
    public static void GoldRobMainTips(GameObject parent, int exploit)
    {
        tbl_RobTitle title = GameData.GetRobTitleByHonor(exploit);
        UI_PicTips tips = Open();
        tips.SetIconByLookID(title.LookID);
        tips.SetItems(title.ItemID, title.ItemNum);
        // The exploit value itself is shown as the count line.
        tips.Show(parent, PicTipsBgType.HorizontalBottomLeft, Vector3.zero, title.Title, exploit.ToString(), string.Empty);
    }

    // The player's world boss damage and the rewards of its rank band; isTwoDay marks the day the
    // rewards are given.
    public static void WorldBossMainUITips(GameObject parent, int damage, tbl_WorldBossRankReward reward, PicTipsBgType type, Vector3 sprPos, bool isTwoDay)
    {
        UI_PicTips tips = Open();
        tips.m_uiSprIcon.gameObject.SetActive(false);
        tips.m_uiSprFrame.gameObject.SetActive(false);
        // reward must not be null here, unlike WorldBossRankUITips, which checks it.
        tips.SetItems(reward.RewardID, reward.RewardNum);
        tips.Show(parent, type, sprPos, GameData.GetLocalText("UI_PicTips", "damage") + damage, string.Empty,
            isTwoDay ? GameData.GetLocalText("UI_PicTips", "rewardToday") : GameData.GetLocalText("UI_PicTips", "rewardTomorrow"));
    }

    public static void WorldBossRankUITips(GameObject parent, NTM_BossRankList info, tbl_WorldBossRankReward reward, PicTipsBgType type, Vector3 sprPos)
    {
        UI_PicTips tips = Open();
        // The icon is the rank holder's leader hero, coloured by info.Rare rather than the id's
        // rarity.
        tips.SetIconByID(info.Leader);
        NGuiHelper.SetItemRareWithOutline(tips.m_uiLabelName, info.Rare);
        if (reward != null)
        {
            tips.SetItems(reward.RewardID, reward.RewardNum);
        }
        tips.Show(parent, type, sprPos, info.Name + " Lv." + info.Lv, GameData.GetLocalText("UI_PicTips", "damage") + info.Damage, string.Empty);
    }

    public static void OffTips()
    {
        UIManager.DestroyPicTips();
    }

    public static void OffAllTips()
    {
        UIManager.DestroyPicTips();
        // Only this one also removes the common tooltip; OffTips and OffHeroTips remove just this
        // tip.
        UIManager.DestroyCommonTips();
    }

    public static void OffHeroTips()
    {
        UIManager.DestroyPicTips();
    }
}
