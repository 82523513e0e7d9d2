/*
 * Records environment checks as bit flags. CheckHack runs each requested check (rooted device,
 * genuine check unavailable) and sets its bit on a hit. GetHack reports those bits, and OnSend and
 * CheckSend keep a separate sent bit.
 */
using UnityEngine;
using System;

public class HackData
{
	[Flags]
	public enum Hack {
		Device = (1<<0),
		Rom = (1<<1),

		Default = Device,
	}

	[Flags]
	private enum HackFlag {
		Device = (1<<0),
		Rom = (1<<1),
		Send = (1<<31),
	}

	public HackData()
	{ }
	
	private Hack HackParam { get; set;}
	public void CheckHack(Hack hack = Hack.Device)
	{
		foreach (HackFlag item in Enum.GetValues(typeof(HackFlag))) {
			// Runs every HackFlag whose bit is in the request; Send's bit 31 makes the int
			// negative, so the AND is never above zero and Send is never run as a check.
			if ((((int)item) & ((int)hack)) > 0) {
				CheckHack(item);
			}
		}
	}

	private void CheckHack(HackFlag hack)
	{
		bool isHack = false;
		switch (hack) {
		case HackFlag.Device:
			isHack = DeviceOptions.isRootDevice();
			break;
		case HackFlag.Rom:
			isHack = !Application.genuineCheckAvailable;
			break;
		}
		if (isHack) {
			SetHack(hack);
		}
	}

	public int GetHack()
	{
		// Masking with int.MaxValue clears bit 31, so the Send flag never shows; for example
		// Device, Rom and Send together give 3.
		return ((((int)HackParam) & int.MaxValue));
	}

	private void SetHack(HackFlag hack)
	{
		SetHack((Hack)hack);
	}
	private void SetHack(Hack hack)
	{
		HackParam |= hack;
	}
	
	private bool IsHack(HackFlag hack)
	{
		return IsHack((Hack)hack);
	}
	private bool IsHack(Hack hack)
	{
		return (((int)hack) & ((int)HackParam)) != 0;
	}

	public bool CheckSend()
	{
		return IsHack(HackFlag.Send);
	}
	public void OnSend()
	{
		SetHack(HackFlag.Send);
	}
}
