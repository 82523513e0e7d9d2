/*
 * Lays out a row of special-attack badges for a Unit. Init fills m_CheckFunc with one predicate
 * per IconType. Set runs the predicates in the dictionary's enumeration order, places each
 * matching badge left to right in the next free HomeSpAttackIcon slot, and hides the slots left
 * over.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HomeSpAttackIconManager : MonoBehaviour
{
    [SerializeField]
    private List<HomeSpAttackIcon> m_SpAttackIcon = new List<HomeSpAttackIcon>();
    private bool m_IsInit;

    private Dictionary<HomeSpAttackIcon.IconType, Func<Unit, bool>> m_CheckFunc = new Dictionary<HomeSpAttackIcon.IconType, Func<Unit, bool>>();

    private const int MAX_WIDTH_FOR_VERTICAL = 20;
    private const int ADD_HEIGHT = -40;
    private const int SPACE_WIDTH = 8;

    private void Awake()
    {
        Init();
    }

    /// <summary>
    /// Guarded because both Awake and Set call it, and Dictionary.Add throws on a key added twice;
    /// Set can also run before Awake if the object has never been active.
    /// </summary>
    void Init()
    {
        if (m_IsInit)
        {
            return;
        }
        m_IsInit = true;
        
        m_CheckFunc.Add(HomeSpAttackIcon.IconType.AllAttack, IsSpAllAttack);
        m_CheckFunc.Add(HomeSpAttackIcon.IconType.Stun, IsSpStun);
        m_CheckFunc.Add(HomeSpAttackIcon.IconType.Laser, unit => unit.isLaserAttack > 0);
        m_CheckFunc.Add(HomeSpAttackIcon.IconType.AllHeal, IsSpAllHeal);
        m_CheckFunc.Add(HomeSpAttackIcon.IconType.Explosion, IsExplosion);
    }

    public void Set(Unit unit)
    {
        Init();
        float width = 0;
        float height = 0;

        var length = m_SpAttackIcon.Count;
        int index = 0;
        foreach (var pair in m_CheckFunc)
        {
            if (pair.Value(unit))
            {
                // Every badge sits at height 0; x advances by the badge width plus SPACE_WIDTH, so
                // widths 30 and 40 give x 0 and 38.
                var lPos = new Vector3(width, height);
                this[index].transform.localPosition = lPos;
                this[index].Set(pair.Key);
                width += this[index].GetLastIconWidth() + SPACE_WIDTH;
                ++index;
                // Once every slot is used, any further matches are dropped.
                if (index >= length)
                {
                    break;
                }
            }
        }

        for (var i = index; i < length; ++i)
        {
            this[i].Reset();
        }
    }

    /// <summary>
    /// Wizard-type units never get the all-attack badge, even when isAllAttack is set.
    /// </summary>
    public bool IsSpAllAttack(Unit unit)
    {
        if (unit.IsTypeWizard)
        {
            return false;
        }
        return unit.isAllAttack;
    }

    public bool IsSpStun(Unit unit)
    {
        if (unit.IsTypeTanker)
        {
            return false;
        }
        return unit.stunAtk > 0;
    }
    /// <summary>
    /// Only healer-type units can get the all-heal badge.
    /// </summary>
    public bool IsSpAllHeal(Unit unit)
    {
        if (!unit.IsTypeHealer)
        {
            return false;
        }
        return unit.isAllHeal;
    }

    public bool IsExplosion(Unit unit)
    {
        return unit.isExplosionArea > 0;
    }

    HomeSpAttackIcon this[int indexer] { get { return m_SpAttackIcon[indexer]; } }
}
