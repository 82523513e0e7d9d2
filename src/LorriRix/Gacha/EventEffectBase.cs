/*
 * Controls one effect group made of a timer tween and a directory of managed tweens, resetters and
 * particle systems. SetData caches those components once. OnStart or Play then reset them and, two
 * frames later, start the timer, the particles and the selected tweens; End passes control to
 * m_returnTarget. m_isAnimation is set from the start of a run until End or Reset, and SetActive
 * calls are ignored while it is set. SetData must run before Play, SetTime or Reset can use the
 * caches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace LorriRix.Gacha
{
    /// <summary>
    /// エフェクト制御仮想クラス
    /// </summary>
    public abstract class EventEffectBase : MonoBehaviour
    {
        /// <summary>
        /// Passing this name to SetDelayStart selects every managed tween regardless of its own
        /// name.
        /// </summary>
        const string NO_TWEEN_NAME = "NoData";

        /// <summary> タイマー管理ディレクトリ </summary>
        [SerializeField]
        protected GameObject m_timerDirectory;
        /// <summary> タイマーターゲット </summary>
        protected iTweenEvent m_timerTarget;
        /// <summary> エフェクト管理ディレクトリ </summary>
        [SerializeField]
        protected GameObject m_mngEffectDirectory;
        /// <summary> エフェクトリセットターゲット </summary>
        protected EffectReseter[] m_mngEffectResetList;
        /// <summary> イベントリスト </summary>
        protected iTweenEvent[] m_mngEventList;
        /// <summary> パーティクルリスト </summary>
        protected ParticleSystem[] m_mngParticleList;
        /// <summary> 再生中かどうか </summary>
        private bool m_isAnimation = false;

        /// <summary> タイマーが終了した時次のエフェクトを呼び出す </summary>
        [SerializeField]
        protected PartialEffect m_returnTarget;

        /// <summary> 初期でイベントを無効にしたい場合のフラグ </summary>
        [SerializeField]
        protected bool m_startEventOff;

        void Awake()
        {
        }

        void Start()
        {
            // With the flag set, TweenPanel components are left enabled.
            if (m_startEventOff)
            {
                return;
            }

            //TweenPanelだけはオフにしておく
            TweenPanel[] tpList = GetComponentsInChildren<TweenPanel>();
            // Only TweenPanels on active objects are found, since this lookup skips inactive ones.
            foreach (var tp in tpList)
            {
                tp.enabled = false;
            }

        }

        /// <summary>
        /// 起動時
        /// </summary>
        protected abstract void OnAwake();
        /// <summary>
        /// 初期化
        /// </summary>
        protected abstract void Initialize();
        /// <summary>
        /// 並列経過
        /// </summary>
        protected abstract void ParallelismPlay();

        public void OnStart()
        {
            SetData();
            InitStart();
        }

        public void SetData()
        {
            // Each cache is filled only while it is null; these lookups return empty arrays rather
            // than null, so components added later are not picked up.
            if (m_timerTarget == null)
            {
                // Takes the first iTweenEvent found under the timer directory, checking the
                // directory object itself first.
                m_timerTarget = m_timerDirectory.GetComponentInChildren<iTweenEvent>();
            }
            if (m_mngEventList == null)
            {
                m_mngEventList = m_mngEffectDirectory.GetComponentsInChildren<iTweenEvent>();
            }

            if (m_mngEffectResetList == null)
            {
                m_mngEffectResetList = m_mngEffectDirectory.GetComponentsInChildren<EffectReseter>();
            }

            if (m_mngParticleList == null)
            {
                m_mngParticleList = m_mngEffectDirectory.GetComponentsInChildren<ParticleSystem>();
            }
        }

        public void Reset()
        {
            // Resetters run first, so transforms and colours are restored before particles are
            // cleared and the subclass Initialize runs.
            if (m_mngEffectResetList != null)
            {
                foreach (EffectReseter er in m_mngEffectResetList)
                {
                    er.Initialize();
                }
            }

            if (m_mngParticleList != null)
            {
                foreach(ParticleSystem ps in m_mngParticleList)
                {
                    ps.Clear();
                }
            }
            Initialize();
            m_isAnimation = false;
            // Deactivating the object also stops any running SetDelayStart coroutine.
            this.gameObject.SetActive(false);
        }

        //============================================================
        //<T>呼び出し</T>
        //<P>自身の取得タイミングで実行するため</P>
        //============================================================
        public void InitStart()
        {
            Initialize();
            StartCoroutine(SetDelayStart(new string[1] { NO_TWEEN_NAME }));
        }

        //============================================================
        //<T>初期化</T>
        //<P>イベントの初期化と呼び出しは定番のため、一コルーチンずらし実行</P>
        //============================================================
        IEnumerator SetDelayStart(string[] playName)
        {

            // Set before anything else, so SetActive stays locked for the whole run.
            m_isAnimation = true;

            ParallelismPlay();

            // The first frame lets Initialize and ParallelismPlay take effect before the resets;
            // the second, after the resets, comes before the timer is started.
            yield return null;

            if (m_mngEffectResetList != null)
            {
                foreach (EffectReseter er in m_mngEffectResetList)
                {
                    er.Initialize();
                }
            }

            // The timer object must carry an EffectReseter.
            m_timerTarget.GetComponent<EffectReseter>().Initialize();

            yield return null;
            m_timerTarget.Play();

            // Null only when SetData has not filled the list; the timer has already been started
            // by this point.
            if (m_mngEventList == null)
            {
                yield break;
            }

            foreach (iTweenEvent ev in m_mngEventList)
            {
                // Events on inactive objects are skipped and do not trigger the particle loop
                // below.
                if (ev.gameObject.activeSelf == false ||
                   ev.gameObject.activeInHierarchy == false)
                {
                    continue;
                }

                bool isPlay = false;

                // For example, playName {"Open", "Close"} plays an event named Close and skips one
                // named Idle, while {"NoData"} plays all of them.
                foreach(string name in playName)
                {
                    if(name == NO_TWEEN_NAME)
                    {
                        isPlay = true;
                        break;
                    }
                    if (name == ev.tweenName)
                    {
                        isPlay = true;
                        break;
                    }
                }
                
                // Every particle system is played once for each active event reached, whether or
                // not that event is played; if no event is active, no particles are started here.
                foreach(ParticleSystem ps in m_mngParticleList)
                {
                    ps.Play();
                }

                if (isPlay)
                {
                    ev.Play();
                }
            }

            yield break;
        }

        //============================================================
        //<T>初期化</T>
        //<P>イベントの初期化と呼び出しは定番のため、一コルーチンずらし実行</P>
        //============================================================
        public void Play(string[] playName)
        {
            Initialize();
            StartCoroutine(SetDelayStart(playName));
        }

        //============================================================
        //<T>タイマー時間設定</T>
        //<P>タイマーの再生時間を設定する</P>
        //============================================================
        public void SetTime(float time)
        {
            // The new time is stored in the timer's parameters and takes effect the next time the
            // timer is played.
            Dictionary<string, object> dic = m_timerTarget.Values;
            dic["time"] = time;
            m_timerTarget.Values = dic;
        }

        //============================================================
        //<T>イベント停止</T>
        //<P>アニメーション中は停止しないようにする</P>
        //============================================================
        public void SetActive(bool active)
        {
            // Calls made during a run are dropped, not deferred.
            if (m_isAnimation)
            {
                return;
            }

            this.gameObject.SetActive(active);
        }

        //============================================================
        //<T>エンドコールバック</T>
        //<P>アニメーション終了時に呼び出す</P>
        //============================================================
        protected void End()
        {
            // m_returnTarget must be assigned; the lock is cleared only after Next returns, so a
            // SetActive call on this object made during Next is still ignored.
            m_returnTarget.Next(this);
            m_isAnimation = false;
        }
    }
}
