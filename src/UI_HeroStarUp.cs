/*
 * Builds and refreshes a hero's star-up panel. Awake attaches the evolve and add-soul-stone
 * buttons to the shared UI_Hero object and clones six small star markers from a hidden template.
 * It also stores the evolution bar sprite, its full width and its count label on UI_Hero. Init
 * reads the hero's star count and the fragment counts already held on UI_Hero, then sizes the bar
 * and sets the label. For hero ids 10001 and 10003 it hides the bar and buttons and shows a morph
 * sub-panel that is loaded on first use.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_HeroStarUp:MonoBehaviour
{

    private GameObject m_SmallStar = null;
    private UI_HeroMorph m_HeroMorph = null;
    private List<GameObject> m_SmallStarsObj = new List<GameObject>();
	
	public static List<string> GetResName()
	{
		return new List<string>{
			"Hero/UI_HeroStarUp"
		};
	}

	void Awake ()
	{
		transform.Find("jhuexiengtiao").gameObject.SetActive(false);
		UI_Hero hero = UIManager.GetHero();
		hero.m_BtnEvo = transform.Find("btn/btn8n").gameObject;
		UIEventListener.Get(hero.m_BtnEvo).onClick = hero.BtnClick;
		hero.m_BtnAddSoulStone = transform.Find("baoshi/plus").gameObject;
		UIEventListener.Get(hero.m_BtnAddSoulStone).onClick = hero.BtnClick;

        m_SmallStar = transform.Find("yuanpan/xingxingweizhi/xing").gameObject;
        m_SmallStar.SetActive(false);

        // Six clones are made. Clone 0 takes the template's own position, and clones 1 to 5 take
        // the positions of children pos1 to pos5. The template stays hidden, so only the clones
        // are visible.
        for (int i = 0; i < 6; i++)
        {
            GameObject tempObj = GameObject.Instantiate(m_SmallStar);
            tempObj.transform.parent = m_SmallStar.transform.parent;
            tempObj.transform.localScale = new Vector3(1f, 1f, 1f);

            if (i == 0)
            {
                tempObj.transform.localPosition = m_SmallStar.transform.localPosition;
            }
            else
            {
                tempObj.transform.localPosition = transform.Find("yuanpan/xingxingweizhi/pos" + i).localPosition;
            }

            tempObj.SetActive(true);
            m_SmallStarsObj.Add(tempObj);
        }

		//进化石进度条
		hero.m_uiSprEvolutionBar = transform.Find("baoshi/bar/bar").GetComponent<UISprite>();
		// A left pivot makes width changes extend the bar to the right from a fixed left edge.
		// Storing m_BarWidth at this point keeps the full width, which Init scales down to show
		// progress.
		hero.m_uiSprEvolutionBar.pivot = UIWidget.Pivot.Left;
		hero.m_BarWidth = hero.m_uiSprEvolutionBar.width;
		GameObject posObj = null;
		// The "pos" child is created only when it is missing. In both cases it is reset to the
		// bar's local origin.
		if(hero.m_uiSprEvolutionBar.transform.Find("pos") == null)
		{
			posObj = new GameObject();
			posObj.transform.parent = hero.m_uiSprEvolutionBar.transform;
			posObj.transform.localScale = Vector3.one;
			posObj.name = "pos";
		}
		else 
		{
			posObj = hero.m_uiSprEvolutionBar.transform.Find("pos").gameObject;
		}
		posObj.transform.localPosition = new Vector3(0f, 0f, 0f);
		hero.m_uiLabelEvolutionCount = transform.Find("baoshi/bar/num").GetComponent<UILabel>();
	}
	
	public void Init(int heroid)
	{
		transform.Find("baoshi").gameObject.SetActive(true);
		transform.Find("btn").gameObject.SetActive(true);
		NTM_Hero tempData = HeroWrapper.GetHeroByID(heroid);
		SetStar(tempData.Star);

		// The fill ratio is current over needed, capped at 1. For example, 30 of 50 with a stored
		// width of 200 gives a bar 120 wide, and 60 of 50 still gives 200.
		UI_Hero hero = UIManager.GetHero();
		//情况不同的碎片状态
		NGuiHelper.SetSpriteWidth(hero.m_uiSprEvolutionBar, (int)(hero.m_BarWidth *Mathf.Min((float)hero.m_CurSpriteNum / hero.m_CurNeedSpriteNum, 1f)), 30);

        // Seven stars counts as the maximum. The add button and the evolve button's parent are
        // hidden, and the label shows the localized max text instead of a count.
        if (tempData.Star == 7)
        {
            //最高进化
            hero.m_BtnAddSoulStone.SetActive(false);
            hero.m_uiLabelEvolutionCount.text = GameData.GetLocalText("UI_Hero", "evolutionMax");
            hero.m_BtnEvo.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            hero.m_BtnAddSoulStone.SetActive(true);
            hero.m_uiLabelEvolutionCount.text = hero.m_CurSpriteNum + " / " + hero.m_CurNeedSpriteNum;
            hero.m_BtnEvo.transform.parent.gameObject.SetActive(true);
        }

		//显示进化形态
		if(heroid == 10001 || heroid == 10003)
		{
			// The morph panel is loaded once through a coroutine and is parented here inside the
			// load callback. Later calls reuse it, reactivating it and re-running InitData.
			if(m_HeroMorph == null)
			{
				StartCoroutine(UICommon.LoadUIRes(UI_HeroMorph.GetResName(), new LoadAssetBundle_Callback(()=>{
					m_HeroMorph = UIManager.GetHeroMorph();
					m_HeroMorph.InitData();
					m_HeroMorph.transform.parent = this.transform;
				})));	
			}
			else 
			{
				m_HeroMorph.gameObject.SetActive(true);
				m_HeroMorph.InitData();
			}
			// These two objects were switched on at the top of Init, so for these hero ids the
			// morph view replaces the bar and the evolve button.
			transform.Find("baoshi").gameObject.SetActive(false);
			transform.Find("btn").gameObject.SetActive(false);
		}
		else 
		{
			if(m_HeroMorph != null) 
			{
				m_HeroMorph.gameObject.SetActive(false);
			}
		}
	}

    /// <summary>
    /// Values of 7 or more show the big star and cap the small stars at six. For example, stars = 4
    /// activates the "kong" child on markers 0 to 3 and deactivates it on markers 4 and 5.
    /// </summary>
    private void SetStar(int stars)
    {
        //大星星
        transform.Find("yuanpan/daxingxing").gameObject.SetActive(false);
        int tempStar = stars;
        if (tempStar >= 7)
        {
            tempStar = 6;
            transform.Find("yuanpan/daxingxing").gameObject.SetActive(true);
        }

        //小星星
        for (int i = 0; i < m_SmallStarsObj.Count; i++)
        {
            m_SmallStarsObj[i].transform.Find("kong").gameObject.SetActive(false);
            if (i + 1 <= tempStar)
            {
                m_SmallStarsObj[i].transform.Find("kong").gameObject.SetActive(true);
            }
        }
    }

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
