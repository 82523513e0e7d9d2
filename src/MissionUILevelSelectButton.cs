/*
 * Shows or hides the difficulty button on the mission screen from unlock state and the open
 * dungeon type.
 */
using UnityEngine;

public class MissionUILevelSelectButton : MonoBehaviour
{
	[SerializeField]
	private GameObject m_buttonParent;
	[SerializeField]
	private UISprite m_buttonSprite;
	[SerializeField]
	private TweenScale m_buttonTween;
	[SerializeField]
	private BoxCollider m_buttonCollider;
	
	private string[] m_buttonSpriteNames = new string[]{"Mission_Button", "Mission_Button", "Mission_Button", "Mission_Button2"};
	
	private void Start ()
	{
	}
	
	
	public void SetDungeonType(int openDungeonType)
	{
		// During the tutorial the button stays greyed out, and the rest of the checks are skipped.
		if(TutorialController.instance.isTutorial)
		{
			this.DisableButton();
			return;
		}

		GlobalObject go = GlobalObject.instance as GlobalObject;
		// The button hides unless both info sources report Hard open and entry 3 of dungeonInfo
		// has items.
		if(!go.missionInfo.IsOpen(DungeonInfo.Type.Hard) || !go.dungeonInfo.IsOpen(DungeonInfo.Type.Hard))
		{
			this.OnHide();
		}
		else if(go.dungeonInfo[3].Length <= 0)
		{
			this.OnHide();
		}
		else
		{
			switch((HomeManager.DungeonType)openDungeonType)
			{
				case HomeManager.DungeonType.Quest:
				case HomeManager.DungeonType.HardQuest:
					this.EnableButton();
					break;
				case HomeManager.DungeonType.Event:
				case HomeManager.DungeonType.Arena:
				default:
					this.DisableButton();
					break;
			}
			
			// openDungeonType indexes the four sprite names, so it must be between 0 and 3.
			m_buttonSprite.spriteName = m_buttonSpriteNames[openDungeonType];
		}
	}
	
	
	public void EnableButton()
	{
		m_buttonCollider.enabled = true;
		m_buttonSprite.color = Color.white;
		// Clearing onFinished stops a pending show or hide callback from toggling the collider
		// later.
		m_buttonTween.onFinished = null;
	}
	
	
	public void OnShow()
	{
		// The collider turns on only when the tween finishes, through OnShowCallback.
		m_buttonTween.gameObject.SetActive(true);
		m_buttonTween.onFinished = OnShowCallback;
		m_buttonTween.Play(true);
	}
	
	
	private void OnShowCallback(UITweener tweener)
	{
		m_buttonCollider.enabled = true;
	}
	
	
	public void DisableButton()
	{
		m_buttonCollider.enabled = false;
		m_buttonSprite.color = Color.gray;
		m_buttonTween.onFinished = null;
	}
	
	
	public void OnHide()
	{
		m_buttonCollider.enabled = false;
		m_buttonTween.onFinished = OnHideCallback;
		// Plays the tween in reverse, then deactivates the tween's object when it finishes.
		m_buttonTween.Play(false);
	}
	
	
	private void OnHideCallback(UITweener tweener)
	{
		tweener.gameObject.SetActive(false);
	}
}
