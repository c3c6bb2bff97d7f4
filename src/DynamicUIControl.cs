/*
 * Pairs a tbl_MainUIControl row with a display type and gives a comparison that orders these
 * wrappers by the row's PosIndex, smallest first.
 */
using UnityEngine;
using System;

public class DynamicUIControl
{
    public tbl_MainUIControl mainUIControl = null;
    /// <summary>
    /// 显示的类型   1：菜单标签   2：入口标签   3：快捷入口
    /// </summary>
    public Int32 showType;
    
    public DynamicUIControl()
    {

    }

    /// <summary>
    /// Both arguments need mainUIControl set, since it reads PosIndex from each; equal PosIndex
    /// values return 0.
    /// </summary>
    public static int SorDynamicUIControl(DynamicUIControl a, DynamicUIControl b)
    {
        if (a.mainUIControl.PosIndex < b.mainUIControl.PosIndex)
        {
            return -1;
        }
        else if (a.mainUIControl.PosIndex == b.mainUIControl.PosIndex)
        {
            return 0;
        }

        return 1;
    }

}
