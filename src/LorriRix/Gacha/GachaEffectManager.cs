/*
 * Runs a draw's effect sequence through the phases Start, Wait and Lille, showing one
 * EventEffectBase per phase and playing it once it is active. Callers choose the Start and Wait
 * effects with SetEffectType, the Lille sequence with SetFlow and the drawn IDs with
 * SetCharacterAndPlay, which resets everything and plays the first phase. Next and LilleNext
 * advance the phase or the step in the flow list. Every step passes through SetEnable, which shows
 * the current effect and hides the rest over a few frames, and DelayPlay, which calls Play once
 * that effect is active. Play starts the effect, the side tweens, sounds, the fade and the connect
 * effect, while Update advances the character animation frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LorriRix.Gacha
{
	public class GachaEffectManager : MonoBehaviour
	{
		#region プロパティ
		/// <summary>
		/// PhaseNext moves Start to Wait to Lille and then stays in Lille; Play also uses the int
		/// values (0, 1, 2) as timing indices for m_othreList.
		/// </summary>
		public enum Phase
		{
			Start,
			Wait,
			Lille,
		}
		
		public enum EnterType
		{
			Tap,
			Reader,
		}
		
		public enum GachaRank
		{
			Scout,
			Rare,
			Event,
			All,
		}
		
		public enum GachaSE
		{
			none,
			gacha_beconnected,
			gacha_results,
			gacha_kakuhen,
			gacha_normal,
			gacha_rare,
		}
		
		#endregion
		
		#region 関数
		/// <summary>
		/// Advances from the phase passed in, not from m_nowPhase; Lille has no successor, so calls
		/// made in Lille keep the phase.
		/// </summary>
		public void PhaseNext( Phase now )
		{
			switch( now ){
			case Phase.Start  : m_nowPhase = Phase.Wait;break;
			case Phase.Wait   : m_nowPhase = Phase.Lille;break;
			case Phase.Lille  : break;
			}
		}
		private void SkipActive( bool isActive )
		{
			foreach( var s in m_effectSkip ){
				s.gameObject.SetActive( isActive );
			}
		}
		#endregion
		
		#region private 変数
		public static string NOT_FUNCTION = "Non Event";
		
		private Phase	m_nowPhase;
		
		/// <summary>
		/// Step position in m_useFlowData.List, whose values index m_lilleEffectList; Reset sets it
		/// to 0 and LilleNext increments it.
		/// </summary>
		private int m_lilleIndex;
		
		[SerializeField]
		private EventEffectBase m_startEffect;
		[SerializeField]
		private EventEffectBase m_waitEffect;
		[SerializeField]
		private EventEffectBase m_connectEffect;
		[SerializeField]
		private List<EventEffectBase> m_lilleEffectList;
		
		
		[SerializeField]
		private List<EventEffectBase> m_effectList;
		[SerializeField]
		private List<GachaSE> m_callSeList;
		
		[SerializeField]
		private List<RankSEPlayData> m_getRankSeNameList;

		[SerializeField]
		private List<OthreEffectManageData> m_othreList;
		[Serializable]
		public class OthreEffectManageData{
			public GameObject Target{
				get{return m_target;}
			}
			[SerializeField]
			private GameObject		m_target;
			[Serializable]
			public class EventTimingData{
				public int ActionIndex{
					get{return m_actionIndex;}
				}
				public string EventName{
					get{return m_eventName;}
				}
				[SerializeField]
				private int		m_actionIndex;
				[SerializeField]
				private string	m_eventName;
			}
			[SerializeField]
			private List<EventTimingData> m_timingList;
			/// <summary>
			/// Returns the event name of the first entry whose ActionIndex matches, or NOT_FUNCTION
			/// when none does.
			/// </summary>
			public string GetFunctionName( int index )
			{
				foreach( var s in m_timingList ){
					if( s.ActionIndex == index )return s.EventName;
				}
				return NOT_FUNCTION;
			}
		}
		
		private int	m_rank;
		
		
		[SerializeField]
		private List<GachaCharactor> m_charaList;
		private bool m_onAnimEnable;
		
		[Serializable]
		public class GetCharaDrawState{
			public int ID{
				get{return m_getCharaID;}
				set{m_getCharaID=value;}
			}
			public int Frame{
				get{return m_nowDrawFrame;}
				set{m_nowDrawFrame=value;}
			}
			[SerializeField]
			private int m_getCharaID;
			private int m_nowDrawFrame;
		}
		[SerializeField]
		private List<GetCharaDrawState> m_stateList;
		[SerializeField]
		private UITexture	m_cutInObject;
		[SerializeField]
		private iTweenEvent m_blackFade;
		
		/// <summary>
		/// Number of drawn characters; the loops use it as a bound, so m_stateList and m_charaList
		/// need at least this many entries.
		/// </summary>
		[SerializeField]
		private int	m_drawNum;
		[SerializeField]
		private bool m_onAwakeStart = true;
		[SerializeField]
		private List<LilleFlowData> m_lilleFlowData;
		/// <summary>
		/// List gives, for each Lille step, an index into m_lilleEffectList; ConnectTiming is the
		/// step at which CharaAnimationPlay starts the connect effect.
		/// </summary>
		[Serializable]
		public class LilleFlowData{
			public int ID{
				get{return m_flowID;}
			}
			public List<int> List{
				get{return m_flowIndex;}
			}
			public int FadeTiming{
				get{return m_fadeIndex;}
			}
			public int ConnectTiming{
				get{return m_connectIndex;}
			}
			[SerializeField]
			private int m_flowID;
			[SerializeField]
			private List<int> m_flowIndex;
			[SerializeField]
			private int m_fadeIndex;
			[SerializeField]
			private int m_connectIndex;
		}
		
		private LilleFlowData	m_useFlowData;
		
		[SerializeField]
		private EnterType	m_useEnterType;
		[SerializeField]
		private List<EnterFlowData> m_enterFlowList;
		[Serializable]
		public class EnterFlowData{
			public EnterType Type{
				get{return m_enterType;}
			}
			public List<EnterFlowListData> List{
				get{return m_listData;}
			}
			[SerializeField]
			private EnterType	m_enterType;
			[SerializeField]
			private List<EnterFlowListData>	m_listData;
		}
		[Serializable]
		public class EnterFlowListData{
			public GachaRank Type{
				get{return m_gachaType;}
			}
			public List<EventEffectBase> List{
				get{return m_effectList;}
			}
			[SerializeField]
			private GachaRank	m_gachaType;
			[SerializeField]
			private List<EventEffectBase>	m_effectList;
		}
		
		[SerializeField]
		private UITexture m_poseTexture;
		
		[SerializeField]
		private SkipAndEnterButtonManager m_btnManager;
		[Serializable]
		public class SkipAndEnterButtonManager{
			[SerializeField]
			private string m_callFunction;
			[SerializeField]
			private GameObject m_callTarget;
			[SerializeField]
			private List<UIButtonMessage> m_skipButtons;
			[SerializeField]
			private List<UIButtonMessage> m_enterButtons;
			
			private bool m_isEnable;
			
			public void Call()
			{
				m_callTarget.SendMessage( m_callFunction );
			}
			/// <summary>
			/// Setting it false hides every button. While it is false, each Active call hides its
			/// buttons whatever value is requested.
			/// </summary>
			public bool enable
			{
				get{return m_isEnable;}
				set{
					m_isEnable = value;
					if( !value ){
						AllButtonsActive( value );
					}
				}
			}
			public void AllButtonsActive( bool active )
			{
				bool isActive = m_isEnable? active : false;
				SkipButtonsActive( isActive );
				EnterButtonsActive( isActive );
			}
			public void SkipButtonsActive( bool active )
			{
				bool isActive = m_isEnable? active : false;
				foreach( var s in m_skipButtons ){
					s.gameObject.SetActive( isActive );
				}
			}
			public void EnterButtonsActive( bool active )
			{
				bool isActive = m_isEnable? active : false;
				foreach( var s in m_enterButtons ){
					s.gameObject.SetActive( isActive );
				}
			}
		}
		
		
		[SerializeField]
		private List<UIButtonMessage> m_effectSkip;
		#endregion
		
		#region カスタム関数
		private void Awake()
		{
			// Reset sets every frame to 0 at once and defers only its callback, so the frames set
			// just below survive; the callback plays the first phase if m_onAwakeStart is set.
			Reset(
				delegate(){
					if( m_onAwakeStart )Play();
				}
			);
			foreach( var s in m_stateList ){
				s.Frame = Rnd.Range( 0, 65536 );
			}
			m_connectEffect.SetData();
			m_connectEffect.Reset();
			foreach( var s in m_effectList){
				s.SetActive( false );
			}
			// Enabled first so that later Active calls take effect; all buttons start hidden, and
			// Update shows the skip buttons once the phase leaves Start.
			m_btnManager.enable = true;
			m_btnManager.AllButtonsActive( false );
		}
		
		private void Update()
		{
			m_btnManager.SkipButtonsActive( m_nowPhase != Phase.Start );
			if( !m_onAnimEnable ) return;
			
			
			// Each drawn slot's frame grows by one per Update and is pushed to its character;
			// slots past m_charaList only count.
			for( int i = 0; i < m_drawNum; ++i ){
				m_stateList[ i ].Frame += 1;
				if( i < m_charaList.Count ){
					m_charaList[ i ].SetAnimFrame( m_stateList[ i ].Frame );
				}
			}
		}
		
		public void SetRank( int rank )
		{
			// Every entry of m_effectList must be a GachaEffect, or the cast throws.
			foreach( var s in m_effectList ){
				GachaEffect ge = (GachaEffect)s;
				ge.SetRank( rank );
			}
			m_rank = rank;
		}
		public void SetEffectType( GachaRank rank )
		{
			// Takes the first entry for the current enter type whose rank matches; its effect 0
			// becomes the Start effect and effect 1 the Wait effect.
			foreach( var s in m_enterFlowList ){
				if( s.Type != m_useEnterType ) continue;
				foreach( var q in s.List ){
					if( q.Type != rank ) continue;
					m_startEffect = q.List[ 0 ];
					m_waitEffect = q.List[ 1 ];
					return;
				}
			}
			EffectLog.LogError( "Error : Not Play Data Type : rank -> " + rank );
			// Fallback uses the first enter flow and the rank's enum value as the list index, so
			// Rare reads List[1] whatever rank is stored there.
			m_startEffect = m_enterFlowList[ 0 ].List[ (int)rank ].List[ 0 ];
			m_waitEffect = m_enterFlowList[ 0 ].List[ (int)rank ].List[ 1 ];
		}
		
		/// <summary>
		/// A flowID of 0 on any draw other than Scout is replaced by 2. If no LilleFlowData has the
		/// requested ID, the method retries with an ID taken from the rarity. Scout, or a rarity
		/// outside 1..6, retries with 0, which then becomes 2 for non-Scout draws; if neither ID is
		/// configured, an error is logged and the current flow data is kept.
		/// </summary>
		public void SetFlow( int rare, int flowID, GachaRank rank )
		{
			if( flowID == 0 && rank != GachaRank.Scout ){
				flowID = 2;
			}
			
			foreach( var s in m_lilleFlowData ){
				if( s.ID == flowID ){
					m_useFlowData = s;
					return;
				}
			}
			int argmentFlowID = 0;
			if( rank != GachaRank.Scout ){
				argmentFlowID = GetArgmentId( rare );
			}
			// Ends the retries: the retry ID would repeat the one that failed, or, for non-Scout
			// draws, a retry with 0 would turn into 2 again. Example: rare 3, flowID 0, Rare tries
			// 2, then 30003, then logs.
			if( argmentFlowID == flowID || ( argmentFlowID == 0 && flowID == 2 && rank != GachaRank.Scout ) ){
				EffectLog.LogError( "Error : Not Flow Data : flowID -> " + flowID );
				return;
			}
			SetFlow( rare, argmentFlowID, rank );
		}
		/// <summary>
		/// Rarities 1 to 6 map to fixed flow IDs; zero, negative or higher rarities give 0.
		/// </summary>
		private int GetArgmentId( int rare )
		{
			if( rare <= 0 ) return 0;
			if( rare <= 1 ) return 10001;
			if( rare <= 2 ) return 20002;
			if( rare <= 3 ) return 30003;
			if( rare <= 4 ) return 40004;
			if( rare <= 5 ) return 50005;
			if( rare <= 6 ) return 60006;
			return 0;
		}
		public void SetCharacterAndPlay( List<int> getIDList )
		{
			StartCoroutine( SetAndPlayCoroutine( getIDList ) );
		}
		private IEnumerator SetAndPlayCoroutine( List<int> getIDList )
		{
			for( int i = 0; i < getIDList.Count; ++i ){
				m_stateList[ i ].ID = getIDList[ i ];
			}
			if( getIDList.Count == 1 ){
				yield return StartCoroutine( GlobalObject.instance.LoadCardTextureCoroutine(
					GlobalObject.instance.GetUnit( getIDList[ 0 ] ).cardImageId,
					delegate(Texture2D texture){
					m_poseTexture.mainTexture = texture;
					}
				)
				);
				// The pixel-perfect scale becomes the iTweenEvent's "scale" value while the
				// texture restarts at Vector3.one, so the tween moves it toward its native size.
				m_poseTexture.MakePixelPerfect();
				Vector3 scale = m_poseTexture.transform.localScale;
				m_poseTexture.transform.localScale = Vector3.one;
				iTweenEvent ite = m_poseTexture.GetComponent<iTweenEvent>();
				
				Dictionary<string, object> _value = ite.Values;
				_value[ "scale" ] = scale;
				ite.Values = _value;
			}
			m_drawNum = getIDList.Count;
			m_cutInObject.gameObject.SetActive( m_drawNum <= 1 );
			// After the reset, DelayPlay plays the current phase once its effect is active, and
			// character animation is stopped.
			Reset(
				delegate(){
					StartCoroutine( DelayPlay() );
					CharaAnimEnd();
				}
			);
		}
		private void CharaAnimPlay()
		{
			if( m_onAnimEnable )return;
			m_onAnimEnable = true;
			foreach( var s in m_charaList ){
				s.CharaEnable( true );
			}
		}
		private void CharaAnimEnd()
		{
			m_onAnimEnable = false;
			foreach( var s in m_charaList ){
				s.CharaEnable( false );
			}
		}
		/// <summary>
		/// Rewinds the state at once; SetEnable then shows the current phase's effect over the next
		/// frames and runs callback. m_blackFade needs an EffectReseter, whereas the m_othreList
		/// targets are checked first.
		/// </summary>
		public void Reset( Action callback=null )
		{
			m_lilleIndex = 0;
			foreach( var s in m_effectList ){
				s.SetData();
			}
			foreach( var s in m_othreList ){
				if( s.Target.GetComponent<EffectReseter>() != null ){
					s.Target.GetComponent<EffectReseter>().Initialize();
				}
			}
			foreach( var s in m_stateList ){
				s.Frame = 0;
			}
			foreach( var s in m_charaList ){
				s.Reset();
			}
			
			m_blackFade.GetComponent<EffectReseter>().Initialize();
			StartCoroutine( SetEnable( callback ) );
		}
		
		/// <summary>
		/// Frame 1 resets and shows the current effect, frame 2 hides every other entry of
		/// m_effectList, and frame 3 runs callback; without a callback it ends after frame 2.
		/// </summary>
		private IEnumerator SetEnable( Action callback )
		{
			yield return null;
			EffectActive( true );
			yield return null;
			EffectActive( false );
			if( callback == null )yield break;
			yield return null;
			callback();
		}
		
		private void EffectActive( bool isOn )
		{
			if( isOn ){
				switch( m_nowPhase ){
				case Phase.Start : {
					m_startEffect.Reset();
					m_startEffect.gameObject.SetActive( true );
				}
				break;
				case Phase.Wait : {
					m_waitEffect.Reset();
					m_waitEffect.gameObject.SetActive( true );
				}
				break;
				case Phase.Lille : {
					for( int i = 0; i < m_lilleEffectList.Count; ++i ){
						// Only the effect at the current step's index is reset and shown; e.g.
						// List [0,3,5] at step 1 shows m_lilleEffectList[3].
						if( i == m_useFlowData.List[ m_lilleIndex ] ){
							m_lilleEffectList[ i ].Reset();
							m_lilleEffectList[ i ].gameObject.SetActive( true );
						}
					}
				}
				break;
				}
			}else{
				switch( m_nowPhase ){
				case Phase.Start : {
					foreach( var s in m_effectList ){
						s.gameObject.SetActive( s == m_startEffect );
					}
				}
				break;
				case Phase.Wait : {
					foreach( var s in m_effectList ){
						s.gameObject.SetActive( s == m_waitEffect );
					}
				}
				break;
				case Phase.Lille : {
					foreach( var s in m_effectList ){
						// Visibility is decided by identity with the m_lilleEffectList entry, so
						// that effect must also be in m_effectList to stay shown.
						int index = m_useFlowData.List[ m_lilleIndex ];
						s.gameObject.SetActive( s == m_lilleEffectList[ index ] );
					}
				}
				break;
				}
			}
		}
		private void SetEnableAndPlay( Action playCallback, Action callback )
		{
			// callback runs as soon as DelayPlay is started, while playCallback waits until Play
			// has run.
			StartCoroutine( SetEnable( delegate(){StartCoroutine( DelayPlay(playCallback));if( callback != null )callback();} ) );
		}
		private void Play()
		{
			switch( m_nowPhase ){
			case Phase.Start : {
				m_startEffect.InitStart();
			}
			break;
			case Phase.Wait : {
				m_waitEffect.InitStart();
			}
			break;
			case Phase.Lille : {
				// Only the last two flow steps start their effect here: with 5 steps, InitStart
				// runs at steps 3 and 4.
				if( m_useFlowData.List.Count - 3 < m_lilleIndex ){
					m_lilleEffectList[ m_useFlowData.List[ m_lilleIndex ] ].InitStart();
				}
				if( m_callSeList != null ){
					// The step's effect index also selects the sound; indices past the end of
					// m_callSeList play nothing.
					if( m_useFlowData.List[ m_lilleIndex ] < m_callSeList.Count ){
						PlaySe( m_callSeList[ m_useFlowData.List[ m_lilleIndex ] ] );
					}
				}
			}
			break;
			}
			CharaAnimationPlay();
			if( m_othreList.Count <= 0 ) return;
			foreach( OthreEffectManageData s in m_othreList ){
				// Each target plays every iTweenEvent whose tweenName equals its timing entry for
				// the current phase.
				if( s.GetFunctionName( (int)m_nowPhase ) != NOT_FUNCTION){
					var itweenEvents = s.Target.GetComponents<iTweenEvent>();
					foreach( var itw in itweenEvents ){
						if( itw.tweenName == s.GetFunctionName( (int)m_nowPhase ) ){
							itw.Play();
						}
					}
				}
			}
		}
		private void CharaAnimationPlay()
		{
			switch( m_nowPhase ){
			case Phase.Start : {
			}
			break;
			case Phase.Wait : {
			}
			break;
			case Phase.Lille : {
				// The black fade starts at the third-last step; with 5 steps that is step 2.
				if( m_blackFade != null && m_useFlowData.List.Count - 3 == m_lilleIndex ){
					m_blackFade.Play();
				}
				if( m_connectEffect != null ){
					if( m_useFlowData.ConnectTiming == m_lilleIndex ) StartCoroutine( ConnectionPlay() );
				}
			}
			break;
			}
		}
		private IEnumerator ConnectionPlay()
		{
			if( !m_connectEffect ) yield break;
			m_connectEffect.gameObject.SetActive( true );
			yield return null;
			// Checked again after the frame yield, since Unity's bool conversion reports a
			// destroyed object as false.
			if( !m_connectEffect ) yield break;
			m_connectEffect.InitStart();
		}
		private void CharactorSet()
		{
			for( int i = 0; i < m_drawNum; i++ ){
				m_charaList[ i ].SetChara( m_stateList[ i ].ID, delegate(){ StartCoroutine( DelayDisableChara() );} );
			}
		}
		private IEnumerator DelayDisableChara()
		{
			yield return null;
			CharaAnimEnd();
		}
		public void Replay()
		{
			Play();
		}
		public void Next()
		{
			Next( null,null );
		}
		public void Next( Action playCallback, Action callback )
		{
			PhaseNext( m_nowPhase );
			SetEnableAndPlay( playCallback, callback );
		}
		/// <summary>
		/// Runs Next while still in Lille, so the phase stays and the current step is shown and
		/// played again; the character animations are queued afterwards.
		/// </summary>
		public void LilleCharaAnim()
		{
			Next( null, null );
			for( int i = 0; i < m_drawNum; i++ ){
				m_charaList[ i ].Play( "Lille", m_drawNum - 1 );
				if( m_drawNum > 1 )m_charaList[ i ].Play( "GetPos", m_drawNum - 1 );
				else m_charaList[ i ].Play( "Set", m_drawNum - 1 );
			}
		}
		public void LilleNext()
		{
			m_lilleIndex++;
			Next(
				delegate(){
					// With N flow steps, step N-2 starts the Lille character animations and step
					// N-1 the Get animations, each after Play.
					if( m_lilleIndex == m_useFlowData.List.Count - 2 ){
						LilleCharaAnim();
					}
					if( m_lilleIndex == m_useFlowData.List.Count - 1 ){
						StartGetAnimation();
					}
				}, null
			);
		}
		
		private void StartGetAnimation()
		{
			for( int i = 0; i < m_drawNum; i++ ){
				if( i < m_charaList.Count ){
					m_charaList[ i ].Play( "Get", m_drawNum - 1 );
				}
				// Only single draws add GetPos after Get; multi-draws already played GetPos in
				// LilleCharaAnim.
				if( m_drawNum <= 1 )m_charaList[ i ].Play( "GetPos", m_drawNum - 1 );
			}
		}
		
		public void SetIndex( object index )
		{
			SetEnableAndPlay( null, null );
		}
		private IEnumerator DelayPlay( Action callback=null )
		{
			yield return null;
			// Polls every frame until the current phase's effect is active, so Play is only
			// reached once it is.
			while( !GetActive() ){
				yield return null;
			}
			Play();
			if( callback != null )callback();
		}
		
		
		private bool GetActive()
		{
			switch( m_nowPhase ){
			case Phase.Start : return m_startEffect.gameObject.activeSelf;
			case Phase.Wait : return m_waitEffect.gameObject.activeSelf;
			case Phase.Lille : return m_lilleEffectList[ m_useFlowData.List[ m_lilleIndex ] ].gameObject.activeSelf;
			}
			return true;
		}
		/// <summary>
		/// Sends the configured message, then disables the button manager, which hides every skip
		/// and enter button.
		/// </summary>
		private void End()
		{
			m_btnManager.Call();
			m_btnManager.enable = false;
		}
		public void PlaySe( GachaSE type )
		{
			if( type != GachaSE.none ){
				EffectLog.Log( "Call Se -> " + type.ToString() );
				GlobalObject.instance.PlaySE( Enum.GetName( typeof( GachaSE ), type ), "Gacha", 1f );
			}
		}
		private void ConnectedSePlay()
		{
			PlaySe( GachaSE.gacha_beconnected );
		}
		private void ResultSePlay()
		{
			PlaySe( GachaSE.gacha_results );
		}
		[Serializable]
		public class RankSEPlayData{
			public string PlaySeName{
				set{m_playSeName=value;}
				get{return m_playSeName;}
			}
			public bool isCallSe( int rank )
			{
				// A minimum above the maximum raises the maximum to it, so min 4, max 2 matches
				// only rank 4.
				if( m_minRank > m_maxRank ) m_maxRank = m_minRank;
				return m_minRank <= rank && m_maxRank >= rank;
			}
			[SerializeField]
			private int m_minRank;
			[SerializeField]
			private int m_maxRank;
			[SerializeField]
			private string	m_playSeName;
		}
		private void GetRankSePlay()
		{
			// Only the first entry whose range contains m_rank plays its sound.
			foreach( RankSEPlayData s in m_getRankSeNameList ){
				if( s.isCallSe( m_rank ) ){
					GlobalObject.instance.PlaySE( s.PlaySeName, "Gacha", 1.0f );
					break;
				}
			}
		}
		#endregion
	}
}
