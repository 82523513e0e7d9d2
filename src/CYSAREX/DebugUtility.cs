/*
 * Defines a shared error category and a set of static logging, caching, timing and hierarchy-path
 * helpers under the CYSAREX namespace. As shown, each method has an empty body, so calls return
 * without effect and FileNest always returns an empty string.
 */
using UnityEngine;
using System;

namespace CYSAREX
{    
    public static class DebugUtility
    {
        /// <summary>
        /// Category tag passed with a calling type and a message to the typed LogWarning and
        /// LogError overloads.
        /// </summary>
        public enum ERROR_TYPE
        {
            NotFound,           // 見つからなかった
            NotSet,             // 設定されていない
            NotInitialize,      // 初期化されていない
            NotCorrespond,      // 何かと対応していない
            NotEnough,          // 足りない
            OutOfException,     // 範囲外
            AlreadyExist,       // 既存である
            Invalid,            // 無効の値
            AlgError,           // アルゴリズムの致命的なエラー
            MultipleKey,        // キーが複数ある（二重登録）
            NeedServerData,     // サーバのデータが必要
        }


        public static void Log(string log, bool isSave = false)
        {
        }

        public static void Cache(string log)
        {
        }
        
        public static void CacheWarning(string log)
        {
        }
        public static void StartTimer()
        {
        }
        
        public static void Cut(string cutName)
        {
        }
        
        public static void CacheTimerLog()
        {
        }
        
        public static void LogWarning(string log)
        {
        }

        /// <summary>
        /// Typed variant that takes the calling type and an ERROR_TYPE category along with the
        /// message.
        /// </summary>
        public static void LogWarning(System.Type type, string log, ERROR_TYPE error)
        {
        }

        /// <summary>
        /// Takes a condition result together with the message it relates to; CheckError has the
        /// same shape for errors.
        /// </summary>
        public static void CheckWarning (bool ret, string log)
        {
        }

        public static void LogError(string log)
        {
        }

        public static void LogError(Type type, string log, ERROR_TYPE error)
        {
        }

        public static void CheckError(bool ret, string log)
        {
        }

        public static void MissingError(Transform _object)
        {
        }

        public static string FileNest(Transform _object)
        {
            return string.Empty;
        }
    }
}
