/*
 * Tracks one pending explosion hit. The constructor turns the distance between the two characters
 * into a countdown, Update lowers it by one per call, and IsFinish turns true once it reaches zero
 * or below.
 */
using UnityEngine;

public class ExplosionInfo
{
    private const int BaseExplosionTime = 3;
    private const int ExplosionOffset = 24;

    public Chara targetChara;
    public Vector2 explosionPos;
    public int damage;
    public int range;
    public int frame;
    public int hitIndex;
    public Chara damageChara;

    public ExplosionInfo(Chara targetChara, Chara damageChara, Vector2 explosionPos, int damage, int range, int hitIndex = 0)
    {
        this.targetChara = targetChara;
        this.explosionPos = explosionPos;
        this.damage = damage;
        this.range = range;
        this.hitIndex = hitIndex;
        this.damageChara = damageChara;

        // 着弾するまでの時間の計算
        int dist = (int)((damageChara.mapPosition - targetChara.mapPosition).magnitude / ExplosionOffset);
        // Clamp lifts a zero distance to 1, so frame is never below 4. For example, characters 100
        // units apart give 100 / 24, truncated to 4, so frame = 3 + 4 = 7.
        this.frame = BaseExplosionTime + Mathf.Clamp(dist, 1, dist);
    }

    public void Update()
    {
        frame--;
    }

    public bool IsFinish
    {
        get { return frame <= 0; }
    }
}
