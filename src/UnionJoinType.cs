using UnityEngine;

/// <summary>
/// 公会自主加入类型
/// </summary>
public enum UnionJoinType
{
    /// <summary>
    /// Declaration order numbers these 0 to 2.
    /// </summary>
    FreeIn,
    Limit,
    Forbidden
}
