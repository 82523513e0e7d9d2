/*
 * Plays a looping sprite animation for a loading panel by showing one third of a texture at a time
 * and shifting it. Start builds three tables in order: texture regions, animation entries that
 * pick a region, a hold length and a transform, and a sequence of entry indices. It then applies
 * the first entry. LateUpdate counts frames and steps through the sequence, wrapping to the start.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
public class LoadingPanelCharacter : MonoBehaviour
{
	[SerializeField]private UITexture m_CharTexture = null;
	private int m_AnimIndex = 0;
	private int m_AnimFrame = 0;
	/// <summary>
	/// Each entry's ChipNo indexes m_DataChipList, and m_AnimationList holds indices into this
	/// list.
	/// </summary>
	private List<DataChipAnim> m_DataChipAnimList = new List<DataChipAnim>();
	private List<Rect> m_DataChipList = new List<Rect>();
	private List<int> m_AnimationList = new List<int>();
	public class DataChipAnim
	{
		#region 構築
		private DataChipAnim() {}
		public DataChipAnim(int chipNo, int frameNum, float tx, float ty, float sx, float sy)
		{
			ChipNo = chipNo;
			FrameNum = frameNum;
			Tx = tx; Ty = ty;
			Sx = sx; Sy = sy;
		}
		#endregion

		#region プロパティ
		public int ChipNo {
			get; set;
		}
		public int FrameNum
		{
			get; set;
		}
		public float Tx
		{
			get; set;
		}
		public float Ty
		{
			get; set;
		}
		public float Sx
		{
			get; set;
		}
		public float Sy
		{
			get; set;
		}
		#endregion
	}

	#region 関数
	void Awake()
	{
		m_CharTexture.transform.localScale = new Vector3(58f, 108f, 1f);
	}
	void Start ()
	{
		CreateDataChip();
		CreateDataChipAnim();
		CreateAnimList();
		SetAnim(GetCurrentAnim());
	}

	private void CreateDataChip()
	{
		m_DataChipList.Clear();
		// The three regions split the texture horizontally into thirds, each at full height.
		m_DataChipList.Add(new Rect(0f, 0f, 0.33f, 1f));
		m_DataChipList.Add(new Rect(0.33f, 0f, 0.33f, 1f));
		m_DataChipList.Add(new Rect(0.67f, 0f, 0.33f, 1f));
	}

	private void CreateDataChipAnim()
	{
		m_DataChipAnimList.Clear();

		m_DataChipAnimList.Add(new DataChipAnim(0, 4, 0, 0, 1f, 1));
		// Entries come in pairs that use the same region with different vertical offsets, and the
		// sequence switches back and forth within each pair.
		m_DataChipAnimList.Add(new DataChipAnim(0, 4, 0, 0.83f, 1f, 1));
		m_DataChipAnimList.Add(new DataChipAnim(1, 4, 0, -4f, 1f, 1));
		m_DataChipAnimList.Add(new DataChipAnim(1, 4, 0, -4.97f, 1f, 1));
		m_DataChipAnimList.Add(new DataChipAnim(2, 4, 0f, 0f, 1f, 1));
		m_DataChipAnimList.Add(new DataChipAnim(2, 4, 0f, 0.83f, 1f, 1));
	}

	private void CreateAnimList()
	{
		m_AnimationList.Clear();

		m_AnimationList.Add(0);
		m_AnimationList.Add(1);
		m_AnimationList.Add(0);
		m_AnimationList.Add(2);
		m_AnimationList.Add(3);
		m_AnimationList.Add(2);
		m_AnimationList.Add(4);
		m_AnimationList.Add(5);
		m_AnimationList.Add(4);
		m_AnimationList.Add(2);
		m_AnimationList.Add(3);
		m_AnimationList.Add(2);
	}

	void LateUpdate()
	{
		if (m_DataChipAnimList.Count <= 0)
		{
			return;
		}

		++m_AnimFrame;

		DataChipAnim anim = GetCurrentAnim();
		// SetAnim resets the counter to 0, so with FrameNum 4 the switch happens on the fifth
		// LateUpdate, and each entry is held for FrameNum + 1 frames.
		if (m_AnimFrame > anim.FrameNum)
		{
			// Mathf.Repeat wraps the index: with 12 sequence entries, index 11 goes to 12 and
			// becomes 0.
			m_AnimIndex = (int)Mathf.Repeat(++m_AnimIndex, m_AnimationList.Count);
			SetAnim(GetCurrentAnim());
		}
	}

	private void SetAnim(DataChipAnim animData)
	{
		m_AnimFrame = 0;
		m_CharTexture.uvRect = m_DataChipList[animData.ChipNo];
		transform.localScale = new Vector3(animData.Sx, animData.Sy, 1);
		m_CharTexture.transform.localPosition = new Vector3(animData.Tx, animData.Ty);
	}

	private DataChipAnim GetCurrentAnim()
	{
		return m_DataChipAnimList[m_AnimationList[m_AnimIndex]];

	}
	#endregion
}
