/*
 * Builds the result panel shown after a failed gold raid. It lists four gain rows (exploit, coins,
 * jade and raid progress), shows the player's name with the team leader's portrait, and adds one
 * breakdown block for each round reached. Init fills everything from its arguments, the current
 * target in UI_RobGold's static state and the per-round targets from GameData. The confirm button
 * and the escape key both call returnBack, which destroys the panel and opens home; OnDestroy then
 * unregisters the type and releases the assets named by GetResName. Init finds its templates by
 * their prefab names and renames them, so it works once per instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_RobGoldFailure : MonoBehaviour
{
    /// <summary>
    /// Round breakdown blocks: block 0 is the prefab's own "Panel/xiangxi" object, while blocks 1
    /// and 2 are clones made only when curRound is above 1 or above 2, and otherwise stay null.
    /// </summary>
    private GameObject m_Block0;
    private GameObject m_Block1;
    private GameObject m_Block2;
    /// <summary>
    /// Asset paths for this window; OnDestroy passes the same list to the release call, so both
    /// stay in step.
    /// </summary>
    public static List<string> GetResName()
    {
        return 
            new List<string>
            { "RobGold/UI_RobGoldFailure",
            };
    }
    void OnDestroy()
    {
        // Unregisters this window type from the UI manager before its loaded assets are released.
        UIManager.RemoveDict<UI_RobGoldFailure>();
        UICommon.ReleaseAssetFromDict(UI_RobGoldFailure.GetResName());
    }
    // Use this for initialization
    void Awake()
    {
        // Anchors the button group to the screen so it keeps its place at different resolutions.
        UICommon.SetAnchorPosByScreen(
            new List<UIAnchor> { transform.Find("jixumaoxian").GetComponent<UIAnchor>() }, gameObject
            );
        // The button under the button group leaves the panel the same way the escape key does.
        UIEventListener.Get(transform.Find("jixumaoxian/zhizuoyici").gameObject).onClick = (GameObject _obj) => returnBack();
    }
    void Start()
    {
        NGuiHelper.NGuiRebindFont(transform.Find("jixumaoxian/jixu_"), "Fonts/FZYHJT");
        // The failure title comes from the localized table under this window's key, and its font
        // is rebound right after the text is set.
        transform.Find("Panel/shibai").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldFailure", "Retreat");
        NGuiHelper.NGuiRebindFont(transform.Find("Panel/shibai"), "Fonts/FZYHJT");
    }
    /// <summary>
    /// Destroys this window first and then returns to the home screen.
    /// </summary>
    void returnBack()
    {
        UIManager.DestroyRobGoldFailure();
        Battle_Manager.OpenHome();
    }
    void Update()
    {
        // Registers the escape handler again on every frame, so the back key runs returnBack for
        // as long as this window exists.
        UIManager.SetEscapeCallback<UI_RobGoldFailure>(() => returnBack());
    }

    /// <summary>
    /// Fills the panel; exploit, coin and jade are the amounts gained, curRound is the number of
    /// rounds reached (1, 2 or 3 build that many blocks) and totRound is the round count passed to
    /// GameData.
    /// </summary>
    public void Init( string name, int exploit, int coin, int jade, int curRound, int totRound)
    {
        GameObject oneLine = transform.Find("Panel/huodeshuxing").gameObject;
        oneLine.name = "getObj1";
        // All four icons are hidden and shrink overflow is set before cloning, so the three copies
        // inherit these settings and each row then turns on only its own icon.
        oneLine.transform.Find("baoyu").gameObject.SetActive(false);
        oneLine.transform.Find("gongcheng").gameObject.SetActive(false);
        oneLine.transform.Find("money").gameObject.SetActive(false);
        oneLine.transform.Find("team").gameObject.SetActive(false);
        oneLine.transform.Find("shuzhi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ShrinkContent;
        GameObject obj2 = Instantiate(oneLine);
        obj2.name = "getObj2";
        obj2.transform.parent = oneLine.transform.parent;
        obj2.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        // Row k sits k steps below the template, one step being the vertical gap from the template
        // to "Panel/weizhi2"; with template y 100 and weizhi2 y 60, the rows land at 100, 60, 20
        // and -20.
        obj2.transform.localPosition = oneLine.transform.localPosition 
            + new Vector3(0, transform.Find("Panel/weizhi2").localPosition.y - oneLine.transform.localPosition.y, 0) * 1f;
        GameObject obj3 = Instantiate(oneLine);
        obj3.name = "getObj3";
        obj3.transform.parent = oneLine.transform.parent;
        obj3.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        obj3.transform.localPosition = oneLine.transform.localPosition
            + new Vector3(0, transform.Find("Panel/weizhi2").localPosition.y - oneLine.transform.localPosition.y, 0) * 2f;
        GameObject obj4 = Instantiate(oneLine);
        obj4.name = "getObj4";
        obj4.transform.parent = oneLine.transform.parent;
        obj4.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        obj4.transform.localPosition = oneLine.transform.localPosition
            + new Vector3(0, transform.Find("Panel/weizhi2").localPosition.y - oneLine.transform.localPosition.y, 0) * 3f;
        //teamexploit
        oneLine.transform.Find("shuxing").GetComponent<UILabel>().alignment = NGUIText.Alignment.Right;
        oneLine.transform.Find("shuxing").GetComponent<UILabel>().pivot = UIWidget.Pivot.Right;
        // A plus sign is added only for zero or positive exploit, because a negative number
        // already prints its minus: 5 shows "+5" and -3 shows "-3".
        oneLine.transform.Find("shuzhi").GetComponent<UILabel>().text = exploit >= 0 ? "+" + exploit.ToString() : exploit.ToString();
        oneLine.transform.Find("shuzhi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        oneLine.transform.Find("team").gameObject.SetActive(true);
        //robGold
        obj2.transform.Find("shuxing").GetComponent<UILabel>().pivot = UIWidget.Pivot.Right;
        obj2.transform.Find("shuxing").GetComponent<UILabel>().alignment = NGUIText.Alignment.Right;
        obj2.transform.Find("shuxing").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldFailure", "CoinNum");
        obj2.transform.Find("shuzhi").GetComponent<UILabel>().text = "+" + coin.ToString();
        obj2.transform.Find("shuzhi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        obj2.transform.Find("money").gameObject.SetActive(true);
        //jade
        obj3.transform.Find("shuxing").GetComponent<UILabel>().pivot = UIWidget.Pivot.Right;
        obj3.transform.Find("shuxing").GetComponent<UILabel>().alignment = NGUIText.Alignment.Right;
        obj3.transform.Find("shuxing").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldFailure", "JadeNum");
        obj3.transform.Find("shuzhi").GetComponent<UILabel>().text = "+" + jade.ToString();
        obj3.transform.Find("shuzhi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        obj3.transform.Find("baoyu").gameObject.SetActive(true);
        //名字
        transform.Find("Panel/touxiang1/mingzi").GetComponent<UILabel>().text = PlayerData.NickName;
        transform.Find("Panel/touxiang1/mingzi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        //头像和人物框
        NGuiHelper.ChangeIconByID(transform.Find("Panel/touxiang1/touxiang_icon").GetComponent<UISprite>(),
            HeroWrapper.GetHeroByIndex(HeroWrapper.GetTeamLeader()).id);
        NGuiHelper.ChangeHeroSmallFrameByRare(transform.Find("Panel/touxiang1/youxiangkuang_icon").GetComponent<UISprite>(),
            HeroWrapper.GetHeroByIndex(HeroWrapper.GetTeamLeader()).Rare);

       
        m_Block0 = transform.Find("Panel/xiangxi").gameObject;
        m_Block0.name = "block0";
        // The raid totals come from the target currently chosen in UI_RobGold's static data, not
        // from the arguments.
        int totCoin = UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Coins;
        int totJade = UI_RobGold.s_RobGoldInfo.Targets[UI_RobGold.s_CurTarget].Jade;
        // The returned list holds the per-round coin targets at index 0 and the per-round jade
        // targets at index 1, with round 1 at position 0.
        List<List<int>> everyRoundList = GameData.GetRobGoldEveryRound(totRound - 1/*0开始*/, totCoin, totJade);
        obj4.transform.Find("shuxing").GetComponent<UILabel>().pivot = UIWidget.Pivot.Right;
        obj4.transform.Find("shuxing").GetComponent<UILabel>().alignment = NGUIText.Alignment.Right;
        obj4.transform.Find("shuxing").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldFailure", "RobGoldSchedule");
        // Overall progress is the coins gained against the target's total coins, truncated: 30 of
        // 120 gives "25%".
        obj4.transform.Find("shuzhi").GetComponent<UILabel>().text = ((int)(((float)coin / (float)totCoin) * 100)).ToString() + "%";
        obj4.transform.Find("shuzhi").GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        obj4.transform.Find("gongcheng").gameObject.SetActive(true);
        int firstCoin = everyRoundList[0/*coin*/][0];
        int firstJade = everyRoundList[1/*jade*/][0];
        int secondCoin = 0;
        int secondJade = 0;
        // Every earlier round is shown as fully done, with its target as the done amount, and the
        // last round reached gets what remains of the gains. With curRound 2, coin 150 and targets
        // 100 and 200, block 0 shows 100 done (100%) and block 1 shows 50 done (25%).
        if (curRound > 1)
        {
            m_Block1 = Instantiate(m_Block0);
            m_Block1.name = "block1";
            m_Block1.transform.parent = transform.Find("Panel/weizhi").parent;
            m_Block1.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            m_Block1.transform.localPosition = transform.Find("Panel/weizhi").localPosition;
            int thirdCoin = everyRoundList[0][1];
            int thirdJade = everyRoundList[1][1];
            int forthCoin = 0;
            int forthJade = 0;
            if (curRound > 2)
            {
                m_Block2 = Instantiate(m_Block0);
                m_Block2.name = "block2";
                m_Block2.transform.parent = transform.Find("Panel/weizhi").parent;
                m_Block2.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                // Block 2 sits one more step past block 1 on the same block0-to-block1 spacing.
                m_Block2.transform.localPosition = m_Block0.transform.localPosition 
                    + 2 * (m_Block1.transform.localPosition - m_Block0.transform.localPosition);
                int fifthCoin = everyRoundList[0][2];
                int fifthJade = everyRoundList[1][2];
                m_Block2.transform.Find("zzlp1_shuzi").GetComponent<UILabel>().text = fifthCoin.ToString();
                m_Block2.transform.Find("zzlp2_shuzi").GetComponent<UILabel>().text = fifthJade.ToString();
                // In the third round the done amount is the coins gained minus the targets of
                // rounds 1 and 2.
                m_Block2.transform.Find("dyzl1_shuzi").GetComponent<UILabel>().text = (coin - thirdCoin - firstCoin).ToString();
                m_Block2.transform.Find("dyzl2_shuzi").GetComponent<UILabel>().text = (jade - thirdJade - firstJade).ToString();
                m_Block2.transform.Find("finishNum").GetComponent<UILabel>().text = 
                    ((int)(((float)(coin - thirdCoin - firstCoin) / (float)fifthCoin) * 100)).ToString() + "%";
                NGuiHelper.NGuiRebindFont(m_Block2.transform.Find("huode"), "Fonts/FZYHJT");
                m_Block2.transform.Find("zzlp").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldFailure", "TheTrophy3");
                NGuiHelper.NGuiRebindFont(m_Block2.transform.Find("zzlp"), "Fonts/FZYHJT");
                m_Block2.transform.Find("dyzl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldFailure", "Done3");
                NGuiHelper.NGuiRebindFont(m_Block2.transform.Find("dyzl"), "Fonts/FZYHJT");
                // Setting this marks round 2 as complete with its full target; if curRound was 2,
                // the value stays 0 and the check below puts the remainder here instead.
                forthCoin = thirdCoin;
                forthJade = thirdJade;
            }
            m_Block1.transform.Find("zzlp1_shuzi").GetComponent<UILabel>().text = thirdCoin.ToString();
            m_Block1.transform.Find("zzlp2_shuzi").GetComponent<UILabel>().text = thirdJade.ToString();
            // Zero stands for "not yet set", so a round-2 target of exactly 0 is also replaced by
            // the remainder coin minus firstCoin.
            if (forthCoin == 0) { forthCoin = coin - firstCoin; }
            if (forthJade == 0) { forthJade = jade - firstJade; }
            m_Block1.transform.Find("dyzl1_shuzi").GetComponent<UILabel>().text = forthCoin.ToString();
            m_Block1.transform.Find("dyzl2_shuzi").GetComponent<UILabel>().text = forthJade.ToString();
            m_Block1.transform.Find("finishNum").GetComponent<UILabel>().text
                 = ((int)(((float)forthCoin / (float)thirdCoin) * 100)).ToString() + "%";
            NGuiHelper.NGuiRebindFont(m_Block1.transform.Find("huode"), "Fonts/FZYHJT");
            m_Block1.transform.Find("zzlp").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldFailure", "TheTrophy2");
            NGuiHelper.NGuiRebindFont(m_Block1.transform.Find("zzlp"), "Fonts/FZYHJT");
            m_Block1.transform.Find("dyzl").GetComponent<UILabel>().text = GameData.GetLocalText("UI_RobGoldFailure", "Done2");
            NGuiHelper.NGuiRebindFont(m_Block1.transform.Find("dyzl"), "Fonts/FZYHJT");
            // With a later round present, round 1 is shown as fully done at its own target.
            secondCoin = firstCoin;
            secondJade = firstJade;
        }
        m_Block0.transform.Find("zzlp1_shuzi").GetComponent<UILabel>().text = firstCoin.ToString();
        m_Block0.transform.Find("zzlp2_shuzi").GetComponent<UILabel>().text = firstJade.ToString();
        // With only one round, all gained coins and jade count toward round 1; a zero round-1
        // target also falls through to this branch.
        if (secondCoin == 0) { secondCoin = coin; }
        if (secondJade == 0) { secondJade = jade; }
        m_Block0.transform.Find("dyzl1_shuzi").GetComponent<UILabel>().text = secondCoin.ToString();
        m_Block0.transform.Find("dyzl2_shuzi").GetComponent<UILabel>().text = secondJade.ToString();
        // Block 0 keeps the label texts from the prefab and only has its values and fonts set
        // here; the clones had their labels replaced with the Round 2 and Round 3 keys.
        m_Block0.transform.Find("finishNum").GetComponent<UILabel>().text
                 = ((int)(((float)secondCoin / (float)firstCoin) * 100)).ToString() + "%";
        NGuiHelper.NGuiRebindFont(m_Block0.transform.Find("huode"), "Fonts/FZYHJT");
        NGuiHelper.NGuiRebindFont(m_Block0.transform.Find("zzlp"), "Fonts/FZYHJT");
        NGuiHelper.NGuiRebindFont(m_Block0.transform.Find("dyzl"), "Fonts/FZYHJT");
        // Plays the popup on the whole panel once every row and block is filled.
        NGuiHelper.NGuiPopup(transform.Find("Panel").gameObject);
    }
}
