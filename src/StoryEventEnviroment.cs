/*
 * Holds named story variables in three separate lists, one each for int, float and string values,
 * which Unity serializes with the asset. GetValueType searches the int table, then the float
 * table, then the string table. Every setter consults it first, so a name set through them lives
 * in one table only. Setting an existing name with another type throws, while an unknown name is
 * added to the setter's own table. Getters read their own table directly, without that check.
 * CompareType and c_compareTypeNames list the comparison operators in matching order.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using System;

public class StoryEventEnviroment : ScriptableObject {
	
	#region 変数管理
	
	private interface IVariableTable<T> {
		bool Has(string name);
		T Get(string name);
		void Set(string name, T value);
	}
	
	[SerializeField]
	VariableTableInteger intTable = new VariableTableInteger();
	[SerializeField]
	VariableTableFloat floatTable = new VariableTableFloat();
	[SerializeField]
	VariableTableString stringTable = new VariableTableString();

	[System.Serializable]
	protected class VariableTableInteger : IVariableTable<int>
	{
		[SerializeField]
		List<Variable> variables = new List<Variable>();

		[System.Serializable]
		protected class Variable {
			public string name;
			public int value;
		}
		
		public bool Has(string name) {
			// TrueForAll over "name differs" is true for an empty list or when nothing matches, so
			// its negation means at least one entry has this name.
			return !variables.TrueForAll(obj => obj.name != name);
		}
		public int Get(string name) {
			// Find returns null for an unknown name, so reading value then throws
			// NullReferenceException.
			return variables.Find(obj => obj.name == name).value;
		}
		public void Set(string name, int value) {
			// The first match is updated in place. A new entry is appended only when none exists,
			// so names do not repeat within a table.
			Variable find = variables.Find(obj => obj.name == name);
			if(find == null) {
				Variable v = new Variable();
				variables.Add(v);
				v.name = name;
				v.value = value;
			} else {
				find.value = value;
			}
		}
	}
	
	[System.Serializable]
	protected class VariableTableFloat : IVariableTable<float>
	{
		[SerializeField]
		List<Variable> variables = new List<Variable>();
		
		[System.Serializable]
		protected class Variable {
			public string name;
			public float value;
		}
		
		public bool Has(string name) {
			return !variables.TrueForAll(obj => obj.name != name);
		}
		public float Get(string name) {
			return variables.Find(obj => obj.name == name).value;
		}
		public void Set(string name, float value) {
			Variable find = variables.Find(obj => obj.name == name);
			if(find == null) {
				Variable v = new Variable();
				variables.Add(v);
				v.name = name;
				v.value = value;
			} else {
				find.value = value;
			}
		}
	}

	[System.Serializable]
	protected class VariableTableString : IVariableTable<string>
	{
		[SerializeField]
		List<Variable> variables = new List<Variable>();
		
		[System.Serializable]
		protected class Variable {
			public string name;
			public string value;
		}
		
		public bool Has(string name) {
			return !variables.TrueForAll(obj => obj.name != name);
		}
		public string Get(string name) {
			return variables.Find(obj => obj.name == name).value;
		}
		public void Set(string name, string value) {
			Variable find = variables.Find(obj => obj.name == name);
			if(find == null) {
				Variable v = new Variable();
				variables.Add(v);
				v.name = name;
				v.value = value;
			} else {
				find.value = value;
			}
		}
	}
	
	public enum ValueType {
		Void,
		Constant,
		Integer,
		Float,
		String,
	}

	public enum CompareType {
		Equals,
		NotEquals,
		Greater,
		GreaterEquals,
		Lesser,
		LesserEquals,
	}


	/// <summary>
	/// Indexed by CompareType: Greater is 2 and maps to "&gt;".
	/// </summary>
	public static string[] c_compareTypeNames = {
		"==",
		"!=",
		">",
		">=",
		"<",
		"<=",
	};

	
	public bool HasValue(string name) {
		return GetValueType(name) != ValueType.Void;
	}

	public ValueType GetValueType(string name) {
		// If a name sits in more than one table, the first table checked here decides its type.
		if(intTable.Has(name)) {
			return ValueType.Integer;
		} else if(floatTable.Has(name)) {
			return ValueType.Float;
		} else if(stringTable.Has(name)) {
			return ValueType.String;
		} else {
			return ValueType.Void;
		}
	}
	
	public void SetInt(string name, int val) {
		ValueType valueType = GetValueType(name);
		// Void means the name is new. Any other type already owning the name raises the exception
		// below.
		if(valueType == ValueType.Void || valueType == ValueType.Integer) {
			intTable.Set(name, val);
		} else {
			throw new System.Exception();
		}
	}
	
	public int GetInt(string name) {
		return intTable.Get(name);
	}
		
	
	public void SetFloat(string name, float val) {
		ValueType valueType = GetValueType(name);
		if(valueType == ValueType.Void || valueType == ValueType.Float) {
			floatTable.Set(name, val);
		} else {
			throw new System.Exception();
		}
	}
	
	public float GetFloat(string name) {
		return floatTable.Get(name);
	}
		
	
	public void SetString(string name, string val) {
		ValueType valueType = GetValueType(name);
		if(valueType == ValueType.Void || valueType == ValueType.String) {
			stringTable.Set(name, val);
		} else {
			throw new System.Exception();
		}
	}
	
	public string GetString(string name) {
		return stringTable.Get(name);
	}
	
	#endregion


	#region
	void OnEnable() {
	}
	#endregion
}
