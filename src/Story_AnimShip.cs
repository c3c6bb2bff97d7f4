/*
 * Loads the prefabs for the current team, then spawns each hero in a standing "standZD" pose with
 * its weapon under the anchors hero_0 to hero_5 in slot order. Slots whose ID is zero or less, or
 * that lie past the list, stay empty. A failed creation logs the ID and the loop continues.
 */
using System.Collections.Generic;
using UnityEngine;

public class Story_AnimShip : MonoBehaviour
{
    void Start()
    {

        Transform[] basePos = new Transform[6];
        basePos[0] = transform.Find("hero_0");
        basePos[1] = transform.Find("hero_1");
        basePos[2] = transform.Find("hero_2");
        basePos[3] = transform.Find("hero_3");
        basePos[4] = transform.Find("hero_4");
        basePos[5] = transform.Find("hero_5");

        List<int> teamIDs = HeroWrapper.GetHeroTeamID();
        List<string> AllResources = ModelHelper.GetPrefabPathList(teamIDs);

        // Spawning waits for the load callback, so the prefabs exist before CreateGameObject is
        // called.
        StartCoroutine(UICommon.LoadUIRes(AllResources, () =>
        {
            for (int i = 0; i < 6; i++)
            {
                if (i < teamIDs.Count && teamIDs[i] > 0)
                {
                    int HeroTeamID = teamIDs[i];
                    GameObject hero = ResourceMgr.CreateGameObject(HeroWrapper.FindHero3DPath(HeroTeamID));
                    if (hero != null)
                    {
                        // Parenting keeps the world scale, so the local scale is saved and then
                        // restored.
                        Vector3 scale = hero.transform.localScale;
                        hero.transform.parent = basePos[i];
                        hero.transform.localPosition = Vector3.zero;
                        hero.transform.localEulerAngles = Vector3.zero;
                        hero.transform.localScale = scale;
                        hero.animation.Play("standZD");
                        ModelHelper.ChangeWeapon(hero.transform, HeroTeamID);
                    }
                    else
                    {
                        Debug.LogError("Hero not found " + HeroTeamID);
                    }
                }
            }
        }));
    }
}
