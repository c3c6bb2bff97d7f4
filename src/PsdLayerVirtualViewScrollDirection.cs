/*
 * Four scroll direction values with explicit numbers, None being 0.
 */
using UnityEngine;
using LitJson;

public enum PsdLayerVirtualViewScrollDirection
{
    None = 0,
    Vertical = 1,
    Horizontal = 2,
    Free = 3,
}
