// Stand-in for the iTween visual editor's Vector3OrTransform: a tween target given as a point or as a transform.
using System;
using UnityEngine;

[Serializable]
public class Vector3OrTransform
{
	public Vector3 vector;
	public Transform transform;
}
