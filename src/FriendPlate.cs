/*
 * Friend list row that shows a friend's details and passes each button press to a target object
 * with itself attached. SetSneakMask switches the sneak label and the mask sprite on or off
 * together.
 */
using UnityEngine;

public class FriendPlate : MonoBehaviour {
	
	public    UILabel          nameLabel     = null;
	public    UILabel          rankLabel     = null;
	public    UILabel          infoLabel     = null;
	public    UILabel          pointLabel    = null;

	public    UISprite         newIcon       = null;
	public    UISprite         friendNewIcon = null;
	
	public    HomeCommonButton okButton      = null;
	public    HomeCommonButton noButton      = null;
	
	public    UILabel          dateLabel     = null;
	public    UILabel          sneakLabel    = null;
	public    UISprite         maskSprite    = null;
	public    MUnit            munit         = null;
    //対象のボタン
    public  UIButtonMessage    plateButton   = null; 
	
	[HideInInspector]
	public    int              index         = 0;
	public    GameObject       target        = null;
	
	public void SetSneakMask( bool sneakMask ){
		// Each widget is changed and refreshed only when its state differs, so repeated calls with
		// the same value do nothing.
		if( sneakLabel.enabled != sneakMask ){
			sneakLabel.enabled = sneakMask;
			sneakLabel.Update();
		}
		if( maskSprite.enabled != sneakMask ){
			maskSprite.enabled = sneakMask;
			maskSprite.Update();
		}
	}

// フレンド情報ボタンが押された
	private void OnClickPlateButton(){
		if( target != null ){
			// The plate itself is sent, so the receiver can read its index and labels; presses are
			// ignored while target is unset.
			target.SendMessage( "OnClickFriendPlate", this );
		}
	}

// ユニットボタンが押された
	private void OnPressUnitButton(){
		if( target != null ){
			target.SendMessage( "OnPressFriendCommand", this );
		}
	}
	
// 受け取りボタンが押された
	private void OnClickReceiveButton(){
		if( target != null ){
			target.SendMessage( "OnClickFriendReceive", this );
		}
	}
	
// 拒否ボタンが押された
	private void OnClickRejectButton(){
		if( target != null ){
			target.SendMessage( "OnClickFriendReject", this );
		}
	}
	
// 申請解除ボタンが押された
	private void OnClickReqCancelButton(){
		if( target != null ){
			target.SendMessage( "OnClickFriendReqCancel", this );
		}
	}
}
