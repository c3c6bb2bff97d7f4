/*
 * Plain row of a sound name, a float Delay and a Path string.
 */
using UnityEngine;
#region Table
public class tbl_SoundEffectInfo
{
	//SEk料(0)
	public string SE;
	
	//聲音的延遲(1)
	public float Delay;
	
	//主Kの路(2)
	public string Path;
}
#endregion
