using UnityEngine;

/// <summary>
/// Player progress on one stage; both counters start at zero until set.
/// </summary>
class GameLvdynamicInfo{
	/// <summary>
	/// 副本对应的星级
	/// </summary>
	public int starNum;
	/// <summary>
	/// 副本被挑战的次数
	/// </summary>
	public int challengeNum;
	
}
