/// <summary>
/// With no access modifier this is internal; item is 0, sprite 1 and hero 2.
/// </summary>
enum  PubsRewardType
{
    item,//物品
	sprite,//武魂
	hero,//是伙伴
}
