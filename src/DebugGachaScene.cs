/// <FileNote>
///
/// DebugGachaScene
/// GachaSceneのデバッグ
///
/// </FileNote>
using UnityEngine;
using System;
using System.Collections.Generic;

using LorriRix.Gacha;

public class DebugGachaScene : MonoBehaviour {

	/// <summary>
	/// Fifteen effect IDs, index-aligned with the fifteen labels in effectRootInfos. CharaLoad
	/// takes the character ID from their leading digit.
	/// </summary>
	private int[] effectIDList =
	{
		//角１種
		10001,
		//角２
		20001, 20002,
		//角３
		30001, 30101, 30002, 30003,
		//角４
		40001, 40101, 40201, 40301, 40002, 40102, 40003, 40004
	};

	private string[] effectRootInfos =
	{
		//シングル
		"Single",
		//シングル⇒ダブル
		"Single ⇒ Double",
		//ダブル
		"Double",
		//シングル⇒ダブル⇒トリプル
		"Single ⇒ Double ⇒ Triple",
		//シングル⇒トリプル
		"Single ⇒ Triple",
		//ダブル⇒トリプル
		"Double ⇒ Triple",
		//トリプル
		"Triple", 
		//シングル⇒ダブル⇒トリプル⇒グレード
		"Single ⇒ Double ⇒ Triple ⇒ Gread",
		//シングル⇒ダブル⇒グレード
		"Single ⇒ Double ⇒ Gread",
		//シングル⇒トリプル⇒グレード
		"Single ⇒ Triple ⇒ Gread",
		//シングル⇒グレード
		"Single ⇒ Gread",
		//ダブル⇒トリプル⇒グレード
		"Double ⇒ Triple ⇒ Gread",
		//ダブル⇒グレード
		"Double ⇒ Gread",
		//トリプル⇒グレード
		"Triple ⇒ Gread",
		//グレード
		"Gread"
	};

	private Rect windowRect;
	private float buttonX = 5f;
	private float buttonY = 8f;
	private float buttonWidth = 195f;
	private float buttonHeight = 42f;
	private int heightNum = 6;

	private int buttonIndex;
	/// <summary>
	/// Current step of the load-and-play chain. Null means idle, and only then do button presses or
	/// Play clicks register.
	/// </summary>
	private Action update;

	private bool isSetting;
	private bool isCharaLoad;

	private List<int> getCharaID;

	void Update(){
		if (update != null) {
			update();
		}
	}

	/// <summary>
	/// Fills columns of heightNum rows. Index 7 gives column 7/6 = 1 and row 7%6 = 1, so x =
	/// (5+195)+5 = 205 and y = (8+42)+8 = 58, both scaled by the rates.
	/// </summary>
	void DrawButton( int index, float wRate, float hRate ){
		bool isTap = GUI.Button (new Rect(
			((buttonX+buttonWidth)*(index/heightNum)+buttonX)*wRate,
			((buttonY+buttonHeight)*(index%heightNum)+buttonY)*hRate,
			buttonWidth*wRate, buttonHeight*hRate), effectRootInfos[index]);

		if ( isTap && update == null ) {
			buttonIndex = index;
		}
	}

	void DeleteScene(){
		if (GachaScene.Instance != null) {
			Destroy (GachaScene.Instance.gameObject);
		}
		// Destroy takes effect at the end of the frame, so this normally still sees the instance
		// and the step repeats on later frames until Instance reads null.
		if (GachaScene.Instance != null) {
			return;
		}
		update = SceneLoad;
	}

	void SceneLoad(){
		Application.LoadLevelAdditive ("Gacha");
		isSetting = true;
		update = SceneSetting;
	}
	void SceneSetting(){
		if (GachaScene.Instance == null) {
			return;
		}
		// isSetting clears only after both the asset load and the data setting have called back.
		// CharaLoad polls it.
		GachaScene.Instance.AssetBundleLoad( delegate() {
			GachaScene.Instance.SettingAssetData( delegate() {
				isSetting = false;
			}, AssetLoadType.All);
		}, AssetLoadType.All);
		isCharaLoad = true;
		update = CharaLoad;
	}

	void CharaLoad(){
		if (isSetting) {
			return;
		}
		getCharaID = new List<int>();
		// The character ID is the leading digit plus one, so 30101/10000 = 3 gives 4.
		getCharaID.Add( effectIDList[buttonIndex]/10000 + 1 );

		isCharaLoad = true;
		int texID = GlobalObject.instance.GetUnit(getCharaID[0]).imageId;
		StartCoroutine (GlobalObject.instance.AddCharaTextureCorouitne(texID, delegate() {
			isCharaLoad = false;
		}));
		update = Play;
	}

	void Play(){
		if (isCharaLoad) {
			return;
		}
		GachaScene.Instance.EffectActiveTrue(null);
		GachaScene.Instance.GachaPlay (
			GachaEffectManager.GachaRank.Scout,
			getCharaID,
			effectIDList[buttonIndex],
			delegate() {
			}
		);
		// Back to idle, so the next click can start a new run.
		update = null;
	}

	//Windowの処理関数
	void WindowFunction( int windowID ){
		GUI.Button (new Rect(20f, 20f, 500f, 20f), "シングルレア\u3000⇒\u3000ダブルレア\u3000⇒\u3000トリプルレア\u3000⇒\u3000グレードレア");
	}

	void OnClickPlayButton(){
		if ( update == null ) {
			update = DeleteScene;
		}
	}
}
