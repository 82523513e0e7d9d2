/*
 * Drives one character portrait in a story event. It uses two texture layers: front shows the
 * current face and back keeps the previous one, so the face can fade or cross-fade between them.
 * Process runs on each time step and acts only on face, position and text keyframes whose time
 * equals player.time. Face keyframes switch clip settings at once and queue texture loads and
 * alpha fades on asyncTask. Init must run first: it stores characterPlayer and registers the
 * standing talk-dim and colour tasks. Every OnProgress, OnWait or OnSkip then calls
 * InternalUpdate, which steps asyncTask and drops finished texture loaders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class StoryEventCharacterPlayerUnit : MonoBehaviour, IStoryEventPlayer
{
    //---------------------------------------
    //
    //---------------------------------------
    [Serializable]
    public class UIGroup {
        public UIPanel		uiPanel;		// クリッピング用パネル
        public UITexture	uiTexture;		// 表情画像用
        public Transform	form;			// 表情を変形する時に使う親
        /// <summary>
        /// Multiplies this layer's colour alpha in the ApplyColor task, so 0 hides the layer and 1
        /// shows it at its base alpha.
        /// </summary>
        public float fadeAlpha ;
        /// <summary>
        /// Database entry whose size, uvRect, clip and position settings are currently applied to
        /// this layer; ProcessFaceClipping sets it.
        /// </summary>
        public StoryEventCharacterDatabase.Character charaInfo;
        /// <summary>
        /// Base tint; ApplyColor scales its rgb by the talk dim factor and its alpha by fadeAlpha
        /// before writing it to uiTexture.
        /// </summary>
        public Color color = Color.white;
    };

    //---------------------------------------
    //
    //---------------------------------------
	private const int c_defaultCrossfadeFrame = 30; // 表情クロスフェードのフレーム数デフォルト値
	/// <summary>
	/// Set from chara.id in Init; it is separate from characterId, which tracks the current face
	/// entry.
	/// </summary>
	public int id;      // CharacterId
    /// <summary>
    /// Set by the active default-position keyframe and passed to GetUnitOffset on every update.
    /// </summary>
    public int depth;
    /// <summary>
    /// Ranges over 0..1 after clamping: 0 draws at full brightness and 1 halves the rgb in
    /// ApplyColor.
    /// </summary>
    public float talkFadeProgress;
    public string unitName;
    #region Field
    //---------------------------------------
    //
    //---------------------------------------
	[SerializeField]
	private StoryEventCharacterPlayer characterPlayer;
	[SerializeField]
	private Transform defaultPositionTransform;
	/// <summary>
	/// Face entry id from the last ProcessFaceClipping call, or -1 before any; ProcessText passes
	/// it to the text player.
	/// </summary>
	private int characterId = -1;
	[SerializeField]
	private UIGroup uiFront = new UIGroup();
	[SerializeField]
	private UIGroup uiBack = new UIGroup();
	[SerializeField]
	private StoryEventUtil.AsyncTask asyncTask = new StoryEventUtil.AsyncTask();
	/// <summary>
	/// Loaders started by TaskLoadFaceTexture; UpdateLoaderList drops finished ones and TaskOnExit
	/// waits until the list is empty.
	/// </summary>
	List<StoryEventCharacterDatabase.TextureLoader> loaderList = new List<StoryEventCharacterDatabase.TextureLoader>();
    #endregion

	/// <summary>
	/// Always true, so the caller never waits on this unit through isDone.
	/// </summary>
	public bool isDone{
		get{
			return true;
		}
	}

	//---------------------------------------
    public IEnumerator Preload(StoryEventCharacterPlayer characterPlayer,StoryEvent.Character chara){
        // とりあえずデータをベースに初期化
        if (chara.faceEvent.keyframes.Count > 0) {
            // Seeds both layers with the dummy entry so that the first ProcessFaceClipping has a
            // front entry to copy into back; when there are no face keyframes, Preload does
            // nothing.
            uiFront.charaInfo = StoryEventCharacterDatabase.Character.dummy;
            uiBack.charaInfo = StoryEventCharacterDatabase.Character.dummy;

            // 先にクリップ処理だけしておく、一応最初にクリップしているはず・・。
            ProcessFaceClipping(chara.faceEvent.keyframes[0].characterId);
            // テクスチャーロード処理
            var task = this.TaskLoadFaceTexture(chara.faceEvent.keyframes[0].characterId);
	        // Steps the load enumerator by hand and yields once per step, so Preload finishes only
	        // after the first face texture is in place.
	        while (task.MoveNext()) {
	            yield return null;
	        }

            // Hides both layers after the preload, so nothing shows until a face keyframe sets the
            // alphas.
            uiFront.fadeAlpha = 0f;
            uiBack.fadeAlpha = 0f;
        }
    }
	//---------------------------------------
    public void Init(StoryEventCharacterPlayer characterPlayer,StoryEvent.Character chara){
		// ID
		this.id = chara.id;
		
		// Preload, the tasks registered below and the clipping lookups all read this field, so
		// Init must run before any update or Process call.
		this.characterPlayer = characterPlayer;

		// トークフェードは必ず処理
		this.asyncTask.AddTask("TalkFade",()=>{
			// 喋っているキャラは明るく、それ以外は暗くする
			if(IsFocusUnit()){
				// The speaking unit moves toward 0 (bright) and others toward 1 (dim) by 1/60
				// divided by LastTalkFadeLength per update; with a length of 0.5 the step is 1/30,
				// so a full swing takes 30 updates.
				this.talkFadeProgress -= (1.0f / 60f) / this.characterPlayer.LastTalkFadeLength;
			}else{
				this.talkFadeProgress += (1.0f / 60f) / this.characterPlayer.LastTalkFadeLength;
			}
			// Keeps the progress in 0..1 so that the Lerp in ApplyColor stays between full and
			// half brightness.
			this.talkFadeProgress = Mathf.Clamp(this.talkFadeProgress,0,1.0f);
		},TaskPriority.TalkFade);
	
		// 表示色を適用
		this.asyncTask.AddTask("ApplyColor",()=>{
			Color frontColor = this.uiFront.color;
			Color backColor = this.uiBack.color;
			// The effective alpha is the base alpha times fadeAlpha, so fade tasks only need to
			// write fadeAlpha.
			frontColor.a = frontColor.a * this.uiFront.fadeAlpha;
			backColor.a = backColor.a * this.uiBack.fadeAlpha;

			// Maps the progress to a brightness factor: 0 gives 1, 1 gives 0.5, and 0.5 gives
			// 0.75.
			float t = Mathf.Lerp(1f, 0.5f, this.talkFadeProgress);
			
			frontColor.r = frontColor.r * t;
			frontColor.g = frontColor.g * t;
			frontColor.b = frontColor.b * t;
			backColor.r = backColor.r * t;
			backColor.g = backColor.g * t;
			backColor.b = backColor.b * t;
			
			this.uiFront.uiTexture.color = frontColor;
			this.uiBack.uiTexture.color = backColor;
		},TaskPriority.Apply);
	}

    /// <summary>
    /// Priority values handed to asyncTask.AddTask along with each task's name.
    /// </summary>
    public class TaskPriority{
		public const int FaceFade = 10 ;
		public const int DefaultPosition = 5;
		public const int TalkFade = 1 ;
		public const int Apply = 0 ; // SetColorとか
	}
	#region IStoryEventPlayer Members
	public void OnProgress(StoryEventPlayer player){
		this.InternalUpdate();
	}
	public void OnWait(StoryEventPlayer player){
		this.InternalUpdate();
	}	
	public void OnSkip(StoryEventPlayer player){
		this.InternalUpdate();
	}
	#endregion
	//---------------------------------------
	private void InternalUpdate(){
        // Re-applies the "Character" layer to this transform on every update.
        this.characterPlayer.player.layerDatabase.ApplyLayer(this.transform, "Character");
        // On each update, adds the offset that characterPlayer returns for this unit and its
        // current depth to localPosition.
        this.transform.localPosition += this.characterPlayer.GetUnitOffset(this,depth);

		this.asyncTask.Update();
		// Prunes loaders after the tasks have stepped, so a load that finishes in this update is
		// dropped right away.
		this.UpdateLoaderList();
	}

	//---------------------------------------
	private void UpdateLoaderList(){
		// Walks backwards so that RemoveAt does not shift the items still to be checked.
		for(int i = loaderList.Count-1;i >=0;--i){
			if (loaderList[i].isDone){
				loaderList.RemoveAt(i);
			}
		}
	}
	//---------------------------------------
	private bool IsFocusUnit(){
		return characterPlayer.IsFocusUnit(this);
	}
	#region IStoryEventPlayer Members
	public void ForceSkip(){
	}
	/// <summary>
	/// Checks once at once, then yields one frame at a time until every pending face texture loader
	/// reports isDone.
	/// </summary>
	public IEnumerator TaskOnExit(){
		UpdateLoaderList();
		while(loaderList.Count > 0){
			yield return null;
			UpdateLoaderList();
		}
	}
	#endregion
	/// <summary>
	/// Face runs first because ProcessFaceClipping synchronously sets characterId, which
	/// ProcessText uses, and uiFront.charaInfo, which the position task reads.
	/// </summary>
	public void Process(StoryEventPlayer player,StoryEvent.Character chara){
		// 表情を処理
		this.ProcessFaceEvent(player,chara);

		// 基本位置を処理
		this.ProcessDefaultPositionEvent(player,chara);

		// テキストを処理
		this.ProcessText(player,chara);
	}
	#region Text
	public void ProcessText(StoryEventPlayer player,StoryEvent.Character chara){
		// When the text player reports that it handled text for this step, this unit is registered
		// as the last talker.
		if(player.subPlayers.text.Process(player,chara.text,characterId)){
			// 処理が行われた場合
			characterPlayer.RegisterLastTalk(this);
		}
	}
	#endregion
	//---------------------------------------
	//
	//---------------------------------------
	#region DefaultPosition

	public void ProcessDefaultPositionEvent(StoryEventPlayer player,StoryEvent.Character chara){
		var anim = chara.defaultPositionEvent;
		// Only a keyframe whose time exactly equals player.time fires; the others are skipped on
		// this step.
		int index = anim.keyframes.FindIndex(k=>k.time == player.time);
		if(index < 0){
			// 該当なし
			return;
		}
		StoryEvent.Character.DefaultPositionKeyframe key = anim.keyframes[index];
		// Stays null at the last keyframe; TaskDefaultPosition takes it but does not read it.
		StoryEvent.Character.DefaultPositionKeyframe nextKey = null;
		if(index + 1 < anim.keyframes.Count){
			nextKey = anim.keyframes[index+1];
		}
		this.ProcessDefaultPositionKeyframe(key,nextKey);
	}
	private void ProcessDefaultPositionKeyframe(StoryEvent.Character.DefaultPositionKeyframe key,StoryEvent.Character.DefaultPositionKeyframe nextKey){
		asyncTask.AddTask("DefaultPosition",TaskDefaultPosition(key,nextKey),TaskPriority.DefaultPosition);
	}

	/// <summary>
	/// Computes the target from the front layer's clip data at task start, then eases
	/// defaultPositionTransform from its current position to that target.
	/// </summary>
	private IEnumerator TaskDefaultPosition(StoryEvent.Character.DefaultPositionKeyframe key,StoryEvent.Character.DefaultPositionKeyframe nextKey){
		Vector3 targetPos = Vector3.zero;
		switch (key.height){
		case StoryEventCharacterPlayer.DefaultHeight.Custom:
			targetPos.y = key.offset.y;
			break;
		case StoryEventCharacterPlayer.DefaultHeight.Middle:
			// The y offset comes from the clip rect (x, y, z, w) and the scale. Example:
			// clipRange.y 100, w 400, scale 1 gives -320 + (-100 + 200) = -220.
			targetPos.y = -320f + (-this.uiFront.charaInfo.clipRange.y + this.uiFront.charaInfo.clipRange.w * 0.5f) * this.uiFront.charaInfo.scale;
			break;
		case StoryEventCharacterPlayer.DefaultHeight.Top:
			targetPos.y =  320f + (-this.uiFront.charaInfo.clipRange.y + this.uiFront.charaInfo.clipRange.w * 0.5f) * this.uiFront.charaInfo.scale;
			break;
		case StoryEventCharacterPlayer.DefaultHeight.Bottom:
			targetPos.y = -320f + (-this.uiFront.charaInfo.clipRange.y - this.uiFront.charaInfo.clipRange.w * 0.5f) * this.uiFront.charaInfo.scale;
			break;
		}


		// Custom takes x straight from key.offset and Center uses 0; the other cases add a ±320
		// base to a clip-derived term like the height cases.
		switch (key.position){
		case StoryEventCharacterPlayer.DefaultPosition.Custom:
			targetPos.x = key.offset.x;
			break;
		case StoryEventCharacterPlayer.DefaultPosition.Center:
			targetPos.x = 0f;
			break;
		case StoryEventCharacterPlayer.DefaultPosition.Left:
			targetPos.x = -320f + (-this.uiFront.charaInfo.clipRange.x + this.uiFront.charaInfo.clipRange.z * 0.5f) * this.uiFront.charaInfo.scale;
			break;
		case StoryEventCharacterPlayer.DefaultPosition.Right:
			targetPos.x =  320f + (-this.uiFront.charaInfo.clipRange.x - this.uiFront.charaInfo.clipRange.z * 0.5f) * this.uiFront.charaInfo.scale;
			break;
		case StoryEventCharacterPlayer.DefaultPosition.OutLeft:
			targetPos.x = -320f + (-this.uiFront.charaInfo.clipRange.x - this.uiFront.charaInfo.clipRange.z * 0.5f) * this.uiFront.charaInfo.scale;
			break;
		case StoryEventCharacterPlayer.DefaultPosition.OutRight:
			targetPos.x =  320f + (-this.uiFront.charaInfo.clipRange.x + this.uiFront.charaInfo.clipRange.z * 0.5f) * this.uiFront.charaInfo.scale;
			break;
			
		}

		// 移動処理
		int frameCount = Mathf.RoundToInt(key.length * 60f);
		// Length is converted at 60 frames per unit; a length of 0.5 gives 30, so the loop runs 31
		// passes with t going from 0 to 1.
		int frameMax = frameCount;
		Vector3 moveFrom = this.defaultPositionTransform.localPosition;
		Vector3 moveTo = targetPos;
		// Depth switches at once, before the move starts.
		this.depth = key.depth;
		while(frameCount >= 0){
			// Both ends take the transform's current z, so only x and y are animated and any z set
			// elsewhere is kept.
			moveFrom.z = this.defaultPositionTransform.localPosition.z;
			moveTo.z = this.defaultPositionTransform.localPosition.z;
			float t = 1.0f;
			// With zero frames t stays 1, so the unit jumps to the target in a single pass.
			if(frameMax > 0){
				t = 1.0f - (float)frameCount / frameMax;
			}
			// Takes the iTween easing for key.easeType and evaluates it from 0 to 1 at t, then
			// uses the result as the Lerp factor.
			iTween.EasingFunction func = iTween.GetEasingFunction(key.easeType);
			// 移動処理
			this.defaultPositionTransform.localPosition = Vector3.Lerp(moveFrom,moveTo,func(0f,1f,t));
			yield return null;
			frameCount--;
		}
	}
	#endregion
	//---------------------------------------
	//
	//---------------------------------------
	#region FaceEvent
	public void ProcessFaceEvent(StoryEventPlayer player,StoryEvent.Character chara){
		var anim = chara.faceEvent;
		// Same exact time match as the position keyframes: a face keyframe fires only on the step
		// whose time equals its own.
		int index = anim.keyframes.FindIndex(k=>k.time == player.time);
		if(index < 0){
			// 該当なし
			return;
		}
		StoryEvent.Character.FaceKeyframe key = anim.keyframes[index];
		StoryEvent.Character.FaceKeyframe nextKey = null;
		if(index + 1 < anim.keyframes.Count){
			nextKey = anim.keyframes[index+1];
		}
		this.ProcessFaceKeyframe(key,nextKey);
	}
	private void ProcessFaceKeyframe(StoryEvent.Character.FaceKeyframe key,StoryEvent.Character.FaceKeyframe nextKey){
		// A null keyframe throws here, outside the try block, so it is not wrapped with the
		// keyframe time.
		if(key == null)
			throw new Exception("NULL is Not Support!");
		// クリッピング処理
			this.ProcessFaceClipping(key.characterId);

		// Faceアニメーション処理実行
		try{
			switch(key.type){
				case StoryEvent.Character.FaceKeyframe.EventType.Set:
					// 即時セット
					this.SetFace(key.characterId);
					break;
				case StoryEvent.Character.FaceKeyframe.EventType.Crossfade:
				case StoryEvent.Character.FaceKeyframe.EventType.FadeIn:
				case StoryEvent.Character.FaceKeyframe.EventType.FadeOut:
					this.ProcessFaceFade(key,nextKey);
					break;
			}
		}catch(Exception e){
			// Rethrows with the keyframe time and keeps the original exception as the inner
			// exception.
			throw new Exception("[StoryEventCharacterPlayerUnit.ProcessFace] Failed at Keyframe[ "+ key.time+" ]",e);
		}
	}
	#region Face Clip

	private void ProcessFaceClipping(int characterId)
	{
		// An unknown id throws before any state changes, so characterId and both layers stay as
		// they were.
		StoryEventCharacterDatabase.Character character = this.characterPlayer.database.GetCharacter(characterId);

		if (character == null)
		{
			throw new Exception
			(
				   "[StoryEventCharacterPlayerUnit.ProcessFaceClipping] "
				+  "キャラクターの画像情報がみつかりません. [id:" 
				+  characterId
				+  "]"
			);			
		}
		
		this.characterId = characterId;
		
		// クリップ設定を適用
		this.uiBack.charaInfo = this.uiFront.charaInfo;
		this.uiBack.uiTexture.transform.localScale = new Vector3(
			 this.uiFront.charaInfo.size.x,
			 this.uiFront.charaInfo.size.y,
			 1
			);
		this.uiBack.uiTexture.uvRect = this.uiFront.charaInfo.uvRect;
		this.uiBack.uiPanel.clipRange = this.uiFront.charaInfo.clipRange;
		this.uiBack.uiPanel.clipQuadSoftness = this.uiFront.charaInfo.clipQuadSoftness;
		this.uiBack.form.localPosition = this.uiFront.charaInfo.position;
        this.uiBack.form.localScale = Vector3.one * this.uiFront.charaInfo.scale;
		// Front then takes the new entry, and its scale, uvRect, clip and position are applied
		// from it.
		this.uiFront.charaInfo = character;
		this.uiFront.uiTexture.transform.localScale = new Vector3(
			this.uiFront.charaInfo.size.x,
			this.uiFront.charaInfo.size.y,
			1
		);
		this.uiFront.uiTexture.uvRect = this.uiFront.charaInfo.uvRect;
		this.uiFront.uiPanel.clipRange = this.uiFront.charaInfo.clipRange;
		this.uiFront.uiPanel.clipQuadSoftness = this.uiFront.charaInfo.clipQuadSoftness;
		this.uiFront.form.localPosition = this.uiFront.charaInfo.position;
        this.uiFront.form.localScale = Vector3.one * this.uiFront.charaInfo.scale;

	}
	#endregion
	
	#region Face Transition
	/// <summary>
	/// Only the three fade types reach this method; Set is handled by SetFace.
	/// </summary>
	private void ProcessFaceFade(StoryEvent.Character.FaceKeyframe key,StoryEvent.Character.FaceKeyframe nextKey){
		switch(key.type){
			case StoryEvent.Character.FaceKeyframe.EventType.Crossfade:
				// クロスフェード
				this.CrossfadeFace(key.characterId,key.length);
				break;
			case StoryEvent.Character.FaceKeyframe.EventType.FadeIn:
				// フェードイン
				this.FadeInFace(key.characterId,key.length);
				break;
			case StoryEvent.Character.FaceKeyframe.EventType.FadeOut:
				// フェードアウト
				this.FadeOutFace(key.characterId,key.length);
				break;
		}
	}
	#endregion

	#region Texture Load
	private IEnumerator TaskLoadFaceTexture(int characterId)
	{
		StoryEventCharacterDatabase.Character newChar = characterPlayer.database.GetCharacter(characterId);

		if (newChar == null)
		{
			throw new Exception
			(
					string.Format
					(
						  "[StoryEventCharacterPlayerUnit].TaskFadeInFace\nデータベースからキャラクタ[{0}]がみつかりません"
						, characterId
					)
			);			
		}
		
		// A texture is loaded only when front and back entries differ, that is when clipping
		// changed the face; otherwise both textures stay as they are.
		if (this.uiFront.charaInfo.id != this.uiBack.charaInfo.id)
		{			
			// キャラ情報からロード
			StoryEventCharacterDatabase.TextureLoader loader = newChar.CreateLoader();
			
			// Tracking the loader lets TaskOnExit wait for it.
			this.loaderList.Add(loader);
			
			// ロード終了待ち
			while (!loader.isDone)
			{
				yield return null;
			}

			// A finished loader with no texture throws, naming the id and the entry's name.
			if (loader.result == null)
			{
				throw new Exception
				(
					string.Format
					(
						  "[StoryEventCharacterPlayerUnit].TaskLoadFaceTexture\nデータベースのキャラクタ[{0}]{1}は画像が未設定です"
						, characterId
						, newChar.GetName()
					)
				);				
			}
			
			// 切り替える
			this.uiBack.uiTexture.mainTexture = this.uiFront.uiTexture.mainTexture;
			// Back takes over the old front texture and front gets the new one, so a fade shows
			// the previous face under the new one.
			this.uiFront.uiTexture.mainTexture = loader.result;
		}
	}
	#endregion

	#region SetFace
	public void SetFace(int characterId){
		// Every face task is registered under the name "FaceFade" with the FaceFade priority.
		this.asyncTask.AddTask("FaceFade",this.TaskSetFace(characterId),TaskPriority.FaceFade);
	}

	private IEnumerator TaskSetFace(int characterId){
		var taskLoad = this.TaskLoadFaceTexture(characterId);
		while(taskLoad.MoveNext()){
			yield return null;
		}
		// After the load, the new face shows at full alpha and the old one is hidden.
		this.uiFront.fadeAlpha = 1f;
		this.uiBack.fadeAlpha = 0f;
		yield break;
	}

	#endregion
	#region クロスフェード
	public void CrossfadeFace(int characterId,int frame){
		this.asyncTask.AddTask("FaceFade",this.TaskCrossfadeFace(characterId,frame),TaskPriority.FaceFade);
	}

	//-----
	private IEnumerator TaskCrossfadeFace(int characterId,int frame){
		var taskLoad = this.TaskLoadFaceTexture(characterId);
		while(taskLoad.MoveNext()){
			yield return null;
		}
		this.uiFront.fadeAlpha = 1f;
		this.uiBack.fadeAlpha = 0f;

		int frameMax = frame;
		// Each pass sets front to 1 - rest and back to rest. With frame 30, the first pass gives
		// front 0 and back 1, and the last gives front 1 and back 0, over 31 passes. The values
		// set just before are overwritten before the first yield.
		while(frame >= 0){
			// With zero frames, rest is 0 and the layers switch fully in one pass.
			float rest = frameMax > 0 ? (float)frame / frameMax : 0f;
			uiFront.fadeAlpha = 1f-rest;
			uiBack.fadeAlpha = rest;
			yield return null;
			frame--;
		}
	}
	#endregion
	#region FadeIn/Out
	public void FadeInFace(int characterId,int frame){
		asyncTask.AddTask("FaceFade",this.TaskFadeInFace(characterId,frame),TaskPriority.FaceFade);
	}


	/// <summary>
	/// The new face fades in from alpha 0 to 1, while back stays at 0 from the line before the
	/// loop.
	/// </summary>
	private IEnumerator TaskFadeInFace(int characterId,int frame){
        var taskLoad = this.TaskLoadFaceTexture(characterId);
		while(taskLoad.MoveNext()){
			yield return null;
		}
		this.uiFront.fadeAlpha = 1f;
		this.uiBack.fadeAlpha = 0f;

		int frameMax = frame;
		// The do-while runs at least once, so a zero frame count takes one pass at full alpha.
		do{
            // With frame 10, the first pass gives alpha 0 and the last (frame 0) gives 1.
            this.uiFront.fadeAlpha = 1f - (frameMax > 0 ? (float)frame / frameMax : 0f);
			yield return null;
			frame--;
		}while(frame >= 0);
	}

	public void FadeOutFace(int characterId,int frame){
		asyncTask.AddTask("FaceFade",this.TaskFadeOutFace(characterId,frame),TaskPriority.FaceFade);
	}
	
	

	/// <summary>
	/// The texture for characterId still loads first; then the front alpha runs from 1 down to 0
	/// while back stays hidden.
	/// </summary>
	private IEnumerator TaskFadeOutFace(int characterId,int frame){
        var taskLoad = this.TaskLoadFaceTexture(characterId);
		while(taskLoad.MoveNext()){
			yield return null;
		}
		this.uiFront.fadeAlpha = 1f;
		this.uiBack.fadeAlpha = 0f;

		int frameMax = frame;
		do{
            // With zero frames, the alpha is 0 on the single pass, so the face disappears at once.
            this.uiFront.fadeAlpha = frameMax > 0 ? (float)frame / frameMax : 0f;
			yield return null;
			frame--;
		}while(frame >= 0);
	}
#endregion
    #endregion
}
