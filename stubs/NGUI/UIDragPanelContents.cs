// Stand-in for NGUI's UIDragPanelContents: marks an object whose drags scroll the given draggable panel.
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;
}
