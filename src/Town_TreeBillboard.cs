/*
 * Each frame, turns the object to face a camera, using the main camera if none is set. It either
 * points toward the camera or copies the camera's facing; reverse flips either direction.
 */
using UnityEngine;
/// <summary>
/// 告示牌
/// </summary>
public class Town_TreeBillboard : MonoBehaviour {
	/// <summary>
	/// 是否时时处理
	/// </summary>
	public bool accurate;
	/// <summary>
	/// 渲染需要面对相机的相机
	/// </summary>
	public Camera camera;
	//是否反转？
	public bool reverse = false;
	
	private void Update () {
	    if ( camera == null )
		{
			camera = Camera.mainCamera;
		}
		
		if ( accurate )
		{//时时处理
			Vector3 delta = camera.transform.position - transform.position;
			float dis = delta.magnitude;
			if ( reverse )
			{
				delta *= -1;
			}
			// Skips turning when the object is almost at the camera.
			if ( dis > 0.001f )
			{
				transform.rotation = Quaternion.LookRotation(delta);
			}
		}
		else
		{//不时时处理
			Vector3 normal = camera.transform.forward;
			if ( reverse )
			{
				normal *= -1;
			}
			transform.rotation = Quaternion.LookRotation(normal);
		}	
	}
}
