/*
 * Drives the tutorial navigator panel from HomeTutorial events. Set shows the panel only when the
 * event has text, then places the text window, picks the navigator sprite and button state, and
 * positions a highlight frame and a pointing arrow. The window glides toward targetWindowPosition
 * each Update but snaps when the panel has just appeared. Pressing the button sends
 * messageFunction to messageTarget, and Close hides every part.
 */
using UnityEngine;

public class HomeTutorialPanel : MonoBehaviour {

	//--------------------------------------------
	// フレーム
	//--------------------------------------------	
	[System.Serializable]
	public class Frame {
		[SerializeField] Tween tween;
		[SerializeField] Transform transform;
		[SerializeField] UISprite sprite;		
		
		public void Set(HomeTutorial ev) {
			SetActive(ev.isDispFrame);
			// When the frame size is 0.01 or less, the frame is shown but keeps its previous
			// position and scale.
			if (ev.isDispFrame && ev.frameSizeX > 0.01f && ev.frameSizeY > 0.01f) {
				transform.localPosition = new Vector3(ev.frameCenterX, ev.frameCenterY, transform.localPosition.z).FlipY();
				sprite.transform.localScale = new Vector3(ev.frameSizeX, ev.frameSizeY, 1.0f);
			}
		}
		
		public void SetActive(bool active) {
			tween.isOn = active;
		}
	}
	
	[SerializeField] Frame frame = new Frame();
	
	public Tween panelTween;
	
	//--------------------------------------------
	// 矢印
	//--------------------------------------------	
	[System.Serializable]
	public class Arrow {
		[SerializeField] GameObject root;
		[SerializeField] Transform transform;
		[SerializeField] UISprite sprite;		
		
		public void Set(HomeTutorial ev) {
			SetActive(ev.isDispArrow);
			if (ev.isDispArrow) {
				transform.localPosition = new Vector3(ev.arrowPositionX, ev.arrowPositionY, transform.localPosition.z).FlipY();
				// arrowAngle is taken clockwise: 90 becomes a local z rotation of 270.
				transform.localEulerAngles = new Vector3(0, 0, 360 - ev.arrowAngle);
			}
		}
		
		public void SetActive(bool active) {
			root.SetActive(active);
		}
	}
	
	[SerializeField] Arrow arrow = new Arrow();
	
	//--------------------------------------------

	
	[SerializeField] Transform windowTransform			= default(Transform);
	[SerializeField] UILabel textLabel					= default(UILabel);
	public           BoxCollider buttonCollider			= default(BoxCollider);
	public           GameObject  messageTarget			= null;
	public           string      messageFunction		= "OnTutorialNavigator";
	public           UISprite    naviCharacterSprite 	= default(UISprite);
	         							
	
	/// <summary>
	/// Start seeds this with the window's current position, so Update doesn't move the window
	/// before the first Set.
	/// </summary>
	Vector3 targetWindowPosition = new Vector3();
	public bool wantsFade = false;

	[SerializeField] GameObject goReadingCursor = default(GameObject);

	public enum NaviCharacter{
		Bisuke,
		Mame,
		HunterScout,
		Gon,
		Kirua,
	}
	
	void Start(){
		this.targetWindowPosition = this.windowTransform.localPosition;
	}
	
	void Update(){
		// Moves at most 50 units per frame regardless of frame time; a window 200 units away
		// arrives in 4 frames.
		this.windowTransform.localPosition = Vector3.MoveTowards(this.windowTransform.localPosition, this.targetWindowPosition, 50.0f);
	}
	
	public void Set(HomeTutorial ev){
		if (ev == null) { throw new System.NullReferenceException(); }
		
		// Read before SetPanelActive so that it holds the previous visibility.
		bool before = this.GetPanelActive();
		this.SetPanelActive(!string.IsNullOrEmpty(ev.text));
		if(this.GetPanelActive() && before != false){
			this.textLabel.text = ev.text;
			this.targetWindowPosition = new Vector3(ev.windowPositionX, ev.windowPositionY, this.windowTransform.localPosition.z).FlipY();
		}else if(this.GetPanelActive() && before == false){
			this.textLabel.text = ev.text;
			
			this.targetWindowPosition = new Vector3(ev.windowPositionX, ev.windowPositionY, this.windowTransform.localPosition.z).FlipY();
			this.windowTransform.localPosition = this.targetWindowPosition;
		}
		
		
		
		// Only PlayText events enable the button collider and the reading cursor and set
		// wantsFade.
		if(ev.eventType == HomeTutorial.EventType.PlayText){
			this.wantsFade = true;
			this.ChangeButtonType(ButtonType.OK);
		}else{
			this.wantsFade = false;
			this.ChangeButtonType(ButtonType.None);
		}
		
		this.SetNaviCharacter(ev);
		
		// NoTarget hides the arrow and frame. Continue returns before reaching them, so they stay
		// as the previous event left them.
		if (ev.GetTargetType() == HomeTutorial.TargetType.NoTarget) {
			arrow.SetActive(false);
			frame.SetActive(false);
			return;
		}
		
		if (ev.GetTargetType() == HomeTutorial.TargetType.Continue) { return; }
		
		frame.Set(ev);
		arrow.Set(ev);
	}
	
	void OnButtonMain(){
		this.messageTarget.SendMessage(this.messageFunction);
	}
	
	/// <summary>
	/// A value outside the listed cases leaves the sprite unchanged.
	/// </summary>
	void SetNaviCharacter(HomeTutorial ev){
		switch(ev.GetNaviCharacter()){
			case NaviCharacter.Bisuke:
				this.naviCharacterSprite.spriteName = "navi_bisuke";
				break;
				
			case NaviCharacter.Mame:
				this.naviCharacterSprite.spriteName = "navi_mame";
				break;
				
			case NaviCharacter.HunterScout:
				this.naviCharacterSprite.spriteName = "navi_annaizyo";
				break;
				
			case NaviCharacter.Gon:
				this.naviCharacterSprite.spriteName = "navi_gon";
				break;
				
			case NaviCharacter.Kirua:
				this.naviCharacterSprite.spriteName = "navi_kirua";
				break;
		}
	}

	public enum ButtonType{
		OK,
		None,
	}
	
	void ChangeButtonType(ButtonType type){
		switch(type){
			case ButtonType.None:
				this.buttonCollider.enabled = false;
				this.goReadingCursor.SetActive(false);
				break;
				
			case ButtonType.OK:
				this.buttonCollider.enabled = true;
				this.goReadingCursor.SetActive(true);
				break;
		}
	}
	
	public void Close() {
		this.wantsFade = false;
		
		this.buttonCollider.enabled = false;
		this.SetPanelActive(false);

		arrow.SetActive(false);
		frame.SetActive(false);
	}
	
	/// <summary>
	/// The panel's visibility is the isOn state of panelTween.
	/// </summary>
	private bool GetPanelActive() {
		return this.panelTween.isOn;
	}
	
	private void SetPanelActive(bool active) {
		this.panelTween.isOn = active;
	}
}
