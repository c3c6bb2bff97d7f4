/*
 * Holds a hero model's attachment transforms, indexed by Battle_ObjectMgr.GetHeroPoint.
 */
using UnityEngine;

public class BattleHero_PointsInfo : MonoBehaviour 
{
    public Transform[] PointsArray;
}
