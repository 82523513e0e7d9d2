/*
 * Abstract unit base whose subclasses fill themselves from a MemberInfo.
 */
using UnityEngine;

public abstract class DeckUnitBase : UnitBase
{
    public abstract void SetUnit(MemberInfo member, int deckIndexId = -1, bool isParamBoost = false);
}
