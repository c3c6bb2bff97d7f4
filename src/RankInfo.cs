/*
 * Sorts the rank rows stored under one big ID: the row whose ID is -1 becomes m_RankInfo and every
 * other row goes into m_SmallRankInfo, while a lone row becomes m_RankInfo whatever its ID.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class RankInfo
{
    public tbl_RankInfo m_RankInfo;
    public List<tbl_RankInfo> m_SmallRankInfo = new List<tbl_RankInfo>();     //活动

    public RankInfo(int BigID)
    {
        List<tbl_RankInfo> list = GameData.GetRankInfoByBigID(BigID);
        // With no rows, m_RankInfo stays null and the list stays empty.
        if (list.Count > 1)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].ID != -1)
                {
                    m_SmallRankInfo.Add(list[i]);
                }
                else
                {
                    m_RankInfo = list[i];
                }
            }
        }
        else if (list.Count == 1)
        {
            m_RankInfo = GameData.GetRankInfoByBigID(BigID)[0];
        }
    }
}
