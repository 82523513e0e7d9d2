/*
 * Notification badge for count. It is hidden at zero, its sprite widens with each digit, and once
 * the count reaches 5 it bobs up and down around its base position.
 */
using UnityEngine;

public class NoticeIcon : MonoBehaviour
{
	public UILabel	numberLabel;
	public UISprite	iconSprite;
	
	public int		count;
	public int		frame;
	
	Vector3			initialPosition;

	void Start()
	{
		initialPosition = transform.localPosition;
		// Random starting phase so several badges do not bob in step.
		frame = Rnd.Range( 0, 65536 );
	}
	
	public void	SetOrgPosition( Vector3 orgPosition )
	{
		initialPosition = orgPosition;
		transform.localPosition = orgPosition;
	}

	void Update()
	{
		if( count == 0 ){
			numberLabel.enabled = false;
			iconSprite.enabled = false;
		}else{
			numberLabel.enabled = true;
			iconSprite.enabled = true;
			
			frame++;
			
			numberLabel.text = count.ToString();
        	// Width is 45 plus 18 per extra digit, for example count 12 gives 2 characters and
        	// width 63.
        	iconSprite.transform.localScale = new Vector3( 45 + (numberLabel.text.Length - 1) * 18, 45, 1 );
			
			float	amp = 5.0f;
			int		shiftVal = count < 10 ? 8 : 10;
			// The shift maps frame into a 16-bit phase: a shift of 8 repeats every 256 frames and
			// 10 every 64, so counts of 10 or more bob faster, with a 5-unit amplitude.
			float	y = Mathf.Sin( 3.1415927f * 2 * ((frame << shiftVal) & 0xffff) / 0x10000 ) * amp;
			// Counts 1 to 4 show the badge but keep it still.
			if( count < 5 ) y = 0;
			transform.localPosition = initialPosition + new Vector3( 0, y, 0 );
		}
	}
}
