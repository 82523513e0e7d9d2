/*
 * Clones a template with Object.Instantiate and registers the clone through SetObjectEntity before
 * returning it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CYSAREX
{
    public partial class DataObjectPoolList<T> where T : DataObjectPool
    {
        /// <summary>
        /// 設計図を複製してプールに追加する (非アクティブで格納される)
        /// </summary>
        /// <param name="entity">追加したいオブジェクトの設計図</param>
        /// <returns>追加したオブジェクト</returns>
        private T AddObjectEntity(T entity)
        {
            T clone = Object.Instantiate(entity) as T;
            SetObjectEntity(clone);
            // The caller gets the clone, not the template.
            return clone;
        }
    }
}
