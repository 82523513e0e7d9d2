using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// お知らせ管理
/// </summary>
public class TelopManager : MonoBehaviour
{
	/// <summary>
	/// 色を動かすメインのパラメータの名前（テクスチャ）
	/// </summary>
	private const string NAME_MAIN_TEXTURE = "_MainTex";

	/// <summary>
	/// 描画するテクスチャの書き換え用のパラメータの名前（テクスチャ）
	/// </summary>
	private const string NAME_BLEND_TEXTURE = "_Texture2";

	/// <summary>
	/// 描画するテクスチャの書き換え用のパラメータの名前（輝度）
	/// </summary>
	private const string NAME_BLEND_ALPHA = "_Blend";

	/// <summary>
	/// フェードアウト時間
	/// </summary>
	private const float TIME_ALPHA_FADEOUT = 0.4f;

	/// <summary>
	/// チェンジ時間
	/// </summary>
	private const float TIME_ALPHA_FADEIN = 0.2f;

	/// <summary>
	/// テロップ管理フレーム
	/// </summary>
	[SerializeField]
	private Telop m_TelopRoot = null;

	/// <summary>
	/// お知らせバナー管理
	/// </summary>
	[SerializeField]
	private HomeBannerManager m_BannerRoot = null;

	/// <summary>
	/// テロップ（ページ固有のテロップ）
	/// バナー
	/// のレイアウト情報
	/// </summary>
	[System.Serializable]
	public class Layout
	{
		/// <summary>
		/// 座標を取る対象のオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject m_TargetObj = null;

		/// <summary>
		/// ページテロップ情報
		/// </summary>
		[SerializeField]
		private Vector3 m_PageTelopLayout = new Vector3();

		/// <summary>
		/// バナー情報
		/// </summary>
		[SerializeField]
		private Vector3 m_BannerLayout = new Vector3();

		/// <summary>
		/// レイアウト変更
		/// </summary>
		/// <param name="telopType">テロップの種類</param>
		public void Update(TelopType telopType)
		{
			m_TargetObj.transform.localPosition = (telopType == TelopType.Banner) ? m_BannerLayout : m_PageTelopLayout;
		}
	}

	/// <summary>
	/// テロップ情報
	/// </summary>
	public enum TelopType
	{
		None,
		PageTelop,	// ページテロップ
		Banner,		// バナー
	}

	/// <summary>
	/// ホーム画面ツールバー上の情報群の種類
	/// </summary>
	private TelopType m_TelopType = TelopType.None;

	/// <summary>
	/// 遷移先で表示するテロップの種類を取得
	/// </summary>
	/// <param name="transitMode">画面遷移情報</param>
	private TelopType GetTelopType(TransitMode transitMode)
	{
		switch (transitMode)
		{
			// Home shows banners only when at least one exists. Otherwise it falls through to the
			// page ticker.
			case TransitMode.Home:
			{
				if (m_BannerRoot.IsExistBanner() == true)
				{
					return TelopType.Banner;
				}
				break;
			}

			// AppDialog hides both. Every other mode uses the page ticker.
			case TransitMode.AppDialog:
			{
				return TelopType.None;
			}
		}
		return TelopType.PageTelop;
	}

	/// <summary>
	/// レイアウトの変更
	/// </summary>
	/// <param name="transitMode">移動する遷移先の情報</param>
	/// <param name="telopType">テロップの種類</param>
	private void SetLayout(TransitMode transitMode, TelopType telopType)
	{
		switch (transitMode)
		{
			// Only the Home layout moves. Other modes leave the object where it is.
			case TransitMode.Home:
			{
				m_HomeRootLayout.Update(telopType);
			}break;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
		m_TelopType = TelopType.None;
	}

	/// <summary>
	/// バナー情報の初期化
	/// </summary>
	/// <param name="bannerList">バナー情報</param>
	public void InitializeBanner(List<CampaignBannerData.Contents> bannerList)
	{
		m_BannerRoot.SetBannerTextures(bannerList);
	}

	/// <summary>
	/// ホームと一緒にテロップが移動
	/// </summary>
	public void OnTransit(TransitMode transitMode)
	{
		// 遷移先の情報を取得
		TelopType nextTelopInfo = GetTelopType(transitMode);

		// The layout is applied before the early return, so the position follows the type even
		// when the shown objects stay the same.
		this.SetLayout(transitMode, nextTelopInfo);

		// 同じテロップかつバナーじゃない場合は処理を行わせない
		bool isContinue = m_TelopType != nextTelopInfo || nextTelopInfo == TelopType.Banner;

		// チュートリアル中の場合は表示を上書き
		if (TutorialController.instance != null)
		{
			// During the tutorial, show and hide are applied on every transit, whatever the
			// previous type was.
			isContinue |= TutorialController.instance.isTutorial;
		}

		if (isContinue == false)
		{
			return;
		}

		// 情報を上書き
		this.m_TelopType = nextTelopInfo;

		// 一緒に移動させるオブジェクトを移動させる
		switch (m_TelopType)
		{
			case TelopType.PageTelop:
			{
				// テロップ表示
				m_TelopRoot.OnShow();

				// バナーを表示終了させる
				m_BannerRoot.OnHide();
			}break;

			case TelopType.Banner:
			{
				// テロップを表示終了させる
				m_TelopRoot.OnHide();

				// バナー開始
				m_BannerRoot.OnShow();
			}break;

			case TelopType.None:
			{
				//	テロップ、バナー共に表示を終了
				m_TelopRoot.OnHide();
				m_BannerRoot.OnHide();
			}break;
		}
	}

	/// <summary>
	/// ホーム画面のレイアウト
	/// </summary>
	[SerializeField]
	private Layout m_HomeRootLayout;
}
