/*
 * Keeps a loading overlay alive across scenes. StartLoading moves it on screen, resets the bar and
 * starts a coroutine that each frame polls progress from the source chosen by mode, eases the bar
 * toward it and animates the Now Loading dots until the eased rate reaches 1; Hide puts it back at
 * the position captured in Start and deactivates it.
 */
using UnityEngine;
using System.Collections;
using CYSAREX;

/// <summary>
/// ローディングの表示に用います。
/// 戦闘シーン等Loadingが出ないシーンでボタンを押てひたすらまつようなことがないように
/// 気をつけておいてください。
/// </summary>
public class LoadingPanel : Singleton<LoadingPanel>
{
    [SerializeField]
    private Mode mode = 0;
    public enum Mode
    {
        GlobalObject = 0,
        StoryEvent = 1,
    }

    [SerializeField]
    private Transform loading = null;
    [SerializeField]
    private Transform bar = null;
    [SerializeField]
    private UILabel loadingLabel = null;

    private int animFrame = 0;              // アニメーションのフレーム
    private Vector3 startPosition = Vector3.zero;

    const float maxSize = 396f;
    private float currentRate = 0.001f;
    const float maxSpeed = 0.1f;
    const float lerpStr = 0.25f;

    private int animCount = 1;              // 表示するドットの数
        
    protected override void OnAwake()
    {
        DontDestroyOnLoad(gameObject);
    }

    protected override void OnDestroyFunc()
    {

    }

    public void SetScale(float rate)
    {
        var s = bar.localScale;
        // Rises by a quarter of the gap, at most 0.1 per call: from 0.001 toward 1 it goes to
        // 0.101, a bar about 40 units wide. Snapping when nearly equal lets it reach the target
        // exactly.
        currentRate += Mathf.Min(maxSpeed, (rate - currentRate) * lerpStr);
        if(Mathf.Approximately(currentRate, rate)) currentRate = rate;
        s.x = currentRate * maxSize;
        bar.localScale = s;
    }

    void Start ()
    {
        startPosition = loading.localPosition;
    }

    [ContextMenu("Loading")]
    public void StartLoading()
    {
        loading.localPosition = Vector3.zero;
        currentRate = 0.001f;
        // The object is activated first because a coroutine cannot start on an inactive
        // GameObject.
        gameObject.SetActive(true);
        StartCoroutine(_StartLoading());
    }

    /// <summary>
    /// デフォルト位置にする
    /// </summary>
    [ContextMenu("Hide")]
    public void Hide()
    {
        loading.localPosition = startPosition;
        gameObject.SetActive(false);
    }

    public bool IsFinish()
    {
        return this.currentRate >= 1.0f;
    }

    private IEnumerator _StartLoading()
    {
  		var go = GlobalObject.instance;
        while (this.currentRate < 1.0f)
        {
            animFrame++;
            // animCount steps once every 16 frames and wraps through 1, 2, 3, 0, giving that many
            // dots.
            animCount += animFrame >> 4;
            animCount &= 3;
            animFrame &= 15;

            loadingLabel.text = string.Format("Now Loading{0}", "...".Substring(0, animCount));

			switch(this.mode){
			case Mode.GlobalObject:
				SetScale(go.GetLoadGameDataProcess());
				break;
			case Mode.StoryEvent:
				SetScale(go.storyEventControler.GetLoadingProgress());
				break;
			} 
            yield return null;
        }
    }
}
