/*
 * Scrolls the material's main texture offset by Velocity each second.
 */
using UnityEngine;

public class Town_UVAnim : MonoBehaviour {
	public Vector2 Velocity;
	
	void  Update () {
		
		renderer.material.mainTextureOffset += Velocity*Time.deltaTime;
	}
}
