/*
 * Runs the title menu and the in-game abort button through one phase value that Update, OnGUI and
 * the coroutines all read and write. StartMenu moves from STANDBY through STARTUP to RUN and waits
 * for a key or button press to set DONE with a command. Help loops back to RUN; start or quit
 * fades the music, reports to MasterController and ends in STANDBY or STOP. StartGame, StopGame
 * and EndGame step through GAME1 to GAME3 and back to STANDBY, which decides when abort is live.
 * Three volume levels load from PlayerPrefs in Awake and are saved at menu end if any slider
 * moved.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class MenuManager : MonoBehaviour
{
	/// <summary>
	/// StartMenu creates one copy of this per menu run and waits until that copy no longer exists
	/// before it reports the result.
	/// </summary>
	public GameObject			itsBgm;


	private MasterController	itsMasterController;
	private GameSequence		itsGameSequence;
	private ScoreManager		itsScoreManager;
	private TitleDisplay		itsTitleDisplay;

	private GameObject			itsBgmInstance;
	private BgmPlayer			itsBgmPlayer;
	/// <summary>
	/// The range checks in OnGUI treat GAME1 to GAME3 as one contiguous block, so those three
	/// values must stay in that order in the enum.
	/// </summary>
	private enumMenuPhase		itsMenuPhase;
	/// <summary>
	/// This is set when the phase becomes DONE. StartMenu reads it to loop for help and passes it
	/// to MasterController as an int.
	/// </summary>
	private enumMenuCommand		itsMenuCommand;

	private GameObject			itsHelpInstance;

	private float	itsMasterLevel;
	private float	itsGameBgmLevel;
	private float	itsMenuBgmLevel;
	/// <summary>
	/// Any slider change sets this. StartMenu saves all three levels and clears the flag only when
	/// a menu run ends, so changes made during a game wait for the next menu.
	/// </summary>
	private bool	isVolumeLevelUp;


	//For new UI component
	private Matrix4x4			itsGuiMatrix;
	public GameObject			itsHelpInfo;
	public GUIStyle				itsStartBtnStyle;
	public GUIStyle				itsAbortBtnStyle;
	public GUIStyle				itsHelpBtnStyle;
	public GUIStyle				itsQuitBtnStyle;
	public Texture2D			itsStartBtnNnPicture;
	public Texture2D			itsAbortBtnNnPicture;
	public Texture2D			itsHelpBtnNnPicture;
	public Texture2D			itsQuitBtnNnPicture;
	public Texture2D			itsStartBtnDdPicture;
	public Texture2D			itsAbortBtnDdPicture;
	public Texture2D			itsHelpBtnDdPicture;
	public Texture2D			itsQuitBtnDdPicture;
	public Texture2D			itsVolumeLevelPicture;

	
	public virtual void Awake()
	{
		itsMasterController = GetComponent(typeof(MasterController)) as MasterController;
		itsGameSequence = GetComponent(typeof(GameSequence)) as GameSequence;
		itsScoreManager = GetComponent(typeof(ScoreManager)) as ScoreManager;
		itsTitleDisplay = GetComponent(typeof(TitleDisplay)) as TitleDisplay;
		
		itsMenuPhase = enumMenuPhase.STANDBY;
		itsMenuCommand = enumMenuCommand.NONE;
		
		// On a first run nothing is stored yet, so the levels are 0.7, 0.5 and 0.3.
		itsMasterLevel = PlayerPrefs.GetFloat("UserPrefs_SoundLevelMaster", 0.7f);
		itsGameBgmLevel = PlayerPrefs.GetFloat("UserPrefs_SoundLevelGame", 0.5f);
		itsMenuBgmLevel = PlayerPrefs.GetFloat("UserPrefs_SoundLevelMenu", 0.3f);
		isVolumeLevelUp = false;
		
		AudioListener.volume = itsMasterLevel;
		BgmPlayer.itsSoundVolume = itsMenuBgmLevel;
	}

	
	
	//For new UI component
	public virtual void Start()
	{
		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
	}
	
	
	public virtual void Update()
	{
		switch (itsMenuPhase)
		{
		case enumMenuPhase.GAME2:
			// A press in a frame where "Void" also fires is ignored. Update runs before OnGUI, so
			// once a key changes the phase the GUI button for that phase is not drawn that frame.
			if (Input.GetButtonDown("Abort") && !Input.GetButtonDown("Void")) {
				itsMenuPhase = enumMenuPhase.GAME3;
				itsGameSequence.AbortRequest();
			}
			break;
		case enumMenuPhase.RUN:
			// Start is tested first. A frame with both Start and Abort gives START, and a Start
			// blocked by Void does not fall through to Abort because of the else.
			if (Input.GetButtonDown("Start")) {
				if (!Input.GetButtonDown("Void")) {
					itsMenuCommand = enumMenuCommand.START;
					itsMenuPhase = enumMenuPhase.DONE;
				}
			}
			else if (Input.GetButtonDown("Abort") && !Input.GetButtonDown("Void")) {
				itsMenuCommand = enumMenuCommand.QUIT;
				itsMenuPhase = enumMenuPhase.DONE;
			}
			break;
		default:
			break;
		}
	}

	
	
	//For new UI component
	public virtual void OnGUI()
	{
		useGUILayout = false;
		float theLevel;
		
		GUI.matrix = itsGuiMatrix;
		// Child rects are relative to this group: Start or Abort at y 9, the volume panel from 59
		// to 241, Help at 259 and Quit at 309.
		GUI.BeginGroup(new Rect(620,150,160,430));
		
		switch(itsMenuPhase)
		{
		// Only RUN has clickable buttons. A click sets DONE, which the StartMenu coroutine notices
		// within 0.1 s.
		case enumMenuPhase.RUN:
			if(GUI.Button(new Rect(16,9,128,32),string.Empty,itsStartBtnStyle))
			{
				itsMenuCommand = enumMenuCommand.START;
				itsMenuPhase = enumMenuPhase.DONE;
			}
			if(GUI.Button(new Rect(16,259,128,32),string.Empty,itsHelpBtnStyle))
			{
				itsMenuCommand = enumMenuCommand.HELP;
				itsMenuPhase = enumMenuPhase.DONE;
			}
			if(GUI.Button(new Rect(16,309,128,32),string.Empty,itsQuitBtnStyle))
			{
				itsMenuCommand = enumMenuCommand.QUIT;
				itsMenuPhase = enumMenuPhase.DONE;
			}
			break;
		// GAME2 is the only phase where abort works; GAME1 and GAME3 show the Dd images instead.
		case enumMenuPhase.GAME2:
			if(GUI.Button(new Rect(16,9,128,32),string.Empty,itsAbortBtnStyle))
			{
				itsMenuPhase = enumMenuPhase.GAME3;
				itsGameSequence.AbortRequest();
			}
			GUI.DrawTexture(new Rect(16,259,128,32),itsHelpBtnDdPicture);
			GUI.DrawTexture(new Rect(16,309,128,32),itsQuitBtnDdPicture);
			break;
		case enumMenuPhase.GAME1:
		case enumMenuPhase.GAME3:
			GUI.DrawTexture(new Rect(16,9,128,32),itsAbortBtnDdPicture);
			GUI.DrawTexture(new Rect(16,259,128,32),itsHelpBtnDdPicture);
			GUI.DrawTexture(new Rect(16,309,128,32),itsQuitBtnDdPicture);
			break;
		// DONE draws plain textures, so no further click registers while StartMenu reacts to the
		// command.
		case enumMenuPhase.DONE:
			GUI.DrawTexture(new Rect(16,9,128,32),itsStartBtnNnPicture);
			GUI.DrawTexture(new Rect(16,259,128,32),itsHelpBtnNnPicture);
			GUI.DrawTexture(new Rect(16,309,128,32),itsQuitBtnNnPicture);
			break;
		case enumMenuPhase.HELP:
		case enumMenuPhase.QUIT:
			break;
		default:
			GUI.DrawTexture(new Rect(16,9,128,32),itsStartBtnDdPicture);
			GUI.DrawTexture(new Rect(16,259,128,32),itsHelpBtnDdPicture);
			GUI.DrawTexture(new Rect(16,309,128,32),itsQuitBtnDdPicture);
			break;
		}
		
		// The volume panel and its sliders are hidden while help is up.
		if(itsMenuPhase!=enumMenuPhase.HELP&&itsMenuPhase!=enumMenuPhase.QUIT)
		{
			GUI.DrawTexture(new Rect(16,59,128,182),itsVolumeLevelPicture);
			
			theLevel = GUI.HorizontalSlider(new Rect(40,120,80,20),itsMasterLevel,0,1);
			// Only a value that differs counts as a change. The master level goes straight to
			// AudioListener.volume.
			if(theLevel!=itsMasterLevel)
			{
				itsMasterLevel = theLevel;
				AudioListener.volume = itsMasterLevel;
				isVolumeLevelUp = true;
			}
			
			theLevel = GUI.HorizontalSlider(new Rect(40,170,80,20),itsGameBgmLevel,0,1);
			if(theLevel!=itsGameBgmLevel)
			{
				itsGameBgmLevel = theLevel;
				// The game music plays in STANDBY and the game phases, so there the game level applies
				// at once. Elsewhere it is only stored; StartMenu applies it when the menu closes.
				if(itsMenuPhase==enumMenuPhase.STANDBY||(enumMenuPhase.GAME1<=itsMenuPhase&&itsMenuPhase<=enumMenuPhase.GAME3))
					BgmPlayer.itsSoundVolume = itsGameBgmLevel;
				isVolumeLevelUp = true;
			}
			
			theLevel = GUI.HorizontalSlider(new Rect(40,220,80,20),itsMenuBgmLevel,0,1);
			if(theLevel!=itsMenuBgmLevel)
			{
				itsMenuBgmLevel = theLevel;
				// The BGM volume follows the menu level in every phase except STANDBY and the game
				// phases, where the game level is live. The slider change applies at once only to
				// whichever level is currently playing.
				if(itsMenuPhase!=enumMenuPhase.STANDBY&&(itsMenuPhase<enumMenuPhase.GAME1||enumMenuPhase.GAME3<itsMenuPhase))
					BgmPlayer.itsSoundVolume = itsMenuBgmLevel;
				isVolumeLevelUp = true;
			}
		}
		
		GUI.EndGroup();
	}


	
	
/*
 **	Menu Commands
 */
 
 	public virtual IEnumerator StartMenu()
	{
		// If the phase is not STANDBY, the call only prints and returns, so a second run cannot
		// overlap the first.
		if (itsMenuPhase==enumMenuPhase.STANDBY) {
		
			itsMenuPhase = enumMenuPhase.STARTUP;
			BgmPlayer.itsSoundVolume = itsMenuBgmLevel;
			
			yield return new WaitForSeconds(0.1f);
			
			itsBgmInstance = Object.Instantiate(itsBgm);
			itsBgmPlayer = itsBgmInstance.GetComponent(typeof(BgmPlayer)) as BgmPlayer;
			
			yield return new WaitForSeconds(0.5f);
		
			itsMenuCommand = enumMenuCommand.NONE;
			itsMenuPhase = enumMenuPhase.RUN;
			// The inner loop polls until a command sets DONE. HELP puts the phase back to RUN so
			// the outer loop repeats, while START or QUIT leave DONE and exit.
			while (itsMenuPhase==enumMenuPhase.RUN) {
				while (itsMenuPhase==enumMenuPhase.RUN)
					yield return new WaitForSeconds(0.1f);
				
				if (itsMenuCommand==enumMenuCommand.HELP) {
					yield return new WaitForSeconds(0.2f);
					
					itsMenuPhase = enumMenuPhase.HELP;
					itsScoreManager.HideScore();
					itsTitleDisplay.HideTitle();
					
					yield return new WaitForSeconds(0.3f);
					
					itsHelpInstance = Object.Instantiate(itsHelpInfo);
					// Waits until the help object has been destroyed before the title and score
					// come back.
					while (itsHelpInstance)
						yield return new WaitForSeconds(0.1f);
				
					yield return new WaitForSeconds(0.2f);
					
					itsTitleDisplay.ShowTitle();
					itsScoreManager.ShowScore();
					
					itsMenuCommand = enumMenuCommand.NONE;
					itsMenuPhase = enumMenuPhase.RUN;
				}
			}
			
			yield return new WaitForSeconds(0.2f);
			
			itsMenuPhase = enumMenuPhase.ENDING;
			itsBgmPlayer.StopBgm(5.0f);
			
			yield return new WaitForSeconds(0.5f);
			
			itsScoreManager.EndMenu();
			if (itsMenuCommand==enumMenuCommand.QUIT)
				itsTitleDisplay.QuitTitle();
			
			// The fade was started with a 5 s argument. The result is not reported until the music
			// object is gone.
			while (itsBgmInstance)
				yield return new WaitForSeconds(0.1f);
			
			yield return new WaitForSeconds(0.1f);
		
			itsMasterController.MenuResult((int)itsMenuCommand);
			// After QUIT the phase is STOP, so later StartMenu or StartGame calls only print.
			itsMenuPhase = (itsMenuCommand!=enumMenuCommand.QUIT)? enumMenuPhase.STANDBY: enumMenuPhase.STOP;
			
			// The game music that follows plays at the game level.
			BgmPlayer.itsSoundVolume = itsGameBgmLevel;
			if (isVolumeLevelUp) {
				PlayerPrefs.SetFloat("UserPrefs_SoundLevelMaster", itsMasterLevel);
				PlayerPrefs.SetFloat("UserPrefs_SoundLevelGame", itsGameBgmLevel);
				PlayerPrefs.SetFloat("UserPrefs_SoundLevelMenu", itsMenuBgmLevel);
				isVolumeLevelUp = false;
			}
		
		}
		else
			print("Duplicate Menu");
	}
	
	
	public virtual IEnumerator StartGame()
	{
		if (itsMenuPhase==enumMenuPhase.STANDBY) {
		
			// Abort stays disabled for the first 1.5 s of a game, until GAME2.
			itsMenuPhase = enumMenuPhase.GAME1;
			
			yield return new WaitForSeconds(1.5f);
			
			itsMenuPhase = enumMenuPhase.GAME2;
		}
		else
			print("Duplicate Game");
	}

	/// <summary>
	/// Moves from GAME1 or GAME2 to GAME3, which disables abort. In any other phase it does
	/// nothing.
	/// </summary>
	public virtual void StopGame()
	{
		switch (itsMenuPhase) {
		case enumMenuPhase.GAME1:
		case enumMenuPhase.GAME2:
			itsMenuPhase = enumMenuPhase.GAME3;
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Any game phase returns to STANDBY, which StartMenu and StartGame require.
	/// </summary>
	public virtual void EndGame()
	{
		switch (itsMenuPhase) {
		case enumMenuPhase.GAME1:
		case enumMenuPhase.GAME2:
		case enumMenuPhase.GAME3:
			itsMenuPhase = enumMenuPhase.STANDBY;
			break;
		default:
			break;
		}
	}

	
	public virtual void ChangeGuiMatrix(Matrix4x4 theGuiMatrix)
	{
		itsGuiMatrix = theGuiMatrix;
	}


	public virtual void Main()
	{}
}
