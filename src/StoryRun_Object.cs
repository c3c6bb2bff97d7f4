using UnityEngine;

// A story object (STM_Object): after Delay its prefab is loaded into a "<name>Container" under the
// event's Parent (so that the Remove command can drop the container), then moved and turned from its
// start to its end values over Duration while playing AnimName. AutoDel removes it when the event ends.
public class StoryRun_Object : StoryRun_Base
{
    private STM_Object m_Data;
    private GameObject m_Container;
    private GameObject m_Obj;

    public StoryRun_Object( STM_Object data ) : base()
    {
        m_Data = data;
    }

    static Vector3 ToVector( float[] values, Vector3 def )
    {
        return values != null && values.Length >= 3 ? new Vector3( values[ 0 ], values[ 1 ], values[ 2 ] ) : def;
    }

    public override void Update()
    {
        base.Update();
        if ( m_TimeElapse <= m_MainData.Delay )
        {
            return;
        }
        if ( m_State == StateEnum.Active )
        {
            m_State = StateEnum.Inited;
            // "/..." paths are the ones GetStoryResList preloads under "Prefabs"; the others lie in
            // the story's folder under "Prefabs/Story".
            string path = m_Data.PrefabPath.StartsWith( "/" ) ? "Prefabs" + m_Data.PrefabPath : "Prefabs/Story/" + m_Data.PrefabPath;
            string name = path.Substring( path.LastIndexOf( '/' ) + 1 );
            m_Container = new GameObject( name + "Container" );
            m_Container.transform.parent = m_Ctrl.FindByName( m_MainData.Parent ).transform;
            m_Container.transform.localPosition = Vector3.zero;
            m_Container.transform.localRotation = Quaternion.identity;
            m_Container.transform.localScale = Vector3.one;
            m_Obj = m_Ctrl.LoadPrefab( path, m_Container );
            if ( m_Obj == null )
            {
                return;
            }
            if ( m_Data.PrefabRoleID > 0 )
            {
                ModelHelper.ChangeWeapon( m_Obj.transform, m_Data.PrefabRoleID );
            }
            m_Obj.transform.localScale = ToVector( m_Data.Scale, Vector3.one );
            if ( !string.IsNullOrEmpty( m_Data.AnimName ) && m_Data.AnimName != "null" && m_Obj.GetComponent<Animation>() != null )
            {
                m_Obj.GetComponent<Animation>().Play( m_Data.AnimName );
            }
            if ( m_Data.ShadowDist >= 0.0f && m_Ctrl.IsRealShadow )
            {
                QualitySettings.shadowDistance = m_Data.ShadowDist;
            }
            // A loaded object may bring the story's 3D camera.
            m_Ctrl.UpdateCamera();
        }
        if ( m_Obj == null )
        {
            return;
        }
        float t = m_MainData.Duration > 0.0f ? Mathf.Clamp01( ( m_TimeElapse - m_MainData.Delay ) / m_MainData.Duration ) : 1.0f;
        Vector3 posS = ToVector( m_Data.PositionS, Vector3.zero );
        Vector3 rotS = ToVector( m_Data.RotationS, Vector3.zero );
        m_Obj.transform.localPosition = Vector3.Lerp( posS, ToVector( m_Data.PositionE, posS ), t );
        m_Obj.transform.localRotation = Quaternion.Euler( Vector3.Lerp( rotS, ToVector( m_Data.RotationE, rotS ), t ) );
    }

    public override void SetEnd()
    {
        base.SetEnd();
        if ( m_MainData.AutoDel != 0 && m_Container != null )
        {
            GameObject.Destroy( m_Container );
        }
    }
}
