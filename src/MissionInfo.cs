/*
 * Tracks the current and next normal and hard dungeon stages, together with a list of special
 * stages, each as a DungeonStage record. IsOpen reports the hard route open only when both hard
 * stages exist and neither has dungeonId -1; every other type reports open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionInfo
{
	public class DungeonStage
	{
		public DungeonStage() { }
		/// <summary>
		/// The three-argument constructor sets openDate and closeDate to 0.
		/// </summary>
		public DungeonStage( int dungeon, int stage, int clear )
		{
			dungeonId = dungeon;
			stageId = stage;
			this.clear = clear;
			openDate = 0;
			closeDate = 0;
		}
		public DungeonStage( int dungeon, int stage, int clear, int openDate, int closeDate )
		{
			dungeonId = dungeon;
			stageId = stage;
			this.clear = clear;
			this.openDate = openDate;
			this.closeDate = closeDate;
		}

		public int dungeonId;
		public int stageId;
		public int clear;
		public int openDate;
		public int closeDate;

		/// <summary>
		/// Only a clear value of exactly 1 counts as cleared; 0, 2 or negative values all return
		/// false.
		/// </summary>
		public bool IsClear()
		{
			return this.clear == 1;
		}
	}

	public DungeonStage normalDungeonCurrent;
	public DungeonStage normalDungeonNext;
	public DungeonStage hardDungeonCurrent;
	public DungeonStage hardDungeonNext;
	public List<DungeonStage> specialDungeon = new List<DungeonStage>();

	public bool IsOpen(DungeonInfo.Type type)
	{
		switch( type )
		{
			case DungeonInfo.Type.Hard:
				if( this.hardDungeonCurrent == null || this.hardDungeonNext == null ) return false;
				return this.hardDungeonCurrent.dungeonId != -1 && this.hardDungeonNext.dungeonId != -1;
		}
		return true;
	}
}
