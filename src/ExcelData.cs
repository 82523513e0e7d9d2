/*
 * String key/value rows are filled through DictionaryToMember and kept in a ScriptableObject next
 * to a string dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ExcelData : DictionaryToMember
{

	public string key;
    public string value;

}

[Serializable]
public class ExcelDataList : ScriptableObject
{
    public List<ExcelData> dataList = new List<ExcelData>();

    public Dictionary<string, string> dataDictionary = new Dictionary<string, string>();
}
