/*
 * Asset that holds named packages of unit entries. Every field is serializable, so Unity saves the
 * lists with the asset and shows them in the inspector.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DebugPageDeckTemplateData : ScriptableObject {
	
	[Serializable]
	public class UnitInfo {
		public int id;
		public int lv;
		public int skill;
		public int ability;
		public int lpt;	
	}
	
	[Serializable]
	public class Package {
		public string name = "(no name)";
		public List<UnitInfo> units = new List<UnitInfo>();
	}
	
	public List<Package> packages = new List<Package>();
}
