/*
 * Shows a popup listing the attacking team of a PvE battle replay. Awake fits the popup to the
 * screen, adds a gray shade and wires the close button. InitData sets the title from the
 * attacker's name and clones a hero template into a row for each non-null lineup entry, filling in
 * icon, frame, level and stars. Both the close button and the escape callback call
 * UIManager.DestroyTopTeam. OnDestroy then deregisters the popup and releases the assets named by
 * GetResName.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_TopTeam : MonoBehaviour
{
    public static List<string> GetResName()
    {
        return new List<string>()
        {
            "BattleChoose/UI_TopTeam"
        };
    }

    private void OnDestroy()
    {
        UIManager.RemoveDict<UI_TopTeam>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }

    // Use this for initialization
    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject, true);
        UIManager.GrayShade(-1, gameObject, 0.7f);
        //返回按钮
        GameObject backBtn = transform.Find("dzwh_tc/guanbi").gameObject;
        UIEventListener.Get(backBtn).onClick = (obj) =>
        {
            returnBack();
        };
        UICommon.SetGameObjToCurtain(gameObject);
    }

    public void InitData(PELVATIA_PvEBattleReplayResult result)
    {
        transform.Find("dzwh_tc").gameObject.SetActive(true);
        UIManager.SetDepth(transform.Find("dzwh_tc").gameObject);
        UILabel dzwhLabel = transform.Find("dzwh_tc/tc_tip").GetComponent<UILabel>();
        dzwhLabel.text = string.Format(GameData.GetLocalText("UI_BattleChooseLv3", "RePlayName"),result.Replay.AttackerName);
        NTM_LineUp[] m_lineup = result.Replay.Attacker.lineup;

        // Null lineup entries are dropped so the clones are packed without gaps: for [A, null, B],
        // A sits at the template's x and B at the template's x plus xOff.
        List<NTM_LineUp> heroDate = new List<NTM_LineUp>();
        for (int i = 0; i < m_lineup.Length; i++)
        {
            if (m_lineup[i] != null)
            {
                heroDate.Add(m_lineup[i]);
            }
        }


        GameObject HeroUser = transform.Find("dzwh_tc/tx_zu").gameObject;
        HeroUser.SetActive(false);
        // The spacing is the distance from the hidden template to the tx_pos marker; only the
        // clones are shown.
        float xOff = transform.Find("dzwh_tc/tx_pos").localPosition.x - HeroUser.transform.localPosition.x;
        for (int i = 0; i < heroDate.Count; i++)
        {
            GameObject TopHeroObj = NGuiHelper.CopyObj(HeroUser, "hero" + i);

            TopHeroObj.transform.localPosition = HeroUser.transform.localPosition + new Vector3(xOff * i, 0, 0);
            TopHeroObj.SetActive(true);
            SetTopTeamHeroInfo(TopHeroObj, heroDate[i]);
        }
    }
    void SetTopTeamHeroInfo(GameObject obj, NTM_LineUp lingUp)
    {
        UISprite headIcon = obj.transform.Find("touxiang/hero_icon").GetComponent<UISprite>();
        NGuiHelper.ChangeIconByID(headIcon, lingUp.id);

        UISprite frame = obj.transform.Find("touxiang/hero_frame").GetComponent<UISprite>();
        NGuiHelper.ChangeItemSmallFrameByRare(frame, lingUp.Rare);

        UILabel level = obj.transform.Find("touxiang/Lv_wenzi").GetComponent<UILabel>();
        level.text = "Lv." + lingUp.level;

        GameObject m_StarObj = obj.transform.Find("star/star_pic").gameObject;
        m_StarObj.SetActive(false);
        GameObject m_RedStarObj = obj.transform.Find("star/red_star_pic").gameObject;
        m_RedStarObj.SetActive(false);
        GameObject m_StarBg = obj.transform.Find("star/star_bg_pic").gameObject;
        m_StarBg.SetActive(false);
        // The step between stars is measured from the star template to the star_pos marker, in the
        // same way as the hero spacing.
        Vector3 m_StarOffset = obj.transform.Find("star/star_pos").localPosition - m_StarObj.transform.localPosition;
        SetHeroStar(m_StarObj, m_RedStarObj, m_StarBg, m_StarOffset, lingUp.Star);
    }

    /// <summary>
    /// Up to 5, draws starNum plain stars; 0 or less draws none. Above 5, it draws five stars with
    /// the first starNum - 5 in red: 7 gives 2 red and 3 plain, and 10 or more gives five red. The
    /// templates stay hidden.
    /// </summary>
    void SetHeroStar(GameObject m_StarObj, GameObject m_RedStarObj, GameObject m_StarBg, Vector3 m_StarOffset, int starNum)
    {
        if (starNum <= 5)
        {
            for (int i = 0; i < 5; i++)
            {
                GameObject newStar = null;
                if (i < starNum)
                {
                    newStar = Instantiate(m_StarObj);
                    newStar.transform.parent =  m_StarObj.transform.parent;
                    newStar.transform.localScale = new Vector3(1f, 1f, 1f);
                    newStar.transform.localPosition = m_StarObj.transform.localPosition + i * m_StarOffset;
                    newStar.SetActive(true);
                }
               

            }
        }
        else
        {
            int redStarNum = starNum - 5;

            for (int i = 0; i < 5; i++)
            {
                GameObject newStar = null;
                if (i < redStarNum)
                {
                    newStar = Instantiate(m_RedStarObj);
                }
                else
                {
                    newStar = Instantiate(m_StarObj);
                }
                newStar.transform.parent = m_StarObj.transform.parent;
                newStar.transform.localScale = new Vector3(1f, 1f, 1f);
                newStar.transform.localPosition = m_StarObj.transform.localPosition + i * m_StarOffset;
                newStar.SetActive(true);

            }
        }
    }

    void returnBack()
    {
        UIManager.DestroyTopTeam();
    }

    // Update is called once per frame
    void Update()
    {
        // Re-registers the escape handler on every frame while the popup exists.
        UIManager.SetEscapeCallback<UI_TopTeam>(() =>
        {
            returnBack();
        });
    }



}
