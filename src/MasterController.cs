/*
 * Top-level loop that alternates between the menu and a game round until the menu returns anything
 * other than START, then quits the application. MenuManager and GameSequence report back through
 * MenuResult and GameResult, which both set the shared itsResult. Zero means no answer yet, so
 * callers must pass a nonzero value.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MasterController : MonoBehaviour
{
	public GUIStyle itsDisplayStyle;
	//
	private MenuManager itsMenuManager;
	private GameSequence itsGameSequence;
	private ScoreManager itsScoreManager;
	//
	private enumMasterPhase itsPhase;
	private int itsResult;
	private Matrix4x4 itsGuiMatrix;
	
	//
	public void Awake()
	{
		//
		itsMenuManager = (MenuManager)GetComponent( typeof( MenuManager ) );
		itsGameSequence = (GameSequence)GetComponent( typeof( GameSequence ) );
		itsScoreManager = (ScoreManager)GetComponent( typeof( ScoreManager ) );
		//
		itsPhase = enumMasterPhase.INIT;
	}

	//
	public IEnumerator Start()
	{
		itsGuiMatrix = ScreenManager.GetGuiMatrix( Vector2.zero, 1, 0.0f );
		yield return new WaitForSeconds( 0.5f );
		// Each loop shows the menu and waits for a result; START plays a game, any other value
		// quits.
		while( itsPhase < enumMasterPhase.END ){
			yield return new WaitForSeconds( 0.1f );
			itsPhase = enumMasterPhase.MENU;
			// Cleared before each wait so a stale answer cannot end it early.
			itsResult = 0;
			StartCoroutine( itsMenuManager.StartMenu() );
			while( itsResult == 0 ){
				yield return new WaitForSeconds( 0.1f );
			}
			yield return new WaitForSeconds( 0.1f );
			switch( itsResult ){
			case (int)enumMenuCommand.START :
				itsPhase = enumMasterPhase.GAME;
				itsResult = 0;
				// The menu and game coroutines run side by side, and GameSequence's call to
				// GameResult ends the wait below.
				StartCoroutine( itsMenuManager.StartGame() );
				StartCoroutine( itsGameSequence.StartGame() );
				while( itsResult == 0 ){
					yield return new WaitForSeconds( 0.1f );
				}
				itsMenuManager.EndGame();
				break;
			default :
				itsPhase = enumMasterPhase.END;
				break;
			}
		}
		//
		itsScoreManager.QuitGame();
		yield return new WaitForSeconds( 0.2f );
		itsPhase = enumMasterPhase.ENDED;
		// Application.Quit has no effect in the editor, so once ENDED is set OnGUI shows a closing
		// message there instead.
		Application.Quit();
	}

	//
	public void OnGUI()
	{
		if( itsPhase == enumMasterPhase.ENDED ){
			if( Application.isEditor ){
				useGUILayout = false;
				GUI.matrix = itsGuiMatrix;
				GUI.BeginGroup( new Rect(120,20,560,560) );
				GUI.Label( new Rect(0,0,560,560), "終了しました。\nウインドウを閉じて下さい。", itsDisplayStyle );
				GUI.EndGroup();
			}
		}
	}

	//
	public void MenuResult( int theValue )
	{
		itsResult = theValue;
	}
	
	//
	public void GameResult( int theValue )
	{
		itsResult = theValue;
	}
	
	//
	public void ChangeGuiMatrix( Matrix4x4 theGuiMatrix )
	{
		itsGuiMatrix = theGuiMatrix;
	}
}
