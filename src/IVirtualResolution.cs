/*
 * Maps a Vector3 into virtual-resolution coordinates through TransformToVirtual.
 */
using UnityEngine;

public interface IVirtualResolution
{
	Vector3 TransformToVirtual(Vector3 gp);
}
