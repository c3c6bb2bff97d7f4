/*
 * Spawns a model for each living battle member in slots 0 to 5 under the six jinmen_home anchors,
 * turned 180 degrees and looping "attack_run", with its weapon and ground checking enabled. It
 * then looks up the two doors at a fixed scene path and enables their Animators, so the door
 * animations begin only now. Every step of the door lookup is null-checked, so a missing object
 * skips that door. BattleMain.BattleMembers must hold at least six entries.
 */
using System;
using UnityEngine;

public class Story_AnimSiege : MonoBehaviour
{
    void Start()
    {
        Transform[] bases = new Transform[6];
        bases[0] = transform.Find("jinmen_home0");
        bases[1] = transform.Find("jinmen_home1");
        bases[2] = transform.Find("jinmen_home2");
        bases[3] = transform.Find("jinmen_home3");
        bases[4] = transform.Find("jinmen_home4");
        bases[5] = transform.Find("jinmen_home5");

        for (int i = 0; i < 6; i++)
        {
            // Empty slots and members at zero HP get no model, which leaves their anchor empty.
            if (BattleMain.BattleMembers[i] != null && BattleMain.BattleMembers[i].CurHP > 0)
            {
                int HeroTeamID = BattleMain.BattleMembers[i].GetID();
                GameObject hero = ResourceMgr.CreateGameObject(HeroWrapper.FindHero3DPath(HeroTeamID));
                hero.transform.parent = bases[i];
                hero.transform.localPosition = Vector3.zero;
                hero.transform.localEulerAngles = new Vector3(0, 180, 0);
                // The wrap mode is forced to Loop before Play, so the run repeats whatever the
                // clip's own setting is.
                hero.animation["attack_run"].wrapMode = WrapMode.Loop;
                hero.animation.Play("attack_run");
                ModelHelper.ChangeWeapon(hero.transform, HeroTeamID);
                TownBattle_GroundEffect.EnableCheckGround(hero);
            }
        }

        GameObject attackItem = GameObject.Find("Battle_Local_326/Environment/Battle_siege/men");
        if (attackItem != null)
        {
            Transform doorB001 = attackItem.transform.Find("doorb001");
            if (doorB001 != null)
            {
                Animator openanim001 = doorB001.GetComponent<Animator>();
                if (openanim001 != null)
                {
                    openanim001.enabled = true;
                }
            }

            Transform doorB002 = attackItem.transform.Find("doorb002");
            if (doorB002 != null)
            {
                Animator openanim002 = doorB002.GetComponent<Animator>();
                if (openanim002 != null)
                {
                    openanim002.enabled = true;
                }
            }
        }
    }
}
