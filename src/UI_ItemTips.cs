using UnityEngine;

// Item tooltip on an icon: pressing the icon shows the item's picture tip (UI_PicTips.ShowSimpleTips
// with the same arguments), releasing it closes the tip.
public class UI_ItemTips
{
    public static void SetItemTips(GameObject icon, int id, int num, PicTipsBgType type = PicTipsBgType.HorizontalBottomLeft, Vector3 sprPos = default(Vector3))
    {
        NGuiHelper.AddBoxCollider(icon.transform);
        UIEventListener.Get(icon).onPress = (GameObject go, bool pressed) =>
        {
            if (pressed)
            {
                UI_PicTips.ShowSimpleTips(icon, id, num, type, sprPos);
            }
            else
            {
                UI_PicTips.OffTips();
            }
        };
    }
}
