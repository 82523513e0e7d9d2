/*
 * Animated treasure box. Init starts the falling animation, each Change method resets frame to 0
 * before switching animation, and entering idle enables the box collider. A touch forwards the box
 * itself to the manager's game object.
 */
using UnityEngine;

public class TreasureBoxEffect : CharaAnimEffect {

	public void Init (int imageId){
		base.Init (imageId, name_fall, Color.white,
		           50f, Usage.CharaEffect);
	}
	
	//=================================================
	//アニメスイッチ
	//=================================================

	//待機
	private const string name_idle = "idle";
	public void ChangeActionIdling(){
		frame = 0;
		ChangeAction(TreasureBoxEffect.name_idle);

		//idlingになったら当たり判定有効化
		SetCollider (true);
	}

	//落ちてくる
	private const string name_fall = "Make";

	//再生-陥没
	private const string name_play = "Progress";
	public void ChangeActionPlaying(){
		frame = 0;
		ChangeAction (TreasureBoxEffect.name_play);
	}

	//=================================================
	//当たり判定
	//=================================================
	[SerializeField] BoxCollider treasureCollider;

	//当たり判定の設定
	public void SetCollider(bool enable){
		treasureCollider.enabled = enable;
	}
	
	
	//演出タイマーが終了したかを示す
	public bool IsEnd{
		get{
			// Becomes true once frame reaches lifeFrame; since the Change methods reset frame,
			// each animation switch restarts this check.
			return frame >= lifeFrame;
		}
	}

	public override bool MyUpdate (){
		bool result = base.MyUpdate();
		return result;
	}

	
	//トレジャーボックスをタッチした時のメッセージレシーバ
	public void OnPressTreasureBox(){
		Manager.inctance.gameObject.SendMessage("OnPressTreasureBox", this);
	}
}
