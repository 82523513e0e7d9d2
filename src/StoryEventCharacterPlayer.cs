/*
 * Manages the characters of a story event. Preload first downloads the character database, then
 * finds or creates a unit for each character id in the current section and preloads it. Process
 * repeats the same lookup and hands each unit its data. The player remembers the last unit that
 * talked, so units can ask whether they are in focus and get a forward offset. The frame callbacks
 * pass the call on to every unit. TaskOnExit steps every unit's exit coroutine side by side until
 * all have finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///ストーリーイベントのキャラクターのプレイヤー。
/// 
/// キャラクター全員のスペックを参照できるように、キャラクターデータベースを
/// ダウンロードして保持します。
/// </summary>
public class StoryEventCharacterPlayer : MonoBehaviour, IStoryEventPlayer
{
    public StoryEventPlayer player;
    
    private StoryEventCharacterDatabase _database;
    public StoryEventCharacterDatabase database
    {
        set { _database = value; }
        get { return _database; }
    }

    [SerializeField]
    private Transform characterRoot;
    
    public StoryEventCharacterPlayerUnit unitTemplate;

    /// <summary>
    /// Set by RegisterLastTalk and read by IsFocusUnit and GetUnitOffset to decide focus and
    /// stacking order.
    /// </summary>
    private StoryEventCharacterPlayerUnit lastTalkUnit;

    public enum DefaultHeight
    {
        Custom = 0,
        Top = 1,
        Middle = 2,
        Bottom = 3,
    }

    public enum DefaultPosition
    {
        Custom = 0,
        Left = 1,
        Center = 2,
        Right = 3,
        OutLeft = 4,
        OutRight = 5,
    }


    [SerializeField]
    private Vector3 unitOffset;

    [SerializeField]
    private Vector3 lastTalkOffset;

    [SerializeField]
    private Vector3 defaultPositionLeft;
    [SerializeField]
    private Vector3 defaultPositionCenter;
    [SerializeField]
    private Vector3 defaultPositionRight;
    [SerializeField]
    private Vector3 defaultPositionOutRight;
    [SerializeField]
    private Vector3 defaultPositionOutLeft;
    [SerializeField]
    private Vector3 defaultHeightTop;
    [SerializeField]
    private Vector3 defaultHeightMiddle;
    [SerializeField]
    private Vector3 defaultHeightBottom;


    public List<StoryEventCharacterPlayerUnit> units = new List<StoryEventCharacterPlayerUnit>();

    //最後に喋ったキャラクターを優先的に最前面に出したりする機能があります。
    [SerializeField]
    private float lastTalkFadeLength = 1.0f;

    public float LastTalkFadeLength
    {
        get { return lastTalkFadeLength; }
    }

    /// <summary>
    /// Adds a horizontal choice and a vertical choice together. Custom uses x or h on its own axis,
    /// for example Left with Custom height h=2 gives defaultPositionLeft + (0, 2, 0). The preset
    /// vectors are full Vector3 values, so each can affect any axis.
    /// </summary>
    public Vector3 GetDefaultPosition(DefaultPosition dp, DefaultHeight dh, float x, float h)
    {
        var rv = new Vector3(0.0f, 0.0f, 0.0f);
        switch (dp)
        {
            case DefaultPosition.Custom:
                rv += new Vector3(x, 0.0f, 0.0f);
                break;

            case DefaultPosition.Left:
                rv += defaultPositionLeft;
                break;

            case DefaultPosition.Center:
                rv += defaultPositionCenter;
                break;

            case DefaultPosition.Right:
                rv += defaultPositionRight;
                break;

            case DefaultPosition.OutRight:
                rv += defaultPositionOutRight;
                break;

            case DefaultPosition.OutLeft:
                rv += defaultPositionOutLeft;
                break;
        }
        switch (dh)
        {
            case DefaultHeight.Custom:
                rv += new Vector3(0.0f, h, 0.0f);
                break;

            case DefaultHeight.Top:
                rv += defaultHeightTop;
                break;

            case DefaultHeight.Middle:
                rv += defaultHeightMiddle;
                break;

            case DefaultHeight.Bottom:
                rv += defaultHeightBottom;
                break;
        }
        return rv;
    }

    public IEnumerator Preload(StoryEventPlayer player)
    {
        this.player = player;

        var downloader = StoryEventCharacterDatabase.Download();
        while (!downloader.isDone)
        {
            yield return null;
        }
        // The database is replaced only when the download reports no error. Otherwise the previous
        // value stays, and the character preloads still run.
        if (String.IsNullOrEmpty(downloader.error))
        {
            database = downloader._result;
        }

        foreach (var handler in player.CurrentSection.characters)
        {
            var id = handler.id;
            var unit = units.Find(obj => obj.id == id);
            if (unit == null)
            {
                unit = CreateUnit(handler);
            }
            yield return StartCoroutine(unit.Preload(this, handler));
        }
    }


    public void OnProgress(StoryEventPlayer player)
    {
        foreach (var unit in units)
        {
            unit.OnProgress(player);
        }
    }

    public void OnWait(StoryEventPlayer player)
    {
        foreach (var unit in units)
        {
            unit.OnWait(player);
        }

    }

    public void OnSkip(StoryEventPlayer player)
    {
        foreach (var unit in units)
        {
            unit.OnSkip(player);
        }

    }

    public void ForceSkip()
    {
        foreach (var unit in units)
        {
            unit.ForceSkip();
        }

    }

    public IEnumerator TaskOnExit()
    {
        // One exit enumerator per unit, all stepped once per frame.
        var taskList = new List<IEnumerator>();
        
        foreach (var unit in units)
        {
            taskList.Add(unit.TaskOnExit());
        }

        do
        {
            // Walks backwards so that RemoveAt does not shift an unvisited task into the current
            // index.
            for (int i = taskList.Count - 1;  i >= 0; --i) {
                if (taskList[i].MoveNext() == false) {
                    taskList.RemoveAt(i);
                }
            }
            // The do-while always yields at least once, even when there are no units.
            yield return null;
        } while (taskList.Count > 0);
    }

    public bool isDone { get; private set; }

    public void Process(StoryEventPlayer player)
    {
        this.player = player;
        foreach (var handler in player.CurrentSection.characters)
        {
            var id = handler.id;
            var unit = units.Find(obj => obj.id == id);
            if (unit == null)
            {
                unit = CreateUnit(handler);
            }

            unit.Process(player, handler);
        }
    }

    public StoryEventCharacterPlayerUnit CreateUnit(StoryEvent.Character c)
    {
        var unit = Instantiate(unitTemplate);
        unit.transform.parent = characterRoot;
        unit.transform.localPosition = Vector3.zero + unitOffset;
        unit.transform.localRotation = Quaternion.identity;
        unit.transform.localScale = Vector3.one;

        unit.Init(this, c);

        units.Add(unit);

        return unit;
    }

    //重ね順制御用にTalk呼び出したキャラクターを覚えておく関数
    public void RegisterLastTalk(StoryEventCharacterPlayerUnit unit)
    {
        lastTalkUnit = unit;
    }

    public bool IsFocusUnit(StoryEventCharacterPlayerUnit unit)
    {
        // A unit is in focus if the text player's last focus info names its id, or if it talked
        // last. The player field must already be set by Preload or Process.
        if (player.subPlayers.text.lastFocusInfo.IsFocus(unit.id))
        {
            return true;
        }
        return unit == lastTalkUnit;
    }
    /// <summary>
    /// The last talker gets lastTalkOffset, and depth is always added to z. For example, depth 3
    /// with a lastTalkOffset of (0, 0, -1) gives z = 2.
    /// </summary>
    public Vector3 GetUnitOffset(StoryEventCharacterPlayerUnit unit, int depth)
    {
        var offset = Vector3.zero;
        if (lastTalkUnit == unit)
        {
            offset += lastTalkOffset;
        }
        offset.z = offset.z + depth;

        return offset;
    }

}
