/*
 * Field-only data classes for notices, entrust entries with their heroes and friends, mail item
 * pairs and a player lookup reply. PELVATIA_MailItem is the only one with constructors; the rest
 * are filled field by field.
 */
using System;

public class PELVATIA_Notice
{
    public string title;
    public string tab;
    public string content;
    public long starttime;
    public long endtime;
    public int id;
    public string pic;
    public PELVATIA_MailItem[] items;

    public int type;
    public int priority;
    public int param;
}

public class PELVATIA_ConsignationHero
{
    public int ID;
    public int Rare;
    public int PlayerID;
}

public class PELVATIA_ConsignationHeroInfo
{
    public int ID;
    public int Rare;
    public int Star;
    public int Level;
    public int PlayerId;
}

/// <summary>
/// Heros and Friends share the PELVATIA_ConsignationHero type. CurrEntrusts and the Entrust reply
/// fields hold this class.
/// </summary>
public class PELVATIA_Consignation
{
    public bool IsOpen;
    public int Index;
    public int ID;
    public int DES;
    public long Time;
    public int State;
    public int Reward;
    public int[] ExReward;
    public int Lv;
    public int[] Condition;
    public PELVATIA_ConsignationHero[] Heros;
    public PELVATIA_ConsignationHero[] Friends;

    public int Rare;
    public int SortState;

    public int Type;
}

public class PELVATIA_MailItem
{
    public int id;
    public int count;

	/// <summary>
	/// Leaves id and count at 0.
	/// </summary>
	public PELVATIA_MailItem( )
	{ }

	/// <summary>
	/// Sets both fields at once, e.g. new PELVATIA_MailItem(5, 3) gives id 5 and count 3.
	/// </summary>
	public PELVATIA_MailItem( int id, int count )	
	{
		this.id = id;
		this.count = count;
	}
};



public class PELVATIA_GetPlayer
{
    public int rt;
    public string err;      //错误返回字符
    public NTM_PlayerInfo[] data;
}
