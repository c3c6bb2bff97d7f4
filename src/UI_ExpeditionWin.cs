/*
 * Builds and animates the victory window shown after an expedition battle. CreateUI loads the
 * assets in GetResName, then gets the window from UIManager and calls initData. initData fills in
 * the opponent's head panel, places lit and unlit stars by the star count, fits each lit star with
 * a burst sprite and an animation, lays out the four reward rows, and starts doBattleWin.
 * doBattleWin waits for the popup to finish, then ShowStar reveals the lit stars in m_LightStar
 * one by one, and each reveal runs PlayCircleAim for a camera shake and a frame-by-frame burst.
 * OnDestroy releases the same asset list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_ExpeditionWin : MonoBehaviour
{
    /// <summary>
    /// Lit stars in reveal order. The scene's own lit star is always added first, then initData
    /// adds zero to two copies, so this holds one to three entries.
    /// </summary>
    private List<GameObject> m_LightStar = new List<GameObject>();
    /// <summary>
    /// Counts the stars ShowStar has finished revealing; doBattleWin waits until it reaches
    /// m_LightStar.Count.
    /// </summary>
    private int m_ShowStarOver = 0;
    /// <summary>
    /// Seconds between star reveals. This equals the 0.17 s plus 0.33 s delay in PlayCircleAim, so
    /// each star's burst appears just as the next star starts.
    /// </summary>
    private static float m_ShowStarInterver = 0.5f;

    /// <summary>
    /// setStarAnim reads the second and third entries from the asset dictionary, so they must be
    /// loaded here before initData runs.
    /// </summary>
    public static List<string> GetResName()
    {
        return new List<string>() 
               { 
                   "Expedition/UI_ExpeditionWin",
                   "Anim/daxingxing",
                   "Icons/Equip/CircleAnim",
               };
    }

    /// <summary>
    /// star sets how many stars light up: 1 or 2 light that many, and any other value lights three.
    /// The other arguments fill the head panel and the reward rows.
    /// </summary>
    public static void CreateUI(int star, string name, int id, int frame, int money, int honor, int crystal, int recover)
    {
        UIManager.GetCoroutineHost().StartCoroutine(UICommon.LoadUIRes(GetResName(), delegate()
        {
            UI_ExpeditionWin UI = UIManager.GetExpeditionWin();

            UI.initData(star, name, id, frame, money, honor, crystal, recover);
        }));
    }


    #region Awake Init
    void Awake()
    {

        List<UIAnchor> anchorList = new List<UIAnchor>();
        // The UIAnchor on jixumaoxian is removed before the screen anchoring runs.
        Destroy(transform.Find("jixumaoxian").gameObject.GetComponent<UIAnchor>());

        UICommon.SetAnchorPosByScreen(anchorList, gameObject);

        UIManager.GrayShadeBg(-1, gameObject, 0.7f);

        // Both beishu markers start hidden; the honor row in initData turns on at most one of
        // them.
        transform.Find("jiemian/beishu1").gameObject.SetActive(false);
        transform.Find("jiemian/beishu2").gameObject.SetActive(false);

        UIEventListener.Get(transform.Find("jixumaoxian/zhizuoyici").gameObject).onClick =
            delegate(GameObject _obj)
            {
                // The window is destroyed before the home screen opens.
                UIManager.DestroyExpeditionWin();
                Battle_Manager.OpenHome();
            };

    }
    #endregion

    //星星特效设置
    private void setStarAnim(GameObject starObj)
    {
        // Adds a 200×200 child sprite named "bomb" at the star's widget depth, and readies the
        // "Anim/daxingxing" clip without playing it. starObj must carry a UIWidget. ShowStar and
        // PlayCircleAim look the child up by the name "bomb".
        UIAtlas atlas = UICommon.GetAssetFromDict("Icons/Equip/CircleAnim").GetComponent<UIAtlas>();

        GameObject bomb = new GameObject();
        bomb.name = "bomb";
        bomb.transform.parent = starObj.transform;
        bomb.transform.localScale = new Vector3(1f, 1f, 1f);
        bomb.transform.localPosition = new Vector3(0, 0, 0);

        UISprite smokeSprite = bomb.AddComponent<UISprite>();
        smokeSprite.depth = starObj.GetComponent<UIWidget>().depth;
        smokeSprite.SetDimensions(200, 200);
        smokeSprite.atlas = atlas;

        // A star may already carry an Animation component, so one is added only when it is
        // missing.
        if (starObj.GetComponent<Animation>() == null)
        {
            starObj.AddComponent<Animation>();
        }
        Animation anim = starObj.GetComponent<Animation>();
        anim.clip = UICommon.GetAssetFromDict<AnimationClip>("Anim/daxingxing");
        anim.AddClip(anim.clip, anim.clip.name);
        anim.playAutomatically = false;
    }

    void initData(int star, string name, int id, int frame, int money, int honor, int crystal, int recover)
    {
        transform.Find("jiemian/qiangduo/touxiang/touxiang1/wanjiamingzi_wenzi").GetComponent<UILabel>().text = name;
        NGuiHelper.ChangeIconByID(transform.Find("jiemian/qiangduo/touxiang/touxiang1/touxiang_icon").GetComponent<UISprite>(), id);
        NGuiHelper.ChangeItemSmallFrameByRare(transform.Find("jiemian/qiangduo/touxiang/touxiang1/youxiangkuang_icon").GetComponent<UISprite>(), frame);
        NGuiHelper.ChangeIconBackground(transform.Find("jiemian/qiangduo/touxiang/touxiang1/yingxiangtouxiang_di").GetComponent<UISprite>(), id);

        // heidaxingxing is the hidden template for unlit stars. The scene's lit star is moved into
        // a new holder placed at its old position, and it sits at the holder's origin.
        GameObject baseObj = transform.Find("daxingxing/heidaxingxing").gameObject; baseObj.SetActive(false);
        GameObject light_heidaxingxing = transform.Find("daxingxing/daxingxing").gameObject;

        GameObject daxingxingFa = new GameObject();
        daxingxingFa.transform.parent = light_heidaxingxing.transform.parent;
        daxingxingFa.transform.localScale = new Vector3(1f, 1f, 1f);
        daxingxingFa.transform.localPosition = light_heidaxingxing.transform.localPosition;
        light_heidaxingxing.transform.parent = daxingxingFa.transform;
        light_heidaxingxing.transform.localPosition = new Vector3(0f, 0f, 0f);

        m_LightStar.Add(light_heidaxingxing);

        GameObject star1, star2;
        // Trace: star 1 gives two visible unlit copies, so there is 1 lit star. Star 2 gives a
        // hidden lit copy at pos1 and an unlit copy at pos2, so there are 2. Any other value gives
        // two hidden lit copies, so there are 3. Lit copies stay hidden until ShowStar activates
        // them.
        if (star == 1)
        {
            star1 = Instantiate(baseObj);
            star2 = Instantiate(baseObj);

            star1.SetActive(true); star2.SetActive(true);
        }
        else if (star == 2) 
        {
            star1 = Instantiate(light_heidaxingxing);
            star2 = Instantiate(baseObj);

            star1.SetActive(false); star2.SetActive(true);

            m_LightStar.Add(star1);
        }
        else
        {
            star1 = Instantiate(light_heidaxingxing);
            star2 = Instantiate(light_heidaxingxing);
            m_LightStar.Add(star1); m_LightStar.Add(star2);

            star1.SetActive(false); star2.SetActive(false);
        }
        star1.transform.parent = transform.Find("daxingxing/pos1");
        star1.transform.localScale = new Vector3(1f, 1f, 1f);
        star1.transform.localPosition = new Vector3(0, 0, 0);
        star2.transform.parent = transform.Find("daxingxing/pos2");
        star2.transform.localScale = new Vector3(1f, 1f, 1f);
        star2.transform.localPosition = new Vector3(0, 0, 0);

        //star爆炸
        for (int i = 0; i < m_LightStar.Count; i++)
        {
            // Every lit star, including the original, gets its burst child and animation clip
            // before the reveal.
            setStarAnim(m_LightStar[i]);
        }

        GameObject baseShuxing = transform.Find("jiemian/qiangduo/huodeshuxing").gameObject;
        // Row spacing comes from weizhi2 minus the first row's y. For example, with the first row
        // at y 0 and weizhi2 at -50, rows 0 to 3 sit at 0, -50, -100 and -150.
        float yGap = transform.Find("jiemian/qiangduo/weizhi2").localPosition.y - transform.Find("jiemian/qiangduo/huodeshuxing").localPosition.y;
        for (int i = 0; i < 4; i++)
        {
            GameObject shuxingObj;
            if (i == 0)
            {
                // Row 0 reuses the scene object, and rows 1 to 3 are copies under the same parent.
                shuxingObj = baseShuxing;
            }
            else
            {
                shuxingObj = Instantiate(baseShuxing);
                shuxingObj.transform.parent = baseShuxing.transform.parent;
                shuxingObj.transform.localScale = new Vector3(1f, 1f, 1f);
                shuxingObj.transform.localPosition = transform.Find("jiemian/qiangduo/huodeshuxing").localPosition + new Vector3(0f, i * yGap, 0f);
            }

            switch (i)
            {
                //荣誉
                case 0:
                    {
                        shuxingObj.transform.Find("shuxing").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ExpeditionWin", "Honor");
                        // The honor row also picks the beishu marker: beishu2 for star above 2 and
                        // beishu1 for exactly 2. Star 0 or below 2 shows neither, even though it
                        // lights three stars.
                        if (star > 2)
                        {
                            transform.Find("jiemian/beishu2").gameObject.SetActive(true);
                        }
                        else if (star > 1)
                        {
                            transform.Find("jiemian/beishu1").gameObject.SetActive(true);
                        }
                        shuxingObj.transform.Find("shuzhi").GetComponent<UILabel>().text = "+" + honor.ToString();
                        shuxingObj.transform.Find("team").gameObject.SetActive(true);
                        shuxingObj.transform.Find("money").gameObject.SetActive(false);
                        shuxingObj.transform.Find("suipian_icon").gameObject.SetActive(false);
                        shuxingObj.transform.Find("jijiuxiang").gameObject.SetActive(false);

                    }
                    break;

                //金钱
                case 1:
                    {
                        shuxingObj.transform.Find("shuxing").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ExpeditionWin", "Money");
                        shuxingObj.transform.Find("shuzhi").GetComponent<UILabel>().text = "+" + money.ToString();
                        shuxingObj.transform.Find("team").gameObject.SetActive(false);
                        shuxingObj.transform.Find("money").gameObject.SetActive(true);
                        shuxingObj.transform.Find("suipian_icon").gameObject.SetActive(false);
                        shuxingObj.transform.Find("jijiuxiang").gameObject.SetActive(false);

                    }
                    break;
                //水晶
                case 2:
                    {
                        shuxingObj.transform.Find("shuxing").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ExpeditionWin", "crystal");
                        shuxingObj.transform.Find("shuzhi").GetComponent<UILabel>().text = "+" + crystal.ToString();
                        shuxingObj.transform.Find("team").gameObject.SetActive(false);
                        shuxingObj.transform.Find("money").gameObject.SetActive(false);
                        shuxingObj.transform.Find("suipian_icon").gameObject.SetActive(true);
                        shuxingObj.transform.Find("jijiuxiang").gameObject.SetActive(false);

                    }
                    break;
                //急救箱
                case 3:
                    {
                        shuxingObj.transform.Find("shuxing").GetComponent<UILabel>().text = GameData.GetLocalText("UI_ExpeditionWin", "recover");
                        shuxingObj.transform.Find("shuzhi").GetComponent<UILabel>().text = "+" + recover.ToString();
                        shuxingObj.transform.Find("team").gameObject.SetActive(false);
                        shuxingObj.transform.Find("money").gameObject.SetActive(false);
                        shuxingObj.transform.Find("suipian_icon").gameObject.SetActive(false);
                        shuxingObj.transform.Find("jijiuxiang").gameObject.SetActive(true);

                        // The recover row is filled in first, then hidden when recover is zero or
                        // negative, which leaves a gap in its slot.
                        if (recover <= 0)
                        {
                            shuxingObj.SetActive(false);
                        }

                    }
                    break;

                default:
                    break;
            }
        }
        // Started last, so all stars and rows exist before the reveal begins.
        StartCoroutine(doBattleWin());
    }

    void Start()
    {

    }

    #region Update

    void Update()
    {
        // The escape callback is registered every frame with an empty body.
        UIManager.SetEscapeCallback<UI_ExpeditionWin>(delegate()
        {

        });

    }
    #endregion

    #region coroutines

    private IEnumerator doBattleWin()
    {
        bool popUpOver = false;
        // The popup callback sets a local flag, and the loop below polls it once per frame.
        NGuiHelper.NGuiPopup(gameObject, new ActionCallback(delegate()
        {
            popUpOver = true;
        }));

        while (!popUpOver)
        {
            yield return null;
        }

		// ShowStar runs on UIManager's coroutine host, and this coroutine waits for it to
		// complete.
		yield return UIManager.GetCoroutineHost().StartCoroutine(ShowStar());

        while (m_ShowStarOver < m_LightStar.Count)
        {
            yield return null;
        }

    }


    private IEnumerator ShowStar()
    {
        int i = 0;
        while (i < m_LightStar.Count)
        {
            // Each star is activated, its clip plays once, and its burst child is hidden until
            // PlayCircleAim shows it.
            m_LightStar[i].SetActive(true);
            m_LightStar[i].animation.Play();
            m_LightStar[i].animation.wrapMode = WrapMode.Once;
            m_LightStar[i].transform.Find("bomb").gameObject.SetActive(false);

            // Sound names run "BattleWin_Star_1" up to "_3" in reveal order.
            Tools.PlaySoundByObjPath("BattleWin_Star_" + (i + 1));
            StartCoroutine(PlayCircleAim(m_LightStar[i]));
            yield return new WaitForSeconds(m_ShowStarInterver);

            // The counter moves only after the interval, so it reaches the star count half a
            // second after the last reveal.
            m_ShowStarOver++;
            i++;
        }
    }

    private IEnumerator PlayCircleAim(GameObject obj)
    {
        yield return new WaitForSeconds(0.17f);
        // The UI camera shakes 0.17 s into a star's reveal.
        iAction.AddAction(UIManager.GetUICamera().gameObject, new ActionShake(0.3f, new Vector3(11.2f, 11.2f, 11.2f), 1f));
        yield return new WaitForSeconds(0.33f);
        obj.transform.Find("bomb").gameObject.SetActive(true);
        // Frames 1 to 18 of the CircleAnim atlas are shown about 0.0174 s apart (25/1440 s), so
        // the burst lasts about 0.31 s.
        int index = 1;
        while (index < 19)
        {
            obj.transform.Find("bomb").GetComponent<UISprite>().spriteName = index.ToString();
            yield return new WaitForSeconds(1.0f / 24f * 25f / 60f);
            index++;
        }
    }
    #endregion


    void OnDestroy()
    {
        // Unregisters the window from UIManager and releases exactly the list that CreateUI
        // loaded.
        UIManager.RemoveDict<UI_ExpeditionWin>();
        UICommon.ReleaseAssetFromDict(GetResName());
    }
}
