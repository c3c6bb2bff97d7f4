using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared NGUI helpers: icons, frames and bodies from the look tables (ResInfo rows hold [atlas, sprite(, facing)]
/// with the atlas under "Prefabs/UI/Icons/"), rarity names and colours, label styles and fonts, colliders, depths,
/// drag handling and the small UI animations (popup, fade, blink, shake).
/// </summary>
public class NGuiHelper
{
    public enum BTN_LIGHT
    {
        OFF,
        ON,
    }

    // Label effect used with SetLabelFont: Arial is the plain label.
    public enum ELabelFont
    {
        Arial,
        Shadow,
        Outline,
    }

    #region Sprites from the tables
    public static UIAtlas GetAtlas(string name)
    {
        GameObject obj = ResourceMgr.GetRes<GameObject>("Prefabs/UI/Icons/" + name, true);
        return obj == null ? null : obj.GetComponent<UIAtlas>();
    }

    // info is [atlas, sprite] or [atlas, sprite, facing "L"/"R"/"C"]; side "L"/"R" mirrors the sprite when the art
    // faces the other way, an empty side leaves it as it is.
    static void SetSprite(UISprite sprite, string[] info, string side = "")
    {
        if (sprite == null || info == null || info.Length < 2)
        {
            return;
        }
        sprite.atlas = GetAtlas(info[0]);
        sprite.spriteName = info[1];
        if (!string.IsNullOrEmpty(side) && info.Length > 2 && (info[2] == "L" || info[2] == "R"))
        {
            Vector3 scale = sprite.transform.localScale;
            scale.x = Mathf.Abs(scale.x) * (info[2] == side ? 1 : -1);
            sprite.transform.localScale = scale;
        }
    }

    public static void ChangeSpriteByAtlas(UISprite sprite, string[] atlasInfo, string side = "")
    {
        SetSprite(sprite, atlasInfo, side);
    }

    // resetColor undoes a grey or tinted state left on a reused icon; keepActive leaves the icon's shown state alone
    // (otherwise it is shown).
    public static void ChangeIconByLookID(UISprite sprite, int lookID, string side = "", bool keepActive = false, bool resetColor = true)
    {
        tbl_ResInfo res = GameData.FindResInfo(lookID);
        if (res == null)
        {
            return;
        }
        SetSprite(sprite, res.Icon_2D, side);
        if (resetColor)
        {
            sprite.color = Color.white;
        }
        if (!keepActive)
        {
            sprite.gameObject.SetActive(true);
        }
    }

    public static void ChangeIconByID(UISprite sprite, int id, string side = "", bool keepActive = false, bool resetColor = true)
    {
        ChangeIconByLookID(sprite, ResWrapper.GetLookID(id), side, keepActive, resetColor);
    }

    public static void ChangeIconByID2(UISprite sprite, int id, string side = "", bool keepActive = false, bool resetColor = true)
    {
        ChangeIconByID(sprite, id, side, keepActive, resetColor);
    }

    public static void ChangeTalkIconByID(UISprite sprite, int id, string side = "")
    {
        tbl_ResInfo res = GameData.FindResInfo(ResWrapper.GetLookID(id));
        if (res != null)
        {
            SetSprite(sprite, res.Talk_2D, side);
        }
    }

    public static void ChangeBodyByLookID(UISprite sprite, int lookID, string side = "")
    {
        tbl_ResInfo res = GameData.FindResInfo(lookID);
        if (res != null)
        {
            SetSprite(sprite, res.Body_2D, side);
        }
    }

    public static void ChangeBodyByID(UISprite sprite, int id, string side = "")
    {
        ChangeBodyByLookID(sprite, ResWrapper.GetLookID(id), side);
    }

    public static void ChangeIconByClass(UISprite sprite, int heroClass)
    {
        tbl_ClassIcon info = ResWrapper.FindClassIcon(heroClass);
        if (info != null)
        {
            SetSprite(sprite, info.Class_Icon);
        }
    }

    public static void ChangeIconByTag(UISprite sprite, int tag)
    {
        tbl_HeroTagInfo info = GameData.GetHeroTagByID(tag);
        if (info != null)
        {
            ChangeIconByLookID(sprite, info.LookID);
        }
    }

    public static void ChangeSkillIconByID(UISprite sprite, int skillID)
    {
        tbl_SkillInfo info = GameData.FindSkillInfo(skillID);
        if (info != null)
        {
            ChangeIconByLookID(sprite, info.LookID);
        }
    }

    public static void ChangeAbnormalStateIconByID(UISprite sprite, int stateID)
    {
        tbl_AbnormalStateInfo info = GameData.GetAbnormalStateInfo(stateID);
        if (info != null)
        {
            SetSprite(sprite, info.Icon_2D);
        }
    }

    // A stage shows the look of its dungeon.
    public static void ChangeStageIcon(UISprite sprite, int stageID)
    {
        tbl_DungeonInfo info = StageWrapper.FindDungeon(stageID);
        if (info != null)
        {
            ChangeIconByLookID(sprite, info.LookID);
        }
    }

    // The button's normal sprite and its UIButton sprite get the icon of the look.
    public static void ChangeButtonSpriteByLookID(GameObject btn, int lookID)
    {
        UISprite sprite = btn.GetComponentInChildren<UISprite>();
        ChangeIconByLookID(sprite, lookID);
        UIButton button = btn.GetComponent<UIButton>();
        if (button != null && sprite != null)
        {
            button.normalSprite = sprite.spriteName;
        }
    }

    // A notice tab's button: the sprite named by the tab in the screen's atlas (Prefabs/UI/<uiName>/<atlasName>).
    public static void ChangeButtonSprite(Transform btn, string spriteName, string uiName, string atlasName)
    {
        UISprite sprite = btn.GetComponentInChildren<UISprite>();
        GameObject atlas = ResourceMgr.GetRes<GameObject>("Prefabs/UI/" + uiName + "/" + atlasName, true);
        if (atlas != null)
        {
            sprite.atlas = atlas.GetComponent<UIAtlas>();
        }
        sprite.spriteName = spriteName;
        UIButton button = btn.GetComponent<UIButton>();
        if (button != null)
        {
            button.normalSprite = spriteName;
        }
    }

    public static void ChangeItemSmallFrameByRare(UISprite sprite, int rare)
    {
        tbl_FrameInfo info = ResWrapper.FindFrameInfo(rare);
        if (info != null)
        {
            SetSprite(sprite, info.Frame_Item_Small);
        }
    }

    public static void ChangeHeroSmallFrameByRare(UISprite sprite, int rare)
    {
        tbl_HeroFrameInfo info = ResWrapper.FindHeroFrameInfo(rare);
        if (info != null)
        {
            SetSprite(sprite, info.Frame_Hero_Small);
        }
    }

    public static void ChangeHeroMiddleFrameByRare(UISprite sprite, int rare)
    {
        tbl_HeroFrameInfo info = ResWrapper.FindHeroFrameInfo(rare);
        if (info != null)
        {
            SetSprite(sprite, info.Frame_Hero_Middle);
        }
    }

    public static void ChangeFoodOrEquipSmallFrameByRare(UISprite sprite, int rare)
    {
        tbl_HeroFrameInfo info = ResWrapper.FindHeroFrameInfo(rare);
        if (info != null)
        {
            SetSprite(sprite, info.Frame_Equip_Small);
        }
    }

    static bool IsHeroID(int id)
    {
        return (10001 <= id && id < 30000) || (60001 <= id && id < 70000) || (80001 <= id && id < 90000);
    }

    // The small frame for the id's kind: heroes a hero frame, equipment an equipment frame, anything else an item
    // frame; rare -1 takes the id's own rarity (none counts as 0).
    public static void ChangeSmallFrameByID(UISprite sprite, int id, int rare = -1)
    {
        if (rare < 0)
        {
            rare = Mathf.Max(0, ResWrapper.GetRare(id));
        }
        if (IsHeroID(id))
        {
            ChangeHeroSmallFrameByRare(sprite, rare);
        }
        else if (30001 <= id && id < 40000)
        {
            ChangeFoodOrEquipSmallFrameByRare(sprite, rare);
        }
        else
        {
            ChangeItemSmallFrameByRare(sprite, rare);
        }
    }

    // The backing behind an icon: the fragment frame of the id's rarity.
    public static void ChangeIconBackground(UISprite sprite, int id)
    {
        tbl_HeroFrameInfo info = ResWrapper.FindHeroFrameInfo(Mathf.Max(0, ResWrapper.GetRare(id)));
        if (info != null)
        {
            SetSprite(sprite, info.Fragment_Frame);
        }
    }

    // The sprites of a screen's background pattern are shown in the common UI atlas.
    public static void ChangeUIBackground(List<UISprite> sprites)
    {
        GameObject atlas = ResourceMgr.GetRes<GameObject>("Prefabs/UI/Icons/Common/UI_CommonResource_Atlas", true);
        for (int i = 0; i < sprites.Count; i++)
        {
            if (atlas != null)
            {
                sprites[i].atlas = atlas.GetComponent<UIAtlas>();
            }
        }
    }

    // The mask sprite of the common mask atlas laid over the icon, one depth above it.
    public static void SetSpriteMask2(UISprite sprite, string maskName)
    {
        Transform mask = sprite.transform.Find("mask");
        UISprite spr = mask != null ? mask.GetComponent<UISprite>() : AddChild(sprite.gameObject, "mask").AddComponent<UISprite>();
        spr.atlas = GetAtlas("Common/Mask_Atlas");
        spr.spriteName = maskName;
        spr.width = sprite.width;
        spr.height = sprite.height;
        spr.depth = sprite.depth + 1;
    }

    // The emblem is "border|banner|pattern", three sprites of the guild badge table stacked on the icon.
    public static void SetGuildIcon(GameObject icon, string guildIcon, Action callback = null)
    {
        if (!string.IsNullOrEmpty(guildIcon))
        {
            string[] parts = guildIcon.Split('|');
            UISprite[] sprites = icon.GetComponentsInChildren<UISprite>(true);
            for (int i = 0; i < parts.Length && i < sprites.Length; i++)
            {
                sprites[i].spriteName = parts[i];
            }
        }
        if (callback != null)
        {
            callback();
        }
    }

    // A KakaoTalk friend's picture comes from its url; this machine fetches no profile pictures, so the default head stays.
    public static void SetKaKaoIcon(UISprite sprite, string url)
    {
    }

    // The potential grade shown as its grade sprite.
    public static void SetScore(UISprite sprite, int potential)
    {
        sprite.spriteName = potential.ToString();
    }

    public static void SetVipNum(UILabel label, int vipLv)
    {
        label.text = vipLv.ToString();
    }
    #endregion

    #region Rarity
    static readonly int[] s_RareTierStart = { 0, 1, 3, 6, 10, 15 };
    static readonly Color[] s_RareColors = { Color.white, new Color(0.2f, 0.86f, 0.2f), new Color(0.2f, 0.6f, 1f), new Color(0.8f, 0.3f, 1f), new Color(1f, 0.6f, 0.1f) };

    // Rarities 0, 1-2, 3-5, 6-9, 10-14 are the five grades (normal, nice, rare, heroic, legend); within a grade each
    // rarity adds a "+1".
    public static int GetRareIndex(int rare)
    {
        for (int i = s_RareTierStart.Length - 2; i >= 0; i--)
        {
            if (rare >= s_RareTierStart[i])
            {
                return i;
            }
        }
        return 0;
    }

    static string GetRarePlus(int rare)
    {
        int plus = rare - s_RareTierStart[GetRareIndex(rare)];
        return plus > 0 ? " +" + plus : string.Empty;
    }

    // "??" for a rarity past the last.
    public static string GetRareName(int rare, bool withPlus = true)
    {
        if (rare < 0 || rare >= s_RareTierStart[s_RareTierStart.Length - 1])
        {
            return "??";
        }
        return ItemWrapper.GetRareDes()[GetRareIndex(rare)] + (withPlus ? GetRarePlus(rare) : string.Empty);
    }

    static string ColorCode(Color c)
    {
        return "[" + ((int)(c.r * 255)).ToString("X2") + ((int)(c.g * 255)).ToString("X2") + ((int)(c.b * 255)).ToString("X2") + "]";
    }

    public static string GetRareAndColorStr(int rare)
    {
        return SetLabelRareColor(GetRareName(rare), rare);
    }

    public static string SetLabelRareColor(string text, int rare)
    {
        return SetLabelRareColor2(text, GetRareIndex(rare));
    }

    // text in the colour of grade colorIndex.
    public static string SetLabelRareColor2(string text, int colorIndex)
    {
        return ColorCode(s_RareColors[Mathf.Clamp(colorIndex, 0, s_RareColors.Length - 1)]) + text + "[-]";
    }

    // The label in its rarity's colour, outlined; plus adds the rarity's "+N" to its text.
    public static void SetItemRareWithOutline(UILabel label, int rare, bool plus = false)
    {
        SetItemRareWithoutOutline(label, rare, plus);
        label.effectStyle = UILabel.Effect.Outline;
        label.effectColor = Color.black;
    }

    public static void SetItemRareWithoutOutline(UILabel label, int rare, bool plus = false)
    {
        label.color = s_RareColors[GetRareIndex(rare)];
        if (plus)
        {
            label.text += GetRarePlus(rare);
        }
    }

    // 0xRRGGBB to a colour.
    public static Color ColorTransform(int rgb)
    {
        return new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f);
    }
    #endregion

    #region Labels
    // The font of "Fonts/<fontName>", an effect (UILabel.Effect as int: 0 none, 1 shadow, 2 outline) in effectColor.
    public static void SetLabelFont(UILabel label, int effect, Color effectColor, string fontName = "FZHTJW")
    {
        SetLabelFont(label, fontName);
        label.effectStyle = (UILabel.Effect)effect;
        label.effectColor = effectColor;
    }

    // The same with the effect given by an enum (UILabel.Effect, ELabelFont, the callers' font levels) and the font
    // by name or by an enum of font names.
    public static void SetLabelFont<T>(UILabel label, T effect, Color effectColor, object fontName = null) where T : Enum
    {
        SetLabelFont(label, Convert.ToInt32(effect), effectColor, fontName == null ? "FZHTJW" : fontName.ToString());
    }

    public static void SetLabelFont(UILabel label, string fontName)
    {
        label.trueTypeFont = ResourceMgr.GetFont("Fonts/" + fontName);
    }

    // Font and effect, with a top-to-bottom gradient.
    public static void SetLabelStyle(UILabel label, int effect, Color effectColor, Color top, Color bottom, string fontName = "FZHTJW")
    {
        SetLabelFont(label, effect, effectColor, fontName);
        SetDoubleColorFont(label, top, bottom, fontName, effect);
        label.effectColor = effectColor;
    }

    public static void setLabelStyle(UILabel label, UIWidget.Pivot pivot, NGUIText.Alignment alignment, UILabel.Overflow overflow)
    {
        label.pivot = pivot;
        label.alignment = alignment;
        label.overflowMethod = overflow;
    }

    // A two-colour (gradient) label; effect (outline by default) in black.
    public static void SetDoubleColorFont(UILabel label, Color top, Color bottom, string fontName = "FZHTJW", int effect = 2)
    {
        SetLabelFont(label, effect, Color.black, fontName);
        label.color = Color.white;
        label.applyGradient = true;
        label.gradientTop = top;
        label.gradientBottom = bottom;
    }

    // Every label under root gets the font (the loaded prefab's labels lose their font reference).
    public static void NGuiRebindFont(Transform root, string fontPath = "Fonts/FZHTJW")
    {
        Font font = ResourceMgr.GetFont(fontPath);
        foreach (UILabel label in root.GetComponentsInChildren<UILabel>(true))
        {
            label.trueTypeFont = font;
        }
    }
    #endregion

    #region Objects, colliders, depths
    // A shown copy of obj beside it (same parent and local place), named name: the callers copy hidden templates
    // (the badge bag, the set icons) and show the copies without activating them.
    public static GameObject CopyObj(GameObject obj, string name)
    {
        GameObject copy = UnityEngine.Object.Instantiate(obj) as GameObject;
        copy.SetActive(true);
        copy.name = name;
        copy.transform.parent = obj.transform.parent;
        copy.transform.localPosition = obj.transform.localPosition;
        copy.transform.localRotation = obj.transform.localRotation;
        copy.transform.localScale = obj.transform.localScale;
        return copy;
    }

    static GameObject AddChild(GameObject parent, string name)
    {
        GameObject obj = new GameObject(name);
        obj.layer = parent.layer;
        obj.transform.parent = parent.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = Vector3.one;
        return obj;
    }

    // A collider the size of the object's widget.
    public static void AddBoxCollider(Transform trans)
    {
        UIWidget widget = trans.GetComponent<UIWidget>();
        BoxCollider box = trans.GetComponent<BoxCollider>();
        if (box == null)
        {
            box = trans.gameObject.AddComponent<BoxCollider>();
        }
        if (widget != null)
        {
            box.size = new Vector3(widget.width, widget.height, 1);
        }
    }

    public static void AddSprBoxCollider(Transform trans)
    {
        AddBoxCollider(trans);
    }

    // Raises the depth of every widget under obj.
    public static void AddObjDepth(GameObject obj, int add)
    {
        foreach (UIWidget w in obj.GetComponentsInChildren<UIWidget>(true))
        {
            w.depth += add;
        }
    }

    public static void SetObjRot(GameObject obj, Vector3 euler)
    {
        obj.transform.localEulerAngles = euler;
    }

    public static void SetButtonChoose(GameObject btn, BTN_LIGHT light)
    {
        UIButton button = btn.GetComponent<UIButton>();
        if (button != null)
        {
            button.isEnabled = light == BTN_LIGHT.OFF;
        }
    }

    // A full-screen, invisible collider in front of parent's widgets that swallows touches.
    public static GameObject CreateClickBg(GameObject parent)
    {
        GameObject bg = AddChild(parent, "clickBg");
        UIWidget widget = bg.AddComponent<UIWidget>();
        widget.width = Screen.width * 2;
        widget.height = Screen.height * 2;
        widget.depth = 10000;
        AddBoxCollider(bg.transform);
        return bg;
    }

    // The main role of a lineup: its first member.
    public static NTM_LineUp GetMainRole(NTM_LineUp[] lineup)
    {
        return lineup != null && lineup.Length > 0 ? lineup[0] : null;
    }

    // The world point on the 3D camera's plane under a UI object.
    public static Vector3 Get2DTo3DPos(GameObject uiObj, Camera camera)
    {
        Vector3 screen = UIManager.GetUICamera().WorldToScreenPoint(uiObj.transform.position);
        screen.z = camera.nearClipPlane + 1;
        return camera.ScreenToWorldPoint(screen);
    }

    // The look's effect (tbl_ResInfo ShopEffect / SignEffect / EventEffect: [has effect, effect look]) on the frame.
    static void CreateEffect(int[] effect, GameObject parent)
    {
        if (effect == null || effect.Length < 2 || effect[0] == 0)
        {
            return;
        }
        tbl_ResInfo res = GameData.FindResInfo(effect[1]);
        if (res != null && res.Model3D != null && res.Model3D.Length > 0)
        {
            ResourceMgr.CreateGameObject(res.Model3D[0], parent.transform);
        }
    }

    public static void CreateShopEffect(int id, GameObject parent)
    {
        tbl_ResInfo res = GameData.FindResInfo(ResWrapper.GetLookID(id));
        if (res != null) CreateEffect(res.ShopEffect, parent);
    }

    public static void CreateSignEffect(int id, GameObject parent)
    {
        tbl_ResInfo res = GameData.FindResInfo(ResWrapper.GetLookID(id));
        if (res != null) CreateEffect(res.SignEffect, parent);
    }

    public static void CreateEventEffect(int id, GameObject parent)
    {
        tbl_ResInfo res = GameData.FindResInfo(ResWrapper.GetLookID(id));
        if (res != null) CreateEffect(res.EventEffect, parent);
    }
    #endregion

    #region Drag
    static HashSet<GameObject> s_DragDisabled = new HashSet<GameObject>();

    // obj follows the finger; the callbacks get it when it is pressed, while it moves and when it is let go; it keeps its
    // start place (UIDragDropItem2)
    public static void SetDragItem(GameObject obj, Action<GameObject> onStart, Action<GameObject> onMove = null, Action<GameObject> onEnd = null)
    {
        if (obj.GetComponent<UIDragDropItem2>() == null) obj.AddComponent<UIDragDropItem2>();
        UIEventListener listener = UIEventListener.Get(obj);
        listener.onPress = (GameObject go, bool pressed) =>
        {
            if (s_DragDisabled.Contains(go)) return;
            if (pressed && onStart != null) onStart(go);
            if (!pressed && onEnd != null) onEnd(go);
        };
        listener.onDrag = (GameObject go, Vector2 delta) =>
        {
            if (s_DragDisabled.Contains(go)) return;
            go.transform.localPosition += new Vector3(delta.x, delta.y, 0);
            if (onMove != null) onMove(go);
        };
    }

    public static void EnableDragItem(GameObject obj)
    {
        s_DragDisabled.Remove(obj);
    }

    public static void DisableDragItem(GameObject obj)
    {
        s_DragDisabled.Add(obj);
    }
    #endregion

    #region Animations
    // The screen grows from small to its size, then callback.
    // The same with a plain callback (lambda or method).
    public static void NGuiPopup<T>(GameObject obj, T callback) where T : Delegate
    {
        NGuiPopup(obj, new ActionCallback(() => callback.DynamicInvoke()));
    }

    public static void NGuiPopup(GameObject obj, ActionCallback callback = null)
    {
        obj.transform.localScale = Vector3.one * 0.5f;
        ActionBase grow = new ActionSequence(new ActionScaleTo(0.1f, Vector3.one * 1.05f), new ActionScaleTo(0.05f, Vector3.one));
        iAction.AddAction(obj, callback == null ? grow : new ActionSequence(grow, callback));
    }

    public static void NGuiFadeIn(GameObject obj, float time, float alpha)
    {
        iAction.AddAction(obj, new ActionFadeInNGUI(time, alpha, 0f));
    }

    // Fades in and out for ever.
    public static void NGuiBlink(GameObject obj, float time)
    {
        iAction.AddAction(obj, new ActionForever(new ActionSequence(new ActionFadeOutNGUI(time, -1), new ActionFadeInNGUI(time, 1, 0))));
    }

    public static void XingxingBlink(GameObject obj)
    {
        NGuiBlink(obj, 0.5f);
    }

    // An arrow button that keeps fading out and back.
    public static void SetArrowFade(GameObject btn)
    {
        Transform bg = btn.transform.Find("Background");
        NGuiBlink(bg != null ? bg.gameObject : btn, 0.8f);
    }

    // The guide finger nudges back and forth for ever.
    public static void NGuiMoveShaker(GameObject obj)
    {
        iAction.ClearAction(obj);
        iAction.AddAction(obj, new ActionForever(new ActionSequence(new ActionMoveBy(0.3f, new Vector3(10, -10, 0)), new ActionMoveBy(0.3f, new Vector3(-10, 10, 0)))));
    }

    // The guide circle pulses for ever.
    public static void NGuiZoomShaker(GameObject obj)
    {
        iAction.ClearAction(obj);
        iAction.AddAction(obj, new ActionForever(new ActionSequence(new ActionScaleTo(0.3f, Vector3.one * 1.2f), new ActionScaleTo(0.3f, Vector3.one))));
    }

    // A flash over a button that calls for attention: the common IconFlash sprite, pulsing.
    public static void AddIconFlashCommon(GameObject parent)
    {
        if (parent.transform.Find("IconFlash") != null)
        {
            return;
        }
        UISprite flash = AddChild(parent, "IconFlash").AddComponent<UISprite>();
        flash.atlas = GetAtlas("Common/IconFlash_Atlas");
        UIWidget w = parent.GetComponent<UIWidget>();
        if (w != null)
        {
            flash.width = w.width;
            flash.height = w.height;
            flash.depth = w.depth + 1;
        }
        NGuiBlink(flash.gameObject, 0.5f);
    }
    #endregion

    #region Widths and dialogs
    // The bar's width, not below min (a sliced sprite cannot be drawn narrower than its borders).
    public static void SetSpriteWidth(UISprite sprite, float width, float min = 0)
    {
        sprite.width = (int)Mathf.Max(width, min);
        sprite.enabled = width > 0;
    }

    public static void SetSpriteWidth2(UISprite sprite, float width, float min = 0)
    {
        sprite.width = (int)Mathf.Max(width, min);
    }

    // A speech bubble: the text in labelName, its background bgName resized around the text. Returns the dialog.
    public static GameObject SetVerticalDialog(string text, GameObject dialog, string labelName, string bgName)
    {
        dialog.SetActive(true);
        UILabel label = dialog.transform.Find(labelName).GetComponent<UILabel>();
        UISprite bg = dialog.transform.Find(bgName).GetComponent<UISprite>();
        label.text = text;
        bg.height = label.height + 40;
        return dialog;
    }

    public static GameObject SetVerticalDialogAim(string text, GameObject dialog, string labelName, string bgName)
    {
        return SetVerticalDialog(text, dialog, labelName, bgName);
    }

    // The bubble with the local text of dialogID; popup makes it pop.
    public static GameObject SetDialogFrameDisplay(string dialogID, GameObject dialog, string labelName, string bgName, bool popup)
    {
        GameObject ret = SetVerticalDialog(GameData.GetLocalText("Dialog", dialogID), dialog, labelName, bgName);
        if (popup)
        {
            NGuiPopup(ret);
        }
        return ret;
    }
    #endregion
}
