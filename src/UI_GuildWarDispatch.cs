/*
 * A popup that moves a team from its current site point to one of the other three of four points.
 * InitUI must run before any apply button is clicked. It fills m_SitePointList with the points
 * other than curType and stores the current point and leader. Each of the three buttons wired in
 * Awake sends its own slot's point through dispatchTeam.
 */
using UnityEngine;

public class UI_GuildWarDispatch : MonoBehaviour
{
    /// <summary>
    /// Holds the three target points, in ascending order, that differ from the current point.
    /// </summary>
    private int[] m_SitePointList = new int[3];
    private int m_CurPoint = 0;
    private int m_Leader = 0;

    void Awake()
    {
        UICommon.ScreenAutoFit(gameObject);
        UIManager.GrayShade(-1,gameObject, 0.7f);
        UIEventListener.Get(transform.Find("guanbi").gameObject).onClick = delegate(GameObject _obj)
        {
            UIManager.DestroyGuildWarDispatch();
        };
        UIEventListener.Get(transform.Find("apply/apply_btn").gameObject).onClick = delegate(GameObject _obj)
        {
            dispatchTeam(m_SitePointList[0]);
        };
        UIEventListener.Get(transform.Find("apply1/apply_btn").gameObject).onClick = delegate(GameObject _obj)
        {
            dispatchTeam(m_SitePointList[1]);
        };
        UIEventListener.Get(transform.Find("apply2/apply_btn").gameObject).onClick = delegate(GameObject _obj)
        {
            dispatchTeam(m_SitePointList[2]);
        };
    }

    public void InitUI(int curType,int leader)
    {
        int index = 0;
        // Example: curType 2 gives [0, 1, 3]. A curType outside 0 to 3 gives [0, 1, 2], because
        // the index check stops the loop once three slots are filled.
        for (int i = 0; i < 4; ++i)
        {
            if (i != curType && index < m_SitePointList.Length)
            {
                m_SitePointList[index] = i;
                ++index;
            }
        }
        m_CurPoint = curType;
        m_Leader = leader;
    }
    private void dispatchTeam(int sitepoint)
    {
        // The request carries the leader, the source point and the target point. The window closes
        // only on HttpResult.Success and stays open on failure.
        HttpCmd cmd = HttpCmd.CmdChangeSitePoint(PlayerData.PID,m_Leader,m_CurPoint,sitepoint);
        UIManager.GetCoroutineHost().StartCoroutine(HttpBase.SendMsg(cmd, (HttpResult ret, string strJson) =>
        {
            Debug.Log("Login: " + strJson);
            if (ret == HttpResult.Success)
            {
                //更换界面
                UIManager.DestroyGuildWarDispatch();
            }
        }, 0, 6f, true));
    }
}
