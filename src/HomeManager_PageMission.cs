/*
 * Builds the mission world map. Valid missions of the current type are split into pages of five,
 * each is placed on a grid cell nearest its own map position, and each gets its campaign badges
 * and an end date shortened by campaigns. Choosing a mission opens a five-slot stage board and
 * sets up the decide button. Selection state lives in the shared go fields: dungeonTypeIndex,
 * dungeonIndex, stageIndex and stageIds. The world map layout needs worldMapGridX and
 * worldMapGridY, which ShowMission computes, before ShowMissions and the grid search can run. Two
 * more pages follow: one eases the selected-dungeon plate into place after a stage is chosen, and
 * one builds the team markers and labels for the final confirmation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CYSAREX;

public partial class HomeManager
{
	#region PageMission

	public partial class PageMissionTop : Home.PageBase
	{
		#region ワールドマップ関連

		/// <summary>
		/// 表示するミッションのデータ
		/// </summary>
		private class ItemShowMission
		{
			public HomeManager.MissionDungeonData mdData;	// ミッションのデータ
			/// <summary>
			/// Grid cell indices, first taken from the dungeon's map position in ShowMissions and
			/// then moved by ApplyMissionPosition to the nearest free cell.
			/// </summary>
			public int x;								// マップの横の位置
			public int y;								// マップの縦の位置

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public ItemShowMission() {}
			public ItemShowMission(HomeManager.MissionDungeonData mdData, int x, int y)
			{
				this.mdData = mdData;
				this.x = x;
				this.y = y;
			}
		}

		#endregion ワールドマップ関連

		#region 内部用

		/// <summary>
		/// ステージが選択されていない場合に表示するステージを設定する
		/// </summary>
		private void SelectNewStage()
		{
			// This may change go.dungeonIndex and go.stageIndex. If no valid dungeon has an
			// unplayed stage, the earlier selection is kept.
			SetNewDungeonToCurrent();

			// 画面SE消音カウントをリセット
			ResetFlickViewCounts();
			// プレートセット
			uiManager.SetDungeonPlate(go.dungeonTypeIndex);
			// ワールドマップ位置設定
			uiManager.OnChangeWorld(GetWorldPageNum());
			// The page is computed from the dungeon index just chosen, so the map opens on the
			// page that holds it.
			int pageNum = GetCurrentPageNum();
			OnChangeMissionPage(pageNum);

			// current dungeon data
			HomeManager.MissionDungeonData mdData = missionDungeonData[go.dungeonTypeIndex][go.dungeonIndex];

			// The stage list is copied into go so the stage button, the stage board and the decide
			// button all read this dungeon's stages.
			go.stageIds = mdData.stageIds;
			hm.mo.selectedDungeonLabel.text = mdData.dungeonData.title;

			// During an aura-down campaign the stamina shown is half, rounded up. For example, 15
			// becomes CeilToInt(7.5) = 8.
			bool isCampaignMissioAuraDown = IsCampaignMissioAuraDown(go.dungeonTypeIndex, go.dungeonIndex);
			StageInfo stageInfo = go.dungeonInfo.GetStageInfo(go.dungeonTypeIndex, go.dungeonIndex, go.stageIndex);
			hm.ClickStageButton(go.stageIds[go.stageIndex], go.stageIndex, stageInfo.title, !isCampaignMissioAuraDown ? stageInfo.stamina : Mathf.CeilToInt(stageInfo.stamina*0.5f), isCampaignMissioAuraDown);
			// 現在開催中のキャンペーンミッションのチェック
			CampaignMission cm = GetCampaignMission(mdData.dungeonIndex);
			// A close date of 0 is treated as no end. In that case any campaign end date replaces
			// it. Otherwise the campaign end is used only if it comes earlier.
			int defaultHardFinishDate = mdData.closeDate;
			
			if (cm != null) {
				// スペシャルミッションのエンド日付が通常エンド日付よりも早い場合スペシャルのエンド日付を使用する
				if ((cm.endDate < defaultHardFinishDate) || (defaultHardFinishDate == 0)) {
					defaultHardFinishDate = cm.endDate;
				}
			}
			// ミッション選択UIボードを表示
			uiManager.OnSelectMission(mdData.dungeonIndex, defaultHardFinishDate);

			ShowStageBoard();

			// The phase and scroll view are set after the stage board is filled, matching the
			// order in OnSelectMission.
			phase = Phase.Stage;
			scrollView = CreateStageScrollView();

			// The decide button is set from the current stage, the player's stamina and whether
			// the dungeon can be cleared only once.
			hm.SetupDecideButton(go.stageIndex, go.playerInfo.GetStamina(), go.dungeonInfo.IsOnlyOnce(go.dungeonTypeIndex, go.dungeonIndex));
		}

		/// <summary>
		/// Drops any mission selection and shows the first page of the current world.
		/// </summary>
		private void SelectTopPage()
		{
			scrollView = null;

			uiManager.OnUnSelectMission();

			ResetFlickViewCounts();
			uiManager.SetDungeonPlate(go.dungeonTypeIndex);
			// ワールドマップ位置設定
			uiManager.OnChangeWorld(GetWorldPageNum());

			OnChangeMissionPage(0);
		}

		/// <summary>
		/// 現在の選択中のダンジョンを新しいダンジョンに設定する
		/// </summary>
		private void SetNewDungeonToCurrent()
		{
			// The scan follows array order. The first valid dungeon that has a stage with no clear
			// record becomes the selection.
			foreach(var dd in missionDungeonData[go.dungeonTypeIndex])
			{
				// 無効な場合はスキップ
				if (!dd.IsValid(currentTime))
				{
					continue;
				}
				
				for (int j = 0; j < dd.stageIds.Length; ++j)
				{
					// A value below zero means the player has no clear record for this stage.
					int clearStar = GetStageClearStar(dd.stageIds[j]);
					// このステージが初クリアの場合、このステージをデフォルトに
					if (clearStar < 0)
					{
						go.dungeonIndex = dd.dungeonIndex;
						go.stageIndex = j;
						go.stageIds = dd.stageIds;
						go.selectedMissionOpenDate = dd.openDate;
						go.selectedMissionCloseDate = dd.closeDate;
						return;
					}
				}
			}
		}

		/// <summary>
		/// 現在のミッション種別におけるワールドマップ上のワールドの数を取得する
		/// </summary>
		private int GetWorldPageNum()
		{
			// Counts valid missions at currentTime; cleared one-time missions are counted too.
			int i = 0;
			foreach(var dd in missionDungeonData[go.dungeonTypeIndex])
			{
				// 無効な場合はスキップ
				if (!dd.IsValid(currentTime))
				{
					continue;
				}

				i++;
			}

			// Five missions fit on one page, so 7 valid missions give CeilToInt(1.4) = 2 pages,
			// and none give 0.
			return Mathf.CeilToInt(i / 5f);
		}

		/// <summary>
		/// 現在選択中のミッション種別の過去のミッションをワールドを切り替えながら参照する
		/// </summary>
		private int GetCurrentPageNum()
		{
			// For example, if the selected mission comes after six counted missions, iMission is 6
			// and the page is 6/5 = 1.
			int iMission = 0;
			foreach(var dd in missionDungeonData[go.dungeonTypeIndex])
			{
				// 無効な場合はスキップ
				if (!dd.IsValid(currentTime))
				{
					continue;
				}

				// 選択されているダンジョン
				if (dd.dungeonIndex == go.dungeonIndex)
				{
					// Page index of the selected mission, counted among valid missions only. If
					// the mission isn't found, the result falls back to page 0. This count
					// skips cleared one-time missions, which ShowMissions hides, so the two
					// match.
					return iMission/5;
				}
				// A cleared one-time mission is hidden by ShowMissions and takes no page slot.
				if (!(dd.dungeonData.onlyOnce && Array.TrueForAll(dd.clears, c => c != 0)))
				{
					iMission++;
				}
			}

			return 0;
		}

		/// <summary>
		/// ワールドのページ名を取得する
		/// </summary>
		private string GetWorldPageName()
		{
			int worldPageMaxCount = GetWorldPageNum();

			// The world name is looked up by adding dungeonTypeIndex to WorldPage0, so the text
			// ids follow dungeon type order. It is then followed by a one-based page count, e.g.
			// "1/3" on page 0 of 3.
			return (MissionStringWrapper.GetString(MissionStringWrapper.TEXT_ID.WorldPage0 + go.dungeonTypeIndex)) + " " + (pageNumCurrent + 1) + "/" + worldPageMaxCount;

		}

		public void SetWorldMapGradation()
		{
			uiManager.SetWorldMapGradation();
		}

		/// <summary>
		/// ワールドを変更したときの処理
		/// </summary>
		public void OnChangeWorld()
		{
			// Closes any open mission selection before InitWorld runs, so no stage board stays
			// tied to the old world.
			if (uiManager.IsSelectedMission)
			{
				scrollView = null;
				uiManager.OnUnSelectMission();
			}

			InitWorld();
		}

		/// <summary>
		/// ミッションページを変更したときの処理
		/// </summary>
		public void OnChangeMissionPage(int pageNum)
		{
			// ShowMission reads pageNumCurrent, so it must be stored first.
			this.pageNumCurrent = pageNum;
			ShowMission();
		}

		/// <summary>
		/// ミッションを表示する
		/// </summary>
		private void ShowMission()
		{
			// デッキが開いている場合は閉じる
			if (uiManager.IsSelectedMission)
			{
				scrollView = null;
				uiManager.OnUnSelectMission();
			}

			// ミッション選択画面を閉じる
			uiManager.TweenOutMissionSelectUI();
			// ワールドマップの背景の画像のセット
			uiManager.OnChangeMission(pageNumCurrent, GetWorldPageName());

			// グリッド取得
			Vector2 worldMapSize = uiManager.WorldMapSize;

			// The cell count is the map size plus offset divided by the cell size, plus one if
			// there is a remainder. For 1000 and 120 this gives 8 + 1 = 9.
			worldMapGridX = (int)((worldMapSize.x + WORLD_SIZE_X_OFFSET) / WORLD_GRID_SIZE_X);
			worldMapGridY = (int)((worldMapSize.y + WORLD_SIZE_Y_OFFSET) / WORLD_GRID_SIZE_Y);
			// The remainder is cast to int before the test, so a remainder below 1 adds no extra
			// cell.
			worldMapGridX += (int)((worldMapSize.x + WORLD_SIZE_X_OFFSET) % WORLD_GRID_SIZE_X) <= 0 ? 0 : 1;
			worldMapGridY += (int)((worldMapSize.y + WORLD_SIZE_Y_OFFSET) % WORLD_GRID_SIZE_Y) <= 0 ? 0 : 1;

			// Arena, and any type not listed here, puts no missions on the map.
			switch (go.dungeonTypeIndex)
			{
				case (int)DungeonType.Quest:
				case (int)DungeonType.Event:
				case (int)DungeonType.HardQuest:
					ShowMissions(go.dungeonTypeIndex);
					break;
				case (int)DungeonType.Arena:
					break;
			}
		}

		/// <summary>
		/// 通常クエストを表示する際の挙動
		/// </summary>
		private void ShowMissions(int dungeonTypeIndex)
        {

            List<ItemShowMission> list = new List<ItemShowMission>();

            // Occupancy of each cell for this page: 0 is free and 1 is taken by a mission already
            // placed.
            int[,] grid = new int[worldMapGridX, worldMapGridY];

            int pageNum = this.pageNumCurrent;

            // The number of shown missions on earlier pages to skip. Page 2 skips 10.
            int pageNumToReserve = pageNum * 5;
            int i = 0;
            int iTemp = 0;

            // Stops after five missions or at the end of the array, so a page holds at most five.
            while (iTemp < 5 && i < missionDungeonData[dungeonTypeIndex].Length)
            {

                HomeManager.MissionDungeonData mdData = missionDungeonData[dungeonTypeIndex][i];

                //全クリ処理
                bool iFlag = true;
                // True when every clears entry is nonzero, and also when the array is empty.
                for (int j = 0; j < mdData.clears.Length; j++)
                {

                    if (mdData.clears[j] == 0)
                    {

                        iFlag = false;
                        break;
                    }
                }

                // A cleared one-time mission is skipped before the page skip count is used, so it
                // takes no slot on any page.
                if (mdData.dungeonData.onlyOnce && iFlag == true)
                {

                    i++;
                    continue;
                }

                // 無効な場合はスキップ
                if (mdData.IsValid(currentTime))
                {

                    // ページをスキップ
                    if (pageNumToReserve > 0)
                    {

                        pageNumToReserve--;
                        i++;
                        continue;
                    }

                    i++;
                    iTemp++;
                }
                else
                {
                    i++;
                    continue;
                }

                DungeonUVData DutData = mdData.dungeonData.uvData;

                // Map positions run from 0 to 100 and are scaled by whole-number steps. With 9
                // cells, 100/8 = 12, so position 50 maps to cell 4. This needs at least two cells
                // on each axis.
                var x = DutData.x / (100 / (worldMapGridX - 1));
                var y = DutData.y / (100 / (worldMapGridY - 1));

                ItemShowMission im = new ItemShowMission(mdData, x, y);

                // Moves the mission to the nearest free cell and marks that cell in grid, so
                // missions later on this page avoid it.
                ApplyMissionPosition(ref im, ref grid, im.x, im.y);
                list.Add(im);

            }

            // キャンペーンの位置リセット
            uiManager.ResetCampaignPosition();

            Vector2 worldMapSize = uiManager.WorldMapSize;

            // Rows step downward, because the Y step is negative. The base is the centre of the
            // top-left cell, measured from the map centre.
            float gradX = WORLD_GRID_SIZE_X;
            float gradY = -WORLD_GRID_SIZE_Y;

            // For example, 1000 wide with 100-wide cells gives baseX = -500 + 50 = -450. Cell 2 is
            // then at -250, which is divided by the map width to get a ratio.
            float baseX = (worldMapSize.x + WORLD_SIZE_X_OFFSET) * -0.5f + gradX * 0.5f;
            float baseY = (worldMapSize.y + WORLD_SIZE_Y_OFFSET) * 0.5f + gradY * 0.5f + WORLD_POSITION_Y_OFFSET;

            int missionCount = 0;

            foreach (ItemShowMission im in list)
            {

                if (!im.mdData.IsValid(currentTime))
                {
                    continue;
                }

                List<CampaignMission> cmList = GetCampaignMissions(im.mdData.dungeonIndex);
                int startDate = im.mdData.openDate;
                int endDate = im.mdData.closeDate;


                // Each campaign that ends earlier lowers endDate, so the earliest end wins. If
                // both the mission dates are 0, the first campaign's end is taken even when it is
                // later.
                if (cmList.Count > 0)
                {

                    foreach (CampaignMission cm in cmList)
                    {

                        if ((cm.endDate >= endDate) && ((startDate != 0) || (endDate != 0)))
                        {

                            continue;
                        }

                        endDate = cm.endDate;
                    }
                }

                // Quest and HardQuest use the normal marker, which gets the slot counter. Event
                // and any other type use the event marker with its icon.
                switch (go.dungeonTypeIndex)
                {
                    case (int)DungeonType.Quest:
                    case (int)DungeonType.HardQuest:

                        HMWorldMapSelectUI hmWorldMapSelectUINormal = uiManager.ShowNormalMissionSelectUI(startDate,endDate,im.mdData.dungeonIndex,im.mdData.stageIds,im.mdData.dungeonData.title,GetCampaignTypes(cmList),new Vector2((baseX + gradX * im.x) / worldMapSize.x, (baseY + gradY * im.y) / worldMapSize.y),missionCount);

                        hmWorldMapSelectUINormal.GridX = im.x;
                        hmWorldMapSelectUINormal.GridY = im.y;
                        hmWorldMapSelectUINormal.SetLimited(im.mdData.dungeonData.limitedData.IsLimited());

                        break;

                    default:

                        HMWorldMapSelectUI hmWorldMapSelectUIEvent = uiManager.ShowEventMissionSelectUI(startDate,endDate,im.mdData.dungeonIndex,im.mdData.stageIds,im.mdData.dungeonData.title,GetCampaignTypes(cmList),new Vector2((baseX + gradX * im.x) / worldMapSize.x, (baseY + gradY * im.y) / worldMapSize.y),(DungeonIcon)im.mdData.dungeonData.iconType);

                        hmWorldMapSelectUIEvent.GridX = im.x;
                        hmWorldMapSelectUIEvent.GridY = im.y;
                        hmWorldMapSelectUIEvent.SetLimited(im.mdData.dungeonData.limitedData.IsLimited());

                        break;
                }

                // Counts the markers placed on this page from 0 to 4 and then wraps to 0.
                if ((++missionCount) >= 5)
                {

                    missionCount = 0;
                }
            }
        }


		/// <summary>
		/// 現在選択中のクエスト種別で、ミッション種別のキャンペーン中のミッション一覧を取得
		/// </summary>
		private CampaignMission GetCampaignMission(int dungeonIndex)
		{
			// Returns the last matching campaign in go.campaignMission order. It returns null when
			// none matches or when the type is not one of the three listed.
			CampaignMission cm = null;
			int time = TimeUtil.GetNowTime();
			foreach(var v in go.campaignMission)
			{
				// Validity is checked against the current clock, not against the page's
				// currentTime.
				if (v.IsValid(time))
				{
					switch (go.dungeonTypeIndex)
					{
						case (int) DungeonType.Quest:
							if (v.ExistNormalIndex(dungeonIndex))
							{
								cm = v;
							}
							break;
						case (int) DungeonType.Event:
							if (v.ExistSpecialIndex(dungeonIndex))
							{
								cm = v;
							}
							break;
						case (int) DungeonType.HardQuest:
							if (v.ExistHardIndex(dungeonIndex))
							{
								cm = v;
							}
							break;
					}
				}
			}

			return cm;
		}

		/// <summary>
		/// 現在選択中のクエスト種別で、ミッション種別のキャンペーン中のミッション一覧を取得
		/// </summary>
		private List<CampaignMission> GetCampaignMissions(int dungeonIndex)
		{
			// Collects every valid campaign that covers the dungeon under the current type, in
			// list order.
			List<CampaignMission> cmList = new List<CampaignMission>();
			int time = TimeUtil.GetNowTime();
			foreach (CampaignMission campaignMission in go.campaignMission)
			{
				if (!campaignMission.IsValid(time))
				{
					continue;
				}

				switch(go.dungeonTypeIndex)
				{
				case (int)DungeonType.Quest:
					if (!campaignMission.ExistNormalIndex(dungeonIndex))
					{
						// The continue here moves on to the next campaign, because continue inside
						// a switch applies to the enclosing foreach.
						continue;
					}
					cmList.Add(campaignMission);
					break;
				case (int)DungeonType.Event:
					if (!campaignMission.ExistSpecialIndex(dungeonIndex))
					{
						continue;
					}
					cmList.Add(campaignMission);
					break;
				case (int)DungeonType.HardQuest:
					if (!campaignMission.ExistHardIndex(dungeonIndex))
					{
						continue;
					}
					cmList.Add(campaignMission);
					break;
				}
			}

			return cmList;
		}

        /// <summary>
        /// キャンペーンの種類の取得(Enum)
        /// </summary>
        private HMWorldMapCampaign.CampaignType GetCampaignType(CampaignMission campaignMission)
        {
            // A null campaign is read as None.
            CampaignExtrasId extrasId = CampaignExtrasId.None;

            if (campaignMission != null)
            {
                extrasId = campaignMission.extrasId;
            }

            // Each type-specific extras id maps to one badge type. Both the half and the full gem
            // drop ids give GemDropUp, and any other id gives None.
            switch (extrasId)
            {
                case CampaignExtrasId.NormalMissionAuraDown:
                case CampaignExtrasId.SpecialMissionAuraDown:
                case CampaignExtrasId.HardMissionAuraDown:
                    return HMWorldMapCampaign.CampaignType.AuraDown;
                case CampaignExtrasId.NormalMissionExpUp:
                case CampaignExtrasId.SpecialMissionExpUp:
                case CampaignExtrasId.HardMissionExpUp:
                    return HMWorldMapCampaign.CampaignType.ExpUp;
                case CampaignExtrasId.NormalMissionMoneyUp:
                case CampaignExtrasId.SpecialMissionMoneyUp:
                case CampaignExtrasId.HardMissionMoneyUp:
                    return HMWorldMapCampaign.CampaignType.MoneyUp;
                case CampaignExtrasId.NormalMissionDropUp:
                case CampaignExtrasId.SpecialMissionDropUp:
                case CampaignExtrasId.HardMissionDropUp:
                    return HMWorldMapCampaign.CampaignType.DropUp;
                case CampaignExtrasId.NormalMissionGemDropHalfUp:
                case CampaignExtrasId.NormalMissionGemDropUp:
                case CampaignExtrasId.SpecialMissionGemDropHalfUp:
                case CampaignExtrasId.SpecialMissionGemDropUp:
                case CampaignExtrasId.HardMissionGemDropHalfUp:
                case CampaignExtrasId.HardMissionGemDropUp:
                    return HMWorldMapCampaign.CampaignType.GemDropUp;
                case CampaignExtrasId.NMissionLimitPointUp:
                case CampaignExtrasId.SpMissionLimitPointUp:
                case CampaignExtrasId.HMissionLimitPointUp:
                    return HMWorldMapCampaign.CampaignType.LimitPUp;
            }

            return HMWorldMapCampaign.CampaignType.None;
        }

        /// <summary>
        /// キャンペーンの種類の取得(List)
        /// </summary>
        private List<HMWorldMapCampaign.CampaignType> GetCampaignTypes(List<CampaignMission> campaignMissions)
        {
            // Uses the same mapping as GetCampaignType, but ids with no badge are left out instead
            // of being added as None. Duplicates and order are kept.
            List<HMWorldMapCampaign.CampaignType> CampaignTypeList = new List<HMWorldMapCampaign.CampaignType>();

            foreach (var campaignMission in campaignMissions)
            {
                switch (campaignMission.extrasId)
                {
                    case CampaignExtrasId.NormalMissionAuraDown:
                    case CampaignExtrasId.SpecialMissionAuraDown:
                    case CampaignExtrasId.HardMissionAuraDown:
                        CampaignTypeList.Add(HMWorldMapCampaign.CampaignType.AuraDown);
                        break;
                    case CampaignExtrasId.NormalMissionExpUp:
                    case CampaignExtrasId.SpecialMissionExpUp:
                    case CampaignExtrasId.HardMissionExpUp:
                        CampaignTypeList.Add(HMWorldMapCampaign.CampaignType.ExpUp);
                        break;
                    case CampaignExtrasId.NormalMissionMoneyUp:
                    case CampaignExtrasId.SpecialMissionMoneyUp:
                    case CampaignExtrasId.HardMissionMoneyUp:
                        CampaignTypeList.Add(HMWorldMapCampaign.CampaignType.MoneyUp);
                        break;
                    case CampaignExtrasId.NormalMissionDropUp:
                    case CampaignExtrasId.SpecialMissionDropUp:
                    case CampaignExtrasId.HardMissionDropUp:
                        CampaignTypeList.Add(HMWorldMapCampaign.CampaignType.DropUp);
                        break;
                    case CampaignExtrasId.NormalMissionGemDropHalfUp:
                    case CampaignExtrasId.NormalMissionGemDropUp:
                    case CampaignExtrasId.SpecialMissionGemDropHalfUp:
                    case CampaignExtrasId.SpecialMissionGemDropUp:
                    case CampaignExtrasId.HardMissionGemDropHalfUp:
                    case CampaignExtrasId.HardMissionGemDropUp:
                        CampaignTypeList.Add(HMWorldMapCampaign.CampaignType.GemDropUp);
                        break;
                    case CampaignExtrasId.NMissionLimitPointUp:
                    case CampaignExtrasId.SpMissionLimitPointUp:
                    case CampaignExtrasId.HMissionLimitPointUp:
                        CampaignTypeList.Add(HMWorldMapCampaign.CampaignType.LimitPUp);
                        break;
                }
            }

            return CampaignTypeList;
        }

        // 優先度参照
        private void ApplyMissionPosition(ref ItemShowMission item, ref int[,] grid, int x, int y)
		{
			// The search marks visited cells with bit 2 on a copy, so those marks never reach the
			// real occupancy grid.
			int[,] searchedGrid = new int[worldMapGridX,worldMapGridY];

			// Starts at the largest value, so the first free cell found always replaces it.
			int searchedLength = int.MaxValue;
			int foundX = x;
			int foundY = y;

			for (int i = 0; i < worldMapGridX; ++i)
			{
				for (int j = 0; j < worldMapGridY; ++j)
				{
					searchedGrid[i,j] = grid[i,j];
				}
			}

			FindMissionPosition(ref searchedGrid, ref searchedLength, ref foundX, ref foundY, x, y, x, y);

			// If the search finds no free cell, the start cell is kept and marked again, and the
			// markers share that cell.
			grid[foundX,foundY] = 1;

			item.x = foundX;
			item.y = foundY;
		}

		private void FindMissionPosition(ref int[,] searchedGrid, ref int length, ref int findX, ref int findY, int baseX, int baseY, int x, int y)
		{
			// Bit 2 marks a cell as visited, so each cell is entered once. Bit 1 means the cell is
			// occupied.
			searchedGrid[x,y] |= 2;

			// A free cell ends this branch. It is recorded if its Manhattan distance from the
			// start is shorter, and ties keep the cell found first. The search only spreads
			// through occupied cells.
			if ((searchedGrid[x,y] & 1) == 0)
			{
				searchedGrid[x,y] |= 1;
				int tx = Mathf.Abs(baseX - x);
				int ty = Mathf.Abs(baseY - y);
				if (tx + ty < length)
				{
					length = tx + ty;
					findX = x;
					findY = y;
				}
				return;
			}

			// Visits the eight neighbours in the order of the nestPriority offsets, staying inside
			// the grid. The recursion can go as deep as the number of cells.
			for (int i = 0; i < 8; ++i)
			{
				int nx = x + nestPriority[i,0];
				int ny = y + nestPriority[i,1];
				if ((0 <= nx && nx < worldMapGridX) && (0 <= ny && ny < worldMapGridY) && (0 == (searchedGrid[nx,ny] & 2)))
				{
					FindMissionPosition(ref searchedGrid, ref length, ref findX, ref findY, baseX, baseY, nx, ny);
				}
			}
		}

		#endregion

		#region Onイベント関連

		/// <summary>
		/// ミッション選択を行った時のハンドリング
		/// </summary>
		public void OnSelectMission(HMWorldMapSelectUI obj)
		{
			// Every selection starts from the first stage of the dungeon.
			go.stageIndex = 0;

			bool isCampaignMissioAuraDown = IsCampaignMissioAuraDown(go.dungeonTypeIndex, go.dungeonIndex);
			StageInfo stageInfo = go.dungeonInfo.GetStageInfo(go.dungeonTypeIndex, go.dungeonIndex, go.stageIndex);
			hm.ClickStageButton(go.stageIds[go.stageIndex], go.stageIndex, stageInfo.title, !isCampaignMissioAuraDown ? stageInfo.stamina : Mathf.CeilToInt(stageInfo.stamina*0.5f), isCampaignMissioAuraDown);

			// Tapping the mission that is already selected closes it. Tapping any other mission
			// opens its stage board.
			if (uiManager.CurrentSelectedId == obj.SeqId)
			{
				hm.go.PlaySe(SeName.button_back);

				uiManager.OnUnSelectMission();
				phase = Phase.Mission;
				scrollView = null;
			}
			else
			{
				hm.go.PlaySe(SeName.button_ok);

				uiManager.OnSelectMission(obj.SeqId, obj.CloseDate);
				ShowStageBoard();

				phase = Phase.Stage;
				scrollView = CreateStageScrollView();
			}

			hm.SetupDecideButton(go.stageIndex, go.playerInfo.GetStamina(), go.dungeonInfo.IsOnlyOnce(go.dungeonTypeIndex, go.dungeonIndex));
		}


		private void ReCreateStageScrollView()
		{
			// The scroll view is only built again when a mission is selected (id 0 or more) and
			// none exists yet.
			if (uiManager.CurrentSelectedId >= 0 && scrollView == null)
			{
				scrollView = CreateStageScrollView();
			}
		}

		#endregion

		#region ステージ

		/// <summary>
		/// ステージを選択許可
		/// </summary>
		private ScrollView CreateStageScrollView()
		{
            return null;
		}

		/// <summary>
		/// ステージ選択ボードの表示
		/// </summary>
		private void ShowStageBoard()
		{
			// ステージボードは常に更新
			uiManager.ResetStageBoard();

			bool isCampaignMissioAuraDown = IsCampaignMissioAuraDown(go.dungeonTypeIndex, go.dungeonIndex);

			// This ends as go.stageIndex when that stage is among the first five of the dungeon,
			// and otherwise stays 0.
			int lastPlayableStageIndex = 0;
			int stageMaxCount = go.stageIds.Length;

			// The board has five slots. Slots beyond the dungeon's stage count are cleared.
			for (int i = 0; i < 5; ++i)
			{
				if (i < stageMaxCount)
				{
					int clearStar = GetStageClearStar(go.stageIds[i]);

					bool isPlayable = true;
					// In the first dungeon of type 0, and in one-time dungeons, a stage with stars
					// can't be played again.
					if (go.dungeonTypeIndex == 0 && go.dungeonIndex == 0 && clearStar > 0)
					{
						isPlayable = false;
					}

					DungeonData dungeonData = go.dungeonInfo.GetDungeonData(go.dungeonTypeIndex, go.dungeonIndex);

					bool isOnlyOnce = dungeonData.onlyOnce;

					if (isOnlyOnce && (clearStar > 0))
					{
						isPlayable = false;
					}

					if (i == go.stageIndex)
					{
						lastPlayableStageIndex = i;
					}

					StageInfo stageInfo = go.dungeonInfo.GetStageInfo(go.dungeonTypeIndex, go.dungeonIndex, i);
					// A star count above 0 shows the stage as cleared, and below 0 shows it as
					// new. A record with 0 stars shows as neither.
					uiManager.StageManager.SetStageInfo(i, go.stageIds[i], stageInfo.title, !isCampaignMissioAuraDown ? stageInfo.stamina : Mathf.CeilToInt(stageInfo.stamina*0.5f), stageInfo.mapList.Count, clearStar > 0, clearStar < 0, isPlayable, isCampaignMissioAuraDown, isOnlyOnce);
				}
				else
				{
					uiManager.StageManager.ResetStageInfo(i);
				}
			}

			uiManager.OnShowStageBoard(lastPlayableStageIndex);
		}

		private void UpdateDecideButton()
		{
			// The decide button is only rebuilt when the stage manager reports a change.
			if (uiManager.StageManager.IsUpdate())
			{
				hm.SetupDecideButton(go.stageIndex, go.playerInfo.GetStamina(), go.dungeonInfo.IsOnlyOnce(go.dungeonTypeIndex, go.dungeonIndex));
			}
		}

        /// <summary>
        /// 現在選択中のクエスト種別で、ミッション種別のキャンペーン　※ボスドロ半減が有効かどうか
        /// </summary>
        private bool IsCampaignMissioAuraDown(int dungeonTypeIndex, int dungeonIndex)
        {
            // Returns true at the first valid campaign whose extras id is the aura-down one for
            // this type and that covers the dungeon. Arena always gives false.
            int time = TimeUtil.GetNowTime();

            foreach (var v in go.campaignMission)
            {
                if (!v.IsValid(time))
                {
                    continue;
                }

				switch (dungeonTypeIndex)
				{
					case (int)DungeonType.Quest:
						if (v.extrasId == CampaignExtrasId.NormalMissionAuraDown)
						{
							if (v.ExistNormalIndex(dungeonIndex))
							{
								return true;
							}
						}
						break;
					case (int)DungeonType.Event:
						if (v.extrasId == CampaignExtrasId.SpecialMissionAuraDown)
						{
							if (v.ExistSpecialIndex(dungeonIndex))
							{
								return true;
							}
						}
						break;
					case (int)DungeonType.HardQuest:
						if (v.extrasId == CampaignExtrasId.HardMissionAuraDown)
						{
							if (v.ExistHardIndex(dungeonIndex))
							{
								return true;
							}
						}
						break;
				}
			}

			return false;
		}

		/// <summary>
		/// ステージのクリアスター数を取得する
		/// </summary>
		private int GetStageClearStar(int stageId)
		{
			// Returns -1 when the player has no clear record, and otherwise the stored star count.
			int stars = -1;
			PlayerInfo.StageClearInfo clearInfo = hm.go.playerInfo.GetStageClearInfo(stageId);
			if (clearInfo != null)
			{
				stars = clearInfo.star;
			}

			return stars;
		}

		#endregion

		#region Home.PageBase用

		private void OnEnter()
		{
		}

		private void OnExit()
		{
		}

		#endregion

		public bool IsMissionSelected()
		{
			return uiManager.IsSelectedMission;
		}
	}

	#endregion PageMission

	#region PageMissionAfterStageSelection

	public class PageMissionAfterStageSelection : Home.PageBase
	{
		/// <summary>
		/// The page shown while a chosen stage moves on to friend selection, confirmation, the game
		/// and rewards.
		/// </summary>
		public PageMissionAfterStageSelection(HomeManager hm, Transform root)
			: base(hm, root)
		{
			// set this here as it might be overridden on other pages, but
			// this page should not have inherited scrollview override
			isOverrideScrollView = false;
		}

		public override bool isOnTransitMode(TransitMode transitMode)
		{
			// Friend list only counts in select mode. Going to the game is excluded for a treasure
			// hunter. The generic dialog counts when it comes from the mission confirm page for a
			// treasure hunter, or when the last mode was the friend list.
			return (transitMode == TransitMode.FriendList && hm.pageFriendList.type == Home.PageFriendList.Type.Select)
				|| transitMode == TransitMode.Confirm
				|| ((transitMode == TransitMode.ToGame) && !go.playerInfo.IsTreasureHunter)
				|| transitMode == TransitMode.TreasureHunterConfirm
				|| (transitMode == TransitMode.TreasureHunterReserveConfirm)
				|| (transitMode == TransitMode.GenericConfirmDialog && hm.pageGenericConfirmDialog.parentPage == hm.pageMissionConfirm && go.playerInfo.IsTreasureHunter)
				|| (transitMode == TransitMode.GenericConfirmDialog && HomeManager.Instance.previousTransitMode == TransitMode.FriendList)
				|| transitMode == TransitMode.Reward
				|| transitMode == TransitMode.RewardContinue
				|| transitMode == TransitMode.RewardResult
				|| (transitMode == TransitMode.GainExpInDeck);
		}

		public override void Update()
		{
			base.Update();

			// do this here as hm.selectedDungeonPlate should be only manipulated on HomeManager.Update()
			if (isAlivePanel)
			{
				// The plate is only moved in these modes. The generic dialog is not among them, so
				// the plate is left alone there.
				if (hm.go.transitMode == TransitMode.FriendList || hm.go.transitMode == TransitMode.Confirm || hm.go.transitMode == TransitMode.ToGame || hm.go.transitMode == TransitMode.TreasureHunterConfirm || hm.go.transitMode == TransitMode.TreasureHunterReserveConfirm || (hm.go.transitMode == TransitMode.Reward ||hm.go.transitMode == TransitMode.RewardContinue || hm.go.transitMode == TransitMode.RewardResult) || (hm.go.transitMode == TransitMode.GainExpInDeck))
				{
					// On the frame the page turns on, the plate is hidden during arena battles.
					// Otherwise it snaps to y 85 for treasure hunter confirms, or to y 0.
					if (isOnChanged && isOn)
					{
						hm.mo.selectedDungeonPlate.gameObject.SetActive(!go.playerInfo.isArenaBattle);

						if ((hm.go.transitMode == TransitMode.TreasureHunterConfirm || hm.go.transitMode == TransitMode.TreasureHunterReserveConfirm))
						{
							hm.mo.selectedDungeonPlate.localPosition = new Vector3(0, 85, 0);
						}
						else
						{
							hm.mo.selectedDungeonPlate.localPosition = new Vector3(0, 0, 0);
						}
					}

					if (isOn)
					{
						if ((go.playerInfo.isArenaBattle == false) && (go.playerInfo.IsTreasureHunter == false))
						{
							// The target is y 0 for the friend list and 85 for the other modes.
							hm.selectedDungeonPlatePosition = new Vector3(0, hm.go.transitMode == TransitMode.FriendList ? 0 : 85, 0);
							// A t of 1.0 jumps straight to the target. A t of 0.2 moves a fifth of
							// the remaining distance each frame, e.g. 0 becomes 17 and then 30.6
							// on the way to 85.
							hm.selectedDungeonPlateT = hm.go.transitMode == TransitMode.GainExpInDeck ? 1.0f : 0.2f;
							hm.mo.selectedDungeonPlate.localPosition = Vector3.Lerp(hm.mo.selectedDungeonPlate.localPosition, hm.selectedDungeonPlatePosition, hm.selectedDungeonPlateT);
						}
					}
				}
			}
		}
	}

	#endregion PageMissionAfterStageSelection

	#region PageMissionConfirm

	public partial class PageMissionConfirm : Home.PageBase
	{
		private Tween.Type outType;
		private Tween.Type inType;
		private int swapDelay;


		private TreasureHunterReserveIcon[] reserveIcon;

		public PageMissionConfirm(HomeManager hm, Transform root)
			: base(hm, root)
		{
			// One marker is made per team, 80 units apart and centred. With 3 teams they sit at
			// -80, 0 and 80.
			int teamCount = hm.CurrentEditDeckCtrl.TeamCount;

			hm.mo.teamMarkerSprites = new UISprite[teamCount];

			var offset = new Vector3(80 * (teamCount-1) * -0.5f, 0, 0);

			for (int i = 0; i < teamCount; ++i)
			{
				// This local go is the new GameObject. Inside this loop it hides the page's go
				// member.
				var go = (GameObject)UnityEngine.Object.Instantiate(hm.categoryMarkerPrefab);
				CYSAREX.Utility.SetParentIdentity(hm.mo.teamMarkerRoot, go);
				hm.mo.teamMarkerSprites[i] = go.GetComponentInChildren<UISprite>();
				hm.mo.teamMarkerSprites[i].transform.localPosition = offset;

				offset.x += 80f;
			}
		}

		public override bool isOnTransitMode(TransitMode transitMode)
		{
			// The page stays shown under a generic dialog only when this page opened it.
			return transitMode == TransitMode.Confirm
				|| transitMode == TransitMode.TreasureHunterConfirm
				|| (transitMode == TransitMode.TreasureHunterReserveConfirm)
				|| (transitMode == TransitMode.GenericConfirmDialog && hm.pageGenericConfirmDialog.parentPage == this);
		}

		public override string GetMessage()
		{
			if(go.transitMode == TransitMode.TreasureHunterConfirm)
			{
				return go.homeStringList.GetString(HomeUnitViewEnum.Telop_TreasureHunterRegularConfirm);
			}
			else if(go.transitMode == TransitMode.TreasureHunterReserveConfirm)
			{
				return go.homeStringList.GetString(HomeUnitViewEnum.Telop_TreasureHunterReserveConfirm);
			}
			else
			{
				return go.homeStringList.GetString(HomeMissionEnum.Telop_Final);
			}
		}

		public override void Start()
		{
			base.Start();

			// Returning from this page's own generic dialog leaves the team labels and markers as
			// they were.
			if (go.transitMode == TransitMode.GenericConfirmDialog && hm.pageGenericConfirmDialog.parentPage == this)
			{
				return;
			}

			// Both treasure hunter confirm modes show the regular or the reserve team. Other modes
			// show the numbered team.
			bool isRegularTeam = (go.transitMode == TransitMode.TreasureHunterConfirm || go.transitMode == TransitMode.TreasureHunterReserveConfirm);

			// clear sneak fake data
			ResetSneak();
			ResetAuraBook();
			
			// set confirm team
			if(isRegularTeam)
			{
				if(go.transitMode == TransitMode.TreasureHunterConfirm)
				{
					hm.mo.confirmTeamLabel.text = string.Format(go.homeStringList.GetString(HomeMissionEnum.RegularTeam));
				}
				else
				{
					hm.mo.confirmTeamLabel.text = string.Format(go.homeStringList.GetString(HomeMissionEnum.ReserveTeam));
				}

				hm.mo.deckWindow.DungeonId = go.dungeonIndex;
				hm.mo.treasureHunterReserveDeckWindow.DungeonId = go.dungeonIndex;
				hm.mo.treasureHunterData.FriendSprite.SetActive(false);
			}
			else
			{
				// The team index starts at 0, so it is shown plus one.
				hm.mo.confirmTeamLabel.text = string.Format(go.homeStringList.GetString(HomeMissionEnum.Team), go.playerInfo.teamIndex + 1);
				hm.mo.deckWindow.teamIndex = go.playerInfo.teamIndex;
				hm.mo.treasureHunterData.FriendSprite.SetActive(true);
			}
			
			// store deck when back
			if (hm.isStoreDeck)
			{
				hm.editDeckType = HomeCRL.DeckType.Mission;
				hm.StoreDeck();
			}

			// update team markers
			if(!isRegularTeam)
			{
				// All markers are set to empty first, then the current team's marker is filled.
				// go.playerInfo.teamIndex must be less than the number of markers made in the
				// constructor.
				int teamCount = go.playerInfo.teamCount;
				for (int i = 0; i < teamCount; ++i)
				{
					hm.mo.teamMarkerSprites[i].spriteName = "MarkerEmpty";
				}
				hm.mo.teamMarkerSprites[go.playerInfo.teamIndex].spriteName = "Marker";
			}
		}
	}
	#endregion PageMissionConfirm
}
