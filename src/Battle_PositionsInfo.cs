/*
 * Per-slot ground transforms, indexed by position in BattleGround_PointsMgr.GetPoint.
 */
using UnityEngine;

public class Battle_PositionsInfo : MonoBehaviour
{
    public Transform[] Positions;
}
