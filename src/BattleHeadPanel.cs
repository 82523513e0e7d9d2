/*
 * Shows the arena ticket count as full or empty icons and, when tickets are not full, a countdown
 * taken from the player's ticket refresh.
 */
using UnityEngine;

public class BattleHeadPanel : MonoBehaviour
{
	[SerializeField] private UILabel	m_TicketAtoLabel	= null;
	[SerializeField] private UILabel	m_TicketTimeLabel	= null;

	[SerializeField] private UILabel	m_TicketName		= null;
	[SerializeField] private UISprite[]	m_TicketSprites		= null;

	[SerializeField] private Tween m_Tween = null;

	public bool IsEnable
	{
		get
		{
			return gameObject.activeSelf;
		}
		set
		{
			gameObject.SetActive(value);
		}
	}

	public void SetEnable (bool isEnable)
	{
		// Skipping an unchanged state avoids restarting the tween.
		if (IsEnable == isEnable)
			return;

		IsEnable = isEnable;
		if (m_Tween)
			m_Tween.isOn = isEnable;
	}

	int	m_ModeFrame;

	private void Update ()
	{
		GlobalObject go = GlobalObject.instance;

		if (go.IsMaxArenaTicket())
		{
			m_TicketAtoLabel.enabled = false;
			m_TicketTimeLabel.enabled = false;
		}
		else
		{
			m_TicketAtoLabel.enabled = true;
			m_TicketTimeLabel.enabled = true;

			int sec = go.playerInfo.UpdateArenaTicket();

			// Seconds become m:ss, for example 125 gives "2:05" and 42 gives "0:42".
			if (sec >= 60)
				  m_TicketTimeLabel.text = string.Format("{0}:{1:D2}", sec / 60, sec % 60);
			   else m_TicketTimeLabel.text = string.Format("0:{0:D2}", sec);
		}

		// Capped by both the sprite array and the ticket maximum. Icons below the current ticket
		// count show as full.
		int length = Mathf.Min(m_TicketSprites.Length, PlayerInfo.MAX_ARENA_TICKET);
		for (int i = 0; i < length; ++i)
		{
			m_TicketSprites[i].spriteName =
				i >= go.playerInfo.arenaTicket
				? "TicketSmallEmpty"
				: "TicketSmall";
		}
	}
}
