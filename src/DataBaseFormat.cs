/*
 * Abstract serializable base for database records, holding an Id and a Name that Unity serializes
 * through private fields. Subclasses implement Clone and can call Copy to move these shared fields
 * into their new instance.
 */
using System;
using UnityEngine;


/// <summary>
/// DBの基本要素
/// </summary>
[Serializable]
public abstract class DataBaseFormat
{
    /// <summary>Id</summary>
    [SerializeField]
    private int m_Id;

    /// <summary>Name</summary>
    [SerializeField]
    private string m_Name = string.Empty;

    public DataBaseFormat()
    {

    }

    public DataBaseFormat(int id)
    {
        m_Id = id;
    }

    protected void Copy(DataBaseFormat db)
    {
        db.Id = Id;
        // string.Clone returns the same instance, and strings are immutable, so sharing it is
        // harmless; if Name was set to null this line throws.
        db.Name = Name.Clone() as string;
    }

    public abstract DataBaseFormat Clone();

    /// <summary>
    /// Id
    /// </summary>
    public int Id
    {
        get { return m_Id; }
        set { m_Id = value; }
    }

    /// <summary>
    /// Name
    /// </summary>
    public string Name
    {
        get { return m_Name; }
        set { m_Name = value; }
    }
}
