/*
 * Outside boss mode, each LateUpdate rescales the object from its Start scale by 1 + 0.2 ×
 * |AdjustFactor| when the factor's sign matches the hero's side, and otherwise restores that
 * scale.
 */
using UnityEngine;

public class BattleDisp_Hero : MonoBehaviour
{
	private Vector3 m_ScaleOrigin = Vector3.one;
	public float m_Scale = 1.0f;
	private int	m_HeroIndex = -1;
	public int HeroIndex {
		set { m_HeroIndex = value; }
	}


	void Start() {
		m_ScaleOrigin = transform.localScale;
	}


	void LateUpdate() {
		if ( BattleDisp_Util.IsModeBoss ) {
			return;
		}
		
		float a = Battle_Manager.CameraMgr.AdjustFactor;
		if (( m_HeroIndex < 6 && a < 0.0f ) || ( m_HeroIndex >= 6 && a > 0.0f )) {
			m_Scale = 1.0f + Mathf.Abs(a) * 0.2f;
			transform.localScale = m_ScaleOrigin * m_Scale;
		} else {
			transform.localScale = m_ScaleOrigin;
		}
	}
}
