/*
 * Pairs an arena player's info with a tick count in one record.
 */
using UnityEngine;

class ArenaInfoWithTicks
{
    public PELVATIA_ArenaPlayerInfo info;
    public long ticks;
}
