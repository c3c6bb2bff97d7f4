/*
 * Shows a modal alert dialog built from an AlertParam, which carries its title, message, optional
 * item ID, button texts and OK/Cancel callbacks. Awake finds every widget and wires only the back
 * button. Show must run next: it fills the labels from the parameter and attaches click handlers
 * to OK and Cancel according to the AlertType. A click runs the matching callback, drops the
 * parameter and asks UIManager to destroy the dialog, while the escape key closes it without any
 * callback.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the texts, optional item ID and callbacks for one alert; constructors that omit a value
/// leave it null or 0.
/// </summary>
public class AlertParam
{
    /// <summary>
    /// The OK and Cancel callbacks are optional; a null callback just closes the dialog.
    /// </summary>
    public delegate void VoidDelegate();
    
	private string _title;//标题
    private int _itemid;//道具ID
    private string _message;//内容
    private string _OK;//确定按钮文字
    private string _Cancel;//取消按钮文字
    public AlertParam.VoidDelegate okFunc;//确定功能函数
    public AlertParam.VoidDelegate cancelFunc;//取消功能函数

    public AlertParam()
    {
    }

    /// <summary>
    /// Chains through the two-argument and four-argument constructors, so the title and both
    /// callbacks end up null. The button texts also stay null, and the prefab's own button labels
    /// are kept.
    /// </summary>
    public AlertParam(string m)
        : this(null, m)
    {
    }

    public AlertParam(string t, string m)
        : this(t, m, null, null)
    {
    }

    public AlertParam(string m, AlertParam.VoidDelegate ok)
        : this(null, m, ok, null)
    {
    }

    public AlertParam(string t, string m, AlertParam.VoidDelegate ok)
        : this(t, m, ok, null)
    {
    }

    public AlertParam(string t, string m, AlertParam.VoidDelegate ok, AlertParam.VoidDelegate cancel)
    {
        this._title = t;
        this._message = m;
        this.okFunc = ok;
        this.cancelFunc = cancel;
    }

    /// <summary>
    /// Only this constructor sets the item ID. The OK_CANCEL_SHOWITEM type needs it, because Show
    /// looks up the icon, count and item info by that ID.
    /// </summary>
    public AlertParam(string t, string m, int id, AlertParam.VoidDelegate ok, AlertParam.VoidDelegate cancel = null)
    {
        this._title = t;
        this._message = m;
        this._itemid = id;
        this.okFunc = ok;
        this.cancelFunc = cancel;
    }

    /// <summary>
    /// Only this constructor sets custom button texts. Show applies them first, but the PAY_CANCEL
    /// and AGREE_REJECT cases overwrite them afterwards with fixed texts.
    /// </summary>
    public AlertParam(string t, string m, string yes, string no, AlertParam.VoidDelegate ok, AlertParam.VoidDelegate cancel)
    {
        this._OK = yes;
        this._Cancel = no;
        this._title = t;
        this._message = m;
        this.okFunc = ok;
        this.cancelFunc = cancel;
    }

    public string Title
    {
        get { return this._title; }
    }

    public int Itemid
    {
        get { return this._itemid; }
    }

    public string Message
    {
        get { return this._message; }
    }

    public string OKText
    {
        get { return this._OK; }
    }

    public string CancelText
    {
        get { return this._Cancel; }
    }
}

public class UI_Alert : MonoBehaviour
{
    /// <summary>
    /// Set by Show; OnClick reads the callbacks from _param.
    /// </summary>
    private AlertType _type;
    private AlertParam _param;
    private UIButton _btn_Esc;
    private UIButton _btn_OK;
    private UIButton _btn_Cancel;
    private UILabel _label_OK;
    private UILabel _label_Cancel;
    private UILabel _label_Title;
    private UILabel _label_Message;
    private UILabel _label_num;
    private UILabel _label_des;
    private UILabel _label_pro;
    private GameObject item;


    void Awake()
    {
        UICommon.ScreenAutoFit(this.gameObject);
        UIManager.GrayShade(-1, gameObject, 0.7f);

        // The item block is filled only for OK_CANCEL_SHOWITEM; other types leave it as the prefab
        // has it.
        item = transform.Find("content/item").gameObject;

		// Only the back button gets a handler here. OK and Cancel stay unwired until Show, and for
		// an AlertType outside the switch they are never wired.
		_btn_Esc = transform.Find("back").GetComponent<UIButton>();
		UIEventListener.Get(_btn_Esc.gameObject).onClick = OnClick;


		_btn_OK = transform.Find("ok_btn/ok").GetComponent<UIButton>();

		_btn_Cancel = transform.Find("cancel_btn/cancel").GetComponent<UIButton>();

		_label_Title = transform.Find("content/title").GetComponent<UILabel>();

		_label_Message = transform.Find("content/content").GetComponent<UILabel>();
        _label_Message.pivot = UIWidget.Pivot.Center;
        _label_Message.overflowMethod = UILabel.Overflow.ResizeFreely;

		_label_OK = transform.Find("ok_btn/ok_lbl").GetComponent<UILabel>();

		_label_Cancel = transform.Find("cancel_btn/cancel_lbl").GetComponent<UILabel>();

		_label_num = transform.Find("content/num_lbl").GetComponent<UILabel>();

		_label_des = transform.Find("content/des_lbl").GetComponent<UILabel>();
		_label_des.pivot = UIWidget.Pivot.Left;
		_label_des.overflowMethod = UILabel.Overflow.ResizeHeight;
		// A fixed width of 230 with ResizeHeight makes long effect text wrap onto more lines
		// instead of widening the label.
		_label_des.SetDimensions(230, 40);

		_label_pro = transform.Find("content/pro0").GetComponent<UILabel>();
		_label_pro.pivot = UIWidget.Pivot.Left;
		_label_pro.overflowMethod = UILabel.Overflow.ResizeFreely;

		// 设置UI Layer
		UICommon.SetLayerWithChild(this.gameObject, 10);
	}

    public static List<string> GetResName()
    {
        List<string> list = new List<string>
        {
            "Alert/UI_Alert"
        };
        return list;
    }

    void Start()
    {
    }


    //创建提示窗，传入提示窗类型和参数
    public void Show(AlertType type, AlertParam param)
    {
        _type = type;
        _param = param;
        _label_Title.text = _param.Title;
        _label_Message.text = _param.Message;
        // A null text keeps whatever the button label already shows, so only the constructor with
        // yes and no texts changes them here.
        if (_param.OKText != null)
        {
            _label_OK.text = _param.OKText;
        }
        if (_param.CancelText != null)
        {
            _label_Cancel.text = _param.CancelText;
        }
        switch (_type)
        {
            case AlertType.OK:
            // The OK type still wires the Cancel button, so both buttons close the dialog.
            UIEventListener.Get(_btn_OK.gameObject).onClick = OnClick;
            UIEventListener.Get(_btn_Cancel.gameObject).onClick = OnClick;
            break;
            case AlertType.OK_CANCEL:
            UIEventListener.Get(_btn_OK.gameObject).onClick = OnClick;
            UIEventListener.Get(_btn_Cancel.gameObject).onClick = OnClick;
            break;
            case AlertType.OK_CANCEL_SHOWITEM:
            UIEventListener.Get(_btn_OK.gameObject).onClick = OnClick;
            UIEventListener.Get(_btn_Cancel.gameObject).onClick = OnClick;
            _label_Title.text = _param.Title;
            _label_Message.text = _param.Message;

            NGuiHelper.ChangeIconByID(item.transform.Find("icon").GetComponent<UISprite>(), _param.Itemid);
            NGuiHelper.ChangeIconBackground(item.transform.Find("icon_bg").GetComponent<UISprite>(), _param.Itemid);
            NGuiHelper.ChangeSmallFrameByID(item.transform.Find("frame").GetComponent<UISprite>(), _param.Itemid);
            // Shows how many of this item the player currently holds.
            _label_num.text = ItemWrapper.GetItemCount(_param.Itemid).ToString();

            // The item's description and name come from the item table, and the name is tinted by
            // rarity with an outline.
            tbl_ItemInfo info = ItemWrapper.FindItemInfo(_param.Itemid);

            _label_des.text = info.Effect;
            _label_pro.text = info.Name;

            // The rarity comes from ResWrapper by the same item ID; the final argument turns on
            // the outline.
            NGuiHelper.SetItemRareWithOutline(_label_pro, ResWrapper.GetRare(_param.Itemid), true);
            break;
            // The recharge and agree/reject types relabel the buttons.
            case AlertType.PAY_CANCEL:
            UIEventListener.Get(_btn_OK.gameObject).onClick = OnClick;
            UIEventListener.Get(_btn_Cancel.gameObject).onClick = OnClick;
            _label_OK.text = "充值";
            _label_Cancel.text = "取消";
            break;
            case AlertType.AGREE_REJECT:
            UIEventListener.Get(_btn_OK.gameObject).onClick = OnClick;
            UIEventListener.Get(_btn_Cancel.gameObject).onClick = OnClick;
            _label_OK.text = "同意";
            _label_Cancel.text = "拒绝";
            break;
            default:
            break;
        }
    }

    /// <summary>
    /// The back button reaches neither callback; any click clears the parameters and closes the
    /// dialog.
    /// </summary>
    private void OnClick(GameObject go)
    {
        // Each callback runs while the dialog and _param still exist, before the dialog is closed.
        if (go == _btn_OK.gameObject)
        {
            if (_param.okFunc != null)
            {
                _param.okFunc();
            }
        }
        if (go == _btn_Cancel.gameObject)
        {
            if (_param.cancelFunc != null)
            {
                _param.cancelFunc();
            }
        }
        // Parameters are dropped before closing so no callback can run twice for the same alert.
        _param = null;
        returnBack();
    }

    void OnDestroy()
    {
        // Unregisters the dialog from UIManager and releases the same asset list that GetResName
        // returns.
        UIManager.RemoveDict<UI_Alert>();
        UICommon.ReleaseAssetFromDict(UI_Alert.GetResName());
    }

    void returnBack()
    {
        UIManager.DestroyAlert();
    }

    void Update()
    {
        // Re-registered every frame while the dialog is open. The escape path calls returnBack
        // directly, so neither callback runs and _param is not cleared first.
        UIManager.SetEscapeCallback<UI_Alert>(() =>
        {
            returnBack();
        });
    }
}
