/*
 * Pins a UI transform to the on-screen position of a 3D point, optionally measured from a followed
 * transform and shifted by a screen offset, and can scale it by depth. Start places it at once,
 * and every Update projects the point through the 3D camera and back out through the UI camera.
 */
using UnityEngine;

public class ActionUIFollow3D : ActionInterval
{
	private Transform 	m_Transform;

	private Camera 		m_Camera3D;
	private Camera 		m_CameraUI;

	private Vector3 	m_Pos3D;
	private Vector3		m_OffsetUI;

    private Transform   m_TransFollow;

	private float		m_ScalePlane = -1;

	public ActionUIFollow3D( float duration, 
							Transform trans, 
							Camera camera3D,
							Camera cameraUI,
							Vector3 pos3D,
							Vector3 offsetUI = default(Vector3),
                            Transform followTrans = null,
							float scalePlane = -1  )	
		: base( duration )
	{
		m_Transform = trans;
		m_Camera3D 	= camera3D;
		m_CameraUI 	= cameraUI;

        m_Pos3D     = pos3D;
        m_TransFollow = followTrans;
        
		m_OffsetUI	= offsetUI;
		m_ScalePlane = scalePlane;
	}

	public override void Start()
	{
		base.Start ();

		Update (0);
	}

	public override void Update (float ratio)
	{
		if( m_Camera3D != null && m_CameraUI != null && m_Transform != null )
		{
			Vector3 pos3D = m_Pos3D;

		    if( m_TransFollow != null )
		    {
		        pos3D += m_TransFollow.position;
		    }

            Vector3 posScreen = m_Camera3D.WorldToScreenPoint( pos3D );
			posScreen += m_OffsetUI;

			// -1 turns scaling off. Otherwise the scale is plane divided by depth, with 0.4 as the
			// floor: 10 at depth 20 gives 0.5, and 10 at depth 50 gives 0.4.
			if( m_ScalePlane != -1 )
			{
				Vector3 posPlane = m_CameraUI.ScreenToWorldPoint( posScreen );
				float scale = Mathf.Max( m_ScalePlane / posPlane.z, 0.4f );
				m_Transform.localScale = new Vector3( scale, scale, scale );
			}
			// The final position sits a fixed 2 world units in front of the UI camera, whatever
			// depth the projection produced.
			posScreen.z = 2;
			m_Transform.position = m_CameraUI.ScreenToWorldPoint( posScreen );
		}
	}
}
