/*
 * Keeps a pool of T components under a cache root. Create instantiates copies of a prefab there
 * and adds them to the cache list. Subclasses move items from the cache list into m_objectList
 * while they are in use. Init returns every item from both lists to the cache root at local zero
 * and back into the cache list.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class TreasureFactoryBase<T> : MonoBehaviour where T : MonoBehaviour
{
    [SerializeField] private Transform m_objCacheRoot;
    [SerializeField] private GameObject m_createPrefab;
    /// <summary>
    /// Items currently handed out. The cache list holds idle items parented under m_objCacheRoot.
    /// </summary>
    protected List<T> m_objectList = new List<T>();
    protected List<T> m_cacheObjList = new List<T>();

    protected void Create(int createNum)
    {
        for (int i = 0; i < createNum; ++i)
        {
            GameObject addObject = ConversionNGUITools.AddChild(m_objCacheRoot.gameObject, m_createPrefab);
            addObject.transform.localPosition = Vector3.zero;
            m_cacheObjList.Add(addObject.GetComponent<T>());
        }
    }

    /// <summary>
    /// Same as the prefab overload, but clones the given T's GameObject instead of the serialized
    /// prefab.
    /// </summary>
    protected void Create(int createNum, T createObj)
    {
        for (int i = 0; i < createNum; ++i)
        {
            GameObject addObject = ConversionNGUITools.AddChild(m_objCacheRoot.gameObject, createObj.gameObject);
            addObject.transform.localPosition = Vector3.zero;
            m_cacheObjList.Add(addObject.GetComponent<T>());
        }
    }

    protected void Init()
    {
        // In-use items are collected first and cached ones second, so after the reset the former
        // in-use items sit at the front of the cache list.
        List<T> allObjectList = new List<T>();
        foreach(T obj in m_objectList)
        {
            allObjectList.Add(obj);
        }
        m_objectList.Clear();
        foreach(T obj in m_cacheObjList)
        {
            allObjectList.Add(obj);
        }
        m_cacheObjList.Clear();
        for(int i = 0; i < allObjectList.Count; ++i)
        {
            T obj = allObjectList[i];
            obj.transform.parent = m_objCacheRoot;
            obj.transform.localPosition = Vector3.zero;
        }
        foreach(T obj in allObjectList)
        {
            m_cacheObjList.Add(obj);
        }
        allObjectList.Clear();
    }

    /// <summary>
    /// True once anything has been created, whether it is in use or idle.
    /// </summary>
    protected bool IsCreated { get { return m_objectList.Count + m_cacheObjList.Count > 0; } }
}
