/*
 * Shows a boss cut-in with the boss texture and a name label that fades in. SetTexture and SetName
 * should be called before Start, because Start applies the texture and Update reads the name every
 * frame. The label is right-aligned against the child sprite named "plate_red".
 */
using UnityEngine;

public class BossCutIn : MonoBehaviour {
	UITexture bossCutinUITexture;
	UILabel word;
	UISlicedSprite mojiParent;

	Texture bossTexture;

	string bossName;
	float fadeTime = 0.0f;
	public void SetTexture(Texture texture){
		bossTexture = texture;
	}
	public void SetName(string name){
		bossName = name;
	}

	// Use this for initialization
	void Start () {



		transform.localPosition += Vector3.back*750;

		bossCutinUITexture = GetComponentInChildren<UITexture> ();
		bossCutinUITexture.material = new Material(Shader.Find ("UnlitPMA/Transparent Colored"));
		bossCutinUITexture.material.mainTexture = bossTexture;

		UISlicedSprite[] uiSlicedSprites = GetComponentsInChildren<UISlicedSprite> ();
		foreach (UISlicedSprite ass in uiSlicedSprites){
			if (ass.gameObject.name == "plate_red") {
				mojiParent = ass;
				break;
			}
		}

		if (Manager.inctance != null) {
			Manager o = Manager.inctance;
			word = o.cutInWordPrefab.Instantiate<UILabel>(transform);

		}
	}
	
	// Update is called once per frame
	void Update () {
		word.transform.localScale = Vector3.one*42*1.1f;
		word.text = bossName;
		Vector2 printedSize = word.font.CalculatePrintedSize (word.text, word.supportEncoding, word.symbolStyle);
		// Scales the printed size to a 12-unit height. For example, a printed size of (200,24)
		// gives aa = 0.5, so the text shifts 100 units left and ends at plate x + 180.
		float aa = 12 / printedSize.y;

		Vector3 printPos = mojiParent.transform.localPosition;
		printPos += Vector3.right * 180;

		printPos += Vector3.up * 15;



		printPos -= Vector3.right * printedSize.x*aa;

		printPos += Vector3.back * 1;

		word.transform.localPosition = printPos;

		float fAppearTime = 1.5f;
		float fZenbuShowTime = 2f;

		// Hidden for the first 1.5 s, then alpha rises linearly to 1 at 2 s (0.5 at 1.75 s), and
		// after that the label takes the plate's colour.
		if (fadeTime < fAppearTime) {
			word.color = new Color (0, 0, 0, 0);
		} else if(fadeTime < fZenbuShowTime) {
			word.color = new Color (1f,1,1,(fadeTime-fAppearTime)/(fZenbuShowTime-fAppearTime) );

		}else{
			word.color = mojiParent.color;
		}

		fadeTime += Time.deltaTime;
	}
}
