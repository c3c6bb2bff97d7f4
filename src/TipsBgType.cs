/*
 * Eight values numbered implicitly 0 to 7, in the same order as PicTipsBgType.
 */
using UnityEngine;

public enum TipsBgType
{
    HorizontalBottomLeft,
    HorizontalBottomRight,
    HorizontalTopLeft,
    HorizontalTopRight,
    VerticalBottomLeft,
    VerticalBottomRight,
    VerticalTopLeft,
    VerticalTopRight
}
