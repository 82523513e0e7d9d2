/*
 * Places pooled unit views at setting roots. SetUnit returns all views to the cache, or creates
 * two on the first call, then keeps only positive unit ids. Each kept id gets a cached view
 * parented under the root of the same index. DrawUnit then draws them in order, passing isLeft
 * true to the first and false to the rest.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasurePickUpUnitManager : TreasureFactoryBase<TreasurePickUpUnit>
{
    private static readonly int CACHE_UNIT_NUM = 2;

    [SerializeField] private List<Transform> m_unitSettingRoot;

    private List<int> m_unitList = new List<int>();

    public void Disable()
    {
        Init();
    }

    public void SetUnit(List<int> unitList)
    {
        if (IsCreated) { Init(); }
        else { Create(CACHE_UNIT_NUM); }

        m_unitList.Clear();
        foreach(int unitId in unitList)
        {
            // Zero and negative ids are treated as empty slots and dropped, so [0, 12] places unit
            // 12 at the first root.
            if (unitId <= 0) { continue; }
            m_unitList.Add(unitId);
        }

        if (m_unitList.Count <= 0) return;
        SetDeform(m_unitList);
    }

    private void SetDeform(List<int> unitList)
    {
        for (int index = 0; index < unitList.Count; ++index)
        {
            if (m_cacheObjList.Count <= 0) { break; }
            TreasurePickUpUnit deform = m_cacheObjList[0];
            m_cacheObjList.Remove(deform);
            int calcIndex = Mathf.Clamp(index, 0, m_unitSettingRoot.Count);
            deform.transform.parent = m_unitSettingRoot[calcIndex];
            deform.transform.localPosition = Vector3.zero;
            deform.SetUnit(unitList[index]);
            m_objectList.Add(deform);
        }
    }

    public void DrawUnit()
    {
        bool isLeft = true;
        foreach(TreasurePickUpUnit deform in m_objectList)
        {
            deform.Draw(isLeft);
            isLeft = false;
        }
    }

    public void ClearUnit()
    {
        foreach(TreasurePickUpUnit prefab in m_objectList)
        {
            prefab.ClearUnit();
        }
    }
}
