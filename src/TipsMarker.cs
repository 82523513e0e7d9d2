/*
 * Draws a row of markers centred on the object, one per tip, and one highlighted marker that moves
 * to the current tip. Start must run before GoNext or GoPrevious, because they move the marker it
 * creates.
 */
using System;
using UnityEngine;

public class TipsMarker : MonoBehaviour{

	[SerializeField]
	private Tips	tips;

	[SerializeField]
	private UISprite	marker;

	private UISprite	mainMarker;

	[NonSerialized]
	public int	tipNum;
	private float firstMarker;

	private int distance = 40;
    // Use this for initialization
    void Start ()
    {
        // This centres the row. With 3 tips, (3 - 1) * 40 / 2 = 40, so the markers sit at x = -40,
        // 0 and 40.
        firstMarker = (tips.tips.Count-1) * distance / 2 * -1;
        for(int i = 0; i < tips.tips.Count; ++i){
        	CreateMarker(i);
        }
        mainMarker = CreateMarker(0);

        mainMarker.spriteName = "Marker";

        Vector3	pos = mainMarker.transform.localPosition;
        // A z of -2 puts the highlighted marker in front of the others, which sit at -1.
        pos.z = -2f;
        mainMarker.transform.localPosition = pos;
    }
	private UISprite	CreateMarker(int num){
		UISprite	newOne = GameObject.Instantiate(marker) as UISprite;

		newOne.transform.parent = this.gameObject.transform;
		newOne.transform.localPosition = new Vector3(firstMarker + distance * num, 0, -1);
		newOne.transform.localScale = new Vector3(32,32, 1);
		return newOne;
	}
	public void	GoPrevious(){

		--tipNum;
		if(tipNum < 0){
			// Stepping back from the first tip wraps to the last one, and GoNext wraps from the
			// last tip to the first.
			tipNum = tipMax - 1;
		}

		SetPosition();
	}
	public void	GoNext(){
		++tipNum;
		if(tipNum >= tipMax){
			tipNum = 0;
		}
		SetPosition();
	}
	private void	SetPosition(){
		Vector3	pos = mainMarker.transform.localPosition;
		pos.x = firstMarker + distance * tipNum;
		mainMarker.transform.localPosition = pos;
	}
	private int	tipMax{
		get{
			return tips.tips.Count;
		}
	}
	public int	nowTipNum{
		get{
			return	tipNum;
		}
	}

}
