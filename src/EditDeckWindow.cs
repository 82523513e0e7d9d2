/*
 * Shows one team of the deck editor in a row of DeckUnitController slots. SetMode picks the
 * mission or arena EditDeckController and layout, and assigning teamIndex fills the slots from
 * that controller. UpdateDoubleFrame shows frames for double characters in the first two slots,
 * and the other methods forward display changes to every slot.
 */
using System;
using UnityEngine;
using static HomeCRL;

public class EditDeckWindow : MonoBehaviour {
	
	public DeckUnitController[] units;
	
	public GameObject combiSheet;
	
	public GameObject doubleFrame1;
	
	public GameObject doubleFrame2;
	
	public UILabel teamLabel;
	
	public Tween tween;
	
	public UIPanel panel;
	
	private EditDeckController editDeckController;
	
	private int _teamIndex = -1;

	public int teamIndex {
		get {
			return _teamIndex;
		}
		// Reassigning the same index does nothing; ResetTeamIndex sets -1 so the next assignment
		// of any valid index refills the slots.
		set {
			if (_teamIndex != value) {
				_teamIndex = value;
				UpdateAll();
			}
		}
	}
	
	public void ResetTeamIndex() {
		_teamIndex = -1;
	}

	/// <summary>
	/// Switching controllers resets the slots to Param mode and forgets the team index; the combi
	/// sheet layout is applied on every call.
	/// </summary>
	public void SetMode(EditDeckController editDeckController) {
		if (this.editDeckController != editDeckController) {
			Initialize();
			this.editDeckController = editDeckController;
			ResetTeamIndex();
		}
		ApplyLayout();
	}
	
	private void ApplyLayout() {
		switch(editDeckController.DeckType){
		case DeckType.Mission:
			combiSheet.SetActive(true);
			break;
		case DeckType.Arena:
			combiSheet.SetActive(false);
			break;
		}
	}
	
	public void Initialize() {
		for (int i = 0; i < units.Length; i++) {
			units[i].InitMode(DeckUnitController.Mode.Param);
		}
	}
	
	public void ChangeDisp() {
		for (int i = 0; i < units.Length; i++) {
			units[i].UpdateMode();
		}
	}
	
	public void ChangeParam() {
		for (int i = 0; i < units.Length; i++) {
			units[i].ChangeParam();
		}
	}
	
	public void ChangeConfig(HomeManager.PageEditDeck.Config config) {
		for (int i = 0; i < units.Length; i++) {
			units[i].ChangeConfig(config);
		}
	}
	
	public void ChangeDisp(Action callback) {
		// The callback runs once the per-slot callbacks have counted down from 2 × units.Length,
		// e.g. 8 calls for 4 slots.
		int cnt = 2 * units.Length;
		for (int i = 0; i < units.Length; i++) {
			units[i].UpdateMode(delegate {
				cnt--;
				if (cnt <= 0) {
					callback();
				}
			});
		}
	}

	public void UpdateAll() {		
		MemberInfo[] members = editDeckController.CreateEditDeck(_teamIndex);

		GlobalObject go = GlobalObject.instance;
		// flg marks slots already filled, so a partner slot filled for a double character main is
		// skipped later. For example, if slot 0 holds such a main with partner index 2, slot 2
		// gets the derived sub member and members[2] is not used.
		bool[] flg = new bool[units.Length];
		for (int i = 0; i < units.Length; i++) {
			flg[i] = false;
		}
		for (int i = 0; i < units.Length; i++) {
			if (flg[i]) {
				continue;
			}
			units[i].SetMember(members[i], i, editDeckController.DeckType);
			flg[i] = true;

			if (members[i] != null) {
				Unit unit = go.GetUnit(members[i].unitId);
				if (unit != null) {
					int pairIndex = go.GetPartnerDeckIndex(i, false);
					if (unit.IsDoubleCharacterMain == true && pairIndex >= 0) {
						MemberInfo subMemberInfo = go.CreateDoubleCharacterSubMemberInfo(members[i], unit);
						units[pairIndex].SetMember(subMemberInfo, pairIndex, editDeckController.DeckType);
						flg[pairIndex] = true;
					}
				}
			}
		}
		UpdateDoubleFrame();
	}

	public void UpdateDoubleFrame() {
		if (editDeckController == null) {
			return;
		}
		MemberInfo[] members = editDeckController.CreateEditDeck(_teamIndex);
		// A frame is active only when its slot, 0 or 1, holds a double character main; missing
		// frame objects are skipped.
		if (doubleFrame1) {
			if (members[0] != null && members[0].IsDoubleCharacterMain()) {
				doubleFrame1.SetActive(true);
			} else {
				doubleFrame1.SetActive(false);
			}
		}
		if (doubleFrame2) {
			if (members[1] != null && members[1].IsDoubleCharacterMain()) {
				doubleFrame2.SetActive(true);
			} else {
				doubleFrame2.SetActive(false);
			}
		}
	}

	public void ResetParamAlpha() {
		for (int i = 0; i < units.Length; i++) {
			units[i].ResetParamAlpha();
		}
	}
}
