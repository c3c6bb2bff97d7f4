/*
 * Spawns a running hero model under each of the anchors hero_0 to hero_5, taking the team IDs in
 * order from s_TeamIDs and applying each hero's weapon. s_TeamIDs must be assigned before Start,
 * and entries past the sixth are ignored.
 */
using UnityEngine;

public class Story_AnimEntrust : MonoBehaviour
{
    public static System.Collections.Generic.List<int> s_TeamIDs = null;
    

    void Start()
    {
        Transform[] bases = new Transform[6];
        bases[0] = transform.Find("hero_0");
        bases[1] = transform.Find("hero_1");
        bases[2] = transform.Find("hero_2");
        bases[3] = transform.Find("hero_3");
        bases[4] = transform.Find("hero_4");
        bases[5] = transform.Find("hero_5");


        for (int i = 0; i < 6; i++)
        {
            if (i < s_TeamIDs.Count)
            {
                int HeroTeamID = s_TeamIDs[i];
                GameObject hero = ResourceMgr.CreateGameObject(HeroWrapper.FindHero3DPath(HeroTeamID));
                // Assigning transform.parent keeps the world scale, so the prefab's local scale is
                // saved first and restored after parenting.
                Vector3 scale = hero.transform.localScale;
                hero.transform.parent = bases[i];
                hero.transform.localPosition = Vector3.zero;
                hero.transform.localEulerAngles = Vector3.zero;
                hero.transform.localScale = scale;
                hero.animation.Play("run");
                ModelHelper.ChangeWeapon(hero.transform, HeroTeamID);
            }
        }
    }
}
