/*
 * Picks an item to drop when an enemy is defeated, by weighted random choice. Set(StageInfo)
 * clears the list and adds the stage drop, while Set(list) appends, so the stage drop goes first.
 * Each Set recomputes the total weight. GetRandomDrop rolls in [0, max(1000, total)) and walks the
 * cumulative weights, so with a total under 1000 the rest is the chance of no drop.
 */
using UnityEngine;
using System.Collections.Generic;



/// <summary>
/// 敵撃破時のアイテムドロップ管理クラス
/// </summary>
public class EnemyRandomDropManager
{
	// **********************************************
	// 内部定数定義
	// **********************************************
	private const int RANDOM_MAX = 1000;	// ドロップ確立を計算する最大値(1000=100.0%)

	// **********************************************
	// 内部変数定義
	// **********************************************
	private List<MapItemData> m_RandomDrops = new List<MapItemData>();
	private int m_SumDropRate;				// ドロップレートの合計
	private int m_RandomMax;				// 計算に使用する乱数の最大値

	// **********************************************
	// カスタマイズ必要箇所
	// **********************************************
	/// <summary>
	/// ドロップアイテムリストの設定
	/// </summary>
	/// <param name="stageInfo"></param>
	public void Set(StageInfo stageInfo)
	{
		// ドロップリストの初期化
		m_RandomDrops.Clear();

		// ドロップ抽選用データ作成
		m_RandomDrops.Add(new MapItemData(stageInfo.dropRate, stageInfo.dropMainType, stageInfo.dropSubType, stageInfo.dropItem, stageInfo.dropValue));

		// 合計ドロップレートを計算
		CalcSumDropRate();
	}

	/// <summary>
	/// レアドロップアイテムリストの設定
	/// </summary>
	/// <param name="itemList"></param>
	public void Set(List<MapItemData> itemList)
	{
		// Adds to the existing entries without clearing them.
		m_RandomDrops.AddRange(itemList.ToArray());

		// 合計ドロップレートを計算
		CalcSumDropRate();
	}

	private void ArrangementDrops()
	{
		// Entries with rate 0 add nothing to the cumulative walk, so removing them leaves every
		// pick the same.
		m_RandomDrops.RemoveAll((itemData)=>{
			return itemData.dropRate == 0;
		});
	}

	// **********************************************
	// 共通処理定義
	// **********************************************
	/// <summary>
	/// ドロップ効率の計算
	/// </summary>
	private void CalcSumDropRate()
	{
		// 合計の初期化
		m_SumDropRate = 0;

		foreach (MapItemData itemData in m_RandomDrops)
		{
			m_SumDropRate = m_SumDropRate + itemData.dropRate;
		}
		
		// A total of 300 rolls 0 to 999, while a total of 1500 rolls 0 to 1499.
		m_RandomMax = Mathf.Max(RANDOM_MAX, m_SumDropRate);
	}

	/// <summary>
	/// ドロップアイテムの有無を判定する
	/// </summary>
	/// <returns>ドロップアイテムの有無(true=有り/false=なし)</returns>
	public bool IsDrop()
	{
		// True when the weights sum to a positive number.
		return m_SumDropRate > 0;
	}
	
	/// <summary>
	/// ドロップアイテムの抽選
	/// </summary>
	/// <returns>ドロップアイテムデータ</returns>
	public MapItemData GetRandomDrop()
	{
		int rnd = Random.Range(0, m_RandomMax);
		
		// ドロップ抽選
		if (m_SumDropRate < rnd)
		{
			// ドロップ抽選失敗
			return null;
		}
		
		// 抽選したドロップ順位を決める
		int dropRate = 0;
		foreach (MapItemData itemData in m_RandomDrops)
		{
			dropRate = dropRate + itemData.dropRate;
			
			// ドロップに@敜Bしたアイテムを返す
			if (dropRate > rnd)
			{
				return itemData;
			}
		}
		
		// ドロップ抽選失敗
		return null;
	}
}
