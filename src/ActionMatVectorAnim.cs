/*
 * Animates one named vector property of a material, blending each component in a straight line
 * from start to end. Start applies the start vector at once.
 */
using UnityEngine;

public class ActionMatVectorAnim : ActionInterval
{
	Material 	m_Material;
	Vector4 	m_StartValue;
	Vector4		m_EndValue;
	string		m_Name;

	public ActionMatVectorAnim( float duration, Material mat, string name, Vector4 startValue, Vector4 endValue )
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
		if( m_Material != null )
		{
			// Each component blends on its own, so (0,0,0,0) to (2,4,0,1) at ratio 0.5 gives
			// (1,2,0,0.5).
			Vector4 value = (1 - ratio) * m_StartValue + ratio * m_EndValue;
			m_Material.SetVector( m_Name, value );
		}
	}
}
