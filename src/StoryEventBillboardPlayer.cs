/*
 * Manages the billboard units of a story event. Preload and Process walk the current section's
 * billboard entries. Each entry is matched by id to an existing unit, or a unit is cloned from the
 * template, and the work is then handed to that unit. The frame callbacks pass the call on to
 * every unit created so far. Units are never removed, so a billboard id keeps the same unit across
 * sections.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///ストーリーイベントの背景のプレイヤー。
/// </summary>
public class StoryEventBillboardPlayer : MonoBehaviour, IStoryEventPlayer
{
    public StoryEventPlayer player;

    [SerializeField]
    private Transform billboardRoot;
    
    public StoryEventBillboardPlayerUnit unitTemplate;

    [SerializeField]
    private Vector3 unitOffset;

    public List<StoryEventBillboardPlayerUnit> units = new List<StoryEventBillboardPlayerUnit>();

    public void OnProgress(StoryEventPlayer player)
    {
        foreach(var unit in units) {
            unit.OnProgress(player);
        }

    }

    public void OnWait(StoryEventPlayer player)
    {
        foreach(var unit in units) {
            unit.OnWait(player);
        }

    }

    public void OnSkip(StoryEventPlayer player)
    {
        foreach (var unit in units) {
            unit.OnSkip(player);
        }

    }

    public void ForceSkip()
    {
        foreach (var unit in units) {
            unit.ForceSkip();
        }

    }

    public bool isDone { get; private set; }

    public IEnumerator Preload(StoryEventPlayer player)
    {
        this.player = player;
        foreach (var handler in player.CurrentSection.billboards) {
            var id = handler.id;
            // The lookup is by id, so a billboard that appears in several sections reuses the unit
            // made the first time.
            var unit = units.Find(obj => obj.id == id);
            if (unit == null) {
                unit = CreateUnit(handler);
            }
            // Each unit's preload is awaited before the next entry starts, so loads run one after
            // another, not in parallel.
            yield return StartCoroutine(unit.Preload(this, handler));
        }
    }

    public void Process(StoryEventPlayer player)
    {
        this.player = player;
        foreach (var handler in player.CurrentSection.billboards) {
            var id = handler.id;
            var unit = units.Find(obj => obj.id == id);
            if (unit == null) {
                unit = CreateUnit(handler);
            }

            unit.Process(player, handler);
        }
    }

    /// <summary>
    /// The clone is placed under billboardRoot at unitOffset. Init runs before the unit is added to
    /// the list, so the id that later lookups match on is already set.
    /// </summary>
    public StoryEventBillboardPlayerUnit CreateUnit(StoryEvent.Billboard c)
    {
        var unit = Instantiate(unitTemplate);
        // The parent is set first, so the local position, rotation and scale below are relative to
        // billboardRoot.
        unit.transform.parent = billboardRoot;
        unit.transform.localPosition = Vector3.zero + unitOffset;
        unit.transform.localRotation = Quaternion.identity;
        unit.transform.localScale = Vector3.one;

        unit.Init(this, c);

        units.Add(unit);

        return unit;
    }

}
