/*
 * Plain data record pairing a combo skill table row with related hero ids and rarities.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillComboInfo
{
	public tbl_SickSkillInfo m_Tbl_ComboInfo;
	public int m_ComboHeroId;
	public int m_ComboHeroRare;
	public List<int> m_TriggerHeroIds;
	public List<int> m_TriggerHeroRares;
}
