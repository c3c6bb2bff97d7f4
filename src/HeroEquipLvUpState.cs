/// <summary>
/// 伙伴可强化状态
/// </summary>
public enum HeroEquipLvUpState {
    /// <summary>
    /// 可强化
    /// </summary>
    CanLvUp,
    /// <summary>
    /// 不可强化
    /// </summary>
    CanNotLvUp,
    /// <summary>
    /// 此位置目前没有装配装备
    /// </summary>
    NoHaveEquip,
};
