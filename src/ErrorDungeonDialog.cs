/*
 * Sets up a dungeon error dialog for one failure type and passes its button presses on to another
 * object. SetupDialog picks which buttons show and which localized title and message appear; the
 * button handlers then send a same-named message to target.
 */
using System;
using UnityEngine;

public class ErrorDungeonDialog : MonoBehaviour {
	
	private enum ButtonType {
		Ok,
		RetryRetire // リトライ & リタイア
	}
	
	public enum Type {
		None,
		ErrorSneak,
		ErrorContinue,
		ErrorClear
	}
	
	/// <summary>
	/// Assigned in the Inspector; SetupDialog writes to both labels and EnableButton toggles all
	/// three buttons, so none of them can be left unassigned.
	/// </summary>
	public    Tween     tween                  = null;
	public    UILabel   errorDungeonTitleLabel = null;
	public    UILabel   errorDungeonInfoLabel  = null;
	public    GameObject errorDungeonOkButton     = null;
	public    GameObject errorDungeonRetryButton  = null;
	public    GameObject errorDungeonRetireButton = null;
	
	public    GameObject target = null;
	
	private GlobalObject globalObject = null;
	/// <summary>
	/// Looks up GlobalObject.instance on first use and caches it for later calls.
	/// </summary>
	private GlobalObject GlobalObjectInstance {
		get {
			if( null == globalObject ){
				globalObject = GlobalObject.instance;
			}
			return globalObject;
		}
	}

	/// <summary>
	/// ErrorSneak offers OK only; ErrorContinue and ErrorClear both offer retry and retire with the
	/// same communication-failure text; None and any other value show a generic error with OK.
	/// </summary>
	public void SetupDialog( Type type ){
		
		string title = string.Empty;
		string info = string.Empty; 
		
		switch( type ){
		case Type.ErrorSneak :
			EnableButton( ButtonType.Ok );
			title = TranslateMessage.GetString( GlobalObjectInstance.homeStringList.GetString( HomeErrorEnum.Title_CommunicationError ) );
			info  = TranslateMessage.GetString( GlobalObjectInstance.homeStringList.GetString( HomeErrorEnum.Error_StageEntranceForbidden ) );
			break;
		case Type.ErrorContinue :
			EnableButton( ButtonType.RetryRetire );
			title = TranslateMessage.GetString( GlobalObjectInstance.homeStringList.GetString( HomeErrorEnum.Title_CommunicationError ) );
			info  = TranslateMessage.GetString( GlobalObjectInstance.homeStringList.GetString( HomeErrorEnum.Error_CommunicationFailure ) );
			break;
		case Type.ErrorClear :
			EnableButton( ButtonType.RetryRetire );
			title = TranslateMessage.GetString( GlobalObjectInstance.homeStringList.GetString( HomeErrorEnum.Title_CommunicationError ) );
			info  = TranslateMessage.GetString( GlobalObjectInstance.homeStringList.GetString( HomeErrorEnum.Error_CommunicationFailure ) );
			break;
		default :
			EnableButton( ButtonType.Ok );
			title = TranslateMessage.GetString( GlobalObjectInstance.homeStringList.GetString( HomeErrorEnum.Title_Error ) );
			info  = TranslateMessage.GetString( GlobalObjectInstance.homeStringList.GetString( HomeErrorEnum.Error_UnexpectedError ) );
			break;
		}
		
		errorDungeonTitleLabel.text = title;
		errorDungeonInfoLabel.text  = info;
	}
	
	/// <summary>
	/// Exactly one choice is visible: OK alone, or retry and retire together. The default case
	/// matches Ok.
	/// </summary>
	private void EnableButton( ButtonType buttonType ){
		switch( buttonType ){
		case ButtonType.Ok:
			errorDungeonOkButton.SetActive( true );
			errorDungeonRetryButton.SetActive( false );
			errorDungeonRetireButton.SetActive( false );
			break;
		case ButtonType.RetryRetire:
			errorDungeonOkButton.SetActive( false );
			errorDungeonRetryButton.SetActive( true );
			errorDungeonRetireButton.SetActive( true );
			break;
		default:
			errorDungeonOkButton.SetActive( true );
			errorDungeonRetryButton.SetActive( false );
			errorDungeonRetireButton.SetActive( false );
			break;
		}
	}

// OK ボタンが押された
	private void OnPressErrorDungeonOk(){
		// SendMessage requires a receiver by default, so target must define a method with this
		// name.
		target.SendMessage( "OnPressErrorDungeonOk" );
	}

// リトライボタンが押された
	private void OnPressErrorDungeonRetry(){
		target.SendMessage( "OnPressErrorDungeonRetry" );
	}

// リタイアボタンが押された
	private void OnPressErrorDungeonRetire(){
		target.SendMessage( "OnPressErrorDungeonRetire" );
	}
}
