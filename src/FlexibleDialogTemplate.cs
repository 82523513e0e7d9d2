/*
 * An asset holding named prefab templates, each tagged with the FlexibleDialog context type it
 * creates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FlexibleDialogTemplate : ScriptableObject
{
	[Serializable]
	public class Template
	{
		public string name;
		public FlexibleDialog.ContextType type;
		public GameObject template;
	}
	public List<Template> templateList = new List<Template>();
}
