/*
 * Keeps a reusable set of scene objects, using each GameObject's active flag as its in-use flag.
 * DataObjectPoolList fills its list when it is constructed, from a resource path, from a freshly
 * created GameObject or from a given template, and parents every entry under one object. It then
 * hands out inactive entries on request. Slot ids equal list indexes, so FindSlot and the indexer
 * address the same entry; sequence ids are only stored here and searched by FindSeqId.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace CYSAREX
{
    /// <summary>
    /// オブジェクトの再利用クラス
    /// </summary>
    public class DataObjectPool : MonoBehaviour
    {
        [SerializeField] protected int m_SeqId;   // コンポーネントのシーケンスID
        [SerializeField] protected int m_SlotId;  // コンポーネントのスロットID

        /// <summary>
        /// 現在使用中か
        /// </summary>
        public bool IsUse
        {
            // Being in use means being active. Deactivating the GameObject anywhere returns the
            // entry to the pool, and FindEntityPool activates whatever it hands out.
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        /// <summary>
        /// コンポーネントのシーケンスID
        /// </summary>
        public int SeqId
        {
            get { return m_SeqId; }
            set { m_SeqId = value; }
        }
        
        /// <summary>
        /// コンポーネントのスロットID
        /// </summary>
        public int SlotId
        {
            get { return m_SlotId; }
            set { m_SlotId = value; }
        }
    }

    /// <summary>
    /// オブジェクトの再利用クラス
    /// </summary>
    public partial class DataObjectPoolList<T> where T : DataObjectPool
    {
        private GameObject m_ParentObj;
        List<T> m_ObjectPoolList = new List<T>();  // オブジェクトリスト

        /// <summary>
        /// コンストラクタ封印
        /// </summary>
        DataObjectPoolList(){}

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentObj">親になるオブジェクト</param>
        /// <param name="path">リソースパス</param>
        /// <param name="numPool">プール数</param>
        public DataObjectPoolList(GameObject parentObj, string path, int numPool)
        {
            // 親になるオブジェクトを設定する
            m_ParentObj = parentObj;

            // 設定したリソースからコンポーネントを取得する
            T entity = Resources.Load(path, typeof(T)) as T;
            // AddObjectEntity is called numPool times with the loaded resource as its source; with
            // numPool zero or below the list stays empty.
            for (int i = 0; i < numPool; i++)
            {
                // オブジェクトプール生成
                AddObjectEntity(entity);
            }
            entity = null;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentObj">親になるオブジェクト</param>
        /// <param name="numPool">プール数</param>
        public DataObjectPoolList(GameObject parentObj, int numPool)
        {
            // 親になるオブジェクトを設定する
            m_ParentObj = parentObj;

            // numPoolが0以下だったら中断する
            if (numPool < 1)
            {
                // Returning here leaves the list empty, so a later FindEntityPool call throws
                // ArgumentOutOfRangeException at its index 0 fallback.
                return;
            }

            // entityを取得する
            T entity = Utility.Instantiate<T>("entity");
            // The new component becomes slot 0 directly and then serves as the source for the
            // remaining numPool - 1 entries; with numPool 3 the loop runs for i 1 and 2.
            SetObjectEntity(entity);

            // 1つ目は作成済みなので、残りのプールを生成する
            for (int i = 1; i < numPool; i++)
            {
                // オブジェクトプール生成
                AddObjectEntity(entity);
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentObj">親になるオブジェクト</param>
        /// <param name="entity">追加したいオブジェクトの設計図</param>
        /// <param name="numPool">プール数</param>
        public DataObjectPoolList(GameObject parentObj, T entity, int numPool)
        {
            // 親になるオブジェクトを設定する
            m_ParentObj = parentObj;

            for (int i = 0; i < numPool; i++)
            {
                // オブジェクトプール生成
                AddObjectEntity(entity);
            }
        }

        /// <summary>
        /// 設定した親にエンティティを追加して、色々して、m_ObjectPoolListに格納までやる関数
        /// </summary>
        /// <param name="entity"></param>
        private void SetObjectEntity(T entity)
        {
            // 現在のリストからスロット番号を取得する
            entity.SlotId = m_ObjectPoolList.Count;
            // The slot id is the list count before adding, so it equals the index the entry gets
            // in the list. Names are the type's full name plus that id, so the third HMWorldMarker
            // entry is named HMWorldMarker2.
            entity.name   = entity.GetType().ToString() + entity.SlotId;
            entity.transform.parent           = m_ParentObj.transform;
            entity.transform.localPosition    = Vector3.zero;
            entity.transform.localScale       = Vector3.one;
            entity.transform.localRotation    = Quaternion.identity;

            // 生成時にオブジェクトをアクティブにしておくと、
            // Awakeから参照したい時に取得できないので、
            // Awake終了前に非アクティブ化しておく
            entity.gameObject.SetActive(false);

            // リストに追加しておく
            m_ObjectPoolList.Add(entity);
        }

        /// <summary>
        /// 単純なオブジェクトプール検索
        /// </summary>
        public T FindEntityPool()
        {
            // Scans in list order, so the lowest free slot is reused first. The entry is activated
            // before it is returned, which marks it as taken for the next call.
            foreach(var it in m_ObjectPoolList)
            {
                // 使用されていなければ
                if(!it.IsUse)
                {
                    // 使用状態で返す
                    it.IsUse = true;
                    return it;
                }
            }

            // プールが足りなかったら先頭の物を元に新規で作成する
            return AddObjectEntity(m_ObjectPoolList[0]);
        }

        /// <summary>
        /// スロットIDによるオブジェクトプール検索
        /// </summary>
        public T FindSlot(int slotId)
        {
            // Returns null for an index at or past the end of the list rather than throwing.
            return slotId < m_ObjectPoolList.Count ? this[slotId] : null;
        }

        /// <summary>
        /// SeqIDによるオブジェクトプール検索
        /// </summary>
        public T FindSeqId(int seqId)
        {
            // The first match in list order wins; null is returned if no entry carries the id.
            foreach(var it in m_ObjectPoolList)
            {
                // 対象のシーケンスIDだったら
                if(it.SeqId == seqId)
                {
                    return it;
                }
            }
            return null;
        }

        /// <summary>
        /// リストにあるオブジェクトの参照
        /// </summary>
        public IEnumerable<T> ObjectPoolList
        {
            // Exposes the live list itself, not a copy.
            get { return m_ObjectPoolList as IEnumerable<T>; }
        }

        /// <summary>
        /// スロットの参照
        /// </summary>
        public T this[int slotId]
        {
            // Unlike FindSlot, an out-of-range slot id throws here.
            get { return m_ObjectPoolList[slotId]as T; }
        }
    }
}
