/*
 * Helpers that read or set NGUI atlas, widget and tween values for this project. Sprite rectangles
 * come back in normalized texture coordinates, and ResetTweener puts a tween's current value back
 * to its start value.
 */
using UnityEngine;

namespace CYSAREX
{
    /// <summary>
    /// Nguiの互換クラス（プロジェクト固有）色々注意
    /// </summary>
    public static class NguiCompatible
    {
        /// <summary>
        /// アトラスの値をRect化して返す
        /// </summary>
        /// <returns>Rect情報</returns>
        public static Rect PickSpriteRect(UIAtlas atlas, string spriteName)
        {
            var rectPos = PickSpriteVector4(atlas, spriteName);
            return new Rect(rectPos.x, rectPos.y, rectPos.z, rectPos.w);
        }

        /// <summary>
        /// アトラスの値をVector4(Rect相当)化して返す
        /// </summary>
        /// <returns>Vector4情報</returns>
        public static Vector4 PickSpriteVector4(UIAtlas spriteAtlas, string spriteName)
        {
            Texture2D texture = spriteAtlas.texture as Texture2D;
            float width = texture.width;
            float height = texture.height;

            var sprite = spriteAtlas.GetSprite(spriteName);
            if (sprite != null)
            {
                // Atlas pixel rects count y from the top, so the y term flips it to a bottom
                // origin, and all four values are divided by the texture size. A 64x64 sprite at
                // (32, 0) in a 256x256 texture gives (0.125, 0.75, 0.25, 0.25).
                Rect outer = sprite.outer;
                return new Vector4(
                    outer.x / width,
                    (height - (outer.height + outer.y)) / height,
                    outer.width / width,
                    outer.height / height
                    );
            }

            // An unknown sprite name yields all zeros, which PickSpriteRect passes on as an empty
            // rect.
            return Vector4.zero;
        }

        /// <summary>
        /// スケールの調整
        /// 注意：Spriteには対応していない
        /// </summary>
        public static void SetScale(UIWidget widget, Vector3 size)
        {
            widget.transform.localScale = size;
        }

        /// <summary>
        /// Tweenerのリセット
        /// 使用制限：主に値の変更が分からないポジションやスケールにのみ使用する事とする
        /// </summary>
        /// <param name="tweener">リセットしたいTweenコンポーネント</param>
        public static void ResetTweener(UITweener tweener)
        {
            // Only alpha, scale, rotation and position tweens are handled; any other tween type is
            // left unchanged.
            if (tweener is TweenAlpha)
            {
                TweenAlpha alpha = tweener as TweenAlpha;
                alpha.alpha = alpha.from;
                return;
            }
            else if (tweener is TweenScale)
            {
                TweenScale scale = tweener as TweenScale;
                scale.scale = scale.from;
                return;
            }
            else if (tweener is TweenRotation)
            {
                TweenRotation rota = tweener as TweenRotation;
                // The rotation tween stores its start as Euler angles, so it is converted to a
                // quaternion here.
                rota.rotation = Quaternion.Euler(rota.from);
                return;
            }
            else if (tweener is TweenPosition)
            {
                TweenPosition position = tweener as TweenPosition;
                position.position = position.from;
                return;
            }
        }
    }
}
