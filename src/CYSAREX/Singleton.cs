/*
 * Gives each MonoBehaviour subclass one static access point. Awake records the instance and then
 * calls OnAwake, and Instance falls back to a scene search when nothing is recorded. OnDestroy
 * runs OnDestroyFunc before clearing the reference. The static field is separate for each closed
 * type T.
 */
using UnityEngine;

namespace CYSAREX
{
    /// <summary>
    /// シングルトンクラス
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        // インスタンス
        private static T sm_Instance;
        
        /// <summary>
        /// インスタンス生成時コール
        /// </summary>
        void Awake()
        {
            // A later Awake of another object of the same type replaces the stored instance.
            sm_Instance = this as T;
            OnAwake();
        }

        /// <summary>
        /// インスタンスの取得
        /// </summary>
        /// <returns>インスタンス</returns>
        public static T Instance
        {
            get
            {
                if (sm_Instance == null)
                {
                    sm_Instance = FindObjectOfType(typeof(T)) as T;
                }
                return sm_Instance;
            }
        }

        /// <summary>
        /// 破棄時コール
        /// </summary>
        void OnDestroy()
        {
            // OnDestroyFunc runs only while a reference is stored.
            if (sm_Instance != null)
            {
                OnDestroyFunc();
                Null();
            }
        }

        /// <summary>
        /// インスタンスの解放
        /// </summary>
        private static void Null()
        {
            sm_Instance = null;
        }

        /// <summary>
        /// インスタンスがあるか
        /// </summary>
        public static bool IsExist()
        {
            return sm_Instance != null;
        }

        /// <summary>
        /// インスタンス生成時コール
        /// </summary>
        protected abstract void OnAwake();

        /// <summary>
        /// 破棄時コール
        /// </summary>
        protected abstract void OnDestroyFunc();
    }
}
