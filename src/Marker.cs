/*
 * Draws a marker and an optional aim line. The aim line is hidden when it is shorter than 80, its
 * target dies or it has no target.
 */
using UnityEngine;

public class Marker : MonoBehaviour
{
    public static readonly int Max = 10;

    public UISprite markerSprite;
    public UISprite aimLineSprite;

    public Transform centerTransform;

    public Color markerColor;
    public Color aimLineColor;

    public float range;
    public float length;

    private Chara targetChara;

    public void SetAimLine( Vector2 v, Chara chara )
    {
        targetChara = chara;

        float length = v.magnitude;
        // The angle is taken from the y axis and scaled so 65536 is a full turn. For example, v =
        // (0, 1) gives −16384, which the mask turns into 49152, or 270°.
        int dir =(int) (( Mathf.Atan2( v.x, v.y ) - ( Mathf.PI / 2 ) )* 0x8000 / Mathf.PI);
        SetAimLine( length, dir );
    }

    public void SetAimLine( float length, int dir = 0 )
    {
        this.length = length;

        if ( length < 80.0f )
        {
            aimLineSprite.enabled = false;
            targetChara = null;
        }
        else
        {
            aimLineSprite.enabled = true;

            aimLineSprite.transform.localScale = new Vector3( length, 20.0f, 1.0f );
            aimLineSprite.transform.localEulerAngles = new Vector3( 0.0f, 0.0f, ( dir & 0xffff )* 360 / 65536.0f);
        }
    }

    void Start()
    {

    }

    void Update()
    {
        markerSprite.color = markerColor;
        aimLineSprite.color = aimLineColor;
        if ( aimLineSprite.enabled )
        {
            // A line set through the float overload stays visible only if a live target was stored
            // earlier.
            if ( targetChara )
            {
                if ( !targetChara.isAlive )
                {
                    aimLineSprite.enabled = false;
                    targetChara = null;
                }
            }
            else
            {
                aimLineSprite.enabled = false;
            }
        }
    }

    public void SetColor( Color mc, Color ac )
    {
        mc.a = 0.8f;
        markerColor = mc;
        ac.a = 0.8f;
        // The aim line is dimmed to alpha 0.4 when the last length exceeds range.
        if ( length > range )
        {
            ac.a = 0.4f;
        }
        aimLineColor = ac;
    }

}
