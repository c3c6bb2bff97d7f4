/*
 * Drives the battle camera: touch drags turn a yaw angle within a clamped range around a base
 * orientation, and each LateUpdate places the camera behind a target transform using that yaw.
 * InitData must run first, since it sets the camera, finds the target and records the base angles;
 * until then LateUpdate does nothing. Zoom, follow, shake and reset effects run as iAction actions
 * on the camera and target objects. The instance registers itself as Battle_Manager.CameraMgr
 * while alive.
 */
using UnityEngine;
using System.Collections;

public class Battle_CameraMgr : MonoBehaviour
{
    private static float s_AngleRange = 50f;
    private static float s_AngleRangeBoss = 20f;
    private static float s_Factor = 1.0f;
    /// <summary>
    /// Screen width relative to 1136 pixels, read once when the class initializes; at width 1136
    /// one pixel of drag turns one degree, while at 2272 it takes two pixels.
    /// </summary>
    private static float s_AdjustFactor = Screen.width / 1136f;

    private bool m_BattleCameraCenterFlag = true;
    public float m_TargetDistCenter = 58f;
    public float m_TargetDistEdge = 54f;
    private float m_FovBak;
    private float m_TweenTime;
    private Vector3 m_RotEulerTarget;
    private Vector3 m_RotEulerNow;
    private Vector3 m_RotEulerBak;
    private Vector3 m_RotEulerFollowUpBak;

    private Vector3 m_TargetPosBak;
    private Vector3 m_TargetPosBakRound;

    private bool m_MoveCamera;
    private Camera m_MainCamera;
    private Transform m_CameraTarget;

	public Transform CameraTarget {
		get { return m_CameraTarget; }
	}

    void Awake()
    {
        Battle_Manager.CameraMgr = this;

        // Handlers are removed in OnDestroy so EasyTouch does not call into a destroyed camera
        // manager.
        EasyTouch.On_TouchDown += OnTouchDown;
        EasyTouch.On_TouchStart += OnTouchStart;
    }

    void OnDestroy()
    {
        EasyTouch.On_TouchDown -= OnTouchDown;
        EasyTouch.On_TouchStart -= OnTouchStart;

        Battle_Manager.CameraMgr = null;
    }

    void OnTouchStart(Gesture gesture)
    {
		if (!gameObject.activeInHierarchy)
			return;

        m_MoveCamera = false;

        RaycastHit hit;
        Ray ray = UIManager.GetUICamera().ScreenPointToRay(gesture.position);

        // If the ray misses, hit stays default with a null collider, so the drag is allowed; a
        // touch that starts on the GUI layer blocks rotation until the next touch start.
        Physics.Raycast(ray, out hit);
        if (hit.collider != null && hit.collider.gameObject.layer == LayerMask.NameToLayer("GUI"))
        {
            return;
        }

        m_MoveCamera = true;
    }


    public float AdjustFactor {
        // Yaw offset from base as a fraction of 50 degrees: within -1 to 1 under drag clamping,
        // within 0.4 either way in boss mode, and up to 1.2 during follow-up rotation.
        get { return (m_RotEulerNow.y - m_RotEulerBak.y) / s_AngleRange; }
    }

	public void SwitchCamera ()
    {
		m_BattleCameraCenterFlag = !m_BattleCameraCenterFlag;
        // Stored via bool.ToString, which InitData compares against "True" when reading it back.
        GameSetting.SetValueCommon("Battle", "CameraView", m_BattleCameraCenterFlag.ToString(), true);
		SwitchCameraCenter(m_BattleCameraCenterFlag);
	}

	public void SwitchCameraCenter(bool flag)
    {
		m_BattleCameraCenterFlag = flag;
        m_TweenTime = 0.8f;
        if (m_BattleCameraCenterFlag) {
			m_RotEulerTarget = m_RotEulerBak;
		} else {
			m_RotEulerTarget.y = m_RotEulerBak.y + s_AngleRange;
		}
	}

    void OnTouchDown(Gesture gesture)
    {
		if (!gameObject.activeInHierarchy)
				return;
		if (!m_MoveCamera)
			return;

        m_RotEulerNow.y += gesture.deltaPosition.x / (s_Factor * s_AdjustFactor);
        if (BattleDisp_Util.IsModeBoss) {
            m_RotEulerNow.y = Mathf.Clamp(m_RotEulerNow.y, m_RotEulerBak.y - s_AngleRangeBoss, m_RotEulerBak.y + s_AngleRangeBoss);
        } else {
            m_RotEulerNow.y = Mathf.Clamp(m_RotEulerNow.y, m_RotEulerBak.y - s_AngleRange, m_RotEulerBak.y + s_AngleRange);
        }
	}

	void LateUpdate()
    {
		if (m_MainCamera == null)
			return;

        // Tween value
        if (m_TweenTime > 0f) {
            // Covering dt/remaining of the gap each frame gives linear motion: with 0.8 s left and
            // a 0.1 s frame, 12.5% of the gap is covered, and the last frame snaps to the target.
            float percent = Time.deltaTime / m_TweenTime;
            m_TweenTime = Mathf.Max(m_TweenTime - Time.deltaTime, 0f);
            if (m_TweenTime <= 0f) {
                m_RotEulerNow.y = m_RotEulerTarget.y;
            } else {
                m_RotEulerNow.y = m_RotEulerTarget.y * percent + m_RotEulerNow.y * (1 - percent);
            }
        }

		// Example: a yaw 25 degrees off base gives factor 0.5, distance Lerp(58, 54, 0.5) = 56 and
		// an extra offset of (0, 1, 3.5).
		float targetDist = Mathf.Lerp(m_TargetDistCenter, m_TargetDistEdge, Mathf.Abs (AdjustFactor));
		m_MainCamera.transform.position = m_CameraTarget.position
			+ new Vector3 (0f, 2f, 7f) * AdjustFactor
			- Quaternion.Euler (m_RotEulerNow) * new Vector3 (0f, 0f, targetDist);
		m_MainCamera.transform.eulerAngles = m_RotEulerNow;
	}


    public void FollowUpRotate(bool startFlag)
    {
        StartCoroutine(_FollowUpRotate(startFlag));
    }

    IEnumerator _FollowUpRotate(bool startFlag)
    {
        if (startFlag) {
            m_RotEulerFollowUpBak = m_RotEulerNow;
        }

        // A start call saves the current angles and turns to base yaw plus 20; an end call turns
        // back to the saved yaw, which is the zero vector if no start call ever ran.
        var angTarget = startFlag ? (m_RotEulerBak.y + 20f) : m_RotEulerFollowUpBak.y;

        for (int i = 0; i < 8; ++i) {
            // Halving the gap each frame leaves 1/256 of it after eight frames, and the final
            // assignment then snaps exactly.
            m_RotEulerNow.y = m_RotEulerNow.y * 0.5f + angTarget * 0.5f;
            m_RotEulerNow.y = Mathf.Clamp(m_RotEulerNow.y, m_RotEulerBak.y - 60f, m_RotEulerBak.y + 60f);
            yield return null;
        }

        m_RotEulerNow.y = angTarget;
    }

    public void RoundStart()
    {
        m_TargetPosBakRound = m_CameraTarget.position;
    }

    public void InitData(Camera mainCamera, float view = -1, bool previewMode = false)
    {
        m_MainCamera = mainCamera;
        m_CameraTarget = m_MainCamera.transform.parent.Find("CameraTarget");
        m_BattleCameraCenterFlag = GameSetting.GetValueCommon("Battle", "CameraView") == "True";

		m_FovBak = view > 0 ? view : mainCamera.fieldOfView;

		// In boss mode the base rotation looks from the camera to the target and the center
		// distance becomes their separation; otherwise the current rotation is used with pitch
		// forced to 25.5.
		var lookat = m_CameraTarget.position - m_MainCamera.transform.position;
        if (BattleDisp_Util.IsModeBoss) {
            m_RotEulerBak = Quaternion.LookRotation(lookat).eulerAngles;
        } else {
            m_RotEulerBak = mainCamera.transform.eulerAngles;
            m_RotEulerBak.x = 25.5f;
        }
		m_RotEulerTarget = m_RotEulerBak;
		m_RotEulerNow = m_RotEulerBak;

        if (!m_BattleCameraCenterFlag && !BattleDisp_Util.IsModeBoss) {
            m_RotEulerNow.y = m_RotEulerBak.y + s_AngleRange;
        }
        
        if (BattleDisp_Util.IsModeBoss) {
            m_TargetDistCenter = lookat.magnitude;
        }
        else if (previewMode) {
            // Non-boss modes shift the target along world z, by -2 in preview mode and +23
            // otherwise, each time InitData runs.
            m_CameraTarget.position += new Vector3(0, 0, -2);
        }
        else {
            m_CameraTarget.position += new Vector3(0, 0, 23);
        }
	}

    public void MoveAnim(Transform trans1, Transform trans2, float fovScale, float fovTime, Vector3 offset)
    {
		iAction.ClearAction(m_MainCamera.gameObject, false);
		iAction.ClearAction(m_CameraTarget.gameObject, false);

		iAction.AddAction(m_MainCamera.gameObject, new ActionCameraFov(fovTime, m_FovBak * fovScale));
		iAction.AddAction(m_CameraTarget.gameObject, new ActionFollow(999, fovTime, trans1, trans2, offset));
    }

    public void MoveAnim(Vector3 target, MoveAnimMode mode, bool isPlay)
    {
		float fovScale = 0.5f;
		if (mode == MoveAnimMode.HeroInEffect)
			fovScale = 0.6f;
		else if (mode == MoveAnimMode.SkillMove)
			fovScale = 0.4f;
		
        m_MainCamera.gameObject.SetActive(true);

        m_MainCamera.fieldOfView = m_FovBak;
        m_CameraTarget.position = target;

		// Clearing first keeps earlier zoom or follow actions from running alongside the new one.
		iAction.ClearAction(m_MainCamera.gameObject, false);
		iAction.ClearAction(m_CameraTarget.gameObject, false);
		iAction.AddAction(m_MainCamera.gameObject, new ActionCameraFov (0.1f, m_FovBak * fovScale));
    }

    public void StopAnim(float time = 0)
    {
		iAction.ClearAction(m_MainCamera.gameObject, false);
		iAction.ClearAction(m_CameraTarget.gameObject, false);

		if (time <= 0) {
            m_MainCamera.fieldOfView = m_FovBak;
            // Restores the position saved by RoundStart, so RoundStart must have run this round.
            m_CameraTarget.position = m_TargetPosBakRound;
        }
        else {
			iAction.AddAction(m_MainCamera.gameObject, new ActionCameraFov(time, m_FovBak));
			iAction.AddAction(m_CameraTarget.gameObject, new ActionMoveToGlobal(time, m_TargetPosBakRound));

			// After the timed tweens, this callback snaps FOV and position to their exact end
			// values.
			var seq = new ActionSequence(new ActionBase[] {
				new ActionInterval(time),
				new ActionCallback(() => {
					m_MainCamera.fieldOfView = m_FovBak;
					m_CameraTarget.position = m_TargetPosBakRound;
				})
			});
			iAction.AddAction(m_MainCamera.gameObject, seq);
        }
    }

	public void StartShake (float time, float intensity)
	{
		var action = iAction.FindAction (m_CameraTarget.gameObject, "actionShake");
		// An active shake is removed and the target is put back at its pre-shake position, so the
		// newly saved base position is not a shaken one.
		if (action != null) {
			iAction.RemoveAction (m_CameraTarget.gameObject, action);
			m_CameraTarget.position = m_TargetPosBak;
		}

		m_TargetPosBak = m_CameraTarget.position;
		var shakeAction = new ActionShake (time, new Vector3(intensity / 2, intensity, 0), 0.95f);
		shakeAction.name = "actionShake";
		iAction.AddAction (m_CameraTarget.gameObject, shakeAction);
    }

    public void ClearAnim()
    {
		iAction.ClearAction(m_CameraTarget.gameObject, false);
    }
}
