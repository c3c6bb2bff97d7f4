/// <summary>
/// 当租用和刷新列表时的回调
/// </summary>
public delegate void RentHeroCallBack();
/// <summary>
/// 当不通过租用时进行
/// </summary>
public delegate void RentHeroPassCallBack();
