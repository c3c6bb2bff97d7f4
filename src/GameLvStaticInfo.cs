using UnityEngine;

//副本静态信息  存储的是副本的所有静态不可改变的数据信息
class GameLvStaticInfo{
	/// <summary>
	/// 副本ID
	/// </summary>
	public int gameLvId;
	public string name;
	public int BossId;//副本的BOSS怪物ID
	public int exp = 0;
	public int money = 0;
	public int costEnergy = 0;//挑战副本花费的体力值
	/// <summary>
	/// Left null until assigned, so code reading the drop list must handle a missing array.
	/// </summary>
	public int[] itemArr;//副本中会掉落的物品ID
	public int[] BUFF;//副本BUFF
	public string BUFF_UI;
	public string story;
	public int challengeMaxTime;
	public UIButton btn;
	public int bossZ=0;
}
