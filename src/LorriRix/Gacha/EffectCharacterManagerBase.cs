/*
 * Plays a named sequence of character effects. SetCharactor assigns IDs to the characters in
 * m_setList. SetEffect picks one flow from m_effectList and resets the characters it marks for
 * reset. Play then starts a coroutine that resets them again, waits until each has finished
 * resetting, and plays each entry immediately or after its delay. m_isSetSuccess links these
 * calls, so Play does nothing until a SetEffect call has found a flow. Subclasses supply OnUpdate,
 * called every frame, and OnInitialize, called after a flow is chosen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LorriRix.Gacha
{
    public abstract class EffectCharacterManagerBase : MonoBehaviour
    {
        /// <summary> セットリスト </summary>
        [SerializeField]
        protected List<EffectCharacterBase> m_setList;
        /// <summary> エフェクトリスト </summary>
        [SerializeField]
        private List<EffectCharacterFlowData> m_effectList;
        /// <summary> 再生するエフェクトリスト </summary>
        protected EffectCharacterFlowData m_playFlowData;
        /// <summary> 設定できているか </summary>
        protected bool m_isSetSuccess;

        protected abstract void OnUpdate();

        void Update()
        {
            OnUpdate();
        }

        /// <summary>
        /// キャラクターの設定
        /// </summary>
        /// <param name="charIDList"></param>
        public void SetCharactor(int[] charIDList)
        {
            // The ID array must match m_setList one to one; on any length mismatch no character is
            // changed, e.g. 3 IDs for 4 slots are all ignored.
            if (charIDList.Length != m_setList.Count)
            {
                return;
            }

            for (int i = 0; i < m_setList.Count; i++)
            {
                m_setList[i].SetChara(charIDList[i]);
            }
        }

        /// <summary>
        /// エフェクトの設定
        /// </summary>
        /// <param name="playEffectName"></param>
        public void SetEffect(string playEffectName)
        {
            m_isSetSuccess = false;
            // The first flow whose EventName matches wins; the name "All" selects the first flow
            // in the list, whatever its name.
            foreach (var data in m_effectList)
            {
                if (data.EventName == playEffectName ||
                   playEffectName == "All")
                {
                    m_playFlowData = data;
                    m_isSetSuccess = true;
                    break;
                }
            }

            // An unknown name leaves m_isSetSuccess false, so a later Play does nothing even if an
            // earlier SetEffect had succeeded.
            if (m_isSetSuccess == false)
            {
                return;
            }

            foreach (var data in m_playFlowData.DataList)
            {
                // Characters without the reset flag keep their current state.
                if (data.isReset)
                {
                    data.Character.Initialize();
                }
            }

            OnInitialize();
        }

        protected abstract void OnInitialize();

        /// <summary>
        /// 再生
        /// </summary>
        public void Play()
        {
            if (m_isSetSuccess == false)
            {
                return;
            }
            StartCoroutine(PlayWait(m_playFlowData.DataList));
        }

        /// <summary>
        /// 初期化がすべて終わるのを待つ
        /// </summary>
        /// <returns></returns>
        IEnumerator PlayWait(List<EffectCharacterData> list)
        {
            // Entries are handled in list order, and the next entry is reset only after the
            // previous one has finished resetting.
            foreach (var data in list)
            {
                if (data.isReset)
                {
                    data.Character.Initialize();
                }

                while (data.Character.IsResetWait)
                {
                    // Unity's object comparison is false once the character has been destroyed;
                    // the whole sequence then stops and nothing is played.
                    if (data.Character == false)
                    {
                        yield break;
                    }
                    yield return null;
                }
            }

            // Playback starts only after every entry is ready, so delays are counted from this
            // point.
            foreach (var data in list)
            {
                if (data.isDelay)
                {
                    // Each delayed entry waits in its own coroutine, so delays overlap rather than
                    // add up: entries with 1 and 2 seconds start 1 and 2 seconds after this loop,
                    // not 1 and 3.
                    StartCoroutine(DelayPlay(data));
                }
                else
                {
                    Play(data);
                }
            }

            yield break;
        }

        /// <summary>
        /// 再生関数
        /// </summary>
        /// <param name="data"></param>
        void Play(EffectCharacterData data)
        {
            // A missing or destroyed character is skipped here without stopping the other entries.
            if (data.Character == false)
            {
                return;
            }

            switch (data.PlayType)
            {
                case EffectPlayType.All:
                    data.Character.Play();
                    break;
                case EffectPlayType.Target:
                    // The event list is comma separated and not trimmed, e.g. "Open,Close" plays
                    // Open and Close, while "Open, Close" passes " Close" with its leading space.
                    data.Character.Play(data.PlayEventName.Split(','));
                    break;
            }
            // The animation type is applied for every play type, including values other than All
            // and Target, which play no event.
            data.Character.SetAnimation(data.PlayAnimType);
        }

        /// <summary>
        /// 遅延再生
        /// </summary>
        /// <returns></returns>
        IEnumerator DelayPlay(EffectCharacterData data)
        {
            // WaitForSeconds counts scaled game time.
            yield return new WaitForSeconds(data.DelayTime);
            Play(data);
            yield break;
        }
    }

    /// <summary>
    /// エフェクトフローデータ
    /// 
    /// </summary>
    [Serializable]
    public class EffectCharacterFlowData
    {
        /// <summary> イベント名 </summary>
        [SerializeField]
        private string m_eventName = string.Empty;
        /// <summary> 再生リスト </summary>
        [SerializeField]
        private List<EffectCharacterData> m_dataList;

        /// <summary>
        /// イベント名
        /// </summary>
        public string EventName { get { return m_eventName; } }
        /// <summary>
        /// 再生リスト
        /// </summary>
        public List<EffectCharacterData> DataList { get { return m_dataList; } }
    }

    /// <summary>
    /// エフェクトキャラクターデータ
    /// 
    /// 役割　：エフェクトキャラクターを指定したタイミングで再生する
    /// </summary>
    [Serializable]
    public class EffectCharacterData
    {
        /// <summary> 対象のキャラクター </summary>
        [SerializeField]
        private EffectCharacterBase m_character;
        /// <summary> リセットするか </summary>
        [SerializeField]
        private bool m_isReset;
        /// <summary> 遅延実行するか </summary>
        [SerializeField]
        private bool m_isDelay;
        /// <summary> 遅延実行時間 </summary>
        [SerializeField]
        private float m_delayTime;
        /// <summary> 実行するイベント </summary>
        [SerializeField]
        string m_playEventName = string.Empty;
        /// <summary> 実行するアニメーションタイプ </summary>
        [SerializeField]
        string m_playAnimationType = string.Empty;
        /// <summary> 再生タイプ </summary>
        [SerializeField]
        EffectPlayType m_playType;
        /// <summary> 動いているか </summary>
        bool m_isAction;
        
        /// <summary>
        /// ターゲットキャラクター
        /// </summary>
        public EffectCharacterBase Character { get { return m_character; } }
        /// <summary>
        /// リセットするかどうか
        /// </summary>
        public bool isReset { get { return m_isReset; } }
        /// <summary>
        /// 遅延実行するかどうか
        /// </summary>
        public bool isDelay { get { return m_isDelay; } }
        /// <summary>
        /// 遅延実行時間
        /// </summary>
        public float DelayTime { get { return m_delayTime; } }
        /// <summary>
        /// 再生タイプ
        /// </summary>
        public EffectPlayType PlayType { get { return m_playType; } }
        /// <summary>
        /// 実行するイベント
        /// </summary>
        public string PlayEventName { get { return m_playEventName; } }
        /// <summary>
        /// 実行するアニメーションタイプ
        /// </summary>
        public string PlayAnimType { get { return m_playAnimationType; } }
        /// <summary>
        /// 動いているかどうか
        /// </summary>
        public bool isAction { get { return m_isAction; } }


    }
}
