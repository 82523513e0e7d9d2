/*
 * Turns all listed child objects on or off at once, then hides the birthday-notification parts and
 * shows the policy button with its localized label.
 */
using UnityEngine;
using System.Collections.Generic;

public class EulaWindow : MonoBehaviour
{
	public                  GameObject       birthdayOff     = null;
	public                  GameObject       birthdayNotLabel = null;
	public List<GameObject>            mChild = new List<GameObject>();
	
	public                 GameObject       policyButton    = null;
	public                 UILabel          policyButtonLabel = null;
	
	/// <summary>
	/// The birthday and policy steps run whatever _active is. They are skipped only when both
	/// birthday objects are unassigned, and the policy part runs only when policyButton is
	/// assigned.
	/// </summary>
	public void activeChilds( bool _active = true ){
		int childCount = mChild.Count;

		for (int i = 0; i < childCount; i++){
			mChild[i].SetActive(_active);
		}
		//誕生日通知設定
		if(null == birthdayOff && null == birthdayNotLabel){
			return;
		}
		
		birthdayOff.SetActive( false );
		birthdayNotLabel.SetActive( false );
		if(policyButton){
			policyButton.SetActive(true);
			policyButtonLabel.text = GlobalObject.instance.homeStringList.GetString( HomeMenuEnum.Title_PolicyButtonLabel );
		}
	}
}
