/*
 * Full-screen transitions between two textures, each backed by a prefab whose UITexture material
 * does the blending. Init instantiates the prefab under the UI root, stretches the texture past
 * the screen, adds a collider and binds both textures, and subclasses then write shape settings
 * into _ParamRect. Update feeds the progress ratio and duration into _Param every tick. IsDone
 * destroys the prefab once elapsed time reaches duration. ActionTransitionRandom builds one of
 * twelve variants at random, with preset durations and settings.
 */
using UnityEngine;

public class ActionTransitionBase : ActionInterval
{
    protected Texture m_Texture1;
    protected Texture m_Texture2;
    public ActionTransitionBase(float duration)
    : base(duration)
    {
        isFixedUpdate = false;
    }

    protected void SetTexture(Texture tex1, Texture tex2)
    {
        m_Texture1 = tex1;
        m_Texture2 = tex2;
    }
}

public class ActionTransitionSimple : ActionTransitionBase
{
    protected GameObject m_Root;
    protected UITexture m_uiTex;

    public ActionTransitionSimple(float duration)
    : base(duration)
    {

    }

	/// <summary>
	/// Subclass constructors call this first. Their own _ParamRect writes check m_uiTex, so they
	/// are skipped when the prefab or its UITexture is missing.
	/// </summary>
	protected void Init(Texture tex1, Texture tex2, string prefabName)
	{
		m_Root = ResourceMgr.CreateGameObject(prefabName, UIManager.GetUIRoot().transform, false, false, true,false);

		if (m_Root != null)
		{
			m_uiTex = m_Root.GetComponent<UITexture>();
		}
		// With no UITexture nothing is sized or bound and Update does nothing, but IsDone still
		// destroys the root if one was created.
		if (m_uiTex != null)
		{
            Vector2 scale = UICommon.CaluAutoFitScale(true);
            // Sizes the texture in a 640-tall space, scales the width by screen aspect, divides
            // both by the fit scale and adds 2. For example, 1920x1080 with scale (1,1) gives
            // width ceil(1137.8)+2 = 1140 and height 642.
            var width = (int)Mathf.Ceil(640 * 1.0f / Screen.height * Screen.width / scale.x) + 2;
            var height = (int)Mathf.Ceil(640 * 1.0f / scale.y) + 2;
            m_uiTex.SetDimensions(width, height);

			BoxCollider boxCollider = m_uiTex.gameObject.AddComponent<BoxCollider>();
			// The collider size is fixed at 1136 by 640, whatever size was computed above.
			boxCollider.size = new Vector3(1136, 640, 1);

			SetTexture(tex1, tex2);

			// A null texture leaves that material slot as the prefab had it.
			if (m_Texture1 != null)
			{
				m_uiTex.material.SetTexture("_MainTex1", m_Texture1);
			}
			if (m_Texture2 != null)
			{
				m_uiTex.material.SetTexture("_MainTex2", m_Texture2);
			}
		}
	}

    public override void Update(float ratio)
    {
        if (m_uiTex != null)
        {
            // x carries progress and y the total duration; z and w are zero.
            Vector4 param = new Vector4(ratio, m_Duration, 0, 0);

            m_uiTex.material.SetVector("_Param", param);

            m_uiTex.gameObject.SetActive(false);
            m_uiTex.gameObject.SetActive(true);
        }
    }

    public override bool IsDone()
    {
        // IsDone also cleans up. The first call that finds elapsed at or past duration destroys
        // the root and clears both references. Later calls still return true without destroying
        // again, and Update then does nothing.
        bool ret = (m_Elapsed >= m_Duration);

        if (ret && m_Root != null)
        {
            Object.Destroy(m_Root);
            m_Root = null;
            m_uiTex = null;
        }

        return ret;
    }
}

/// <summary>
/// 直线
/// </summary>
public class ActionTransitionLine : ActionTransitionSimple
{
    public ActionTransitionLine(float duration, Texture tex1, Texture tex2)
    : base(duration)
    {
        // This variant only binds the two textures and writes no _ParamRect.
        Init(tex1, tex2, "Prefabs/Transition/Transition - Lines");
    }
}

/// <summary>
/// 水波纹
/// </summary>
public class ActionTransitionRipple : ActionTransitionSimple
{
    public ActionTransitionRipple(float duration, Texture tex1, Texture tex2, float centerX = 0.5f, float centerY = 0.5f)
    : base(duration)
    {
        Init(tex1, tex2, "Prefabs/Transition/Transition - Ripple");

        if (m_uiTex != null)
        {
            // x and y hold the center (0.5, 0.5 by default), z holds the screen aspect width over
            // height (about 1.78 at 1920x1080), and w holds a fixed 0.25.
            Vector4 param = new Vector4(centerX, centerY, 1.0f * Screen.width / Screen.height, 0.25f);
            m_uiTex.material.SetVector("_ParamRect", param);
        }
    }
}

/// <summary>
/// 时钟
/// </summary>
public class ActionTransitionClock: ActionTransitionSimple
{
    public ActionTransitionClock(float duration, Texture tex1, Texture tex2)
    : base(duration)
    {
        Init(tex1, tex2, "Prefabs/Transition/Transition - Clock");
    }
}

/// <summary>
/// 网格
/// </summary>
public class ActionTransitionGrid: ActionTransitionSimple
{
    public ActionTransitionGrid(float duration, Texture tex1, Texture tex2, int DivisionNum = 10)
    : base(duration)
    {
        Init(tex1, tex2, "Prefabs/Transition/Transition - Grid");

        if (m_uiTex != null)
        {
            Debug.Log("DivisionNum: " + DivisionNum);
            Vector4 param = new Vector4(DivisionNum, 0, 0, 0);
            m_uiTex.material.SetVector("_ParamRect", param);
        }
    }
}

/// <summary>
/// 横向百叶窗
/// </summary>
public class ActionTransitionShutterH : ActionTransitionSimple
{
    public ActionTransitionShutterH(float duration, Texture tex1, Texture tex2, int DivisionNum = 50)
    : base(duration)
    {
        Init(tex1, tex2, "Prefabs/Transition/Transition - ShutterH");

        if (m_uiTex != null)
        {
            Vector4 param = new Vector4(DivisionNum, 0, 0, 0);
            m_uiTex.material.SetVector("_ParamRect", param);
        }
    }
}

/// <summary>
/// 竖向百叶窗
/// </summary>
public class ActionTransitionShutterV: ActionTransitionSimple
{
    public ActionTransitionShutterV(float duration, Texture tex1, Texture tex2, int DivisionNum = 50)
    : base(duration)
    {
        Init(tex1, tex2, "Prefabs/Transition/Transition - ShutterV");

        if (m_uiTex != null)
        {
            Vector4 param = new Vector4(DivisionNum, 0, 0, 0);
            m_uiTex.material.SetVector("_ParamRect", param);
        }
    }
}

/// <summary>
/// 棋盘
/// </summary>
public class ActionTransitionChess : ActionTransitionSimple
{
    public ActionTransitionChess(float duration, Texture tex1, Texture tex2, int DivisionNum = 50)
    : base(duration)
    {
        Init(tex1, tex2, "Prefabs/Transition/Transition - Chess");

        if (m_uiTex != null)
        {
            Vector4 param = new Vector4(DivisionNum, 0, 0, 0);
            m_uiTex.material.SetVector("_ParamRect", param);
        }
    }
}

/// <summary>
/// 融化
/// </summary>
public class ActionTransitionDissolve : ActionTransitionSimple
{
    public ActionTransitionDissolve(float duration, Texture tex1, Texture tex2, int DivisionNum = 10)
    : base(duration)
    {
        Init(tex1, tex2, "Prefabs/Transition/Transition - Dissolve");

        if (m_uiTex != null)
        {
            Vector4 param = new Vector4(DivisionNum, 0, 0, 0);
            m_uiTex.material.SetVector("_ParamRect", param);
        }
    }
}

/// <summary>
/// 圆形收缩
/// </summary>
public class ActionTransitionCircleOpen : ActionTransitionSimple
{
    public ActionTransitionCircleOpen(float duration, Texture tex1, Texture tex2, float centerX = 0.5f, float centerY = 0.5f)
    : base(duration)
    {
        Init(tex1, tex2, "Prefabs/Transition/Transition - CircleOpen");

        if (m_uiTex != null)
        {
            // Same center, aspect and 0.25 layout as the ripple variant.
            Vector4 param = new Vector4(centerX, centerY, 1.0f * Screen.width / Screen.height, 0.25f);
            m_uiTex.material.SetVector("_ParamRect", param);
        }
    }
}

/// <summary>
/// 圆形展开
/// </summary>
public class ActionTransitionCircleClose : ActionTransitionSimple
{
    public ActionTransitionCircleClose(float duration, Texture tex1, Texture tex2, float centerX = 0.5f, float centerY = 0.5f)
    : base(duration)
    {
        Init(tex1, tex2, "Prefabs/Transition/Transition - CircleClose");

        if (m_uiTex != null)
        {
            Vector4 param = new Vector4(centerX, centerY, 1.0f * Screen.width / Screen.height, 0.25f);
            m_uiTex.material.SetVector("_ParamRect", param);
        }
    }
}

/// <summary>
/// 圆扇形
/// </summary>
public class ActionTransitionCircleShutter : ActionTransitionSimple
{
    public ActionTransitionCircleShutter(float duration, Texture tex1, Texture tex2, int DivisionNum = 10)
    : base(duration)
    {
        Init(tex1, tex2, "Prefabs/Transition/Transition - CircleShutter");

        if (m_uiTex != null)
        {
            // Unlike the other division-based variants, this one also passes the screen aspect in
            // z.
            Vector4 param = new Vector4(DivisionNum, 0, 1.0f * Screen.width / Screen.height, 0);
            m_uiTex.material.SetVector("_ParamRect", param);
        }
    }
}

/// <summary>
/// 时钟2
/// </summary>
public class ActionTransitionCircleClock : ActionTransitionSimple
{
    public ActionTransitionCircleClock(float duration, Texture tex1, Texture tex2, int DivisionNum = 8)
    : base(duration)
    {
        Init(tex1, tex2, "Prefabs/Transition/Transition - CircleClock");

        if (m_uiTex != null)
        {
            // Integer division halves the count before it becomes a float: 8 gives 4, and 7 gives
            // 3.
            Vector4 param = new Vector4(DivisionNum / 2, 0, 0, 0);
            m_uiTex.material.SetVector("_ParamRect", param);
        }
    }
}

public class ActionTransitionRandom
{
    public ActionTransitionRandom()
    { }

    /// <summary>
    /// Every create call replaces this value, so the field only keeps the most recent pick.
    /// </summary>
    private static int m_EffectIndex = Random.Range(0, 12);

    public static ActionTransitionSimple CreateActionTransitionRandom(Texture tex1, Texture tex2)
    {
        ActionTransitionSimple ret = null;

        // Random.Range with int bounds excludes the maximum, so the index runs from 0 to 11 and
        // each value has a case below.
        m_EffectIndex = Random.Range(0, 12);
        switch (m_EffectIndex % 12)
        {
            case 0:
                ret = new ActionTransitionLine(1.0f, tex1, tex2);
                break;
            case 1:
                // Ripple and the circle clock use duration 2.0; the other ten use 1.0.
                ret = new ActionTransitionRipple(2.0f, tex1, tex2, 0.5f, 0.5f);
                break;
            case 2:
                ret = new ActionTransitionClock(1.0f, tex1, tex2);
                break;
            case 3:
                ret = new ActionTransitionGrid(1.0f, tex1, tex2, 10);
                break;
            case 4:
                ret = new ActionTransitionShutterH(1.0f, tex1, tex2, 50);
                break;
            case 5:
                ret = new ActionTransitionChess(1.0f, tex1, tex2, 50);
                break;
            case 6:
                ret = new ActionTransitionDissolve(1.0f, tex1, tex2, 10);
                break;
            case 7:
                ret = new ActionTransitionCircleOpen(1.0f, tex1, tex2, 0.5f, 0.5f);
                break;
            case 8:
                ret = new ActionTransitionCircleClose(1.0f, tex1, tex2, 0.5f, 0.5f);
                break;
            case 9:
                ret = new ActionTransitionCircleShutter(1.0f, tex1, tex2, 10);
                break;
            case 10:
                ret = new ActionTransitionShutterV(1.0f, tex1, tex2, 50);
                break;
            case 11:	// circleclock
                ret = new ActionTransitionCircleClock(2.0f, tex1, tex2, 8);
                break;
        }

        return ret;
    }
}
