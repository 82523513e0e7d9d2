/*
 * Fans story playback out to one sound unit per sound id. Process runs for the player's current
 * section: it finds or creates each id's unit, hands it that section's sound data and lets it act
 * on the current time. The progress, wait, skip and force-skip callbacks forward to every unit so
 * their tasks advance. Units are clones of unitTemplate parented under soundRoot and share
 * masterVolume.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryEventSoundPlayer : MonoBehaviour, IStoryEventPlayer
{
	public StoryEventSoundPlayerUnit		unitTemplate;
	[SerializeField]
	private Transform		soundRoot;

	public List<StoryEventSoundPlayerUnit>	units					= new List<StoryEventSoundPlayerUnit>();

	public float			masterVolume				= 1.0f;

	#region IStoryEventPlayer Implimentation
	public void OnProgress( StoryEventPlayer player )
	{
		foreach( StoryEventSoundPlayerUnit unit in units ) unit.OnProgress( player );
	}
	public void OnWait( StoryEventPlayer player )
	{
		foreach( StoryEventSoundPlayerUnit unit in units ) unit.OnWait( player );
	}
	public void OnSkip( StoryEventPlayer player )
	{
		foreach( StoryEventSoundPlayerUnit unit in units ) unit.OnSkip( player );
	}
	public void ForceSkip()
	{
		foreach( StoryEventSoundPlayerUnit unit in units ) unit.ForceSkip();
	}
	public bool isDone { get; private set; }
	#endregion

	/// <summary>
	/// There is one unit per sound id. A unit is created the first time an id appears, and later
	/// sections reuse it with their own sound data.
	/// </summary>
	public void Process( StoryEventPlayer player )
	{
		foreach( StoryEvent.Sound data in player.CurrentSection.sounds )
		{
			StoryEventSoundPlayerUnit unit = units.Find( obj => obj.id == data.id );
			if ( unit == null )
			{
				unit = CreateUnit(data);
			}
			// This is set even for an existing unit, so a reused id plays the current section's
			// keyframes rather than the ones it was created with.
			unit.sound = data;

			unit.Process(player);
		}
	}

	public StoryEventSoundPlayerUnit CreateUnit( StoryEvent.Sound sound )
	{
		StoryEventSoundPlayerUnit unit = Instantiate(unitTemplate) as StoryEventSoundPlayerUnit;
		unit.transform.parent		= soundRoot;
		unit.transform.localPosition = Vector3.zero;
		unit.transform.localRotation = Quaternion.identity;
		unit.transform.localScale	= Vector3.one;
		unit.Init( sound );
		units.Add(unit);
		// This gives the new unit, and every existing one, the current masterVolume before
		// anything plays.
		UpdateVolume();
		return unit;
	}
	public void UpdateVolume()
	{
		foreach( StoryEventSoundPlayerUnit unit in units )
		{
			unit.masterVolume = masterVolume;
			unit.UpdateVolume();
		}
	}
}
