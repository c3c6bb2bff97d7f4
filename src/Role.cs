/*
 * Hero creation reply whose reward splits into a string-keyed count map and an array of full
 * NTM_Hero records.
 */
using System.Collections.Generic;

public class PELVATIA_MakeHero
{
    public int rt;
    public RtnReward Reward;
    public string err;
}

public class RtnReward
{
    //第一个参数是ID， 第二个额外参数是数量
    public Dictionary<string, int> Multi;
    //唯一128位ID
    public NTM_Hero[] Unique;
}
