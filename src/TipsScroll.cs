/*
 * Shows tips in turn each time the object is pressed, taking the current index from the marker
 * bar.
 */
using UnityEngine;

public class TipsScroll : MonoBehaviour{

	[SerializeField]
	private UITexture[]	obj;

	[SerializeField]
	private	UILabel	title;
	[SerializeField]
	private	UILabel info;

	[SerializeField]
	private	Tips	tips;

	[SerializeField]
	private VirtualResolution vr;

	[SerializeField]
	private TipsMarker marker;

	private Vector2		startPosition;
	private	int		objNum;

	private Vector3	mousePosition;


    // Use this for initialization
    void Start () {
    }
    // Update is called once per frame
    void Update () {

    }

    void OnPress(bool isDown){
    	if(isDown){
    		// The marker advances before the tip is read, so each press shows the tip after the
    		// current one, and a press on the last tip wraps back to the first.
    		marker.GoNext();
    		obj[0].mainTexture	= tips.tips[marker.nowTipNum].texture;
    		title.text			= tips.tips[marker.nowTipNum].titleLabel;
    		info.text			= tips.tips[marker.nowTipNum].infoLabel;

    	}
    }

    void	SetSubObj(){


    }
    void ChangeObj(){
    }

    UITexture	mainObj{
    	get{
    		// The parity of objNum picks which of the first two textures is the main one and which
    		// is the sub.
    		return obj[objNum % 2];
    	}
    }
    UITexture	subObj{
    	get{
    		return obj[(objNum+1) % 2];
    	}
    }

}
