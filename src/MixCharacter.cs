/*
 * Character view that, after the base LateUpdate, tints an unknown unit light grey when materials
 * suffice and solid black otherwise.
 */
using UnityEngine;

public class MixCharacter : Chara {

	bool	m_isKnownUnit;
	bool	m_isEnoughMaterial;										

	public void IsKnown( bool known, bool enoughMaterial )
	{
		m_isKnownUnit = known;
		m_isEnoughMaterial = enoughMaterial;
	}

	protected override void Start()
	{
		base.Start();
	}
	
	protected override void Update()
	{
		base.Update();
	}
	
	public override void Destroy()
	{
		base.Destroy();
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();
	}
	
	protected override void LateUpdate()
	{
		base.LateUpdate();

		// Known units keep whatever color the base class set.
		if( m_isKnownUnit == false ) {
			if( m_isEnoughMaterial ) {
				chara.color = new Color( 0.8f, 0.8f, 0.8f, 1.0f );
			} else {
				chara.color = new Color( 0.0f, 0.0f, 0.0f, 1.0f );
			}
		}
	}
}
