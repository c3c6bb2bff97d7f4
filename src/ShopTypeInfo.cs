/// <summary>
/// Declaration order numbers these 0 to 5, so Guild is 4 and BoxFragment 5.
/// </summary>
public enum ShopTypeInfo
{
    Gnome,//侏儒的商店
    Mystery,//神秘商人
    Expedition, //远征的商店
    Fame, //名望商店
    Guild,
    BoxFragment,  //碎片商店
}
