/*
 * Runs one round of play from start to result screen. MasterController starts the StartGame
 * coroutine, which resets state, creates the music object and switches to RUN. While running,
 * LateUpdate turns every 16 beats of that music into one new block, and Update places it on the
 * next frame. The round leaves RUN when an abort is pending at a block boundary, after 1008
 * blocks, or when CubeStop sees a cube above height 3. The coroutine then plays the ending, waits
 * for the music object to be destroyed and reports back through GameResult.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GameSequence : MonoBehaviour
{
	public GameObject itsBgm;
	public GUIStyle itsMessageStyle;
	public GUIStyle itsResultStyle;
	public GUIStyle itsSubBeatStyle;
	public Texture2D itsSubBeatPicture;
	public Texture2D itsRedPicture;
	//
	private MasterController itsMasterController;
	private GameCubesManager itsCubesManager;
	private MenuManager itsMenuManager;
	private ScoreManager itsScoreManager;
	private GameObject itsBgmInstance;
	private BgmPlayer itsBgmPlayer;
	private enumGamePhase itsPhase;
	/// <summary>
	/// Result-text fade: the alpha may run up to 1.5 while the drawn alpha is clamped to 1, so the
	/// text stays fully opaque for a while before it fades.
	/// </summary>
	private float itsDisplayAlpha;
	private float itsDisplayDelta;
	private int itsTotalBlocks;
	private int itsBlockCount;
	private int itsSubBeat;
	private int itsTopHeight;
	private string itsMessageText;
	private float itsMessageTime;
	private bool itsAbortRequest;
	/// <summary>
	/// Set in LateUpdate and cleared in the next Update, so each new block is placed one frame
	/// after it is counted, with the total already incremented.
	/// </summary>
	private bool isBlockUp;
	private bool isGameEnd;
	private bool isGuideMode;
	private Matrix4x4 itsGuiMatrix;
	//
	public void Awake()
	{
		//
		itsMasterController = (MasterController)GetComponent( typeof( MasterController ) );
		itsCubesManager = (GameCubesManager)transform.Find( "GameCubes" ).GetComponent( typeof( GameCubesManager ) );
		itsMenuManager = (MenuManager)GetComponent( typeof( MenuManager ) );
		itsScoreManager = (ScoreManager)GetComponent( typeof( ScoreManager ) );
		//
		itsPhase = enumGamePhase.STANDBY;
		//
		itsTotalBlocks = 0;
		itsBlockCount = 0;
		itsSubBeat = 0;
		itsTopHeight = 0;
		//
		itsMessageText = "Welcome";
		itsMessageTime = Time.time + 1.0f;
		isBlockUp = false;
		// Guide mode is on when no preference has been saved.
		isGuideMode = (PlayerPrefs.GetInt( "UserPrefs_GuideMode", 1 ) == 1);
	}
	//
	public void Start()
	{
		itsGuiMatrix = ScreenManager.GetGuiMatrix( Vector2.zero, 1, 0.0f );
	}
	//
	public void Update()
	{
		if( isBlockUp ){
			isBlockUp = false;
			itsCubesManager.PlaceCube( itsTotalBlocks );
		}
		if( enumGamePhase.OVER < itsPhase ){
			if( 0.0f < itsDisplayAlpha ){
				itsDisplayAlpha += (itsDisplayDelta * Time.deltaTime);
				// With the values StartGame sets, the alpha starts at 0.01 and rises 5 per second,
				// reaching 1.5 after about 0.3 s. It then falls 0.3 per second, stays opaque until
				// it drops below 1 about 1.7 s later, and reaches zero about 5 s after the peak.
				if( 1.5f < itsDisplayAlpha ){
					itsDisplayDelta = -0.3f;
					itsDisplayAlpha = 1.5f;
				}else if( itsDisplayAlpha < 0.01f ){
					// Once the alpha is zeroed, the outer check stops further updates, and the
					// text colour keeps the 0.01 alpha set just below on this last pass.
					itsDisplayDelta = 0.0f;
					itsDisplayAlpha = 0.0f;
				}
				Color resultColor = itsResultStyle.normal.textColor;
				resultColor.a = Mathf.Clamp( itsDisplayAlpha, 0.01f, 1.0f );
				itsResultStyle.normal.textColor = resultColor;
			}
		}
		//
		if( Input.GetButtonDown( "Void" ) == false ){
			if( Input.GetButtonDown( "Guide" ) ){
				isGuideMode = !isGuideMode;
				SetMessage( (isGuideMode == false ? "Guide display OFF" : "Guide display ON"), 1.0f );
				PlayerPrefs.SetInt( "UserPrefs_GuideMode", (isGuideMode == false ? 0 : 1) );
			}
		}
	}
	//
	public void LateUpdate()
	{
		int beatCount;
		int blockCount;
		//
		if( itsPhase == enumGamePhase.RUN ){
			// The beat count is shifted down by one. With integer division, beats 0 to 15 give
			// block 1 and 16 to 31 give block 2. Because itsBlockCount starts at 0, the first
			// boundary check in RUN always counts a block.
			beatCount = itsBgmPlayer.GetBeatCount() - 1;
			blockCount = Mathf.FloorToInt( beatCount / 16 ) + 1;
			if( itsBlockCount != blockCount ){
				if( 1 < blockCount ){
					// Passing more than one boundary since the last frame is only logged.
					// itsBlockCount jumps straight to the new value, so the skipped blocks are not
					// placed.
					if( 1 < (blockCount - itsBlockCount) )	print( "TimeOut" );
				}
				// An abort takes effect only at the next block boundary, not at the moment it is
				// requested.
				if( itsAbortRequest ){
					itsPhase = enumGamePhase.OVER;		// abort
				}else{
					// The limit is checked before incrementing, so at most 1008 blocks are
					// counted.
					if( 1008 <= itsTotalBlocks ){
						isGameEnd = true;
						itsPhase = enumGamePhase.OVER;	// game end
					}else{
						itsTotalBlocks ++;
						itsBlockCount = blockCount;
						isBlockUp = true;					// cube up
					}
				}
			}
			// A negative beatCount gives a negative remainder here, which makes OnGUI skip the
			// beat indicator.
			itsSubBeat = (beatCount % 16);
			itsTopHeight = GameCubeRule.GetTopHeight();
		}
	}
	//
	public void OnGUI()
	{
		//
		useGUILayout = false;
		GUI.matrix = itsGuiMatrix;
		//
		switch( itsPhase ){
		case enumGamePhase.RUN :
			if( 0 <= itsSubBeat ){
				GUI.BeginGroup( new Rect(50,59,32,32) );
				// The picture is a 4 by 4 grid of 32-pixel cells clipped by the 32-pixel group.
				// For example, sub-beat 6 shifts it by (-64,-32) to show column 2, row 1.
				GUI.DrawTexture( new Rect(-(itsSubBeat%4)*32,-(itsSubBeat/4)*32,128,128), itsSubBeatPicture );
				GUI.EndGroup();
			}
			// RUN falls through to the OVER drawing, so the block count and guide line show in
			// both phases.
			goto case enumGamePhase.OVER;
		case enumGamePhase.OVER :
			GUI.Label( new Rect(75,59,80,32), itsTotalBlocks.ToString(), itsSubBeatStyle );
			if( isGuideMode ){
				// The red line appears only in guide mode, once the top height passes 6.
				if( 6 < itsTopHeight ){
					GUI.DrawTexture( new Rect(200,150,400,1), itsRedPicture );
				}
			}
			break;
		case enumGamePhase.ENDING :
			GUI.Label( new Rect(75,59,80,32), itsTotalBlocks.ToString(), itsSubBeatStyle );
			GUI.Label( new Rect(200,0,400,100), (isGameEnd == false ? "Game Over" : "Game End"), itsResultStyle );
			break;
		}
		//
		if( itsMessageText != null && itsMessageText.Length != 0 ){
			// A message shows until its expiry time and is then cleared so this check stops;
			// SetMessage sets a new one.
			if( Time.time < itsMessageTime ){
				GUI.Label( new Rect(300,5,200,20), itsMessageText, itsMessageStyle );
			}else{
				itsMessageText = null;
			}
		}
	}
	//
	public IEnumerator StartGame()
	{
		// A call made while a round is already in progress only logs and returns.
		if( itsPhase == enumGamePhase.STANDBY ){
			itsPhase = enumGamePhase.STARTUP;
			itsScoreManager.StartGame();
			GameCubeRule.InitializeTable();
			yield return new WaitForSeconds( 0.5f );
			itsBgmInstance = Instantiate( itsBgm );
			itsBgmPlayer = (BgmPlayer)itsBgmInstance.GetComponent( typeof(BgmPlayer) );
			yield return null;
			itsTotalBlocks = 0;
			itsBlockCount = 0;
			isGameEnd = false;
			itsAbortRequest = false;
			// RUN is entered only after itsBgmPlayer is assigned, since LateUpdate reads it in
			// that phase.
			itsPhase = enumGamePhase.RUN;
			while( itsPhase == enumGamePhase.RUN ){
				yield return new WaitForSeconds( 0.1f );
			}
			itsMenuManager.StopGame();
			itsBgmPlayer.StopBgm( 64.0f );
			// Starts the result-text fade that Update drives once the phase is past OVER.
			itsDisplayDelta = 5.0f;
			itsDisplayAlpha = 0.01f;
			Color resultColor = itsResultStyle.normal.textColor;
			resultColor.a = 0.01f;
			itsResultStyle.normal.textColor = resultColor;
			itsPhase = enumGamePhase.ENDING;
			yield return new WaitForSeconds( 1.7f );
			itsScoreManager.TallyUp();
			yield return new WaitForSeconds( 3.4f );
			itsCubesManager.WithdrawCubes();
			yield return new WaitForSeconds( 0.8f );
			itsScoreManager.EndGame();
			// A destroyed Unity object tests as false, so this waits until the music object is
			// gone.
			while( itsBgmInstance ){
				yield return new WaitForSeconds( 0.1f );
			}
			yield return new WaitForSeconds( 0.5f );
			// Reports a nonzero result, which releases MasterController's wait loop. STANDBY is
			// restored afterwards so a new StartGame is accepted.
			itsMasterController.GameResult( 1 );
			itsPhase = enumGamePhase.STANDBY;
		}else{
			print( "DuplicateGame" );
		}
	}
	//
	public void AbortRequest()
	{
		// Only flags the request; LateUpdate ends the round at the next block boundary.
		if( itsPhase == enumGamePhase.RUN ){
			itsAbortRequest = true;
		}
	}
	//
	public bool CubeStop( float thePosY )
	{
		bool result = false;
		if( itsPhase == enumGamePhase.RUN ){
			// Returns true only for the call that ends the round; later calls see OVER and return
			// false.
			if( 3 < thePosY ){
				itsPhase = enumGamePhase.OVER;
				result = true;
			}
		}
		return result;
	}
	//
	private void SetMessage( string theText, float theTime )
	{
		itsMessageText = theText;
		itsMessageTime = Time.time + theTime;
	}
	//
	public void ChangeGuiMatrix( Matrix4x4 theGuiMatrix )
	{
		itsGuiMatrix = theGuiMatrix;
	}
}
