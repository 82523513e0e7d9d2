/*
 * Crossfades a material between downloaded images, one after another, with the default top texture
 * shown between rounds. SetDrawTextures hands over the image bytes and starts the cycle. Each
 * frame Update advances m_timer and steps from Draw (hold for DrawTime) to Load (decode the next
 * image into one shader slot) to Fade (animate _Blend over FadeTime), then back to Draw.
 * m_fadeIndex alternates which of the two slots gets the next image, and CacheUnload puts both
 * slots back to the default and stops the cycle.
 */
using UnityEngine;

public class GachaPageTopTextureEffecter : MonoBehaviour
{
	//更新段階
	public enum UpdatePhase{
		None,
		Draw,
		Load,
		Fade,
		Wait
	}
	//shader変数名
	private const string NAME_MAIN_TEXTURE = "_MainTex";	//メインTexture
	private const string NAME_BLEND_TEXTURE = "_Texture2";	//ブレンドTexture
	private const string NAME_BLEND = "_Blend";				//ブレンド度合

	[SerializeField]
	//blendして画像を切り替える初段で参照するテクスチャ数
	private Texture2D[] m_textures;
	[SerializeField]
	//フェード時間
	private float m_fadeTime;
	[SerializeField]
	//表示している時間
	private float m_drawTime;
	[SerializeField]
	//フェードさせる対象の画像
	private UITexture m_drawObject;
	//マテリアル
	private Material m_drawMaterial;

	//更新段階
	private UpdatePhase m_phase = UpdatePhase.None;
	//何番目のblendか
	private int m_fadeIndex;
	//現在表示してる画像の番号
	private int m_drawIndex;
	//時間管理
	private CYSAREX.InternalTimer m_timer;


	[SerializeField]
	//暗転
	private Texture2D m_defaultTopTex;
	//メインのテクスチャ
	private Texture2D m_mainTexture = null;
	//表の裏テクスチャ
	private Texture2D m_subTexture = null;
	//クイーンの情報から取得した画像群
	private string[] m_loadPathList;
	//ダウンロードした画像群
	private byte[][] m_loadBytesList;
	//リソース名
	private string m_loadAssetPath = string.Empty;

	#region プロパティ
	public float FadeTime{ get{ return m_fadeTime; } }
	public float DrawTime{ get{ return m_drawTime; } }
	public string LoadAssetPath
	{
		get
		{
			return m_loadAssetPath;
		}
		set
		{
			m_loadAssetPath = value;
		}
	}
	#endregion

	#region アセットバンドル描画予約
	public void SetDrawTextures(byte[][] loadList)
	{
		// An empty list leaves the phase at None, so Update does nothing and the default textures
		// stay in place.
		m_phase = loadList.Length == 0 ? UpdatePhase.None : UpdatePhase.Draw;
		m_loadBytesList = loadList;
	}
	#endregion


	#region 初期化処理
	public void Initialize()
	{
		// The material is created only on the first call and reused afterwards, while textures,
		// indices and blend are reset on every call.
		if(m_drawMaterial == null)
		{
			m_drawMaterial = new Material(Shader.Find("Blend2Textures"));
			m_drawObject.material = m_drawMaterial;
		}
		ResetTexture ();
	}
	#endregion


	#region リソースのテクスチャ存在確認
	public bool IsExistTexture()
	{
		// Only a null path returns false; the initial empty string counts as present.
		return m_loadAssetPath != null;
	}
	#endregion


	#region 外部リソースの破棄
	//現在表示テクスチャをデフォルトに戻してキャッシュを削除する
	public void CacheUnload()
	{
		//すでに破棄されていたら処理しない
		if (m_phase == UpdatePhase.None)
			return;

		SetMainTexture (m_defaultTopTex);
		SetSubTexture (m_defaultTopTex);
		m_mainTexture = null;
		m_subTexture = null;

		m_loadBytesList = null;
		m_phase = UpdatePhase.None;
	}

	private void OnDestroy()
	{
	}
	#endregion


	#region UPDATE
	private void Update()
	{
		if (m_phase == UpdatePhase.None)
			return;
		m_timer.Update ();
		
		switch (m_phase) {
		case UpdatePhase.Draw:
			UpdateDraw ();
			break;
		case UpdatePhase.Load:
			RotationTexture ();
			break;
		case UpdatePhase.Wait:
			//そのまま次に画像のダウンロード完了を待つ
			break;
		case UpdatePhase.Fade:
			UpdateFade ();
			break;
		default:
		break;
		}
	}

	private void UpdateDraw()
	{
		//表示時間が経つと次のテクスチャの表示を最優先してダウンロード
		if (m_timer.GetRateTime(DrawTime) >= 1.0f)
			ChangePhase (UpdatePhase.Load);
	}

	private void UpdateFade()
	{
		// Clamping to 1 makes the equality test below exact once FadeTime has elapsed. s and e
		// come from the already-flipped m_fadeIndex: when it is 1, s is 0 and e is 1, so _Blend
		// moves from 0 to 1; when it is 0, _Blend moves from 1 back to 0.
		float t = Mathf.Min(1,m_timer.GetRateTime(FadeTime));
		float s = (m_fadeIndex + 1) & 1;
		float e = (m_fadeIndex) & 1;

		SetBlend( s + (e - s) * t );

		if (t == 1.0f) {
			m_drawIndex = GetNextIndex ();
			ChangePhase(UpdatePhase.Draw);
		}
	}
	#endregion


	//テクスチャの初期化処理（背景を透明に少しずらす）
	private void ResetTexture()
	{
		//最初の表示　テクスチャの設定
		m_fadeIndex = m_drawIndex = 0;
		m_mainTexture = m_defaultTopTex;
		m_subTexture = m_defaultTopTex;
		SetMainTexture(m_mainTexture);
		SetSubTexture(m_subTexture);
		SetBlend(0);				//（mainTex * 0）+ (subTex * 1)
	}

	#region フェイズ変更
	//フェイズ変更
	private void ChangePhase(UpdatePhase phase)
	{
		m_phase = phase;
		m_timer.Reset ();
	}
	#endregion


	//ブレンドする画像変更
	private void StartChangeTexture()
	{
		//クロスフェードの種類を入れ替えたちょ変更
		m_fadeIndex = (m_fadeIndex + 1) & 1;// 0 , 1 交互反転
		ChangePhase(UpdatePhase.Fade);
	}


	#region テクスチャ描画予約
	//次の面
	private void RotationTexture()
	{
		Texture2D drawTexture;
		// When m_drawIndex equals the list length, the default top texture is used instead of a
		// downloaded image. LoadImage resizes the new texture to the decoded image, so the default
		// texture's size is only a starting value.
		if (m_drawIndex < m_loadBytesList.Length) {
			drawTexture = new Texture2D (m_defaultTopTex.width, m_defaultTopTex.height, TextureFormat.ARGB32, false);
			drawTexture.LoadImage (m_loadBytesList [m_drawIndex]);
		} else {
			drawTexture = m_defaultTopTex;
		}
		// The new image goes into the _Texture2 slot when m_fadeIndex is 0 and into _MainTex when
		// it is 1; StartChangeTexture then flips the index before the fade begins.
		switch (m_fadeIndex) {
		case 0:
			m_subTexture = drawTexture;
			SetSubTexture(m_subTexture);
			break;
		case 1:
			m_mainTexture = drawTexture;
			SetMainTexture(m_mainTexture);
			break;
		}
		drawTexture = null;
		Resources.UnloadUnusedAssets ();
		StartChangeTexture ();
	}
	#endregion



	#region ユーティリティ
	private int GetNextIndex()
	{
		// The modulus is one more than the list length so the index also reaches the
		// default-texture step: with two images it runs 0, 1, 2, 0.
		return (m_drawIndex + 1) % (m_loadBytesList.Length + 1);
	}
	#endregion 


	#region MATERIAL操作
	private void SetMainTexture(Texture2D mainTexture)
	{
		m_drawObject.material.SetTexture (NAME_MAIN_TEXTURE, mainTexture);
	}

	private void SetSubTexture(Texture2D subTexture)
	{
		m_drawObject.material.SetTexture (NAME_BLEND_TEXTURE, subTexture);
	}

	private void SetBlend(float blend)
	{
		m_drawObject.material.SetFloat(NAME_BLEND, blend);
	}
	#endregion
}
