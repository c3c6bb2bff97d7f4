/*
 * Places a guide finger and a pulsing light circle, taken from one prefab, onto other UI objects.
 * Awake caches and hides the finger, arrow and circle children; CreateArrow or setFingerTo then
 * moves the finger under a new holder object on the target, positions, rotates and shakes it,
 * shows the circle, and destroys this prefab's own object, leaving the reparented pieces behind. A
 * static last position lets each CreateArrow finger start where the previous one stopped, and
 * closeFinger and the getters reach the pieces after they have been moved.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_GameLvArrow : MonoBehaviour
{
	private GameObject m_LightCitcle;
	private GameObject m_LightArrow;
	private GameObject m_LightFinger;
    private GameObject m_FingerArrow;
    /// <summary>
    /// Static so it carries over between instances; holds the world position where the previous
    /// CreateArrow finger ended, starting at the origin.
    /// </summary>
    private static Vector3 m_FingerLastPos = new Vector3(0,0,0);
    /// <summary>
    /// Found by path in Awake, so "UI Root/Camera" must exist; used for the screen-space round trip
    /// that records where the finger ended.
    /// </summary>
    private Camera m_GameCamera;

    /// <summary>
    /// Each value maps to a fixed Z rotation in setFingerTo; TopLeft is the unrotated pose.
    /// </summary>
    public enum FingerDir
    {
        Top,
        TopLeft,
        Left,
        BottomLeft,
        Bottom,
        BottomRight,
        Right,
        TopRight,
    }

	public static List<string> GetResName()
	{
		var resList = new List<string>
		{
			"BattleChoose/UI_GameLvArrow"
			};

		return resList;
	}

	/// <summary>
	/// Caches the three children and hides them so nothing shows until a placement method runs.
	/// </summary>
	void Awake()
	{
        UICommon.ScreenAutoFit(gameObject, true);
        m_LightCitcle = transform.Find("guangxiao").gameObject;
		m_LightCitcle.SetActive(false);
		m_LightArrow = transform.Find("jiantou").gameObject;
		m_LightArrow.SetActive(false);
		m_LightFinger = transform.Find("shouzhi").gameObject;
		m_LightFinger.GetComponent<UISprite>().pivot = UIWidget.Pivot.TopLeft;
		m_LightFinger.SetActive(false);

        m_GameCamera = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
    }
	void Update()
	{
	}

	void zeroScale()
	{
		m_LightCitcle.transform.localScale = new Vector3(0, 0, 0);
	}

    /// <summary>
    /// Raises this panel ten above the depth UIManager assigns. A holder is created under pointObj,
    /// mirrored on x when arrowInfo.position is 1, and the finger is reparented to it with a reset
    /// transform. The circle goes under the same target at the unscaled pos2 and stays hidden until
    /// the finger arrives.
    /// </summary>
    public void  CreateArrow(GameObject pointObj,tbl_PlayerGuideArrow arrowInfo)
    {
        UIManager.SetDepth(gameObject);
        gameObject.GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth + 10;

        gameObject.SetActive(true);

        m_FingerArrow = new GameObject();
        m_FingerArrow.name = "shouzhi";
        m_FingerArrow.transform.parent = pointObj.transform;

        if (arrowInfo.position == 1)
        {
            m_FingerArrow.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            m_FingerArrow.transform.localScale = new Vector3(1, 1, 1);
        }
        iAction.ClearAction(m_FingerArrow);

        m_LightFinger.transform.parent = m_FingerArrow.transform;
        m_LightFinger.transform.localScale = new Vector3(1, 1, 1);
        m_LightFinger.transform.localPosition = new Vector3(0, 0, 0);
        m_LightFinger.transform.localEulerAngles = new Vector3(0, 0, 0);
        m_LightFinger.SetActive(true);
        m_LightFinger.GetComponent<UISprite>().enabled = true;
        m_LightFinger.GetComponent<UISprite>().depth = 101;
        m_LightFinger.GetComponent<UISprite>().pivot = UIWidget.Pivot.TopLeft;

        // 缩放比例
        float scaleSize = 1136.0f / UnityEngine.Screen.width;

        m_LightCitcle.transform.parent = m_FingerArrow.transform.parent;
        m_LightCitcle.transform.localScale = new Vector3(1, 1, 1);
        m_LightCitcle.transform.localPosition = new Vector3(arrowInfo.pos2[0], arrowInfo.pos2[1], 0);
        m_LightCitcle.GetComponent<UISprite>().depth = 101;
        m_LightCitcle.GetComponent<UISprite>().pivot = UIWidget.Pivot.Center ;
        m_LightCitcle.GetComponent<UISprite>().enabled = true;

        m_FingerArrow.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, arrowInfo.angle));

        // 上次位置的移动
        Vector3 startPos = m_FingerLastPos;
        // Starts from the world position saved by the previous arrow, so consecutive arrows appear
        // to travel from one step to the next.
        m_FingerArrow.transform.position = startPos;
        m_FingerArrow.transform.localPosition = m_FingerArrow.transform.localPosition;


        // The pos1 target is scaled by 1136 / Screen.width; on a 568 wide screen pos1 (100, 50)
        // becomes local (200, 100). A time of 0.01 or less places the finger at once instead of
        // animating.
        if (arrowInfo.time > 0.01f)
        {
            // 移动
            iAction.AddAction(m_FingerArrow, new ActionSequence(new ActionMoveTo(arrowInfo.time, new Vector3(arrowInfo.pos1[0] * scaleSize, arrowInfo.pos1[1] * scaleSize, 0)),
                    new ActionCallback(delegate ()
                    {
                        // Stores the end position through a world-to-screen-to-world round trip
                        // with the cached camera, as the start for the next arrow.
                        Vector3 finalPos = m_GameCamera.WorldToScreenPoint(m_FingerArrow.transform.position);
                        m_FingerLastPos = m_GameCamera.ScreenToWorldPoint(finalPos);

                        NGuiHelper.NGuiMoveShaker(m_LightFinger);

                        m_LightCitcle.SetActive(true);

                        NGuiHelper.NGuiZoomShaker(m_LightCitcle);
                    }
                )));

            // 旋转
            iAction.AddAction(m_FingerArrow, new ActionSequence(new ActionRotateTo(arrowInfo.time, Quaternion.Euler(new Vector3(0, 0, arrowInfo.angle)))));
        }
        else
        {
            m_FingerArrow.transform.localPosition = new Vector3(arrowInfo.pos1[0] * scaleSize, arrowInfo.pos1[1] * scaleSize, 0);
            m_FingerArrow.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, arrowInfo.angle));
            Vector3 finalPos = m_GameCamera.WorldToScreenPoint(m_FingerArrow.transform.position);
            m_FingerLastPos = m_GameCamera.ScreenToWorldPoint(finalPos);

            NGuiHelper.NGuiMoveShaker(m_LightFinger);

            m_LightCitcle.SetActive(true);

            NGuiHelper.NGuiZoomShaker(m_LightCitcle);

        }

        // Unity destroys the object at the end of the frame; the finger and circle were already
        // moved under pointObj, so they outlive this object, which only hosted them.
        Destroy(gameObject);
    }

	/// <summary>
	/// Same reparenting as CreateArrow but without movement: the holder under obj takes the given
	/// scale, a fixed rotation for fingerDir and the offset as its local position. The finger draws
	/// at depth 2001, just above the circle at 2000, which, when shown, sits on obj at the same
	/// offset under the name guangxiaoGameLv.
	/// </summary>
	public void setFingerTo(GameObject obj, Vector3 offset, Vector3 scale, FingerDir  fingerDir = FingerDir.TopLeft, bool isShowLight = true)
	{
        GameObject fingerObj = new GameObject();
        fingerObj.name = "shouzhi";
        fingerObj.transform.parent = obj.transform;
        fingerObj.transform.localScale = scale;

        // Stops actions already attached to the finger before it is reparented and shaken again.
        iAction.ClearAction(m_LightFinger);
        m_LightFinger.transform.parent = fingerObj.transform;
        m_LightFinger.transform.localScale = new Vector3(1,1,1);
        m_LightFinger.transform.localPosition = new Vector3(0, 0, 0);
        m_LightFinger.SetActive(true);
        m_LightFinger.GetComponent<UISprite>().enabled = true;
        m_LightFinger.GetComponent<UISprite>().depth =  2001;
        m_LightFinger.GetComponent<UISprite>().pivot = UIWidget.Pivot.TopLeft;

        switch(fingerDir)
        {
            case FingerDir.Top:
                fingerObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -20));
                break;
            case FingerDir.TopLeft:
                fingerObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                break;
            case FingerDir.Left:
                fingerObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 70));
                break;
            case FingerDir.BottomLeft:
                fingerObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 120));
                break;
            case FingerDir.Bottom:
                fingerObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 160));
                break;
            case FingerDir.BottomRight:
                fingerObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 200));
                break;
            case FingerDir.Right:
                fingerObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 300));
                break;
            case FingerDir.TopRight:
                fingerObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -60));
                break;
        }

        fingerObj.transform.localPosition = offset;

        NGuiHelper.NGuiMoveShaker(m_LightFinger);

        // 光效是否可见
        if (isShowLight)
        {
            iAction.ClearAction(m_LightCitcle);
            m_LightCitcle.transform.parent = obj.transform;
            m_LightCitcle.transform.localScale = new Vector3(1, 1, 1);
            m_LightCitcle.transform.localPosition = offset;
            m_LightCitcle.SetActive(true);
            m_LightCitcle.GetComponent<UISprite>().depth =  2000;
            m_LightCitcle.name = "guangxiaoGameLv";

            NGuiHelper.NGuiZoomShaker(m_LightCitcle);
        }


        // As in CreateArrow, only this host object goes; the finger and circle now live under obj.
        Destroy(gameObject);
	}

    /// <summary>
    /// Hides the pieces wherever they were reparented; they are not destroyed.
    /// </summary>
    public void closeFinger()
    {
        m_LightFinger.SetActive(false);
        m_LightCitcle.SetActive(false);
    }

    public GameObject GetFinger()
    {
        return m_LightFinger;
    }

    public GameObject GetCircle()
    {
        return m_LightCitcle;
    }

    void OnDestroy()
    {

    }
}
