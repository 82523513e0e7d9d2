/*
 * Draws one puzzle ball each frame from its public state: radius eases toward targetRadius, alpha
 * depends on stat, and the sprite is picked by type.
 */
using UnityEngine;

public class PuzzleBall : MonoBehaviour {
	private const float dispRadiusRate = 1.6f;

	public UISprite ballSprite;
	public int type;
	public Vector2 position;
	public Vector2 velocity;
	public float radius;
	public float targetRadius;
	public Stat stat;
	public int statFrame;
	public PuzzleBall mixPuzzleBall;
	public float selectAmount;
	public float blurAlpha;

	public static string[] typeSpriteNames = new string[]{
		"puzzle_ball1_ky",
		"puzzle_ball2_he",
		"puzzle_ball3_ho",
		"puzzle_ball4_gu",
		"puzzle_ball5_so",
		"puzzle_ball6_to",
		"puzzle_ball7_mu",
	};

	public enum Stat //状態
	{
		Normal, //通常
		Run, //移動
		Mix, //混ぜられている
		Remove, //消去
		Disable, //消えている
		Blur, //Blur表示
		Rise, //浮上
	}

	public void ChangeStat( Stat newStat )
	{
		stat = newStat;
		// Resets the per-state timer; statFrame is not advanced in this class, so the fade timings
		// below depend on the caller counting it.
		statFrame = 0;
	}

	void Update()
	{
		selectAmount *= 0.95f;
		radius = Mathf.Lerp( radius, targetRadius, 0.2f );

		float ballAlpha = 1;

		if (stat == Stat.Mix) {
			// Mix fades out over 30 frames: statFrame 15 gives alpha 0.5.
			ballAlpha = 1f - (float)statFrame / 30f;
		} else if (stat == Stat.Blur) {
			ballAlpha = blurAlpha;
		} else if (stat == Stat.Disable) {
			ballSprite.color = new Color( 1, 1, 1, 0f );
			return;
		} else if (stat == Stat.Rise) {
			// Rise stays opaque up to frame 90 and then fades, clamped: frame 105 gives 0.5, and
			// frame 120 onward gives 0.
			ballAlpha = Mathf.Clamp( 1f - (float)(statFrame -90) / 30f, 0, 1f );
		}

		ballSprite.transform.localScale = new Vector3( radius * 2 * dispRadiusRate, radius * 2 * dispRadiusRate, 1 );
		transform.localPosition = (Vector3)position.FlipY();
		ballSprite.color = new Color( 1, 1, 1, ballAlpha );
		ballSprite.spriteName = typeSpriteNames[type];
	}
}
