/*
 * Shows story dialogue as one UILabel per character, faded in one after another. Process finds the
 * text keyframe for the player's time and sets player.talkNextFrame a frame before a keyframe. On
 * the keyframe's own frame it resolves the speaker and rebuilds the labels. TextParser turns
 * bracketed color and replace commands into per-character colors, which the rebuild lays out in
 * lines. Each callback advances fadeFrame, which drives label alpha, the reading cursor and
 * isDone.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class StoryEventTextPlayer : MonoBehaviour, IStoryEventPlayer
{
	public class TextParser
	{
		public class TextInfo
		{
			public	string		text;
			public	Color		color;

			public string GetRichText()
			{
				// Wraps the character in a rich-text color tag built from the color's ToRGBString
				// text.
				return "<color=#" + color.ToRGBString() + ">" + text + "</color>";
			}
		}

		public	List<TextInfo>	textInfoList	= new List<TextInfo>();

		private	Color		color;

		public void Init( Color startColor )
		{
			this.color = startColor;
		}

		// text で指定された
		#region Parse
		// 戻り値は、
		// 		「無色で全文字が出た時に予測される、文字の並び順」
		// の順に ( text:[color:red]ア[color:end]罵, color:(無, 赤, 無) の UILabel データ が並ぶ
		public List<TextInfo> Parse( string text )
		{
			List<TextInfo>	result	= new List<TextInfo>();

			Color			newColor	= this.color;

			// Each pass of this loop adds exactly one entry: it first consumes any commands at i,
			// then records the character now at i. Example: "a[color:red]b" gives a in the start
			// color and b in red, because the nine-character command plus its brackets moves i
			// from 1 to 12.
			for ( int i=0; i < text.Length; ++i )
			{
				bool	endCommandTouch = false;
				while( text[i] == '[' )
				{
					endCommandTouch = false;
					int j;
					// Scans forward for a closing bracket; if there is none, the '[' is kept as an
					// ordinary character.
					for( j=i; j < text.Length; ++j ) { if ( text[j] == ']' ) { endCommandTouch = true; break; } }
					if ( endCommandTouch )
					{
						string tempText = text.Substring( i+1, j-i-1 );
						if ( tempText.StartsWith("color:") )
						{
							string colorText = tempText.Substring( "color:".Length, tempText.Length-"color:".Length );
							switch( colorText )
							{
							case "end":		newColor = Color.white;			break;
							case "white":	newColor = Color.white;			break;
							case "black":	newColor = Color.black;			break;
							case "red":		newColor = Color.red;			break;
							case "green":	newColor = Color.green;			break;
							case "blue":	newColor = Color.blue;			break;
							case "yellow":	newColor = Color.yellow;		break;
							case "cyan":	newColor = Color.cyan;			break;
							case "magenta":	newColor = Color.magenta;		break;
							default:
								// Any other parameter must be six hex digits giving red, green and
								// blue in that order, each divided by 255. Other lengths throw
								// here, and non-hex digits make int.Parse throw.
								if ( colorText.Length == 6 )
								{
									newColor	= new Color
									(
										int.Parse( colorText.Substring(0,2), System.Globalization.NumberStyles.HexNumber ) / 255.0f,
										int.Parse( colorText.Substring(2,2), System.Globalization.NumberStyles.HexNumber ) / 255.0f,
										int.Parse( colorText.Substring(4,2), System.Globalization.NumberStyles.HexNumber ) / 255.0f
									);
								}
								else
								{
									throw new System.Exception( "[StoryEventTextPlayer] Colorコマンドのパラメータが不正 : " + colorText );
								}
								break;
							}
							// Skips the command text plus its two brackets, leaving i on the
							// character after ']'.
							i += tempText.Length + 2;
						}
						else if ( tempText.StartsWith("replace:") )
						{
							string replaceKeyword = tempText.Substring( "replace:".Length, tempText.Length-("replace:".Length) );
							string replaceText = string.Empty;
							switch( replaceKeyword )
							{
							case "UserName":
							{
								if ( GlobalObject.instance == null ) replaceText = "(NoName)";
								else if ( string.IsNullOrEmpty(GlobalObject.instance.playerInfo.name) ) replaceText = "(NoName)";
								else replaceText = GlobalObject.instance.playerInfo.name;
								
								const string bgnColor = "[color:ffff00]";
								const string endColor = "[color:end]";
								// The name is wrapped in color commands. They are inserted into
								// the text and, because the while loop re-checks text[i], they are
								// parsed on this same pass.
								replaceText = bgnColor + replaceText + endColor;
								break;
							}
							case "Jewel"		: if ( GlobalObject.instance == null ) replaceText = "999";	  else replaceText = GlobalObject.instance.playerInfo.gem.ToString();			break;
							case "Money":		if ( GlobalObject.instance == null ) replaceText = "999999"; else replaceText = GlobalObject.instance.playerInfo.money.ToString();		break;
							case "FriendPoint": if ( GlobalObject.instance == null ) replaceText = "999999"; else replaceText = GlobalObject.instance.playerInfo.friendPoint.ToString();	break;
							}
							// The replacement is spliced in right after the command, so its
							// characters are emitted as ordinary text. An unknown keyword inserts
							// an empty string, which simply removes the command.
							i += tempText.Length + 2;
							text = text.Insert( i, replaceText );
						}
						else
						{
							// An unrecognised command is not consumed: the loop ends and the '['
							// is emitted as a character.
							endCommandTouch = false;
						}
					}
						
					// A command at the very end of the text leaves i past the end, and that last
					// entry then becomes a single space.
					if ( !endCommandTouch || i >= text.Length ) break;
				}
				
				TextInfo textInfo = new TextInfo();
				textInfo.color	= newColor;
				if ( i < text.Length ) textInfo.text = text[i].ToString();
				else					 textInfo.text = " ";
				
				result.Add(textInfo);
			}
			
			return result;
		}
		#endregion
	}

	#region 地味に便利
	public static class Util
	{
		public static string ColorToScript( Color color )
		{
			string colorText = "ffffff";

			colorText = color.ToRGBString();

			return string.Format("[color:{0}]", colorText);
		}
	}
	#endregion

	public StoryEventPlayer						player;

	public UILabel								uiLabelName;
	public UILabel								uiLabelText;
	public List<UILabel>						uiLabelTextArray	= new List<UILabel>();
	public Transform							textRoot;
	public GameObject							readingCursor;

	public float								fontHeightScale		= 0.75f;		// UILabel.CalculatePrintedSize() した結果は、Byte単位っぽい・・・ data.xml で設定している fontScale をかけても実際のサイズに近くならないので、
																				// 文字の高さ・・・ 0.75 くらいだったら近いかな？
	public int									fadeOffsetPerChar	= 10;
	/// <summary>
	/// Each label starts fading fadeOffsetPerChar frames after the previous one and takes
	/// fadeLengthPerChar frames to become opaque.
	/// </summary>
	public int									fadeLengthPerChar	= 120;

	private string								talkText;
	private string								nameText;
	public int									fadeFrame;

	public StoryEvent.Text.MainKeyframe			lastFocusInfo;

	#region IStoryEventPlayer Implimentation
	/// <summary>
	/// True once the last label is fully shown: with 20 labels, 10 and 120, this happens at
	/// fadeFrame 320.
	/// </summary>
	public bool isDone { get { return ( fadeFrame >= fadeOffsetPerChar * uiLabelTextArray.Count + fadeLengthPerChar ); } }
	public void OnProgress( StoryEventPlayer player )
	{
		this.InternalUpdate();
		fadeFrame++;
	}
	public void OnWait( StoryEventPlayer player )
	{
		this.InternalUpdate();
		fadeFrame++;
	}
	public void OnSkip( StoryEventPlayer player )
	{
		this.InternalUpdate();
		fadeFrame++;
	}
	public void ForceSkip()
	{
		// Jumps straight to the isDone threshold. The cursor needs fadeFrame strictly above it, so
		// the cursor appears only after one more tick.
		fadeFrame = fadeOffsetPerChar * uiLabelTextArray.Count + fadeLengthPerChar;
		this.InternalUpdate();
	}

	void InternalUpdate()
	{
		for( int i=0; i < uiLabelTextArray.Count; i++ )
		{
			// With 10 and 120, label i ramps from 0 to 1 between frames 10i and 10i+120; for
			// example, label 3 at frame 90 has alpha 0.5.
			uiLabelTextArray[i].alpha = Mathf.Clamp01( (float)(fadeFrame - fadeOffsetPerChar * i) / (float)fadeLengthPerChar );
		}
		
		readingCursor.SetActive( ( fadeFrame > fadeOffsetPerChar * uiLabelTextArray.Count + fadeLengthPerChar ) );
	}
	#endregion

	public void Talk( string name, string text )
	{
		RebuildNameLabel( name );
		RebuildTalkLabel( text );
	}
	public void Text( string text )
	{
		RebuildNameLabel( string.Empty );
		RebuildTalkLabel( text );
	}

	void RebuildNameLabel( string text )
	{
		uiLabelName.text		= text;
	}

	void RebuildTalkLabel( string newText )
	{
		fadeFrame		= 0;

		
		//====================
		// クリア
		List<Transform>	removeTransforms		= new List<Transform>();
		for( int i=0; i < textRoot.childCount; i++ ) removeTransforms.Add( textRoot.GetChild(i) );
		// Children are collected first so the indices stay valid. DestroyImmediate removes them
		// now, before the new labels are added under textRoot.
		for( int i=0; i < removeTransforms.Count; i++ ) DestroyImmediate( removeTransforms[i].gameObject );
		uiLabelTextArray.Clear();
		removeTransforms.Clear();


		Color	defaultColor = this.uiLabelText.color;
		
		TextParser parser = new TextParser();
		parser.Init( defaultColor );
		List<TextParser.TextInfo> textInfos = parser.Parse( newText );
		
		// 必要な分の文字色付きUILabelを作成する
		Vector3 localPos = Vector3.zero;
		for( int i=0; i < textInfos.Count; i++ )
		{
			TextParser.TextInfo textInfo = textInfos[i];
			
			// 改行計算をする
			Vector2 size = this.uiLabelText.font.CalculatePrintedSize( textInfo.text.ToString(), this.uiLabelText.supportEncoding, this.uiLabelText.symbolStyle );
			size.x	*= this.uiLabelText.transform.localScale.x;
			size.y	*= this.uiLabelText.transform.localScale.y * this.fontHeightScale;
			
			if ( textInfo.text == "\n" )
			{
				// A newline gets no label: it returns x to 0 and moves down one scaled line
				// height. As a result, uiLabelTextArray and the fade timing count visible
				// characters only.
				localPos	= new Vector3( 0.0f, localPos.y - size.y, 0.0f );
			}
			else
			{
				UILabel textLabel	= Instantiate( this.uiLabelText ) as UILabel;
				this.uiLabelTextArray.Add( textLabel );
				
				textLabel.transform.parent				= textRoot;
				textLabel.transform.localPosition		= localPos;
				textLabel.transform.localScale			= this.uiLabelText.transform.localScale;
				textLabel.text							= textInfo.text;
				textLabel.color							= textInfo.color;
				textLabel.name							= textLabel.name + " - [" + i.ToString("D3") + "]" + textLabel.text;
				
				localPos	+= new Vector3( size.x, 0.0f, 0.0f );
			}
		}
	}

	public bool Process( StoryEventPlayer player, StoryEvent.Text text )
	{
		return Process( player, text, -1 );
	}

	public bool Process( StoryEventPlayer player, StoryEvent.Text text, int characterId )
	{
		bool hitEvent = false;
		StoryEvent.Text.MainEvent me = text.mainEvent;
		
		// もっとも近い時間のKeyFrameを検出する
		int index = me.keyframes.FindBestIndex
			(
				( keyframe ) =>
				{
					// Keyframes before the current time score Int32.MinValue; the rest score zero
					// at player.time and lower the further ahead they are.
					int score = player.time - keyframe.time;
					if ( score > 0 ) score = Int32.MinValue;
					return score;
				},	// 現在の時間以前の場所を検索する
				true
			);
			StoryEvent.Text.MainKeyframe key = null;
		if ( me.keyframes.IsValidIndex(index) ) key = me.keyframes[index];
		else											return hitEvent;
		
		
		// もし、次の文章表示タイミングならば、文字をクリアして文章をFadeを開始する状態にする
		if ( key.time == player.time+1 && player.time != 0 )
		{
			// One frame before the chosen keyframe, except at time 0, the player is flagged to
			// clear for the next line. On the keyframe's own frame, the text is rebuilt instead
			// and true is returned.
			player.talkNextFrame = true;
		}
		// 発言するタイミング
		else if ( key.time == player.time )
		{
			ProcessMain( key, characterId );
			hitEvent = true;
		}
		
		// 次のフレームにカーソル移動が入ることが決まっていたら
		// このフレームで掃除するようにする
		if ( me.keyframes.IsValidIndex( index+1 ) )
		{
			StoryEvent.Text.MainKeyframe nextKey = me.keyframes[index+1];
			// The keyframe after the chosen one also sets the flag when it is one frame away.
			if ( nextKey.time == player.time+1 )
			{
				player.talkNextFrame = true;
			}
		}
		return hitEvent;
	}

	void ProcessMain( StoryEvent.Text.MainKeyframe key, int characterId )
	{
		if ( key == null ) return;

		// The keyframe's own name wins. A character name is used only when it is empty and
		// characterId is not negative, and that lookup goes through the player field, not the
		// Process argument.
		string spokenName = key.name;
		// KeyFrame に特に名前の指定がない場合は、指定キャラの名前で Talk する
		if ( characterId >= 0 && string.IsNullOrEmpty(spokenName) )
		{
			StoryEventCharacterDatabase.Character character = player.subPlayers.characters.database.GetCharacter(characterId);
			spokenName = character.GetName();
		}

		// 名前が指定されていたら Talk しないと Text に来るととってもおかしくなる
		if ( string.IsNullOrEmpty(spokenName) )
		{
			Text( key.text );
		}
		else
		{
			Talk( spokenName, key.text );
		}
		lastFocusInfo = key;
	}
}
