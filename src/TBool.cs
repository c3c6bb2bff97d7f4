/*
 * Wraps a bool in a serializable class, so holders of one instance share its value; GetClone
 * returns an independent copy.
 */
using System;
using UnityEngine;

#region 战斗中useskill的SKILLSEQ类及相关

[Serializable]
public class TBool
{
    public bool bValue;

    public TBool()
    {
        bValue = false;
    }

    public TBool(bool bData)
    {
        bValue = bData;
    }

    public TBool GetClone()
    {
        return new TBool(bValue);
    }
}

#endregion
