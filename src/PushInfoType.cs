/*
 * Five push info types with explicit values 0 through 4.
 */
using UnityEngine;

//此枚举用于标示开启推送给玩家的信息类型，
//其值必须和PushInfoType表中的ID保持一致
public enum PushInfoType
{
    PowerMax = 0,
    ShopRefresh = 1,
    SkillPointMax = 2,
    GetPower = 3,
    GetEntrust = 4,
}
