/*
 * Three values numbered from BattleChoose at 0 to Expedition at 2.
 */
using UnityEngine;

public enum UseCloudMod
{
    BattleChoose = 0,
    GoldRob,
    Expedition
}
