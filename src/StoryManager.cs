/*
 * Declares story hide flags, a three-value life attribute enum, and a pack of timeline arrays.
 */
using System;

public enum StoryHideEnum
{
    None = 0,
    Scene = 0x00000001,
    Character = 0x00000002,
    UI = 0x00000004,
    All = 0x3fffffff,
    /// <summary>
    /// Clearing UI from 0x3fffffff yields 0x3ffffffb.
    /// </summary>
    AllExceptUI = All & (~UI),
    AllExceptCharacter = All & (~Character),
}
public enum StoryLifeAttr
{
    Normal,
    AutoDel,
    UseExist,
}
//随机时间轴的类
public class STM_Pack
{
    /// <summary>
    /// Holds one timeline pack.
    /// </summary>
    public STM_Main[] Main;
    public STM_Object[] Object;
    public STM_Subtitle[] Subtitle;
    public STM_Dialog[] Dialog;
}
