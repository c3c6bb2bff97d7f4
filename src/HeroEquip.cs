/// <summary>
/// Callback delegate that takes one equipment id and returns nothing.
/// </summary>
public delegate void HeroEquip_Callback(int equipId);
