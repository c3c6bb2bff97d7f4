/*
 * Drives the mercenary challenge: the start button builds a twelve-member battle roster from the
 * player's team and the mercenary enemy lineup. It fills the pet slots, hands everything to
 * CampaignMain, loads the siege battle scene, and queues UI_RentHeroCheck as the screen to return
 * to. Escape and the return button both destroy this panel and the mercenary formation.
 */
using UnityEngine;
using System.Collections.Generic;


public class UI_Mercenary_Panel : UI_ArenaAttack {

    protected override void clickStartAttack(GameObject _obj)
    {
        EnterFight();
    }
    public override void EnterFight()
    {
        startAttack(UI_Formation_Mercenary.GetEnemyLineup());
    }
    protected override void clickReturn(GameObject _obj)
    {
        returnBack();
    }

    /// <summary>
    /// Slots 0–5 are the player's team and 6–11 are the enemies from info[i − 6], so both the team
    /// list and info need at least six entries. An empty slot leaves a null member.
    /// </summary>
    void startAttack(NTM_LineUp[] info)
    {
        int total = 0;

        total = 12;
        BattleMember[] battleMembers = new BattleMember[total];
        List<int> team = HeroWrapper.GetHeroTeamID();
        for (int i = 0; i < total; ++i)
        {
            NTM_LineUp lineup = null;
            if (i < 6)
            {
                // A team entry of 0 or less marks an empty slot, and no lineup is looked up for
                // it.
                if (team[i]>0)
                {
                    lineup = HeroWrapper.GetHeroLineupInfo(team[i],false);
                }
            }
            else
            {
                lineup = info[i - 6];
            }
            if(lineup!=null)
            {
                BattleMember bm = new BattleMember();
                if (i < 6)
                {
                    // Only the player's side can have a leader, and only player members get the
                    // player's active star; enemies get 0.
                    if (lineup.id == HeroWrapper.GetTeamLeaderID())
                    {
                        bm.Leader = 1;
                    }
                    bm.ActiveStar = PlayerData.ActiveStar;
                }
                else
                {
                    
                    bm.ActiveStar = 0;
                }
                battleMembers[i] = bm;
                InitBattleMember(bm, lineup, false);
                // Tags are assigned after InitBattleMember, so they hold whatever that call leaves
                // in place.
                battleMembers[i].Tags = UI_HeroCollectMain.HeroTagCollectDic;
            }            
        }

        List<NTM_Pet> petTeam = new List<NTM_Pet>();
        for (int i = 0; i < PlayerData.PetLineup.Count; ++i )
        {
            petTeam.Add(HeroWrapper.GetPetByIndex(PlayerData.PetLineup[i]));
        }
        NTM_Pet[][] pets = new NTM_Pet[2][];
        pets[(int)(eForceSide.FORCE_LEFT)] = new NTM_Pet[3];
        NTM_Pet[] aPet = petTeam.ToArray();
        if (aPet == null)
        {
            pets[(int)(eForceSide.FORCE_LEFT)][0] = null;
            pets[(int)(eForceSide.FORCE_LEFT)][1] = null;
            pets[(int)(eForceSide.FORCE_LEFT)][2] = null;
        }
        else
        {
            // The left side always gets three pet slots: up to three pets are taken from PetLineup
            // in order, any extra are ignored, and missing slots are null.
            for (int i = 0; i < 3; i++)
            {
                if (i < aPet.Length)
                {
                    pets[(int)(eForceSide.FORCE_LEFT)][i] = aPet[i];
                }
                else
                {
                    pets[(int)(eForceSide.FORCE_LEFT)][i] = null;
                }
            }
        }
        // The enemy side gets three empty pet slots, since a new array's elements default to null.
        pets[(int)(eForceSide.FORCE_RIGHT)] = new NTM_Pet[3];

        CampaignMain.Instance.SetInitialInfo(battleMembers, CampaignType.CAMPAIGN_TYPE_MERCENARY, 0, pets);

        StageWrapper.LoadBattleScene("LV_Battle_siege",true);
        UIManager.AddLastUI<UI_RentHeroCheck>();
    }

    public override void InitStartAttack(int index)
    {
        // Shows only the challenge arrow and text, hiding the cost, value and fight widgets; the
        // index argument is not read.
        m_StartAttack.SetActive(true);
        transform.Find("shuoming").gameObject.SetActive(false);
        m_StartAttack.transform.Find("shuzhi").gameObject.SetActive(false);
        m_StartAttack.transform.Find("zhandou").gameObject.SetActive(false);
        m_StartAttack.transform.Find("money").gameObject.SetActive(false);
        m_StartAttack.transform.Find("ksjg_wenzi").gameObject.SetActive(false);
        m_StartAttack.transform.Find("sanjiao_icon").gameObject.SetActive(true);
        m_StartAttack.transform.Find("tiaozhan_wenzi").gameObject.SetActive(true);
        
    }
    void returnBack()
    {
        UIManager.DestroyMercenaryPanel();
        UIManager.DestroyFormationMercenary();
    }
    void Update()
    {
        // The escape callback is registered again on every frame.
        UIManager.SetEscapeCallback<UI_Mercenary_Panel>(delegate()
        {
            returnBack();
        });
    }
}
