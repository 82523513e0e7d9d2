/*
 * Shows a non-negative integer as a row of digit sprites from an atlas, with an optional label
 * kept to the left of the first digit. Setting number or pivot marks the display dirty.
 * UpdateSprite is run by the number setter and by Update each frame, but it redraws only while the
 * display is dirty. After a redraw, UpdatePosition lays out the visible sprites by pivot.
 */
using UnityEngine;using System.Collections.Generic;public class ArenaSpriteNumber:MonoBehaviour{public UIAtlas spriteAtlas;public Transform spritePool;GameObject firstgameobj; float old_x;
[SerializeField]
UILabel mLabel;[SerializeField,HideInInspector]Pivot _pivot;bool mUpdate = false,mDisplay = false;[SerializeField,HideInInspector]int _number = 0;public string[] spriteName0to9 = new string[10];public float space = -18f;List<int> mListNumber = new List<int>();List<UISprite> mListSprite = new List<UISprite>();
public enum Pivot {TopLeft,Top,TopRight,Left,Center,Right,BottomLeft,Bottom,BottomRight,}
public Pivot pivot{get{return _pivot;}set{if(_pivot != value){_pivot = value;mUpdate = true;}}}
bool isTop{get{return _pivot == Pivot.TopLeft || _pivot == Pivot.Top || _pivot == Pivot.TopRight;}}
bool isBottom{get{return _pivot == Pivot.BottomLeft || _pivot == Pivot.Bottom || _pivot == Pivot.BottomRight;}}
bool isLeft{get{return _pivot == Pivot.TopLeft || _pivot == Pivot.Left || _pivot == Pivot.BottomLeft;}}
bool isRight{get{return _pivot == Pivot.TopRight || _pivot == Pivot.Right || _pivot == Pivot.BottomRight;}}
/// <summary>
/// A negative value hides the digits and label and stores 0. The check also fires when only
/// visibility changes, so setting 0 after -1 still redraws.
/// </summary>
public int number{get{return _number;}set{if(_number != value || (value >= 0) != mDisplay){if(value >= 0){_number = value;mDisplay = true;}else{_number = 0;mDisplay = false;}mUpdate = true;UpdateSprite();}}}
void Start(){mUpdate = true;mDisplay = true;}
void Update(){UpdateSprite();}
/// <summary>
/// Digits are inserted at the front, so 305 gives [3,0,5] and 0 gives [0]. Sprites are added under
/// spritePool but never removed, and surplus ones left over from a longer earlier number are faded
/// to alpha 0.
/// </summary>
void UpdateSprite(){if(mUpdate){mUpdate = false;if(mDisplay){var work = _number;mListNumber.Clear();do{mListNumber.Insert(0,work%10);work /= 10;}while(work > 0);while(mListSprite.Count < mListNumber.Count){var goSprite = new GameObject("Number",typeof(UISprite));if(firstgameobj == null){firstgameobj = goSprite;}goSprite.transform.parent = spritePool.transform;mListSprite.Add(goSprite.GetComponent<UISprite>());}if(mLabel != null){mLabel.gameObject.SetActive(true);}for(var i = 0;i < mListSprite.Count;++i){var sprite = mListSprite[i];if(sprite != null){if(i < mListNumber.Count){var sp = spriteAtlas.GetSprite(spriteName0to9[mListNumber[i]]);sprite.atlas = spriteAtlas;sprite.spriteName = sp.name;sprite.transform.localScale = new Vector3(sp.outer.width,sp.outer.height,1);sprite.alpha = 1;}else{sprite.alpha = 0;}}}}else{for(var i = 0;i < mListSprite.Count;++i){var sprite = mListSprite[i];if(sprite != null){sprite.alpha = 0;}}if(mLabel != null){mLabel.gameObject.SetActive(false);}}UpdatePosition();
if(mLabel != null && firstgameobj != null){
var tmp = firstgameobj.transform.localPosition.x-40;
if( old_x != tmp ){
mLabel.transform.localPosition = new Vector3(tmp,15.0f,-20.0f);
}
old_x = tmp;
}
}}
void UpdatePosition(){
// Two digits 30 wide with space -18 give a width of 24, so Center starts at x -12 and Right at x
// -24. Top moves each digit down by half its height, and Bottom moves it up by the same amount.
float addX;float width = 0;foreach(var sprite in mListSprite){if(sprite.alpha > 0){width += sprite.transform.localScale.x+space;}}if(isLeft){addX = 0;}else if(isRight){addX = -width;}else{addX = -width * 0.5f;}float x = 0;float y;foreach(var sprite in mListSprite){if(sprite.alpha > 0){if(isTop){y = sprite.transform.localScale.y * -0.5f;}else if(isBottom){y = sprite.transform.localScale.y * 0.5f;}else{y = 0;}sprite.transform.localPosition = new Vector3(addX+x,y,0);x += sprite.transform.localScale.x+space;}}}}
