namespace Arena
{
	/// <summary>
	/// 戦わずして勝つポイント情報
	/// </summary>
	[System.Serializable]
	public class SubjectPoint
	{
		/// <summary>戦わずして勝つの指定
		/// </summary>
		public int m_SubjectId;

		///< 加算ポイント
		public int m_AddPoint;
	}
}
