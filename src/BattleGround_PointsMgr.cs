/*
 * Registers itself as Battle_Manager.PointsMgr while alive and looks up ground transforms by hero
 * slot, then by position index.
 */
using UnityEngine;

public class BattleGround_PointsMgr : MonoBehaviour
{
    public Battle_PositionsInfo[] CsPositionsInfo;

    private void Awake()
    {
        Battle_Manager.PointsMgr = this;        
    }

    private void OnDestroy()
    {
        Battle_Manager.PointsMgr = null;
    }

    public Transform GetPoint(int heroIndex, int posType)
    {
        return CsPositionsInfo[heroIndex].Positions[posType];
    }
}
