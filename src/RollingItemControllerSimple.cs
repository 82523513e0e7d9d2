/*
 * Arranges a list of items on a virtual wheel around the X or Y axis, and turns the wheel as a
 * driver reports a position. ReloadItemList must run first. It computes the angular step, places
 * the items and picks the axis-specific scale and move functions that Rolling calls. OnEmulate
 * turns the driver's fractional position into a rotation. How close each item then is to the front
 * sets its scale, its offset along the axis and its brightness. Angles are integers, with 65535
 * units making a full turn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RollingItemControllerSimple : MonoBehaviour
{
	[Flags]
	private enum RollingAxis
	{
		XPlus = 1,
		XMinus = 2,
		YPlus = 4,
		YMinus = 8
	}

	private delegate Vector3 ScaleFunc(int index, ref float f);

	private delegate void MoveFunc(GameObject gobj, float f);

	[SerializeField]
	private List<GameObject> m_ItemList = new List<GameObject>();

	[SerializeField]
	private RollingAxis m_RollingAxis = RollingAxis.YMinus;

	[SerializeField]
	private int m_DefaultIndex;

	[SerializeField]
	private float m_ScaleRate = 0.8f;

	[SerializeField]
	private float m_RotateDistance = -100f;

	[SerializeField]
	private float m_MoveDistance = 25f;

	[SerializeField]
	private bool m_IsAutoInitPosition = true;

	[SerializeField]
	private bool m_IgnoreColliderWithoutTop = true;

	private ScaleFunc m_ScaleFunc;

	private MoveFunc m_MoveFunc;

	/// <summary>
	/// Step between neighbouring items in turn units; with 4 items it is 65535 / 4 = 16383, about
	/// 90 degrees.
	/// </summary>
	private int m_RotDegree;

	private int m_CurrentRot;

	private int m_DispIndex;

	public int DefaultIndex
	{
		set
		{
			m_DefaultIndex = value;
		}
	}

	public List<GameObject> ItemList
	{
		get
		{
			return m_ItemList;
		}
	}

	public void ReloadItemList()
	{
		m_DispIndex = Mathf.Max(0, m_DefaultIndex);
		// This divides by the item count, so the list must not be empty when it runs.
		m_RotDegree = 65535 / m_ItemList.Count;
		m_CurrentRot = m_RotDegree * m_DispIndex;
		// Also assigns m_ScaleFunc and m_MoveFunc, which Rolling calls for every item.
		Vector3 rotAxisValue = GetRotAxisValue();
		if (m_IsAutoInitPosition)
		{
			Vector3 vector = new Vector3(0f, 0f, m_RotateDistance);
			for (int i = 0; i < m_ItemList.Count; i++)
			{
				// Item i sits (i - m_DispIndex) steps around the axis, at m_RotateDistance along
				// z, which puts the displayed item in front.
				m_ItemList[i].transform.localPosition = Quaternion.Euler(rotAxisValue * (ConvHexDeg2Deg(m_RotDegree) * (float)(i - m_DispIndex))) * vector;
			}
		}
	}

	public void OnEmulate(int dispIndex, float dispPoint)
	{
		// dispPoint is a position in item units; with a step of 16383, dispPoint 1.5 gives 24574.
		int new_rot = Mathf.FloorToInt((float)m_RotDegree * dispPoint);
		// The difference is masked to 16 bits, so rotations compare modulo 65536, and nothing is
		// redrawn when the position has not moved.
		int num = m_CurrentRot - new_rot & 0xFFFF;
		if (num != 0)
		{
			m_CurrentRot = new_rot;
			// Collider and tween masks are rebuilt only when the front item changes, not on every
			// step.
			if (m_DispIndex != dispIndex)
			{
				m_DispIndex = dispIndex;
				UpdateCollisionMask();
				UpdateEffectMask();
			}
			Rolling(Conv2Vector(new_rot));
		}
	}

	private void Rolling(Vector3 rot)
	{
		base.transform.localRotation = Quaternion.Euler(rot);
		for (int i = 0; i < m_ItemList.Count; i++)
		{
			float f = 1f;
			m_ItemList[i].transform.localScale = m_ScaleFunc(i, ref f);
			m_MoveFunc(m_ItemList[i], f);
			// Resets each item's world rotation so it stays upright while its parent turns.
			m_ItemList[i].transform.rotation = Quaternion.identity;
			UpdateColorMask(m_ItemList[i], f);
		}
	}

	private void UpdateCollisionMask()
	{
		if (m_IgnoreColliderWithoutTop)
		{
			for (int i = 0; i < m_ItemList.Count; i++)
			{
				// With the flag set, only the front item can be touched.
				m_ItemList[i].GetComponent<Collider>().enabled = i == m_DispIndex;
			}
		}
	}

	private void UpdateEffectMask()
	{
		for (int i = 0; i < m_ItemList.Count; i++)
		{
			UITweener componentInChildren = m_ItemList[i].GetComponentInChildren<UITweener>();
			if (componentInChildren != null)
			{
				componentInChildren.enabled = i == m_DispIndex;
			}
		}
	}

	private void UpdateColorMask(GameObject gobj, float f)
	{
		UIWidget[] componentsInChildren = gobj.GetComponentsInChildren<UIWidget>();
		if (componentsInChildren == null)
		{
			return;
		}
		float rateScale = 1f / (1f - m_ScaleRate);
		// Maps f from m_ScaleRate..1 onto 0..1; with rate 0.8 and f 0.9 this gives 0.5 and
		// brightness 0.7, and back items dim to 0.4.
		float frontRate = rateScale * (f - m_ScaleRate);
		float brightness = 0.4f + 0.6f * frontRate;
		Color color = new Color(brightness, brightness, brightness);
		foreach (UIWidget widget in componentsInChildren)
		{
			widget.color = color;
		}
	}

	private Vector3 ScaleFuncX(int index, ref float f)
	{
		float current = Conv2Vector(m_CurrentRot).x - ConvHexDeg2Deg(m_RotDegree) * (float)(-(m_DefaultIndex - index));
		// f runs from m_ScaleRate for an item facing away to 1 for the front item; with rate 0.8,
		// an item 90 degrees off gets 0.9.
		f = m_ScaleRate + (1f - m_ScaleRate) * ((Mathf.Cos(current * ((float)Math.PI / 180f)) + 1f) * 0.5f);
		return new Vector3(f, f);
	}

	private Vector3 ScaleFuncY(int index, ref float f)
	{
		float current = base.transform.localEulerAngles.y - ConvHexDeg2Deg(m_RotDegree) * (float)(index - m_DefaultIndex);
		f = m_ScaleRate + (1f - m_ScaleRate) * ((Mathf.Cos(current * ((float)Math.PI / 180f)) + 1f) * 0.5f);
		return new Vector3(f, f);
	}

	private Vector3 ScaleFuncDummy(int index, ref float f)
	{
		return Vector3.one;
	}

	private void MoveFuncX(GameObject gobj, float f)
	{
		float rateScale = 1f / (1f - m_ScaleRate);
		// Gives -1 at the back and +1 at the front, so with m_MoveDistance 25 items slide between
		// -25 and 25.
		float offset = rateScale * (f - m_ScaleRate) * 2f - 1f;
		Vector3 localPosition = gobj.transform.localPosition;
		localPosition.x = offset * m_MoveDistance;
		gobj.transform.localPosition = localPosition;
	}

	private void MoveFuncY(GameObject gobj, float f)
	{
		float rateScale = 1f / (1f - m_ScaleRate);
		float offset = rateScale * (f - m_ScaleRate) * 2f - 1f;
		Vector3 localPosition = gobj.transform.localPosition;
		localPosition.y = offset * m_MoveDistance;
		gobj.transform.localPosition = localPosition;
	}

	private void MoveFuncDummy(GameObject gobj, float f)
	{
	}

	private Vector3 Conv2Vector(int rot)
	{
		// Bits 1 and 2 select the X axis and bits 4 and 8 the Y axis; the sign is used only when
		// items are placed.
		if (((uint)m_RollingAxis & 3u) != 0)
		{
			return new Vector3(ConvHexDeg2Deg(rot), 0f);
		}
		if (((uint)m_RollingAxis & 0xCu) != 0)
		{
			return new Vector3(0f, ConvHexDeg2Deg(rot));
		}
		return Vector3.zero;
	}

	private float ConvHexDeg2Deg(int rot)
	{
		// Converts turn units to degrees: 65535 is 360, and 16383 is about 90.
		return (float)rot / 65535f * 360f;
	}

	private Vector3 GetRotAxisValue()
	{
		if (((uint)m_RollingAxis & 3u) != 0)
		{
			m_ScaleFunc = ScaleFuncX;
			m_MoveFunc = MoveFuncX;
			// XPlus turns about right, and any other X setting about left; the Y branch below does
			// the same with up and down.
			return (m_RollingAxis != RollingAxis.XPlus) ? Vector3.left : Vector3.right;
		}
		if (((uint)m_RollingAxis & 0xCu) != 0)
		{
			m_ScaleFunc = ScaleFuncY;
			m_MoveFunc = MoveFuncY;
			return (m_RollingAxis != RollingAxis.YPlus) ? Vector3.down : Vector3.up;
		}
		// With no axis bit set, items keep unit scale and are not moved.
		m_ScaleFunc = ScaleFuncDummy;
		m_MoveFunc = MoveFuncDummy;
		return Vector3.zero;
	}
}
