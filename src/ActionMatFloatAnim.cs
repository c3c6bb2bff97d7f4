/*
 * Animates one named float property of a material in a straight line from a start value to an end
 * value. Start applies the start value at once.
 */
using UnityEngine;

public class ActionMatFloatAnim : ActionInterval
{
	Material 	m_Material;
	float 		m_StartValue;
	float		m_EndValue;
	string		m_Name;

	public ActionMatFloatAnim( float duration, Material mat, string name, float startValue, float endValue )
	: base( duration )
	{
		m_Material = mat;
		m_Name = name;
		m_StartValue = startValue;
		m_EndValue = endValue;
	}

	public override void Start()
	{
		base.Start();

		Update( 0 );
	}
	
	public override void Update (float ratio)
	{
		// With a null material every update does nothing.
		if( m_Material != null )
		{
			float value = (1 - ratio) * m_StartValue + ratio * m_EndValue;
			m_Material.SetFloat( m_Name, value );
		}
	}
}
