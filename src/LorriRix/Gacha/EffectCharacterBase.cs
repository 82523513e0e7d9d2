/*
 * Abstract component that drives one or two Attacker characters found under m_characterDirectory,
 * with subclasses adding behaviour through the protected hooks. SetChara picks the character and
 * marks the component as set. Initialize hides the characters, plays one idle frame, runs every
 * resetter and then clears m_isResetWait. Each Play call starts tween events through a coroutine
 * that waits for that flag. CharaAnimationUpDate advances the characters' action by one frame per
 * call while animation is on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LorriRix.Gacha {

abstract public class EffectCharacterBase : MonoBehaviour {

	[SerializeField]
	private GameObject			m_characterDirectory;

	// EffectResetter for chip
	EffectReseter[]					m_reseter;
	// 他にも何らかある色々なもの用。iTweenEvent
	iTweenEvent[]					m_eventList;

	/// <summary>
	/// Set only by CharaAnimationOn and Off. CharaAnimationUpDate does nothing while it is false.
	/// </summary>
	bool							m_isAnimation;
	int								m_nowCharaAnimFrame;
	string							m_playAnimationName;

	// アクション終了時にリセット中
	protected bool					m_isResetWait;
	//セット済みにするかどうか(restart時効率化の為)
	private bool					m_isSetSuccess;

	/// <summary>
	/// Index 0 is the main character and index 1 the sub character. The properties below throw
	/// ArgumentOutOfRangeException if the directory holds fewer Attackers.
	/// </summary>
	private List<Attacker>			m_characterList;

	/// <summary>
	/// Resetし終わったかどうか
	/// </summary>
	public bool IsResetWait {
		get {
			return m_isResetWait;
		}
	}

	/// <summary>
	/// プライベートのキャラクター
	/// </summary>
	private Attacker	m_character{
		get{ return m_characterList[0]; }
	}

	/// <summary>
	/// プライベートのサブキャラクター
	/// </summary>
	private Attacker	m_subCharacter{
		get{ return m_characterList[1]; }
	}

	#region override Necessary
	/// <summary>
	/// オーバーライドしている先のAwake用
	/// </summary>
	protected abstract void OnAwake();
	/// <summary>
	/// オーバーライドしている先のsetChar用
	/// </summary>
	/// <param name="id">Identifier.</param>
	protected abstract void otherSetChar(int id);
	/// <summary>
	/// オーバーライドしている先のリセット用
	/// </summary>
	protected abstract void OnInitialize();
	/// <summary>
	/// Other thre destroy.
	/// </summary>
	protected abstract void OthreDestroy();
	/// <summary>
	/// プレイボタンが押された時の処理、必ず終了時にm_isResetWait = falseにして処理を流し込む
	/// </summary>
	/// <param name="isAll">If set to <c>true</c> is all.</param>
	/// <param name="playName">Play name.</param>
	/// <param name="isCharaSet">If set to <c>true</c> is chara set.</param>
	protected abstract void OtherPlay( bool isAll, string[] playName, bool isCharaSet);
	#endregion

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake () {
		if (m_characterDirectory == null) {
			Destroy( this.gameObject );
		}
		m_reseter = m_characterDirectory.GetComponentsInChildren<EffectReseter>();
		m_eventList = m_characterDirectory.GetComponentsInChildren<iTweenEvent>();
		m_isSetSuccess = false;
		m_isResetWait = false;
		m_characterList = ArrayExtension.ToList ( m_characterDirectory.GetComponentsInChildren<Attacker>());
		OnAwake ();
	}

	/// <summary>
	/// キャラクターセット
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void SetChara(int id) {
		// The subclass hook runs for every id. Only an id of 1 or more marks the component as set
		// and configures the characters, so SetChara(0) leaves Initialize and Play inert.
		otherSetChar ( id );
		if ( id < 1 ) {
			return;
		}
		m_isSetSuccess = true;
		StartCoroutine(SettingCharactor(id));

	}

	/// <summary>
	/// Animationのセット
	/// </summary>
	/// <param name="type">Type.</param>
	public void SetAnimation( string type ){
		m_playAnimationName = type;
	}

	/// <summary>
	/// 初期化作業
	/// </summary>
	public void	Initialize(){
		if (!this.gameObject.activeSelf
		    || !m_isSetSuccess) {
			return;
		}
		OnInitialize();
		// 2フレームはアニメーションをさせる
		StartCoroutine( DelayAnimationInitialize (delegate() {
			foreach( EffectReseter reseter in m_reseter ){
				reseter.Initialize ();
			}
			m_isResetWait = false;
		} ));
		m_nowCharaAnimFrame = 0;	// アニメ用フレームカウンタリセット
	}

	#region Set&Reset効率化
	/// <summary>
	/// キャラクターセット
	/// </summary>
	/// <param name="id">Identifier.</param>
	private IEnumerator SettingCharactor(int id) {
		CharaAnimationOn();
		m_character.charaType	= id;
		m_character.dir			= Dir16.Down;
		m_character.SetIdleAnim(0);
		
		if (m_character.isDoubleCharacterMain) {
			// The sub character is configured only when the main one is the main half of a double
			// character, using the unit's pair id.
			m_subCharacter.SetCharaType		(m_character.isDoubleCharacter, m_character.unit.pairUnitId);
			m_subCharacter.dir				= Dir16.Down;
			m_subCharacter.SetIdleAnim		(0);
		}
		// The Attackers stay enabled for exactly one frame so that the idle pose is applied, and
		// are then disabled.
		yield return new WaitForEndOfFrame();
		CharaAnimationOff();
	}

	/// <summary>
	/// Delays the animation initialize.
	/// </summary>
	/// <returns>The animation initialize.</returns>
	/// <param name="callback">Callback.</param>
	private IEnumerator DelayAnimationInitialize( System.Action callback ){
		m_isResetWait = true;
		//画面外に移動
		if ( m_character.isDoubleCharacterMain ) {
			// A y of 1000 moves the characters off screen while the reset frame plays. A double
			// character is split to x = -40 and x = 40.
			m_character.transform.localPosition = new Vector3 ( -40, 1000, 1 );
			m_subCharacter.transform.localPosition = new Vector3 ( 40, 1000, 1 );
		} else {
			m_character.transform.localPosition = new Vector3 ( 0, 1000, 1 );
		}
		//1F
		CharaAnimationOn();
		m_character.SetIdleAnim(0);
		m_subCharacter.SetIdleAnim(0);
		yield return new WaitForEndOfFrame();
		CharaAnimationOff();

		yield return null;

		// If either character has been destroyed, the callback never runs, so m_isResetWait stays
		// true and pending ResetWaitPlay coroutines keep waiting.
		if ( !m_character ) {
			yield break;
		}
		if ( !m_subCharacter ) {
			yield break;
		}

		// These resetters belong to each character's own hierarchy. The callback afterwards runs
		// the directory-wide resetters gathered in Awake.
		foreach( EffectReseter reseter in m_character.GetComponentsInChildren<EffectReseter>() ) {
			reseter.Initialize ();
		}
		foreach( EffectReseter reseter in m_subCharacter.GetComponentsInChildren<EffectReseter>() ) {
			reseter.Initialize ();
		}

		if ( m_character.isDoubleCharacterMain ) {
			m_character.transform.localPosition = new Vector3 ( -40, 0, 0 );
			m_subCharacter.transform.localPosition = new Vector3 ( 40, 0, 0 );
		} else {
			m_character.transform.localPosition = Vector3.zero;
		}
		if ( callback != null ) {
			callback();
		}
	}
	#endregion

	/// <summary>
	/// 終了時処理
	/// </summary>
	void OnDestroy(){
		OthreDestroy();
	}

	/// <summary>
	/// Resetしてる時は待機させる用
	/// </summary>
	/// <returns>The wait play.</returns>
	/// <param name="ev">Ev.</param>
	private IEnumerator		ResetWaitPlay(iTweenEvent ev){
		// Polls once per frame until Initialize's callback clears the flag, then skips events that
		// have been destroyed meanwhile.
		while (m_isResetWait) {
			yield return null;
		}
		if( !ev ){
			yield break;
		}
		ev.Play ();
	}

	#region このクラスの処理
	/// <summary>
	/// 開始
	/// </summary>
	public void Play() {
		// The subclass hook runs even when the component is inactive or unset. Only the tween
		// events depend on those checks.
		OtherPlay (true, new string[]{}, m_isSetSuccess);
		if (!this.gameObject.activeSelf
		    || !m_isSetSuccess) {
			return;
		}
		foreach (iTweenEvent ev in m_eventList) {
			StartCoroutine( ResetWaitPlay( ev ) );
		}
	}

	/// <summary>
	/// 共通での再生
	/// </summary>
	/// <param name="playName">Play name.</param>
	public void		Play ( string[] playName ){
		OtherPlay (false, playName, m_isSetSuccess);
		if (!this.gameObject.activeSelf
		    || !m_isSetSuccess) {
			return;
		}
		foreach (iTweenEvent ev in m_eventList) {
			// Because of the break, each event is started at most once, even when its name is
			// listed twice.
			foreach( string name in playName ){
				if( ev.tweenName == name ){
					// 変なタイミングで再生されない為 リセット待機関数へ流し込む
					StartCoroutine(ResetWaitPlay(ev));
					break;
				}
			}
		}
	}

	/// <summary>
	/// キャラクター用アニメーションアップデート
	/// </summary>
	public void	CharaAnimationUpDate(){
		if (!m_isAnimation
		    || !m_isSetSuccess
		    || !m_character || !m_subCharacter) {
			return;
		}
		// The counter is incremented before use, so the first action frame after Initialize is 1.
		m_nowCharaAnimFrame ++;
		m_character.SetAction ( m_playAnimationName, m_nowCharaAnimFrame );
		m_subCharacter.SetAction ( m_playAnimationName, m_nowCharaAnimFrame );
	}

	/// <summary>
	/// キャラクターアニメON
	/// </summary>
	private void CharaAnimationOn(){
		// Requires both characters to exist. With either one missing, the animation state and
		// enabled flags stay unchanged.
		if (!m_isSetSuccess
		    || !m_character || !m_subCharacter) {
			return;
		}
		m_isAnimation = true;
		m_character.enabled = true;
		m_subCharacter.enabled = true;
	}

	/// <summary>
	/// キャラクターアニメOFF
	/// </summary>
	private void CharaAnimationOff(){
		if (!m_isSetSuccess
		    || !m_character || !m_subCharacter) {
			return;
		}
		m_isAnimation = false;
		m_character.enabled = false;
		m_subCharacter.enabled = false;
	}
	#endregion
}

}
