/*
 * Hosts the gacha effect scene. It forwards the effect rank, flow ID and pulled character list to
 * GachaEffectManager and starts playback. It can also add a premium background under
 * m_premiumBGRoot and clear loaded effect assets through an EffectAssetLoader. That loader is
 * fetched in OnSuccessorAwake, so UnloadAsset and the two asset-state properties depend on that
 * step having run. The Flow IDs fall into groups by their ten-thousands digit, from 1 to 6.
 */
using UnityEngine;
using System.Collections.Generic;
using LorriRix.Gacha;

public class GachaScene : EffectSceneBase<GachaScene>
{
    
	#region SERIALIZE
    //ガチャの演出を管理するマネージャー
    [SerializeField]
	private GachaEffectManager m_manager;
	//TweenのUIが参照するUIRoot
	[SerializeField]
	private UIRoot m_root;
	//封印に出会ったサーバントリストIDをいれる
	[SerializeField]
	private List<int> m_encountCharaID;
	//レアリティを入れる
	[SerializeField]
	private GachaEffectManager.GachaRank m_rank;
	//プレミアムBG
	[SerializeField]
	private GameObject m_premiumBGRoot;
	//プレミアムBG
	private GameObject m_premiumBG = null;

	//デバッグ用  出現出来るフローID	
	[SerializeField]
	private Flow m_selectDebugFlow = Flow.S;
	#endregion

	#region FLOW
	//万が一エディターに登録されるかもしれいないリストに登録しないようにいっぱいコメントを書いて全部ここに配置しといて
	//★等の記述はゲームの都合上 星１～５を表す記述です
	//その対がフレーズID
	public enum Flow
	{
		S = 10001,//★★★★★
		S_D = 20001,//★★★★_★
		D = 20002,//★★★__★
		S_D_T = 30001,//★★★★_★_★
		S_T = 30101,//★★★★_★★★
		D_T = 30002,//★★★_★_★
		T = 30003,//★★__★
		S_D_T_G = 40001,//★★★★_★_★_★
		S_D_G = 40101,//★★_★_★_★★
		S_T_G = 40201,//★★★★_★★_★
		S_G = 40301,//★★_★_★★★_★
		//以下ゴルフィードが画面を覆う
		D_T_G = 40002,//★★★_★_★_★
		D_G = 40102,//★★★__★_★_★
		T_G = 40003,//★★_★★_★
		G = 40004,//★★_★_★
		S_D_T_G_U = 50001,//★★_★_★_★_★
		S_D_T_U = 50101,//★★_★_★_★_★
		S_D_G_U = 50201,//★★_★_★_★_★
		S_T_G_U = 50301,//★★_★_★_★_★
		S_D_U = 50401,//★★_★__★_★
		S_T_U = 50501,//★★_★★_★
		S_G_U = 50601,//★★_★_★★_★
		S_U = 50701,//★★_★★★
		D_T_G_U = 50002,//★★★_★_★_★
		D_T_U = 50102,//★★★_★★_★
		D_G_U = 50202,//★★★_★_★★
		D_U = 50302,//★★★__★★★
		T_G_U = 50003,//★★__★_★_★
		T_U = 50103,//★★__★★_★
		G_U = 50004,//★★__★_★★
		U = 50005,//★★__★★★
		S_D_T_G_U_SP = 60001,//★★_★_★_★_★1_SP
		S_D_T_G_SP = 60101,//★★_★_★_★_★2_SP
		S_D_T_U_SP = 60201,//★★_★_★_★_★3_SP
		S_D_G_U_SP = 60301,//★★_★_★_★_★4_SP
		S_T_G_U_SP = 60401,//★★_★_★_★_★5_SP
		S_D_T_SP = 60501,//★★_★_★_★_★1_2_SP
		S_D_G_SP = 60601,//★★_★_★_★_★1_3_SP
		S_D_U_SP = 60701,//★★_★_★_★_★1_4_SP
		S_T_G_SP = 60801,//★★_★_★_★_★2_3_SP
		S_T_U_SP = 60901,//★★_★_★_★_★2_4_SP
		S_G_U_SP = 61001,//★★_★_★_★_★3_4_SP
		S_D_SP = 61101,//★★_★_★_★_★1_2_3_SP
		S_T_SP = 61201,//★★_★_★_★_★1_2_4_SP
		S_G_SP = 61301,//★★_★_★_★_★1_3_4_SP
		S_U_SP = 61401,//★★_★_★_★_★2_3_4_SP
		S_SP = 61501,//★★_★_★_★_★1_2_3_4_SP
		D_T_G_U_SP = 60002,//★★★_★_★_★1_SP
		D_T_G_SP = 60102,//★★★_★_★_★2_SP
		D_T_U_SP = 60202,//★★★_★_★_★3_SP
		D_G_U_SP = 60302,//★★★_★_★_★4_SP
		D_T_SP = 60402,//★★★_★_★1_2_SP
		D_G_SP = 60502,//★★★_★_★1_3_SP
		D_U_SP = 60602,//★★★_★_★1_4_SP
		D_SP = 60702,//★★★_★_1_2_SP
		T_G_U_SP = 60003,//★★__★_★_★1_SP
		T_G_SP = 60103,//★★__★_★_★2_SP
		T_U_SP = 60203,//★★__★_★_★3_SP
		T_SP = 60303,//★★__★_★1_2_SP
		G_U_SP = 60004,//★★__★_★_★1_SP
		G_SP = 60104,//★★__★_★1_2_SP
		U_SP = 60005,//★★__★_★1_SP
		SP = 60006//★★__★_1_2SP
	}
	#endregion

	protected override void OnDestroyFunc()
	{
		Destroy (m_premiumBG);
		m_premiumBG = null;
	}

	protected override void OnSuccessorAwake()
	{
		m_loader = GetComponent<EffectAssetLoader> ();
	}

	protected override void OnStart ()
	{
		
	}
	
	private void Update()
	{
    }

    public void UnloadAsset(System.Action callBack)
    {
        // Clear takes a completion callback; only after it runs are unused Resources released and
        // the caller's callback invoked, and a null callback is simply skipped.
        m_loader.Clear(() =>{
            Resources.UnloadUnusedAssets();

            if (callBack != null)
            {
                callBack();
            }
        });
	}

	public bool isAssetsLoad{
		get{ return m_loader.isLoad; }
	}
	public bool isSetAssetsData{
		get{ return m_loader.isSetData; }
	}

	#region Effect reset
	//エフェクトに対するリセット
	protected override void EffectReset(){
		m_manager.Reset ();
	}
	#endregion

	#region SET PLAY GACHA
	public void EffectActiveTrue(GachaEffectManager.GachaRank effectRank)
	{
		//レアリティ0（ＮＰＣ）以外の場合と 呼び出されたシーンがガチャの場合のみプレミアムBGを表示する
		if (m_premiumBGRoot && effectRank != GachaEffectManager.GachaRank.Scout){
			// Only builds the premium background when a root is assigned and the rank is not Scout;
			// the instance is destroyed in OnDestroyFunc.
			GameObject obj = Resources.Load("Gacha/Premium BG Prefab") as GameObject;
			m_premiumBG = ConversionNGUITools.AddChild(m_premiumBGRoot, obj);			
		}
		// The parameterless EffectActiveTrue runs whether or not a premium background was created.
		EffectActiveTrue ();
	}

	public void GachaPlay(GachaEffectManager.GachaRank effectRank, List<int> charaIDList, int flowID , System.Action callback)
	{
		// The effect type is set first, and the same effectRank is passed again to SetFlow
		// together with the computed star count and the flow ID.
		m_manager.SetEffectType (effectRank);
        //ガチャ引いて出てきた人数が1人
        int rank = -1;
		// A rarity is read only when exactly one character was pulled; with zero or several
		// characters, rank stays -1 and GetRank receives -1.
		if (charaIDList.Count == 1)
		{
			rank = GlobalObject.instance.GetUnit(charaIDList[0]).rare;
		}
        //最終的に表示する星の数を決定する
        int showStarRank = GetRank(rank);
		m_manager.SetRank(showStarRank);

		m_manager.SetFlow(showStarRank , flowID, effectRank);

		// Playback starts only after rank and flow are set on the manager, and the completion
		// callback is stored after SetCharacterAndPlay returns.
		m_manager.SetCharacterAndPlay (charaIDList);
		m_callback = callback;
    }
	#endregion



	#region 【フローIDからフローで表示する星表示数が決まる】データクラス名(FlowIDToRankID)
	/// <summary>
	/// Serializable pairing of a rank ID with a list of flow IDs for inspector setup; both are
	/// read-only properties, though List returns the stored list itself, so callers can change its
	/// contents.
	/// </summary>
	[System.Serializable]
	public class FlowIDToRankID
	{
		[SerializeField]
		//フローIDの１ケタ目を抜いたモノが入る予定
		private int m_rankID;
		[SerializeField]
		//フローIDリスト
		private List<int> m_flowIDList;
		
		//Rankを返します
		public int RankID
		{
			get
			{
				return m_rankID;
			}
		}
		
		//リストを返します
		public List<int> List
		{
			get
			{
				return m_flowIDList;
			}
		}
	}
	#endregion

	#region NO_USE
	protected override void CallUnload(){}
	#endregion
}
