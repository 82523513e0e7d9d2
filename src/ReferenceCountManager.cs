/*
 * Shares loaded card textures, card binaries and banners among callers by id, using reference
 * counts. Each static Load call goes through a ReferenceController, which either returns an
 * already loaded asset, queues the callback behind a load already in flight, or starts a new load
 * through the GlobalObject loader. Every Load adds one reference, and a matching Unload must
 * release it. Card binaries are also decoded into textures held in a LinkerFile until the last
 * reference to that card is released. Destroying the singleton releases everything.
 */
using System.Collections.Generic;
using UnityEngine;

////////////////////////////////////////////////
//説明:参照カウンタ
//参照未参照のカウント、破棄を管理する。
////////////////////////////////////////////////
public class ReferenceCountManager : CYSAREX.Singleton<ReferenceCountManager>
{
    protected static GlobalObject Go => GlobalObject.instance;

    // カード
    [SerializeField]
    private ReferenceController<Texture2D> m_CardList = new ReferenceController<Texture2D>();
    [SerializeField]
    private ReferenceController<TextAsset> m_CardBinList = new ReferenceController<TextAsset>();
    [SerializeField]
    private LinkerFile<Texture2D> m_CardBinLinkerList = new LinkerFile<Texture2D>();

    // HxMバナー
    [SerializeField]
    private ReferenceController<Texture2D> m_HxMBannerList = new ReferenceController<Texture2D>();


    protected override void OnAwake()
    {
    }

    /// <summary>
    /// The decoded textures are destroyed before the controllers unload their source assets; a
    /// controller with loads still in flight keeps its assets.
    /// </summary>
    protected override void OnDestroyFunc()
    {
        m_CardBinLinkerList.Clear();
        m_CardList.UnloadAll();
        m_CardBinList.UnloadAll();
        m_HxMBannerList.UnloadAll();
    }

    #region 他クラスへのメソッド公開
    public static void LoadCard(int cardId, System.Action<int, Texture2D> onLoadCallback)
	{
        Instance.m_CardList.Load(cardId, 
			(Texture2D texture) => { onLoadCallback.Invoke(cardId, texture); },
			Go.LoadCardTexture
        );
    }

    /// <summary>
    /// Each card's binary is decoded only once, and later callers for the same id receive the
    /// stored texture.
    /// </summary>
    public static void LoadCardBin(int cardId, System.Action<int, Texture2D> onLoadCallback)
    {
        Instance.m_CardBinList.Load(cardId,
            (TextAsset textAsset) => {
                // When IsExist() reports false, the callback returns without decoding or calling
                // onLoadCallback.
                if (!IsExist())
                {
                    textAsset = null;
                    return;
                }
                if (!Instance.m_CardBinLinkerList.Contains(cardId))
                {
                    Instance.m_CardBinLinkerList.Add(cardId, EncodePngDecoder.Decode(textAsset));
                }
                onLoadCallback.Invoke(cardId, Instance.m_CardBinLinkerList[cardId]);
            },
            Go.LoadCardTexture
        );
    }

    public static void UnloadCard(int cardId)
    {
        if (cardId <= 0) return;

        Instance.m_CardList.Unload(cardId);
    }

    public static void UnloadCardBin(int cardId)
    {
        if (cardId <= 0) return;

        // The decoded texture is destroyed only when this call drops the last reference, because
        // Unload returns true only in that case.
        if (Instance.m_CardBinList.Unload(cardId))
        {
            Instance.m_CardBinLinkerList.Remove(cardId);
        }
    }

    public static void LoadHxMBanner(int dungeonId, System.Action<int, Texture2D> onLoadCallback)
    {
        Instance.m_HxMBannerList.Load(dungeonId,
            (Texture2D texture) => { onLoadCallback.Invoke(dungeonId, texture); },
            Go.LoadHxMBanner
        );
    }

    public static void UnloadHxMBanner(int dungeonId)
    {
        Instance.m_HxMBannerList.Unload(dungeonId);
    }

    #endregion

    #region ReferenceController
    /// <summary>
    /// Base class for entries that ReferenceController.Find looks up by sequence id.
    /// </summary>
    public class DataId
    {
        public int SeqId { get; set; }

        private DataId()
        {
        }

        public DataId(int seqId)
        {
            this.SeqId = seqId;
        }
    }

    public class ReferenceCounter<T> : DataId where T : Object
    {
        public int RefCounter { get; set; }
        public T RefData { get; set; }

        public ReferenceCounter(int seqId, T data, int refCounter) : base(seqId)
        {
            this.RefData = data;
            this.RefCounter = refCounter;
        }

        public void AddRef()
        {
            ++RefCounter;
        }

        public void SubRef()
        {
            --RefCounter;
        }

        /// <summary>
        /// Only a count of exactly zero counts as unreferenced.
        /// </summary>
        public bool IsRef()
        {
            return RefCounter == 0 ? false : true;
        }

        public void Unload()
        {
            Resources.UnloadAsset(RefData);
            RefData = null;
        }
    }

    /// <summary>
    /// Collects every callback waiting on one id while its load is in flight, so a single load
    /// serves all of them.
    /// </summary>
    public class EventLoadTask<T> : DataId where T : Object
    {
        public int EventCount { get { return m_EventList.Count; } }
        List<System.Action<T>> m_EventList = new List<System.Action<T>>();

        public EventLoadTask(int seqId, System.Action<T> ev) : base(seqId)
        {
            Add(ev);
        }

        public void Add(System.Action<T> ev)
        {
            m_EventList.Add(ev);
        }

        public void Run(T texture)
        {
            for (int i = 0; i < m_EventList.Count; ++i)
            {
                m_EventList[i].Invoke(texture);
            }
        }
    }

    [System.Serializable]
    public class ReferenceController<T> where T : Object
    {
        [SerializeField]
        protected List<ReferenceCounter<T>> m_RefList = new List<ReferenceCounter<T>>();
        protected List<EventLoadTask<T>> m_RefEvList = new List<EventLoadTask<T>>();


        /// <summary>
        /// Example: three Load calls for id 7 made before its loader finishes queue three
        /// callbacks. On completion the counter starts at 3 and all three callbacks run, so three
        /// Unload calls are needed to free the asset.
        /// </summary>
        public void Load(int seqId, System.Action<T> onLoadCallback, System.Action<int, System.Action<T>> onLoadFunc)
        {
            //テクスチャのロード
            ReferenceCounter<T> refTexture = Find<ReferenceCounter<T>>(m_RefList, seqId);

            if (refTexture != null)
            {
                refTexture.AddRef();
                onLoadCallback(refTexture.RefData);
                return;
            }
            EventLoadTask<T> evTask = Find<EventLoadTask<T>>(m_RefEvList, seqId);

            if (evTask != null)
            {
                evTask.Add(onLoadCallback);
                return;
            }

            evTask = new EventLoadTask<T>(seqId, onLoadCallback);
            // Registering the task before starting the loader lets calls that arrive meanwhile
            // attach to it, and lets the completion remove it even if the loader finishes
            // immediately.
            m_RefEvList.Add(evTask);

            onLoadFunc(seqId,
                (T obj) =>
                {
                    // The reference count equals the number of callbacks queued by completion
                    // time, which is one per Load call.
                    m_RefList.Add(new ReferenceCounter<T>(seqId, obj, evTask.EventCount));
                    evTask.Run(obj);
                    m_RefEvList.Remove(evTask);
                }
            );
        }

        /// <summary>
        /// Linear search that returns the first entry with the given id, or null.
        /// </summary>
        private REFTYPE Find<REFTYPE>(List<REFTYPE> refList, int seqId) where REFTYPE : DataId
        {
            for (int i = 0; i < refList.Count; ++i)
            {
                if (refList[i].SeqId == seqId)
                {
                    return refList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true only when this call released the last reference and unloaded the asset; an
        /// unknown id returns false.
        /// </summary>
        public bool Unload(int seqId)
        {
            ReferenceCounter<T> refTexture = Find<ReferenceCounter<T>>(m_RefList, seqId);

            if (refTexture == null)
            {
                return false;
            }
            refTexture.SubRef();

            if (!refTexture.IsRef())
            {
                refTexture.Unload();
                m_RefList.Remove(refTexture);
                return true;
            }
            return false;
        }

        /// <summary>
        /// While any load is pending, nothing is unloaded and false is returned; otherwise every
        /// asset is unloaded whatever its count.
        /// </summary>
        public bool UnloadAll()
        {
            if (m_RefEvList.Count > 0)
            {
                return false;
            }
            foreach (var item in m_RefList)
            {
                item.Unload();
            }
            m_RefList.Clear();
            m_RefEvList.Clear();
            return true;
        }
    }

    /// <summary>
    /// Maps an id to an object owned by this map, which destroys the object on Remove and on Clear.
    /// </summary>
    public class LinkerFile<T> where T : Object
    {
        private Dictionary<int, T> m_LinkerList = new Dictionary<int, T>();

        public T this[int indexer]
        {
            get
            {
                // The id must be present, because the dictionary indexer throws
                // KeyNotFoundException otherwise.
                return m_LinkerList[indexer];
            }
        }

        public void Add(int seqId, T linkData)
        {
            m_LinkerList.Add(seqId, linkData);
        }

        /// <summary>
        /// Like the indexer, this method expects the id to be present.
        /// </summary>
        public void Remove(int seqId)
        {
            if (m_LinkerList[seqId] != null)
            {
                GameObject.Destroy(m_LinkerList[seqId]);
                m_LinkerList[seqId] = null;
            }
            m_LinkerList.Remove(seqId);
        }

        public bool Contains(int seqId)
        {
            return m_LinkerList.ContainsKey(seqId);
        }

        public void Clear()
        {
            foreach (var item in m_LinkerList.Values)
            {
                GameObject.Destroy(item);
            }
            m_LinkerList.Clear();
        }
    }
    #endregion
}
