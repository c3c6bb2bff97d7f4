/*
 * Positions the town camera. In Walk it trails the player at a fixed offset and looks slightly
 * above them; in Talk it eases toward a framing around an NPC. It registers itself as
 * Town_Manager.CameraCtrl for its lifetime and keeps retrying to pick up the player as its target.
 * StateExecute runs every frame, while SetCameraTalk and SetCameraWalk switch states, which also
 * hides or shows characters through Town_Manager.SceneCtrl.
 */
using UnityEngine;

public class Town_CameraCtrl : MonoBehaviour
{
    private enum CameraState
    {
        Walk = 0,
        Talk
    }

    private struct TalkParam
    {
        public Vector3 position;
        public Vector3 target;
        public float fov;
    }

    private struct WalkParam
    {
        public Vector3 offset;      // 与主角的差值
        public float fov;
    }

    private GameObject m_Target;
    /// <summary>
    /// Lagged anchor that the Walk camera is placed from; it trails the player by at most 0.5
    /// units.
    /// </summary>
    private Vector3 m_TargetPos;

    private CameraState m_CurState = CameraState.Walk;

    private TalkParam m_TalkParam;
    private WalkParam m_WalkParam;

    private void Awake()
    {
        Town_Manager.CameraCtrl = this;
    }

    private void OnDestroy()
    {
        Town_Manager.CameraCtrl = null;
    }

    private void Start()
    {
        if (Town_Manager.PlayerCtrl != null)
        {
            m_Target = Town_Manager.PlayerCtrl.gameObject;
        }

        m_TalkParam.fov = 20.0f;
        m_WalkParam.fov = 53.0f;
        m_WalkParam.offset = new Vector3(-10.0f, 5.7f, 0.0f) * Town_SceneCtrl.SCENE_SCALE;

        StateSwitch(CameraState.Walk);
    }

    private void Update()
    {
        if (m_Target == null && Town_Manager.PlayerCtrl != null)
        {
            m_Target = Town_Manager.PlayerCtrl.gameObject;
        }

        StateExecute();
    }

    void CalcTargetPos()
    {
        if (m_Target == null)
        {
            return;
        }

        Vector3 dir = m_TargetPos - m_Target.transform.position;
        float dist = dir.magnitude;
        // Beyond 0.5 units the anchor is clamped to 0.5 from the player. Between 0.3 and 0.5 it
        // closes 20% of the way to 0.3 per frame, e.g. 0.4 becomes 0.38. Within 0.3 it stays
        // still, giving a small dead zone.
        if (dist > 0.5f)
        {
            m_TargetPos = m_Target.transform.position + dir.normalized * 0.5f;
        }
        else if (dist > 0.3f)
        {
            m_TargetPos = m_Target.transform.position + dir.normalized * Mathf.Lerp(dist, 0.3f, 0.2f);
        }
    }

    void StateExecute()
    {
        float camVelocity = 0.0f;
        Vector3 camSpeed = Vector3.zero;
        switch (m_CurState)
        {
            case CameraState.Walk:
                CalcTargetPos();
                this.transform.position = m_TargetPos + m_WalkParam.offset;
                Vector3 pos = -m_WalkParam.offset;
                // Looks along -offset with a shallower drop: with offset (-10, 5.7, 0)×S the
                // direction is (10, -3.7, 0)×S, aiming at a point 2×S above the anchor.
                pos.y = -3.7f * Town_SceneCtrl.SCENE_SCALE;
                this.transform.rotation = Quaternion.LookRotation(pos);
                break;
            case CameraState.Talk:
                // The SmoothDamp velocities are locals that start at zero every frame; position
                // eases with a 0.1 s smooth time and the field of view toward 20.
                this.transform.position = Vector3.SmoothDamp(this.transform.position, m_TalkParam.position, ref camSpeed, 0.1f);
                this.transform.rotation = Quaternion.LookRotation(m_TalkParam.target - this.transform.position);
                camera.fieldOfView = Mathf.SmoothDamp(camera.fieldOfView, m_TalkParam.fov, ref camVelocity, 0.1f);
                break;
        }
    }

    void StateSwitch(CameraState newState)
    {
        m_CurState = newState;
        // Without a target only the state is recorded; Walk's snap and field of view are applied
        // only here, not every frame.
        if (m_Target != null)
        {
            switch (m_CurState)
            {
                case CameraState.Walk:
                    m_TargetPos = m_Target.transform.position;
                    this.transform.position = m_TargetPos + m_WalkParam.offset;
                    this.camera.fieldOfView = m_WalkParam.fov;
                    Town_Manager.SceneCtrl.ShowCharacter(true);
                    break;
                case CameraState.Talk:
                    Town_Manager.SceneCtrl.ShowCharacter(false);
                    break;
            }
        }
    }

    public void SetCameraTalk(Town_NPCCtrl npc)
    {
        // The camera stands at the NPC's own CameraOffset and looks at a point 2 units up and 2
        // units to the NPC's right, all scaled by SCENE_SCALE.
        m_TalkParam.position = npc.transform.position + npc.CameraOffset * Town_SceneCtrl.SCENE_SCALE;
        m_TalkParam.target = npc.transform.position + (Vector3.up * 2.0f + npc.transform.right * 2.0f) * Town_SceneCtrl.SCENE_SCALE;
        StateSwitch(CameraState.Talk);
    }

    public void SetCameraWalk()
    {
        StateSwitch(CameraState.Walk);
    }
}
