/*
 * Registers itself as Battle_Manager.ObjectManager while alive and resolves battle transforms by
 * hero slot: the hero's model from Battle_Manager.HeroDatas, an attachment point on that model, or
 * a ground point delegated to Battle_Manager.PointsMgr. The enum overload routes to the matching
 * lookup and returns null for any other value.
 */
using UnityEngine;

public class Battle_ObjectMgr : MonoBehaviour
{
    void Awake()
    {      
        Battle_Manager.ObjectManager = this;
    }

    void OnDestroy()
    {
        Battle_Manager.ObjectManager = null;
    }
    
    public enum PositionTypeEnum
    {
        Hero = 0,
        Ground,
    }

    public Transform GetHero(int heroIndex)
    {
        BattleDisp_HeroData heroData = Battle_Manager.HeroDatas[heroIndex];
        return heroData == null ? null : heroData.transform;
    }

    public Transform GetHeroPoint(int heroIndex, PositionTypeEnum posType, int posIndex)
    {
        if (posType == PositionTypeEnum.Hero)
        {
            return GetHeroPoint(heroIndex, posIndex);
        }

        if (posType == PositionTypeEnum.Ground)
        {
            return GetGroundPoint(heroIndex, posIndex);
        }

        return null;
    }

    public Transform GetHeroPoint(int heroIndex, int posIndex)
    {
        BattleDisp_HeroData heroData = Battle_Manager.HeroDatas[heroIndex];
        if (heroData == null) return null;

        BattleHero_PointsInfo heroPoints = heroData.m_HeroPoints;
        // Returns null for a slot without data, a model without points, or an index past the end
        // of the array.
        if (heroPoints == null || posIndex >= heroPoints.PointsArray.Length) return null;

        return heroPoints.PointsArray[posIndex];
    }

    public Transform GetGroundPoint(int heroIndex, int posIndex)
    {
        return Battle_Manager.PointsMgr.GetPoint(heroIndex, posIndex);
    }
}
