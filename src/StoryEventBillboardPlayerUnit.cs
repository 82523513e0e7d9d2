/*
 * Animates one billboard's front UI texture from a section's keyframe data. On each Process call,
 * every event type looks for a keyframe whose time equals the player's current time and starts
 * that animation. Texture swaps load in a Unity coroutine, and position and UV changes are iTween
 * tweens. Color fades are queued on asyncTask and advance only when OnProgress, OnWait or OnSkip
 * call CommonUpdate. Preload applies a texture keyframe at time 0 ahead of playback so the first
 * image is already shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ビルボードのコンポーネント。
/// 
/// アニメーションできる機能ごとにコードを分けています
/// TextureEvent、PositionEvent、UVEvent、ColorEvent
/// </summary>
[ExecuteInEditMode]//WidgetTool用
public class StoryEventBillboardPlayerUnit : MonoBehaviour, IStoryEventPlayer
{
    [Serializable]
    public class UIGroup
    {
        public UIPanel uiPanel;
        public UITexture uiTexture; //Rectで表現できない精密な質感が欲しい場合に
        public Transform form;
    }


    /// <summary>
    /// Used when the billboard data leaves its layer null or empty.
    /// </summary>
    private const string c_defaultLayer = "CharacterBack";
    private const int c_defaultCrossfadeFrame = 30;
    public int depth;

    /// <summary>
    /// Stays -1 until Init copies the billboard's id. The parent player finds units by this value.
    /// </summary>
    public int id = -1;

    public string unitName;

    [SerializeField]
    private Transform defaultPositionTransform;

    public StoryEventUtil.AsyncTask asyncTask = new StoryEventUtil.AsyncTask();

    [SerializeField]
    private UIGroup uiFront = new UIGroup();
    

    /// <summary>
    /// Always true, so a billboard never makes playback wait for it.
    /// </summary>
    public bool isDone
    {
        get { return true; }
    }

    /// <summary>
    /// Only the id is taken from the data here. Everything else is read again on each Process call.
    /// </summary>
    public void Init(StoryEventBillboardPlayer billboardPlayer, StoryEvent.Billboard billboard)
    {
        this.id = billboard.id;
    }

    public void OnProgress(StoryEventPlayer player)
    {
        CommonUpdate();
    }

    public void OnWait(StoryEventPlayer player)
    {
        CommonUpdate();
    }

    public void OnSkip(StoryEventPlayer player)
    {
        CommonUpdate();
    }

    /// <summary>
    /// Each call advances queued tasks by one step, so a color fade's length is counted in these
    /// calls, not in seconds.
    /// </summary>
    private void CommonUpdate()
    {
        asyncTask.Update();
    }

    public void ForceSkip()
    {
    }

    public IEnumerator Preload(StoryEventBillboardPlayer billboardPlayer, StoryEvent.Billboard billboard)
    {
        // Only a first keyframe at time 0 is loaded early. Later texture keyframes load when
        // Process reaches them.
        if (billboard.textureEvent.keyframes.Count > 0) {
            var key = billboard.textureEvent.keyframes[0];
            if (key.time == 0) {
                yield return StartCoroutine(TaskProcessTexture(key, null));
            }
        }
    }

    public void Process(StoryEventPlayer player, StoryEvent.Billboard billboard)
    {
        var layerName = billboard.layer;
        if (string.IsNullOrEmpty(billboard.layer)) {
            layerName = c_defaultLayer;
        }
        // The layer is applied on every Process call, before any keyframe is looked for.
        player.layerDatabase.ApplyLayer(transform, layerName);

        ProcessTextureEvent(player, billboard);
        ProcessPositionEvent(player, billboard);
        ProcessUVEvent(player, billboard);
        ProcessColorEvent(player, billboard);
    }

    public void ProcessTextureEvent(StoryEventPlayer player, StoryEvent.Billboard billboard)
    {
        StoryEvent.Billboard.TextureEvent textureEvent = billboard.textureEvent;
        // A keyframe fires only on the call where player.time equals its time exactly. The same
        // lookup pattern is used by all four event types.
        int index = textureEvent.keyframes.FindIndex(k => k.time == player.time);
        if (index < 0) {
            return;
        }

        StoryEvent.Billboard.TextureKeyframe key = textureEvent.keyframes[index];
        StoryEvent.Billboard.TextureKeyframe nextKey = key;
        // nextKey is the following keyframe, or null for the last one.
        if (index + 1 < textureEvent.keyframes.Count) {
            nextKey = textureEvent.keyframes[index + 1];
        }
        else {
            nextKey = null;
        }

        ProcessTexture(key, nextKey);

    }

    public void ProcessPositionEvent(StoryEventPlayer player, StoryEvent.Billboard billboard)
    {
        StoryEvent.Billboard.PositionEvent positionEvent = billboard.positionEvent;
        int index = positionEvent.keyframes.FindIndex(k => k.time == player.time);
        if (index < 0) {
            return;
        }

        StoryEvent.Billboard.PositionKeyframe key = positionEvent.keyframes[index];
        StoryEvent.Billboard.PositionKeyframe nextKey = key;
        if (index + 1 < positionEvent.keyframes.Count) {
            nextKey = positionEvent.keyframes[index + 1];
        }
        else {
            nextKey = null;
        }

        ProcessPosition(key, nextKey);

    }

    public void ProcessUVEvent(StoryEventPlayer player, StoryEvent.Billboard billboard)
    {
        StoryEvent.Billboard.UVEvent uvEvent = billboard.uvEvent;
        int index = uvEvent.keyframes.FindIndex(k => k.time == player.time);
        if (index < 0) {
            return;
        }

        StoryEvent.RectKeyframe key = uvEvent.keyframes[index];
        StoryEvent.RectKeyframe nextKey = key;
        if (index + 1 < uvEvent.keyframes.Count) {
            nextKey = uvEvent.keyframes[index + 1];
        }
        else {
            nextKey = null;
        }

        ProcessUV(key, nextKey);

    }

    public void ProcessUV(StoryEvent.RectKeyframe key, StoryEvent.RectKeyframe nextKey)
    {
        // Repeat wrapping makes a UV rect outside 0..1 tile the texture instead of stretching its
        // edge pixels.
        if (uiFront.uiTexture.mainTexture != null) {
            uiFront.uiTexture.mainTexture.wrapMode = TextureWrapMode.Repeat;
        }

        // Tweens a Rect from amounts[0] to amounts[1] over key.length. iTween calls
        // UpdateFrontTextureUV by name on each update, so amounts needs at least two entries.
        iTween.ValueTo(this.gameObject, iTween.Hash(
            "name", "uvUpdate",
            "from", key.amounts[0],
            "to", key.amounts[1],
            "time", key.length,
            "looptype", key.loopType,
            "easetype", key.easeType,
            "onupdate", "UpdateFrontTextureUV",
            "onupdatetarget", this.gameObject
        ));
    }

    /// <summary>
    /// Called by name through iTween's onupdate, so renaming it breaks the UV animation.
    /// </summary>
    void UpdateFrontTextureUV(Rect uv)
    {
        uiFront.uiTexture.uvRect = uv;
    }
    void ProcessTexture(StoryEvent.Billboard.TextureKeyframe key, StoryEvent.Billboard.TextureKeyframe nextKey)
    {
        //非同期(ファイル)で時間かかる。別処理で回しておく
        StartCoroutine(TaskProcessTexture(key, nextKey));
    }

    /// <summary>
    /// Polls the loader once per frame. When it finishes, it assigns the texture and sets the scale
    /// from defaultSize, keeping z at 1.
    /// </summary>
    private IEnumerator TaskProcessTexture(StoryEvent.Billboard.TextureKeyframe key, StoryEvent.Billboard.TextureKeyframe nextKey)
    {
        var loader = key.CreateLoader();
        while(!loader.isDone)
        {
            yield return null;
        }

        uiFront.uiTexture.mainTexture = loader.result;
        uiFront.uiTexture.transform.localScale = new Vector3(key.defaultSize.x, key.defaultSize.y, 1.0f);
    }

    void ProcessPosition(StoryEvent.Billboard.PositionKeyframe key, StoryEvent.Billboard.PositionKeyframe nextKey)
    {
        Vector3[] path = null;

        // With usePrevPosition, the current position becomes the first point. For example, amounts
        // [A, B] gives the path [current, A, B], so motion continues from wherever the billboard
        // is.
        if (key.usePrevPosition) {
            path = new Vector3[key.amounts.Count + 1];
            path[0] = uiFront.form.localPosition;
            System.Array.Copy(key.amounts.ToArray(), 0, path, 1, key.amounts.Count);
        }
        else {
            path = key.amounts.ToArray();
        }

        // Snaps to the first point before tweening. A single-point path just moves there with no
        // tween.
        uiFront.form.localPosition = path[0];
        // Two points give a straight tween to path[1]. Three or more give a curved path through
        // every point. Both tweens are named "move".
        if (path.Length == 2) {
            iTween.MoveTo(uiFront.form.gameObject, iTween.Hash(
                "name", "move",
                "time", key.length,
                "position", path[1],
                "islocal", true,
                "looptype", key.loopType,
                "easetype", key.easeType
            ));
        }
        else if (path.Length >= 3) {
            iTween.MoveTo(uiFront.form.gameObject, iTween.Hash(
                "name", "move",
                "time", key.length,
                "path", path,
                "islocal", true,
                "looptype", key.loopType,
                "easetype", key.easeType
            ));
        }
    }

    public void ProcessColorEvent(StoryEventPlayer player, StoryEvent.Billboard billboard)
    {
        StoryEvent.Billboard.ColorEvent colorEvent = billboard.colorEvent;
        int index = colorEvent.keyframes.FindIndex(k => k.time == player.time);
        if (index < 0) {
            return;
        }

        StoryEvent.Billboard.ColorKeyframe key = colorEvent.keyframes[index];
        StoryEvent.Billboard.ColorKeyframe nextKey = key;
        if (index + 1 < colorEvent.keyframes.Count) {
            nextKey = colorEvent.keyframes[index + 1];
        }
        else {
            nextKey = null;
        }

        ProcessColor(key, nextKey);
        
    }

    private void ProcessColor(StoryEvent.Billboard.ColorKeyframe key, StoryEvent.Billboard.ColorKeyframe nextKey)
    {
        // Queued under the name "Color" at priority 0. The task only moves forward when
        // CommonUpdate runs.
        asyncTask.AddTask("Color", TaskProcessColor(key, nextKey), 0);
    }

    /// <summary>
    /// Sets the start color at once, then lerps one step per update. For example, a length of 4
    /// gives 0.25, 0.5, 0.75 and 1.0, ending exactly on end. A length of 0 or less leaves the start
    /// color.
    /// </summary>
    private IEnumerator TaskProcessColor(StoryEvent.Billboard.ColorKeyframe key, StoryEvent.Billboard.ColorKeyframe nextKey)
    {
        uiFront.uiTexture.color = key.start;
        for(int i = 1; i <= key.length; i++)
        {
            yield return null;
            uiFront.uiTexture.color = Color.Lerp(key.start, key.end, (float)i / key.length);
        }
    }

}
