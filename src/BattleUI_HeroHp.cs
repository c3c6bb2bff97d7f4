/*
 * Drives one hero's HP bar, which has three sprites. The front fill shows current HP at once, a
 * trailing fill eases toward it in Update, and a third fill shows the next layer's colour when HP
 * is split into layers of EveryHP. InitHpData must run first to pick the ally or opponent colours.
 * setHP sets the target fill and layer count. CreateBarAnim, SetBarAnimScale and DestroyBarAnim
 * swap the bar for a temporary width-animated copy and then restore it.
 */
using UnityEngine;

public class BattleUI_HeroHp : MonoBehaviour {

    private GameObject m_BarAnim;
    private float m_ScaleBak;
    private UISprite m_SprHp;
    private UISprite m_SprHp2;
    private UISprite m_SprHp3;
    private UISprite SprLine;
    private UILabel LblHPCount;
    private int CurHP;
    private int HPMax;

    /// <summary>
    /// The index used decides each colour. Index 0 or 2 is the front fill for an ally or an
    /// opponent, 1 or 3 is the trailing fill, 4 is the skill copy, and 5 is the alternate layer
    /// colour.
    /// </summary>
    private static string[] SprName = new string[]{"Hp_Green", "Hp_yellow", "Hp_Red" , "Hp_white", "HP_Blue", "purple"};

    /// <summary>
    /// Holds the two colours that alternate by layer parity. Index 0 is the side's front colour and
    /// index 1 is the shared alternate.
    /// </summary>
    private string[] CurSprName = new string[] {string.Empty, string.Empty};

    private float mValue = 1f;
    /// <summary>
    /// At 1, the trailing fill moves one full bar width per second.
    /// </summary>
    private float m_TimeSpeed = 1f;
    private float TargetAmount = 1f;
    /// <summary>
    /// curIndex is the layer the trailing fill is on and tarIndex is the layer of current HP. Both
    /// stay -1 until setHP is called with an EveryHP above 0.
    /// </summary>
    private int curIndex = -1;
    private int tarIndex = -1;

    public float Value
    {
        get { return mValue; }
        set
        {
            mValue = value;
        }
    }

	void Awake () {
        m_SprHp = transform.Find("Slider/Foreground").GetComponent<UISprite>();
        m_SprHp2 = transform.Find("ForegroundBG").GetComponent<UISprite>();
        m_SprHp3 = transform.Find("Slider/Foreground2").GetComponent<UISprite>();
        LblHPCount = transform.Find("Label_HPCount").GetComponent<UILabel>();
        
        SprLine = this.GetComponent<UISprite>();
	}

    public void InitHpData(bool opponent)
    {
        if (opponent)
        {
            m_SprHp.spriteName = SprName[2];
            m_SprHp2.gameObject.SetActive(false);
            m_SprHp2.spriteName = SprName[3];
            CurSprName[0] = SprName[2];
            CurSprName[1] = SprName[5];
        }
        else
        {
            m_SprHp.spriteName = SprName[0];
            m_SprHp2.spriteName = SprName[1];
            CurSprName[0] = SprName[0];
            CurSprName[1] = SprName[5];
        }
    }

    void Start()
    {
        m_SprHp.fillAmount = mValue;
    }

    /// <summary>
    /// Once the trailing fill is within 0.1 of its target, one of two things happens. If it is
    /// still on a higher layer than current HP, it drops a layer and drains from full to 0.01.
    /// Otherwise it snaps to mValue. For example, a fall from 0.9 to 0.3 glides for about 0.5 s and
    /// then snaps.
    /// </summary>
    void Update()
    {
        if (m_SprHp2 != null)
        {
            float curAmount = m_SprHp2.fillAmount;

            if (Mathf.Abs(TargetAmount - curAmount) < 0.1f)
            {
                if (curIndex > tarIndex)
                {
                    curIndex--;
                    TargetAmount = 0.01f;
                    m_SprHp2.fillAmount = 1;
                }
                else
                {
                    TargetAmount = mValue;
                    m_SprHp2.fillAmount = TargetAmount;
                }
                
            }
            else if (TargetAmount > curAmount)
            {
                m_SprHp2.fillAmount = Mathf.Min(1, m_SprHp2.fillAmount + Time.deltaTime * m_TimeSpeed);
            }
            else if (TargetAmount < curAmount)
            {
                m_SprHp2.fillAmount = Mathf.Max(0, m_SprHp2.fillAmount - Time.deltaTime * m_TimeSpeed);
            }

        }

    }

    /// <summary>
    /// Layered example: curHP 250 with EveryHP 100 gives tarIndex 2, a fill of 0.5 and the label
    /// "x2". The first layered call also sets curIndex, so the trailing bar starts on the same
    /// layer. Without layers, the fill is curHP / maxHP clamped to 0..1 and the count label is
    /// hidden.
    /// </summary>
    public void setHP(float curHP, float maxHP, float EveryHP = -1)
    {
        CurHP = Mathf.FloorToInt(curHP);
        HPMax = Mathf.FloorToInt(maxHP);
        if (EveryHP > 0)
        {
            tarIndex = Mathf.FloorToInt(CurHP / EveryHP);
            if (curIndex < 0)
            {
                curIndex = Mathf.FloorToInt(CurHP / EveryHP);
            }
            Value = Mathf.Clamp01(CurHP % EveryHP / EveryHP);
            LblHPCount.gameObject.SetActive(true);
            LblHPCount.text = "x" + tarIndex;
            m_SprHp.fillAmount = mValue;
            SetHPSprite(curHP, EveryHP);
        }
        else
        {
            LblHPCount.gameObject.SetActive(false);
            Value = Mathf.Clamp01(curHP / maxHP);
            m_SprHp.fillAmount = mValue;
        }
        
    }

    /// <summary>
    /// Layer parity picks the colour: 250 / 100 floors to 2, and 2 % 2 gives CurSprName[0]. The
    /// third fill shows the other colour behind it only while at least one full layer remains.
    /// </summary>
    void SetHPSprite(float curHP, float EveryHP = -1)
    {
        int ind = Mathf.FloorToInt(curHP / EveryHP) % 2;
        {
            m_SprHp.spriteName = CurSprName[ind];
            if (tarIndex > 0)
            {
                m_SprHp3.gameObject.SetActive(true);
                m_SprHp3.spriteName = CurSprName[(ind + 1) % 2];
            }
            else
            {
                m_SprHp3.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hides all three fills and shows a clone of the trailing fill instead. The clone is
    /// left-pivoted, full and blue. This object's own sprite fill is saved to m_ScaleBak and then
    /// forced to full.
    /// </summary>
    public void CreateBarAnim()
    {
        if (m_BarAnim != null)
        {
            Destroy(m_BarAnim);
            m_BarAnim = null;
        }

        m_SprHp.gameObject.SetActive(false);
        m_SprHp2.gameObject.SetActive(false);
        m_SprHp3.gameObject.SetActive(false);
        m_BarAnim = Instantiate(m_SprHp2.gameObject);
        m_BarAnim.transform.parent = m_SprHp2.transform.parent;
        m_BarAnim.transform.localScale = Vector3.one;
        m_BarAnim.transform.localPosition = Vector3.zero;

        m_BarAnim.name = "skill";

        m_BarAnim.SetActive(true);
        m_BarAnim.GetComponent<UISprite>().pivot = UIWidget.Pivot.Left;
        m_BarAnim.GetComponent<UISprite>().fillAmount = 1;
        m_BarAnim.GetComponent<UISprite>().spriteName = SprName[4];

        SprLine = this.GetComponent<UISprite>();
        m_ScaleBak = SprLine.fillAmount;
        SprLine.fillAmount = 1;
    }

    public void ResetHpBarToNormalState()
    {
        DestroyBarAnim();
    }

    /// <summary>
    /// A positive scale animates the clone's width toward 106 × scale, so 0.5 gives 53. Zero or a
    /// negative scale shrinks it to 5 and then calls DestroyBarAnim.
    /// </summary>
    public void SetBarAnimScale(float scale)
    {
        if (scale > 0)
        {
            if (m_BarAnim != null)
            {
                iAction.AddAction(m_BarAnim, new ActionSprWidthChange(0.5f, 106 * scale, 15));
            }
        }
        else
        {
            if (m_BarAnim != null)
            {
                iAction.AddActionWithCallback(m_BarAnim, new ActionSprWidthChange(0.5f, 5, 15), delegate()
                {
                    DestroyBarAnim();
                });
            }
        }
    }

    /// <summary>
    /// Reactivates the front and trailing fills and sets both to mValue, so no trailing drain
    /// replays. The third fill stays hidden until a later layered setHP calls SetHPSprite.
    /// </summary>
    public void DestroyBarAnim()
    {
        if (m_BarAnim != null)
        {
            Destroy(m_BarAnim);
            m_BarAnim = null;
        }

        m_SprHp.gameObject.SetActive(true);
        m_SprHp2.gameObject.SetActive(true);

        m_SprHp.fillAmount = mValue;
        m_SprHp2.fillAmount = mValue;
    }

}
