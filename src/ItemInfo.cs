/*
 * Holds one item entry: its table record, count, type and child type, plus a button-type list to
 * which the constructor always adds exactly two entries, matching BTN_MAX.
 */
using System.Collections.Generic;
using UnityEngine;
public class ItemInfo
{
	public int					m_Type;
	public int					m_ChildType;
	public tbl_ItemInfo			m_Item;
	public int					m_Count;
	public List<ITEM_BTN_TYPE>	m_BtnType;
	public static int			BTN_MAX = 2;
	
	public ItemInfo(int type, tbl_ItemInfo item, int count, int childType, ITEM_BTN_TYPE btnType1, ITEM_BTN_TYPE btnType2)
	{
		m_Type		= type;
		m_Item		= item;
		m_Count		= count;
		m_ChildType = childType;
		m_BtnType	= new List<ITEM_BTN_TYPE>();
		m_BtnType.Add(btnType1);
		m_BtnType.Add(btnType2);
	}
}
