/*
 * Logo screen that fits itself to the screen when it wakes and frees its prefab when destroyed. It
 * fades in or out through queued actions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_CompanyLogoV : MonoBehaviour
{
	/// <summary>
	/// Lists the resource paths for this screen. OnDestroy passes the same list back to be
	/// released.
	/// </summary>
	public static List<string> GetResName()
	{
		List<string> l_listRes = new List<string> ();
		l_listRes.Add( "Prefabs/UI/Login/UI_CompanyLogoV" );
		return l_listRes;
	}
	
	void OnDestroy(){
		UICommon.ReleaseAssetFromDict( GetResName() );
	}
	
	void Awake()
	{
		UICommon.ScreenAutoFit( this.gameObject ,false );
		
		this.transform.localScale = Vector3.one * 1.002f;
	}
	
	public void FadeIn( float time ){
		iAction.AddAction( this.gameObject , new ActionFadeInNGUI( time , 1.0f , 0) );
	}

    public IEnumerator FadeOut(float time )
	{
		// The callback that runs after the fade action clears this flag, so the loop yields one
		// frame at a time until the fade-out is done.
		bool wait = true;
		iAction.AddAction( this.gameObject , new ActionSequence( new ActionFadeOutNGUI( time , -1.0f ) , new ActionCallback(
		                       	delegate {
									wait = false;
									}
									)));
		while( wait ){
			yield return null;
		}
	}

}
