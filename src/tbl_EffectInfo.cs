using UnityEngine;
#region Table
public class tbl_EffectInfo
{
	// Effect kinds that the battle test reads: EffectType values (0 physical, 1 magic, 3 cure); the element kinds
	// have none there and take the ids after its damage kinds (0-22).
	public enum EffectTypeEnum
	{
		ATK = 0,
		MagicATK = 1,
		HP = 3,
		Flame = 23,
		Sting,
		Lightning,
	}
	//ID(0)
	public int ID;
	//trigger condition ID(1)
	public int TriggerCondition;
	//trigger probability ID(2)
	public int TriggerProbability;
	//trigger probability increment ID(3)
	public int TriggerProbabilityAdd;
	//trigger max count ID(4)
	public int TriggerCount;
	//effect type ID(5)
	public int EffectType;
	//effect param i (6)
	public int[] EffectParam;
	//duration ID(10)
	public int Duration;
	//duration increment ID(11)
	public int DurationAdd;
	//interupt condition ID(12)
	public int InteruptCondition;
	//dot buff time ID(13)
	public int BuffTime;
	//dot buff rest time ID(14)
	public int BuffReset;
}
#endregion
