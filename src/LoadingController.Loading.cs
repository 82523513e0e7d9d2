using System.Collections.Generic;
using UnityEngine;

public abstract partial class LoadingController : MonoBehaviour
{
    /// <summary>
    /// ロード中か。待機中 (WaitLoad) か、現在の id の読み込みがまだ終わっていないとき true
    /// </summary>
    public bool IsLoading()
    {
        return IsState(State.Wait) || m_QueueList.Exists(queue => queue.SeqId == CurrentId);
    }
}
