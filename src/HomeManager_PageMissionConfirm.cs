/*
 * Runs the mission confirm page. Each frame it keeps the deck windows active only while their
 * tweens run, hides the treasure-hunter controls in plain Confirm mode, and picks the page-toggle
 * sprite from the current and previous transit modes. A horizontal flick either switches between
 * the treasure-hunter regular and reserve decks or steps the selected team. ChangeTeam then starts
 * the outgoing slide and sets swapDelay, and Update counts that delay down and starts the incoming
 * slide. The reserve icon grid is built the first time its window is visible. A second page class
 * is on only in Confirm mode.
 */
using UnityEngine;

public partial class HomeManager : CYSAREX.Singleton<HomeManager>
{
	public partial class PageMissionConfirm : Home.PageBase
	{
		public override void Update()
		{
			base.Update();

			// Each window's root stays active only while its tween is alive, so a finished
			// slide-out also deactivates the window.
			SetActive(hm.mo.deckWindow.panel.gameObject, hm.mo.deckWindow.tween.isAlive);
			SetActive(hm.mo.deckWindowOut.panel.gameObject, hm.mo.deckWindowOut.tween.isAlive);
			SetActive(hm.mo.treasureHunterReserveDeckWindow.panel.gameObject, hm.mo.treasureHunterReserveDeckWindow.tween.isAlive);
			// Reserve icons are created here rather than up front. ReserveDynamicObjectLoad does
			// nothing once reserveIcon exists.
			if(hm.mo.treasureHunterReserveDeckWindow.panel.gameObject.activeSelf) {
				ReserveDynamicObjectLoad();
			}
			SetActive(hm.mo.treasureHunterData.TreasureHunterTitle, !(go.transitMode == TransitMode.Confirm));
			SetActive(hm.mo.treasureHunterData.ChangeDisplayButton, !(go.transitMode == TransitMode.Confirm));
			SetActive(hm.mo.treasureHunterData.TogetherButton, !(go.transitMode == TransitMode.Confirm));

			{
				// The local shares its name with the TransitMode type, and TransitMode.X below
				// still names the enum members. Overlay modes such as unit view, aura book,
				// generic dialog and to-game keep the sprite of the hunter page that was open
				// before them, read from previousTransitMode.
				var TransitMode = go.transitMode;
				var previous = CYSAREX.Singleton<HomeManager>.Instance.previousTransitMode;

				// Shows the switch-to-reserve sprite on the regular hunter page and on overlays
				// opened from it.
				hm.mo.treasureHunterData.ChangeDisplayToReserveSprite.enabled = (
					(TransitMode == TransitMode.TreasureHunterConfirm) ||
					(
						(
							(TransitMode == TransitMode.ViewUnit) ||
							(TransitMode == TransitMode.ViewAuraBook) ||
							(TransitMode == TransitMode.GenericConfirmDialog) ||
							(TransitMode == TransitMode.ToGame)
						) &&
						(previous == TransitMode.TreasureHunterConfirm)
					)
				);
				// Shows the switch-to-regular sprite on the reserve hunter page and on overlays
				// opened from it.
				hm.mo.treasureHunterData.ChangeDisplayToRegularSprite.enabled = (
					(TransitMode == TransitMode.TreasureHunterReserveConfirm) ||
					(
						(
							(TransitMode == TransitMode.ViewUnit) ||
							(TransitMode == TransitMode.ViewAuraBook) ||
							(TransitMode == TransitMode.GenericConfirmDialog) ||
							(TransitMode == TransitMode.ToGame)
						) &&
						(previous == TransitMode.TreasureHunterReserveConfirm)
					)
				);
			}

			if(!isAlivePanel) {
				return;
			}

			if(isOnChanged) {
				// The regular deck window turns on whenever the page is on and the mode is not the
				// reserve confirm. The reserve window turns on only in the reserve confirm mode,
				// so only one of the two slides in.
				hm.mo.deckWindow.tween.isOn = isOn && ((go.transitMode == TransitMode.TreasureHunterConfirm) || !(go.transitMode == TransitMode.TreasureHunterReserveConfirm));
				hm.mo.treasureHunterReserveDeckWindow.tween.isOn = isOn && (go.transitMode == TransitMode.TreasureHunterReserveConfirm);
			}

			// ChangeTeam sets swapDelay to 2, and zero means no swap is pending. The pre-decrement
			// fires the slide-in on the second Update afterwards, after the outgoing tween and
			// transit have started.
			if(swapDelay > 0 && --swapDelay == 0) {
				if(go.transitMode == TransitMode.TreasureHunterConfirm) {
					Start();
					hm.mo.deckWindow.GetComponent<Tween>().SetStartIn(inType);
				} else if(go.transitMode == TransitMode.TreasureHunterReserveConfirm) {
					// Unlike the other two branches, the reserve window slides in without calling
					// Start().
					hm.mo.treasureHunterReserveDeckWindow.GetComponent<Tween>().SetStartIn(inType);
				} else {
					Start();
					hm.mo.deckWindow.GetComponent<Tween>().SetStartIn(inType);
				}
			}
		}

		public override void Flick(Dir dir)
		{
			base.Flick(dir);
			if(isOn) {
				// The tutorial can lock deck selection, and then flicks are ignored.
				if (TutorialController.isReady && TutorialController.instance.homeConfig.dungeon.disableDeckSelect) {
					return;
				}
				// Left maps to -1 and Right to +1. Any other direction gives 0 and is ignored.
				var cd = dir == Dir.Left ? -1 : (dir == Dir.Right ? 1 : 0);
				if(cd != 0) {
					if((go.transitMode == TransitMode.TreasureHunterConfirm) || (go.transitMode == TransitMode.TreasureHunterReserveConfirm)) {
						go.InputArrowRight = (dir == Dir.Right);
					} else {
						// The index wraps around. With teamCount 5 and index 0, a Right flick
						// gives (0-1+5)%5 = 4 and a Left flick gives 1.
						go.playerInfo.teamIndex = (go.playerInfo.teamIndex - cd + go.playerInfo.teamCount) % go.playerInfo.teamCount;
					}
					ChangeTeam();
				}
			}
		}

		/// <summary>
		/// Picks the sneak check for treasure-hunter decks or for regular mission decks and passes
		/// the result, with the mode, to the progress button.
		/// </summary>
		void ResetSneak()
		{
			var isHunterMissionMode = (go.transitMode == TransitMode.TreasureHunterConfirm || go.transitMode == TransitMode.TreasureHunterReserveConfirm);
			var isSneak = isHunterMissionMode ?
				hm.CheckDeckSneakTreasureHunter() :
				hm.CheckDeckSneakMission();
			hm.mo.progressButton.SetSneak(isSneak, isHunterMissionMode);
		}

		void UpdateSneak()
		{
			// Sneak state is refreshed only for limited dungeons.
			if (go.DungeonLimited.IsLimited()) {
				ResetSneak();
			}
		}

		/// <summary>
		/// Fills the aura book panel with the player's aura book and the stage chosen by the
		/// current battle type and dungeon and stage indices.
		/// </summary>
		void ResetAuraBook()
		{
			StageInfo stage = go.GetStageInfo(go.playerInfo.battleType, go.dungeonTypeIndex, go.dungeonIndex, go.stageIndex);
			hm.mo.auraBookInfoConfirm.SetAuraBookInfo(go.playerInfo.auraBookInfo);
			hm.mo.auraBookInfoConfirm.SetStageData(stage);
		}

		public void ChangeTeam()
		{
			// In treasure-hunter modes a flick leaves teamIndex alone. It swaps between the
			// regular and reserve pages, sliding in the flick's direction.
			if((go.transitMode == TransitMode.TreasureHunterConfirm) || (go.transitMode == TransitMode.TreasureHunterReserveConfirm)) {
				if(go.InputArrowRight) {
					outType = Tween.Type.Right;
					inType = Tween.Type.Left;
				} else {
					outType = Tween.Type.Left;
					inType = Tween.Type.Right;
				}
				hm.transitFrame = 15;
				// RegularPageDisp flips together with the transit below, so it follows which
				// hunter page is showing.
				go.RegularPageDisp = !go.RegularPageDisp;

				if(go.transitMode == TransitMode.TreasureHunterConfirm) {
					hm.TransitTo(TransitMode.TreasureHunterReserveConfirm);
					hm.mo.deckWindow.GetComponent<Tween>().SetStartOut(outType);
				} else if(go.transitMode == TransitMode.TreasureHunterReserveConfirm) {
					hm.TransitTo(TransitMode.TreasureHunterConfirm);
					hm.mo.treasureHunterReserveDeckWindow.GetComponent<Tween>().SetStartOut(outType);
				}

				hm.telop.SetMessage(GetMessage());

				swapDelay = 2;
			} else {
				UpdateSneak();
				// cd is the forward distance from the displayed team to the newly selected one,
				// and a distance above half the team count is treated as a backward step. With 5
				// teams, displayed 0 and selected 4, cd is 4 > 2.5, so the old deck slides out
				// right and the new one comes in from the left.
				var cd = (go.playerInfo.teamIndex - hm.mo.deckWindow.teamIndex + go.playerInfo.teamCount) % go.playerInfo.teamCount;
				if(cd > go.playerInfo.teamCount * 0.5f) {
					outType = Tween.Type.Right;
					inType = Tween.Type.Left;
				} else {
					outType = Tween.Type.Left;
					inType = Tween.Type.Right;
				}
				hm.transitFrame = 15;
				// deckWindowOut takes the old team index so that it can animate away while
				// deckWindow later slides in from inType.
				hm.mo.deckWindowOut.teamIndex = hm.mo.deckWindow.teamIndex;
				hm.mo.deckWindowOut.GetComponent<Tween>().SetStartOut(outType);
				swapDelay = 2;
			}
		}

		public void ReserveDynamicObjectLoad() {
			// Builds the icons only once.
			if(reserveIcon == null) {
				var targetPanel = hm.treasureHunterReservePanel;
				var reserveNum = WAIT_DECK_NUM;
				reserveIcon = new TreasureHunterReserveIcon[reserveNum];
				for(var i = 0; i < reserveNum; i++) {
					// Icons are laid out six per row, 102 apart, with rows going down. For
					// example, i = 7 is placed at (163, -52).
					var position = new Vector3(61 + (i % 6 * 102), 50 - (i / 6 * 102), 0);
					var scale = new Vector3(0.9f, 0.9f, 0.9f);
					reserveIcon[i] = hm.treasureHunterReserveUnitPrefab.Instantiate<TreasureHunterReserveIcon>(targetPanel.objectRoot, position, scale);
					foreach(var button in reserveIcon[i].unit.GetComponents<UIButtonMessage>()) {
						button.target = hm.gameObject;
					}
					// Each icon's unit also goes into the treasure deck window's member slot of
					// the same index before UpdateReserveMember runs.
					hm.treasureDeckWindow.memberUnits[i] = reserveIcon[i].unit;
				}
				hm.treasureDeckWindow.UpdateReserveMember();
			}
		}
	}

	/// <summary>
	/// A page that is on only in Confirm mode and sets isOverrideScrollView to false.
	/// </summary>
	public class PageMissionConfirmDeckWindow : Home.PageBase
	{
		public PageMissionConfirmDeckWindow(HomeManager hm, Transform root) : base(hm, root)
		{
			isOverrideScrollView = false;
		}
		public override bool isOnTransitMode(TransitMode transitMode)
		{
			return transitMode == TransitMode.Confirm;
		}
	}
}
