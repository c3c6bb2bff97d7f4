/*
 * Internal two-value code: Once is 0 and All is 1.
 */
using UnityEngine;

internal enum GuildDamageType
{
    Once = 0,
    All,
}
