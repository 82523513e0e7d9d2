/*
 * Static helpers for Unity scenes: parenting with reset local transforms, setting NGUI widget
 * alpha, adjusting local positions, creating components, destroying objects, and 2D math for rect
 * hits, segment intersection and a 16-bit angle encoding.
 */
using UnityEngine;

namespace CYSAREX
{
    public static class Utility
    {
        /// <summary>
        /// 親子関係を適切に整理する
        /// </summary>
        public static void SetParentIdentity<T>(T parentObj, T childObj) where T : MonoBehaviour
        {
            // The layer is copied, and local position, scale and rotation are reset after the
            // parent change, so the child sits exactly on the parent's origin whatever its earlier
            // world placement.
            childObj.transform.parent = parentObj.transform;
            childObj.gameObject.layer = parentObj.gameObject.layer;
            childObj.transform.localPosition = Vector3.zero;
            childObj.transform.localScale = Vector3.one;
            childObj.transform.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// GameObject用親子関係を適切に整理する
        /// </summary>
        public static void SetParentIdentity(GameObject parentObj, GameObject childObj)
        {
            childObj.transform.parent = parentObj.transform;
            childObj.gameObject.layer = parentObj.gameObject.layer;
            childObj.transform.localPosition = Vector3.zero;
            childObj.transform.localScale = Vector3.one;
            childObj.transform.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// 対象のGameObjectのWidgetの透明度を設定する
        /// </summary>
        /// <param name="_object">対象オブジェクト</param>
        /// <param name="alpha">透明度</param>
        public static void SetAlpha2D(GameObject _object, float alpha)
        {
            // GetComponentsInChildren includes the object itself but by default skips inactive
            // children, whose widgets keep their alpha.
            UIWidget[] widget = _object.GetComponentsInChildren<UIWidget>();
            foreach (var it in widget)
            {
                it.alpha = alpha;
            }
        }

        /// <summary>
        /// ローカル座標に対して、xの値を足す
        /// </summary>
        public static void AddPosX(MonoBehaviour gobj, float x)
        {
            Vector3 temp = gobj.transform.localPosition;
            temp.x += x;
            gobj.transform.localPosition = temp;
        }

        /// <summary>
        /// ローカル座標に対して、zの値を設定する
        /// </summary>
        public static void SetPosZ(MonoBehaviour gobj, float z)
        {
            Vector3 temp = gobj.transform.localPosition;
            temp.z = z;
            gobj.transform.localPosition = temp;
        }

        /// <summary>
        /// 適当なComponentでインスタンス生成
        /// </summary>
        public static T Instantiate<T>(string name) where T : Component
        {
            GameObject working = new GameObject(name);
            return working.AddComponent<T>();
        }

        /// <summary>
        /// 安全にアンロードする
        /// </summary>
        public static void SafeRelease(ref GameObject gobj)
        {
            if (gobj != null)
            {
                GameObject.Destroy(gobj);
                // Unused assets are unloaded after each destroy; Destroy itself takes effect at
                // the end of the frame.
                Resources.UnloadUnusedAssets();
            }
        }

        /// <summary>
        /// ヒット判定
        /// </summary>
        public static bool CheckInRect(Rect rect, Vector2 point)
        {
            // Edges count as inside: with rect (0,0,10,10), the points (0,0) and (10,10) both hit
            // while (10.1,5) misses.
            if (point.x < rect.x || point.x > rect.x + rect.width)
            {
                return false;
            }

            if (point.y < rect.y || point.y > rect.y + rect.height)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 線分となす角度と、交差点を算出する
        /// </summary>
        /// <param name="hit">交点(引数)</param>
        /// <returns>判定</returns>
        public static bool CheckCollisionSegmentSegment(Vector2 p0_0, Vector2 p0_1, Vector2 p1_0, Vector2 p1_1, ref Vector2 hit)
        {
            Vector2 ax = p0_1 - p0_0;
            Vector2 bx = p1_1 - p1_0;

            // 外積で0だったら平行
            if (ax.x * bx.y - ax.y * bx.x == 0.0f)
            {
                // A zero cross product covers both parallel and collinear segments, so overlapping
                // collinear segments also report no hit.
                return false;
            }

            Vector3 c0 = p0_0 - p1_0;

            // tA and tB are the fractions along each segment where the lines cross, and both must
            // lie in 0..1 with endpoints included. For (0,0)-(2,2) against (0,2)-(2,0), the
            // denominator is -8, both fractions are 0.5 and hit becomes (1,1).
            float tA = (c0.y * bx.x - c0.x * bx.y) / (ax.x * bx.y - ax.y * bx.x);
            if (tA < 0.0f || tA > 1.0f)
            {
                return false;
            }

            float tB = (c0.y * ax.x - c0.x * ax.y) / (ax.x * bx.y - ax.y * bx.x);
            if (tB < 0.0f || tB > 1.0f)
            {
                return false;
            }

            // hit is written only on success; every false return leaves it as it was passed in.
            hit.x = p0_0.x + tA * ax.x;
            hit.y = p0_0.y + tA * ax.y;
            return true;
        }

        /// <summary>
        /// ConvHex角度変換[0~360°]
        /// </summary>
        public static int ConvDegToHex(float degree)
        {
            // A full turn is 65536 units, truncated toward zero and masked to 16 bits: 90 gives
            // 16384, 360 wraps to 0 and -90 gives 49152.
            return ((int)((degree * 65536.0f / 360.0f)) & 0xffff);
        }

        /// <summary>
        /// ConvHex角度変換[0~360°]
        /// </summary>
        public static float ConvHexToDeg(int hex)
        {
            // Only the low 16 bits are used, so the result lies from 0 to just under 360; 16384
            // gives 90.
            return ((hex & 0xffff) * 360.0f / 65536.0f);
        }
    }
}
