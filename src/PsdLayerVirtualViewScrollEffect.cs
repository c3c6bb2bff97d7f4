/*
 * Four scroll effect values with explicit numbers, None being 0.
 */
using UnityEngine;

public enum PsdLayerVirtualViewScrollEffect
{
    None = 0,
    Momentum = 1,
    MomentumAndSpring = 2,
    Magnet = 3,
}
