/*
 * Holds a fixed snapshot of one object's id, look, class, Hp, Mp, level, fight power, star, rarity
 * and name for display. The static factory fills every field in one object initializer, and
 * afterwards only Hp can be changed.
 */
using UnityEngine;

internal class UIObjData{
	private int m_ID;
	public int ID { get { return m_ID; } }
	private int m_Lookid;
	public int Lookid { get { return m_Lookid; } }
	private int m_Classtype;
	public int Classtype { get { return m_Classtype; } }

	private float m_Hp;
	public float Hp
	{
		get { return m_Hp; }
		set { m_Hp = value; }
	}
	private float m_Mp;
	public float Mp { get { return m_Mp; } }

    private int m_Lv;
    public int Lv { get { return m_Lv; } }

    private int m_FightP;
    public int FightP { get { return m_FightP; } }

    private int m_Star;
    public int Star { get { return m_Star; } }

	private int m_Rare;
	public int Rare { get { return m_Rare; } }

    private string m_Name;
    public string Name { get { return m_Name; } }

	/// <summary>
	/// The object initializer can write the private fields because it runs inside the class.
	/// Outside code has no other way to set them, and no setter except Hp.
	/// </summary>
	public static UIObjData CreateUIObjData(int ID, int lookid, int classtype,float hp,float mp,int lv, int fightP, int star, int rare, string name)
	{
        return new UIObjData { m_ID = ID, m_Lookid = lookid, m_Classtype = classtype, m_Hp = hp, m_Mp = mp, m_Lv = lv, m_FightP = fightP, m_Star = star, m_Rare = rare, m_Name = name };
	}

}
