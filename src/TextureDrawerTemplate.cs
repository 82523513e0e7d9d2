/*
 * Builds two ready-made drawings on the TextureDrawer fills: an arrow polygon filled through
 * inside and outside writers, and a pastel rainbow ring drawn with a per-pixel updater. Space
 * picks pixels or 0..1 texture fractions for positions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Utility;

public static class TextureDrawerTemplate {
	public static void DrawArrow(Texture2D tex, float angle, Vector2 scale, Vector2 offset, Space space, TextureDrawer.PixelWriter insideWriter, TextureDrawer.PixelWriter outsideWriter) {
		TextureDrawer.SyncRun( TextureDrawerTemplate.AsyncDrawArrow( tex, angle, scale, offset, space, insideWriter, outsideWriter ) );
	}
	/// <summary>
	/// Not an iterator itself: the polygon is transformed at call time, and only the returned fill
	/// is lazy.
	/// </summary>
	public static IEnumerator AsyncDrawArrow(Texture2D tex, float angle, Vector2 scale, Vector2 offset, Space space, TextureDrawer.PixelWriter insideWriter, TextureDrawer.PixelWriter outsideWriter) {
		// Unit arrow centered on the origin, tip at (0,-0.5), so it points toward negative y
		// before rotation.
		List<Vector2> poly = new List<Vector2>(
			new Vector2[] {
				new Vector2(-.25f, 0.5f), new Vector2(0.25f, 0.5f), new Vector2(0.25f, 0), new Vector2(0.5f, 0), new Vector2(0.0f, -0.5f), new Vector2(-0.5f, 0.0f), new Vector2(-0.25f, 0.0f)
			}
		);
		angle *= Mathf.Deg2Rad;
		float sin = Mathf.Sin( angle ), cos = Mathf.Cos( angle );
		System.Func<Vector2, Vector2> spaceConv = null;
		switch ( space ) {
		case Space.Pixel:
			spaceConv =delegate( Vector2 v ) {
				return v;
			};
			break;
		case Space.View:
			spaceConv = delegate( Vector2 v ) {
				return new Vector2( v.x * tex.width, v.y * tex.height );
			};
			break;
		}
		// Order is scale, counterclockwise rotation by angle degrees, offset, then conversion to
		// pixels, so in View space scale and offset are texture fractions.
		poly = poly.ConvertAll( delegate( Vector2 v ) {
			v.Scale( scale );
			v = new Vector2( cos * v.x - sin * v.y, cos * v.y + sin * v.x );
			v = v + offset;
			return spaceConv(v);
		} );
		return TextureDrawer.AsyncFillPolygon( tex, poly, insideWriter, outsideWriter );
	}
	public enum Space {
		Pixel,
		
		View,
	}

	public static IEnumerator AsyncTextureDrawRainbowDisc( Texture2D tex, Vector2 center, Vector2 scale, Vector2 offset, float innerRadius, float outerRadius, Space space ) {
		return TextureDrawer.AsyncFill( tex, delegate( int x, int y, Color sorce ) {
			Vector2 t = new Vector2(x, y);
			switch ( space ) {
			case TextureDrawerTemplate.Space.Pixel:
				break;
			case TextureDrawerTemplate.Space.View:
				t = new Vector2( t.x / tex.width, t.y / tex.height );
				break;
			}
			Vector2 v = t - center + offset;
			float angle = Mathf.Atan2( v.y, v.x );
			v.Scale( scale );
			float length = v.magnitude;
			if ( innerRadius < length && length < outerRadius ) {
				// Hue uses the unscaled angle: Atan2 gives -π..π, so angle/2π+1 mod 1 lands in
				// 0..1, e.g. -π/2 gives 0.75. Averaging with white lightens each channel halfway.
				Hsv hsv = new Hsv( ( ( angle / ( Mathf.PI * 2f ) ) + 1f ) % 1f, 1, 1 );
				return ( hsv.ToColor() + Color.white ) / 2f;
			}
			return sorce;
		} );
	}
}
