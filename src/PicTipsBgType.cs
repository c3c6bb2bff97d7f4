/*
 * Eight values, implicitly 0 to 7, that pair each of horizontal and vertical with four corners.
 */
using UnityEngine;

public enum PicTipsBgType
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
