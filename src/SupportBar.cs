/*
 * Horizontal support-skill bar that lays out its mark icons, a status sprite and a parameter label
 * left to right. Init creates one mark icon per listed type, captures the label's colour and lays
 * the bar out once. It then stretches the status sprite to its atlas aspect ratio. Each Update
 * places the parts at the running sum of their x scales and sets their colours. The status sprite
 * blinks between white and grey while the skill is usable; when it is not, everything turns grey.
 * GetWidth sums the same widths.
 */
using UnityEngine;
using System.Collections.Generic;

public class SupportBar : MonoBehaviour {
	public UISprite statusSprite;//表示に使うスプライトコネクタ
	public UILabel paramLabel;//表示に使うラベルコネクタ
	public GameObject markIconPrefab;//マークアイコンのプレファブ
	/// <summary>
	/// Must be filled before Init, which creates one mark icon per entry.
	/// </summary>
	public List<MarkIcon.Type> typeMarkIconTypes= new List<MarkIcon.Type>();//使用するマークアイコンの列挙体リスト
	public string statusSpriteName= string.Empty;//使用するスプライト名
	public Color paramLabelColor;//文字色
	public string paramText = string.Empty;//ラベルに表示する文字列

	private List<MarkIcon> typeMarkIcons= new List<MarkIcon>();//使用するマークアイコンのリスト
	
	public bool supportEnabled= true;//サポートスキルを使用可能か

	public int assistIndex;//アシストスキルのレベル1スキルの表示時の場合のインデックスです。
	public int assistPage;//アシストスキルの表示時の場合のページです。
	private bool  isDisableSupportSkill;//スキルはない場合

	/// <summary>
	/// 横幅の取得
	/// </summary>
	public float GetWidth()
	{
		float  width= 0.0f;
		for( int i= 0; i<typeMarkIcons.Count; ++i )
		{
			// Uses localScale.x as width, the same measure Update uses to place the parts.
			width+= typeMarkIcons[i].sprite.transform.localScale.x;
		}
		
		width+= statusSprite.transform.localScale.x;
		if( isDisableSupportSkill == true )
		{
			//スキルはない場合
		}else{
			// Label width is its scale times its relative size, and it is left out when there is
			// no skill.
			width+= paramLabel.transform.localScale.x * paramLabel.relativeSize.x;
		}
		
		return width;
	}

	/// <summary>
	/// go.Start()から呼ばれる必要がある
	/// </summary>
	public void Init(bool isDisableSupportSkill)
	{
		//typeMarkIconTypesに設定されているMarkIcon.Typeをもとに表示するプレファブを作る
		foreach( MarkIcon.Type type in typeMarkIconTypes )
		{
			//表示するマークの数だけ作る
			GameObject iconObj= (GameObject)GameObject.Instantiate( markIconPrefab );//表示するマークを作る
			iconObj.transform.parent= transform;//生成したマークをここの子にする
			iconObj.transform.localPosition= Vector3.zero;//生成したマークを０にする
			iconObj.transform.localScale= Vector3.one;//生成したマークのスケールを１にする
			MarkIcon markIconScript= iconObj.GetComponent<MarkIcon>();//生成したマークにマークアイコンスクリプトを取得する
			markIconScript.type= type;//生成したマークの種類が変わった時にUIの長さを保持することを考慮して、ここでタイプを入力する

			//このマークアイコンUIを表示した時のピボットは左である為設定しておく
			markIconScript.sprite.pivot= UIWidget.Pivot.Left;

			//左上からの表示に変更する
			markIconScript.sprite.transform.localPosition= new Vector3( 0.0f, 0.0f, 0.0f );

			typeMarkIcons.Add( markIconScript );
		}

		// OnStart must run before the first Update, because Update restores the label to the
		// colour captured there.
		OnStart();
		Update();

		this.isDisableSupportSkill= isDisableSupportSkill;

		//ステータスの画像を横N倍に引き伸ばし
		Vector3  localScale= statusSprite.transform.localScale;//拡大縮小を取得する
		UIAtlas.Sprite  atlasSprite= statusSprite.GetAtlasSprite();//文字パーツスプライトを取得する
		Rect  outerRect= atlasSprite.outer;//文字データを取得する
		
		// Keeps the atlas aspect at the current height: a scale height of 20 with a 40x10 atlas
		// rect gives z 2 and width 80.
		float  z= localScale.y / outerRect.height;//割合の高さ±0.0~1.0を調査する

		float  x= ( outerRect.width * z );//文字の幅＊割合の高さ±0.0~1.0にする事によって、Y軸が基準の0.0~1.0の割合を取る

		localScale.x= x;//X軸の拡大値を変更する
		statusSprite.transform.localScale= localScale;//拡大値を元に戻す
	}



	void OnStart()
	{
		// Saved once so the usable state can restore the label's own colour after the grey state
		// overwrote it.
		paramLabelColor= paramLabel.color;	//スキルのパラメーター題部分の表示文字色を取得する
	}

	void Update()
	{
		UpdateSupporBar();
	}


	/// <summary>
	/// 必要に応じてサポートバーを更新する
	/// </summary>
	public void UpdateSupporBar()
	{
			//X軸へ配置する為に使用する
		float  width= 0.0f;

		//色を決める
		Color  statusSpriteColor;				//ステータスの文字色
		Color  paramLabelColor;					//スキル名に記載された文字に使用する色

		if( supportEnabled )	//サポートスキルが利用可能な状況
		{
			statusSpriteColor= new Color( 1.0f, 1.0f, 1.0f );	//ステータスの文字は白色にする

			float  blink= 0.0f;	//点滅に使用する値%0.0~1.0
			if( Manager.inctance != null )
			{
				// The phase repeats every 64 frames, since 64 << 10 is 0x10000. For example, frame
				// 24 gives (64 << 10) & 0xffff = 0, so sin is 0 and blink is 0.5. Without a
				// manager, blink stays 0 and the sprite is plain white.
				blink= Mathf.Sin( 
						Mathf.PI*2.0f		//ラジアン
						* (float)( ( ( Manager.inctance.GameFrame + 40 ) << 10 ) & 0xffff ) / (float)0x10000
					)
					* 0.5f + 0.5f;		//サインの値は-1.0f~1.0fで渡されてくる為、この値を0.0f~1.0fに調整する
			}

			//ステータスの文字の色は白色と灰色で点滅する
			statusSpriteColor= Color.Lerp( 
					Color.white			//最初は白色
					, Color.gray		//次に灰色色
					, blink				//白色と灰色の中間を加味して色を決める
				); 
			//スキル名に記載された文字の色は元の色にする
			paramLabelColor= this.paramLabelColor;
		}else{	//利用不可能な場合
			//ステータスの文字の色は灰色にする
			statusSpriteColor= new Color( 0.5f, 0.5f, 0.5f );
			//スキル名に記載された文字の色は灰色に上書きする
			paramLabelColor= Color.gray;
		}

		//マークを表示する為の計算を行う
		foreach( MarkIcon markIcon in typeMarkIcons )
		{
			markIcon.sprite.color= supportEnabled ? Color.white : Color.gray;	//サポートスキルが利用可能ならば白色
			//サポートスキルが利用不可能なら灰色
			
			//マークを表示する位置を出す
			markIcon.transform.localPosition= new Vector3( width, 0.0f, 0.0f );
			//次の位置を出す
			width+= markIcon.sprite.transform.localScale.x;
		}


		//ステータス上昇の∧文字の状態
		if(statusSpriteName != string.Empty)
		{
			statusSprite.spriteName= statusSpriteName;//書き換える
		}
		
		statusSprite.color= statusSpriteColor;	//色を変更する
		
		statusSprite.transform.localPosition= new Vector3( width, 0.0f, statusSprite.transform.localPosition.z );
		//次の位置を出す
		width+= statusSprite.transform.localScale.x;	//widthは横、縦0.0f
		
		//スキルのパラメーターを作る
		paramLabel.text= paramText;//書き換える
		paramLabel.color= paramLabelColor;//色を変更する
		
		paramLabel.transform.localPosition= new Vector3( width, 0.0f, paramLabel.transform.localPosition.z );
	}
}
