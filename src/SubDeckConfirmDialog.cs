/*
 * Confirmation dialog for swapping a sub-deck member, showing a before icon, an after icon and a
 * formatted message. Initialize must run first: it instantiates both icons from a prefab, lays
 * them out on the grid and leaves the dialog inactive. Open fills the icons and the message,
 * stores the yes and no callbacks and tweens the dialog in. In the defender-mismatch case only the
 * after icon is shown, placed at x 120 instead of 240. Closing tweens the dialog out with its
 * colliders disabled, then deactivates the object and runs whichever back callback is stored at
 * that moment.
 */
using System;
using UnityEngine;

public class SubDeckConfirmDialog : MonoBehaviour
{
	[SerializeField]
	protected Tween m_Tween;

	[SerializeField]
	private Transform m_SubDeckIconRoot;

	[SerializeField]
	private UIGrid m_SortDeckIcon;

	[SerializeField]
	private UILabel m_InfoLabel;

	[SerializeField]
	private UILabel m_ChangeLabel;

	private SubDeckIcon m_SubDeckIconBefore;

	private SubDeckIcon m_SubDeckIconAfter;

	[SerializeField]
	private Action m_DecideCallback;

	[SerializeField]
	private Action m_BackCallback;

	private bool m_MissMatch;

	private int m_Count;

	/// <summary>
	/// Open resets m_Count, so on the second LateUpdate after Open the mismatch layout is applied
	/// again, overriding any positions set in between. Later frames only keep counting.
	/// </summary>
	private void LateUpdate()
	{
		this.m_Count++;
		if (this.m_Count == 2)
		{
			if (this.m_MissMatch)
			{
				if (this.m_SubDeckIconBefore)
				{
					this.m_SubDeckIconBefore.gameObject.SetActive(false);
				}
				if (this.m_ChangeLabel)
				{
					this.m_ChangeLabel.gameObject.SetActive(false);
				}
				if (this.m_SubDeckIconAfter)
				{
					this.m_SubDeckIconAfter.transform.localPosition = new Vector3(120f, 0f, 0f);
				}
			}
			else
			{
				if (this.m_SubDeckIconBefore)
				{
					this.m_SubDeckIconBefore.gameObject.SetActive(true);
				}
				if (this.m_ChangeLabel)
				{
					this.m_ChangeLabel.gameObject.SetActive(true);
				}
				if (this.m_SubDeckIconAfter)
				{
					this.m_SubDeckIconAfter.transform.localPosition = new Vector3(240f, 0f, 0f);
				}
			}
		}
	}

	/// <summary>
	/// The object is briefly activated around instantiation and grid repositioning, then hidden
	/// again until Open.
	/// </summary>
	public void Initialize(GameObject selectedPrefab)
	{
		base.gameObject.SetActive(true);
		this.m_SubDeckIconBefore = GameObjectExtension.Instantiate<SubDeckIcon>(selectedPrefab, this.m_SubDeckIconRoot);
		this.m_SubDeckIconAfter = GameObjectExtension.Instantiate<SubDeckIcon>(selectedPrefab, this.m_SubDeckIconRoot);
		this.m_SortDeckIcon.Reposition();
		base.gameObject.SetActive(false);
	}

	public void Open(MemberInfo before, MemberInfo after, Action yesCallback, Action noCallback, bool missMatchDefender)
	{
		this.m_MissMatch = missMatchDefender;
		this.m_Count = 0;
		GlobalObject instance = GlobalObject.instance;
		Unit beforeUnit = null;
		Unit afterUnit = null;
		// Double-character members are resolved through the pair lookup and others through the
		// plain unit lookup. The resolved units supply the names used in the message.
		if (before.IsDoubleCharacterSub())
		{
			beforeUnit = instance.GetPairUnit(before.unitId);
		}
		else
		{
			beforeUnit = instance.GetUnit(before.unitId);
		}
		if (after.IsDoubleCharacterSub())
		{
			afterUnit = instance.GetPairUnit(after.unitId);
		}
		else
		{
			afterUnit = instance.GetUnit(after.unitId);
		}
		// For a double-character before member, the icon uses the unit found by pair id and is
		// marked as not double. The after icon keeps its own double flag.
		if (before.IsDoubleCharacterSub())
		{
			Unit unitFromPairId = instance.GetUnitFromPairId(before.unitId);
			this.m_SubDeckIconBefore.SetCharaType(false, unitFromPairId.id, true);
		}
		else
		{
			this.m_SubDeckIconBefore.SetCharaType(before.IsDoubleCharacterSub(), beforeUnit.id, true);
		}
		this.m_SubDeckIconAfter.SetCharaType(after.IsDoubleCharacterSub(), afterUnit.id, true);
		this.m_SubDeckIconBefore.ForceSetInfo();
		this.m_SubDeckIconAfter.ForceSetInfo();
		string beforeName = beforeUnit.GetName();
		string afterName = afterUnit.GetName();
		// The mismatch message takes only the incoming name. The normal message takes both names,
		// in before-then-after order.
		if (missMatchDefender)
		{
			string text = string.Format(instance.homeStringList.GetString(BattleStringEnum.ChangeConfirm2), afterName);
			this.m_InfoLabel.text = text;
		}
		else
		{
			string text = string.Format(instance.homeStringList.GetString(BattleStringEnum.ChangeConfirm), beforeName, afterName);
			this.m_InfoLabel.text = text;
		}
		this.m_DecideCallback = yesCallback;
		this.m_BackCallback = noCallback;
		if (missMatchDefender)
		{
			this.m_SubDeckIconBefore.gameObject.SetActive(false);
			this.m_ChangeLabel.gameObject.SetActive(false);
			this.m_SubDeckIconAfter.transform.localPosition = new Vector3(120f, 0f, 0f);
		}
		else
		{
			this.m_SubDeckIconBefore.gameObject.SetActive(true);
			this.m_ChangeLabel.gameObject.SetActive(true);
			this.m_SubDeckIconAfter.transform.localPosition = new Vector3(240f, 0f, 0f);
		}
		this.SetOn();
	}

	/// <summary>
	/// Replaces the back callback, so the no callback stored by Open does not run when the dialog
	/// is closed this way. With no argument, nothing runs after the tween out.
	/// </summary>
	public void Close(Action callback = null)
	{
		this.m_BackCallback = callback;
		this.SetOff();
	}

	public Tween tween
	{
		get
		{
			return this.m_Tween;
		}
	}

	protected void SetOn()
	{
		this.SetActiveOn();
		this.tween.isOn = true;
		this.SetCollider(true);
	}

	/// <summary>
	/// Colliders are disabled at once, so nothing can be pressed during the tween out. Deactivation
	/// and the back callback wait for the tween's out callback.
	/// </summary>
	private void SetOff()
	{
		this.tween.isOn = false;
		this.tween.callWhenTweenOut = new Action(this.SetActiveOff);
		this.SetCollider(false);
	}

	private void SetActiveOn()
	{
		base.gameObject.SetActive(true);
	}

	private void SetActiveOff()
	{
		base.gameObject.SetActive(false);
		if (this.m_BackCallback != null)
		{
			this.m_BackCallback();
		}
	}

	private void SetCollider(bool _enabled)
	{
		Collider[] componentsInChildren = base.GetComponentsInChildren<Collider>();
		if (componentsInChildren == null)
		{
			return;
		}
		foreach (Collider collider in componentsInChildren)
		{
			collider.enabled = _enabled;
		}
	}

	/// <summary>
	/// Returns false and does nothing while the dialog is not shown. Otherwise it closes the
	/// dialog, which later runs the stored back callback.
	/// </summary>
	public bool OnInputBackKey()
	{
		if (!this.tween.isOn)
		{
			return false;
		}
		this.OnPressBack();
		return true;
	}

	/// <summary>
	/// Only invokes the decide callback. It does not close the dialog itself.
	/// </summary>
	private void OnPressOk()
	{
		if (this.m_DecideCallback != null)
		{
			this.m_DecideCallback();
		}
	}

	private void OnPressBack()
	{
		this.SetOff();
	}
}
