/*
 * Runs a high-score table and an in-play score readout as one IMGUI panel whose phase decides what
 * OnGUI draws and animates. Start moves INIT to OPENING after 0.1 s. OnGUI itself moves OPENING,
 * PREGAME, POSTGAME and ENDING on, and the public methods make the other moves, most only from one
 * given phase. A run goes StartGame, AddScore during INGAME, TallyUp, then EndGame, which ranks
 * the score, saves the top ten to PlayerPrefs and slides the score into its row.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ScoreManager : MonoBehaviour {
	public GUIStyle	itsScoreStyle1;
	public GUIStyle	itsScoreStyle2;
	public GUIStyle	itsLabelStyle1;
	public GUIStyle	itsLabelStyle2;
	/// <summary>
	/// INIT, HIDE and ENDED have no case in OnGUI, so nothing is drawn in them.
	/// </summary>
	private	itsScorePhaseIndex	itsPhase;
	private	int	itsScore;
	private	int	itsBonusPoint;
	private	int	itsBonusRate;
	/// <summary>
	/// Sorted highest first. The eleventh slot only takes the entry pushed off tenth place during
	/// insertion and is never saved.
	/// </summary>
	private	int[]	itsHighscore;
	/// <summary>
	/// 0 to 9 is the latest score's place in the table, 10 means it missed the table, and 11 means
	/// it was not above zero.
	/// </summary>
	private	int	itsScoreRank;
	private	int	itsScorePosX;
	/// <summary>
	/// Table rows are 34 px apart from y 100, so rank r sits at 100 + r * 34. The in-play score
	/// sits at y 423.
	/// </summary>
	private	int	itsScorePosY;
	private	float	itsScoreMove;
	private	int	itsBonusPosY;
	private	float	itsBonusMove;
	private	string	itsScoreString;
	private	string	itsBonusPointString;
	private	string	itsBonusRateString;
	private	string	itsHighscoreStringH;
	private	string	itsHighscoreStringL;
	private	string	itsIndexString;
	private	string	itsOutString;
	private	int	itsLineHeight;
	private	float	itsDisplayAlpha;
	private	string[]	itsPrefsKey;
	private	Matrix4x4	itsGuiMatrix;

	public virtual void  Awake (){
		itsPhase = itsScorePhaseIndex.INIT;
		itsScore = 0;
		itsBonusPoint = 0;
		itsBonusRate = 0;
		itsPrefsKey = new string[10];
		itsPrefsKey[0] = "UserPrefs_ScoreRecord_01";
		itsPrefsKey[1] = "UserPrefs_ScoreRecord_02";
		itsPrefsKey[2] = "UserPrefs_ScoreRecord_03";
		itsPrefsKey[3] = "UserPrefs_ScoreRecord_04";
		itsPrefsKey[4] = "UserPrefs_ScoreRecord_05";
		itsPrefsKey[5] = "UserPrefs_ScoreRecord_06";
		itsPrefsKey[6] = "UserPrefs_ScoreRecord_07";
		itsPrefsKey[7] = "UserPrefs_ScoreRecord_08";
		itsPrefsKey[8] = "UserPrefs_ScoreRecord_09";
		itsPrefsKey[9] = "UserPrefs_ScoreRecord_10";
		itsHighscore = new int[11];
		for (int i = 0; i < 10; ++i)
			itsHighscore[i] = PlayerPrefs.GetInt(itsPrefsKey[i], 0);
		itsHighscore[10] = 0;
		itsIndexString = " 1:\n 2:\n 3:\n 4:\n 5:\n 6:\n 7:\n 8:\n 9:\n10:\n";
		itsOutString = "↓ :";
		itsLineHeight = (int)itsScoreStyle2.lineHeight;
		itsScorePosX = 325;
		itsScorePosY = 0;
		// Starts below zero so the fade-in of OPENING stays fully transparent for its first 0.2
		// seconds at 5 per second.
		itsDisplayAlpha = -1;
		// With the score still 0 this gives rank 11, so the menu shows all ten saved entries and
		// no current score.
		TestHighscore ();
	}
	
	public virtual IEnumerator  Start (){
		itsGuiMatrix = ScreenManager.GetGuiMatrix (Vector2.zero, 1,0);
		yield return new WaitForSeconds (0.1f);
		itsPhase = itsScorePhaseIndex.OPENING;
	}
	
	public virtual void  OnGUI (){
		useGUILayout = false;
		GUI.matrix = itsGuiMatrix;
		GUI.BeginGroup (new Rect (10, 10, 580, 480));
		// OnGUI runs for each GUI event; the fades and moves step only on the frame's one repaint.
		switch (itsPhase){
		case itsScorePhaseIndex.OPENING:
			if (Event.current.type == EventType.Repaint) itsDisplayAlpha += 5 * Time.deltaTime;
			Color tempColor0 = itsLabelStyle2.normal.textColor;
			tempColor0.a = Mathf.Clamp01 (itsDisplayAlpha);		itsLabelStyle2.normal.textColor = tempColor0;
			Color tempColor1 = itsScoreStyle2.normal.textColor;
			tempColor1.a = Mathf.Clamp01 (itsDisplayAlpha);		itsScoreStyle2.normal.textColor = tempColor1;
			GUI.Label (new Rect (300,  60, 180, 35), "High Score", itsLabelStyle2);
			GUI.Label (new Rect (275, 100,  50, 350), itsIndexString, itsScoreStyle2);
			if (0 < itsScoreRank) GUI.Label (new Rect (325, 100, 145, 350), itsHighscoreStringH, itsScoreStyle2);
			// Alpha climbs from -1 at 5 per second, so the menu phase begins about 0.4 s after
			// OPENING starts.
			if (1 < itsDisplayAlpha) itsPhase = itsScorePhaseIndex.INMENU;
			break;
		case itsScorePhaseIndex.INMENU:
			GUI.Label (new Rect (300,  60, 180, 35), "High Score", itsLabelStyle2);
			GUI.Label (new Rect (275, 100,  50, 350), itsIndexString, itsScoreStyle2);
			// Rank 10 puts the score one row below the table, at y 440, beside the arrow label.
			if (itsScoreRank == 10)	GUI.Label ( new Rect (275, itsScorePosY,  50, 35), itsOutString, itsScoreStyle1);
			if (0 < itsScoreRank)	GUI.Label ( new Rect (325, 100, 145, 350), itsHighscoreStringH, itsScoreStyle2);
			// Entries below the score are drawn from the row under it, so the score keeps its own
			// row between the two columns.
			if (itsScoreRank < 10)	GUI.Label ( new Rect (325, itsScorePosY + 34, 145, 350), itsHighscoreStringL, itsScoreStyle2);
			if (itsScoreRank < 11)	GUI.Label ( new Rect (itsScorePosX, itsScorePosY, 145, 35), itsScoreString, itsScoreStyle1);
			break;
		case itsScorePhaseIndex.POSTMENU:
			// Fades at 0.5 per second, about 2 s from opaque to clear. The phase stays here until
			// StartGame.
			if (Event.current.type == EventType.Repaint) itsDisplayAlpha -= 0.5f * Time.deltaTime;
			Color tempColor2 = itsLabelStyle2.normal.textColor;
			tempColor2.a = Mathf.Clamp01 (itsDisplayAlpha);		itsLabelStyle2.normal.textColor = tempColor2;
			Color tempColor3 = itsScoreStyle1.normal.textColor;
			tempColor3.a = Mathf.Clamp01 (itsDisplayAlpha);		itsScoreStyle1.normal.textColor = tempColor3;
			Color tempColor4 = itsScoreStyle2.normal.textColor;
			tempColor4.a = Mathf.Clamp01 (itsDisplayAlpha);		itsScoreStyle2.normal.textColor = tempColor4;
			GUI.Label (new Rect (300,  60, 180, 35), "High Score", itsLabelStyle2);
			GUI.Label (new Rect (275, 100,  50, 350), itsIndexString, itsScoreStyle2);
			if (itsScoreRank == 10)	GUI.Label ( new Rect (275, itsScorePosY,  50, 35), itsOutString, itsScoreStyle1);
			if (0 < itsScoreRank)	GUI.Label ( new Rect (325, 100, 145, 350), itsHighscoreStringH, itsScoreStyle2);
			if (itsScoreRank < 10)	GUI.Label ( new Rect (325, itsScorePosY + 34, 145, 350), itsHighscoreStringL, itsScoreStyle2);
			if (itsScoreRank < 11)	GUI.Label ( new Rect (itsScorePosX, itsScorePosY, 145, 35), itsScoreString, itsScoreStyle1);
			break;
		case itsScorePhaseIndex.PREGAME:
			// Play starts one OnGUI pass later. AddScore ignores clears until INGAME.
			itsPhase = itsScorePhaseIndex.INGAME;
			break;
		case itsScorePhaseIndex.INGAME:
			GUI.Label ( new Rect ( 35, 400, 110, 25), "Score", itsLabelStyle1);		GUI.Label ( new Rect (itsScorePosX, itsScorePosY, 145, 35), itsScoreString, itsScoreStyle1);
			// Bonus rows appear only once a clear has added bonus points.
			if (0 < itsBonusPoint) {
				GUI.Label ( new Rect ( 35, 240, 110, 25), "Bonus Point", itsLabelStyle1);
				GUI.Label ( new Rect ( 35, 320, 110, 25), "Bonus Rate", itsLabelStyle1);
				GUI.Label ( new Rect (  0, itsBonusPosY, 145, 35), itsBonusPointString, itsScoreStyle1);
				GUI.Label ( new Rect (  0, 263 + 20 * 4, 145, 35), itsBonusRateString, itsScoreStyle1);
			}
			break;
		case itsScorePhaseIndex.TALLY:
			GUI.Label ( new Rect ( 35, 400, 110, 25), "Score", itsLabelStyle1);		GUI.Label ( new Rect (itsScorePosX, itsScorePosY, 145, 35), itsScoreString, itsScoreStyle1);
			if (0 < itsBonusPoint) {
				// At 186.6 px per second the bonus reaches the rate row (y 343) after about 0.43 s
				// and the score row (y 423) after about 0.86 s.
				if (Event.current.type == EventType.Repaint) itsBonusMove += 186.6f * Time.deltaTime;
				itsBonusPosY = Mathf.RoundToInt (itsBonusMove + 263);
				if (0 < itsBonusRate) {
					if (itsBonusPosY < 263 + 20 * 4) {
						GUI.Label ( new Rect ( 35, 320, 110, 25), "Bonus Rate", itsLabelStyle1);
						GUI.Label ( new Rect (  0, 263 + 20 * 4, 145, 35), itsBonusRateString, itsScoreStyle1);
					} else {
						// This runs once, because clearing the rate skips the branch on later
						// passes. For example, 12 points at rate 3 become 36.
						itsBonusPoint *= itsBonusRate;		itsBonusRate = 0;
						itsBonusPointString = itsBonusPoint.ToString();		itsBonusRateString = "0";
					}
				}
				if (itsBonusPosY < 423) {
					GUI.Label ( new Rect ( 35, itsBonusPosY - 23, 110, 25), "Bonus Point", itsLabelStyle1);
					GUI.Label ( new Rect (  0, itsBonusPosY, 145, 35), itsBonusPointString, itsScoreStyle1);
				} else {
					// With the bonus added, TALLY only shows the score until EndGame is called.
					itsScore += itsBonusPoint;		itsBonusPoint = 0;
					itsScoreString = itsScore.ToString();
					itsBonusPointString = "0";
				}
			}
			break;
		case itsScorePhaseIndex.POSTGAME:
			// The slide lasts one second of repaints, and position is linear in itsScoreMove.
			if (Event.current.type == EventType.Repaint) itsScoreMove += Time.deltaTime;
			if (1 <= itsScoreMove) {
				itsScorePosX = 325;
				if (itsScoreRank < 11) itsScorePosY = 100 + itsScoreRank * 34;
				else  itsScorePosY = 0;
				itsPhase = itsScorePhaseIndex.INMENU;
			} else {
				if (itsScoreRank < 11) {
					itsScorePosX = Mathf.RoundToInt (itsScoreMove * 325);
					// Slides from (0, 423) to the rank's row: at itsScoreMove 1, 423 - (323 - 34r)
					// = 100 + 34r. A rank-11 score is neither moved nor drawn.
					itsScorePosY = 423 - Mathf.RoundToInt (itsScoreMove * ( 323 - itsScoreRank * 34));
				}
			}
			Color tempColor5 = itsLabelStyle1.normal.textColor;
			// The in-play Score caption fades out as the score moves.
			tempColor5.a = Mathf.Clamp01 (1 - itsScoreMove);		itsLabelStyle1.normal.textColor = tempColor5;
			GUI.Label ( new Rect ( 35, 400, 110, 25), "Score", itsLabelStyle1);
			GUI.Label ( new Rect (300,  60, 180, 35), "High Score", itsLabelStyle2);
			GUI.Label ( new Rect (275, 100,  50, 350), itsIndexString, itsScoreStyle2);
			if (0 < itsScoreRank)	GUI.Label ( new Rect (325, 100, 145, 350), itsHighscoreStringH, itsScoreStyle2);
			// Lower entries shift down one row over the same second, opening the gap the score
			// lands in.
			if (itsScoreRank < 10)	GUI.Label ( new Rect (325, 100 + itsScoreRank * 34 + Mathf.RoundToInt (itsScoreMove * 34), 145, 350), itsHighscoreStringL, itsScoreStyle2);
			if (itsScoreRank < 11)	GUI.Label ( new Rect (itsScorePosX, itsScorePosY, 145, 35), itsScoreString, itsScoreStyle1);
			break;
		case itsScorePhaseIndex.ENDING:
			itsPhase = itsScorePhaseIndex.ENDED;
			break;
		}
		GUI.EndGroup ();
	}

	/// <summary>
	/// Only counts during play (INGAME). Clears of 4 or more score a power of ten: 4 gives 1 and
	/// 10 or more gives 1000000.
	/// </summary>
	public virtual void  AddScore (int theDeleteCount, int theCubeCount){
		if (itsPhase == itsScorePhaseIndex.INGAME) {
			switch (theDeleteCount){
				case 1:
				case 2:
				case 3:									break;
				case 4:		itsScore += 1;			break;
				case 5:		itsScore += 10;			break;
				case 6:		itsScore += 100;		break;
				case 7:		itsScore += 1000;		break;
				case 8:		itsScore += 10000;		break;
				case 9:		itsScore += 100000;		break;
				// Zero and negative counts also fall here and add 1000000.
				default:	itsScore += 1000000;	break;
			}
			// The rate keeps the highest cube count seen. A clear that does not raise it adds its
			// delete count to the bonus instead. For example, at rate 3, a clear of 5 with 3 cubes
			// adds 10 to the score and 5 to the bonus.
			if (itsBonusRate < theCubeCount)	itsBonusRate = theCubeCount;
			else								itsBonusPoint += theDeleteCount;
			itsScoreString = itsScore.ToString();
			itsBonusPointString = itsBonusPoint.ToString();
			itsBonusRateString = itsBonusRate.ToString();
		}
	}

	public virtual void  EndMenu (){
		itsPhase = itsScorePhaseIndex.POSTMENU;
	}

	/// <summary>
	/// The fades in OnGUI change the alpha of these shared GUIStyle colors, so each style is made
	/// opaque again before a run.
	/// </summary>
	public virtual void  StartGame (){
		Color tempColor0 = itsLabelStyle1.normal.textColor;
		tempColor0.a = 1;		itsLabelStyle1.normal.textColor = tempColor0;
		Color tempColor1 = itsLabelStyle2.normal.textColor;
		tempColor1.a = 1;		itsLabelStyle2.normal.textColor = tempColor1;
		Color tempColor2 = itsScoreStyle1.normal.textColor;
		tempColor2.a = 1;		itsScoreStyle1.normal.textColor = tempColor2;
		Color tempColor3 = itsScoreStyle2.normal.textColor;
		tempColor3.a = 1;		itsScoreStyle2.normal.textColor = tempColor3;
		itsScore = 0;
		itsBonusPoint = 0;		itsBonusRate = 0;
		itsScoreString = "0";
		itsBonusPointString = "0";		itsBonusRateString = "0";
		itsScoreMove = 0;
		// The score starts at the bottom left, where POSTGAME begins its slide.
		itsScorePosX = 0;		itsScorePosY = 423;
		itsBonusMove = 0;		itsBonusPosY = 263;
		itsDisplayAlpha = 1;
		itsPhase = itsScorePhaseIndex.PREGAME;
	}

	public virtual void  TallyUp (){
		if (itsPhase == itsScorePhaseIndex.INGAME)	itsPhase = itsScorePhaseIndex.TALLY;
	}

	public virtual void  EndGame (){
		if (itsPhase == itsScorePhaseIndex.TALLY) {
			// Ranking comes first because POSTGAME's slide target is taken from itsScoreRank.
			TestHighscore ();
			itsPhase = itsScorePhaseIndex.POSTGAME;
		}
	}

	public virtual void  HideScore (){
		// Hiding and showing toggle only between INMENU and HIDE, and calls in other phases do
		// nothing.
		if (itsPhase == itsScorePhaseIndex.INMENU)	itsPhase = itsScorePhaseIndex.HIDE;
	}

	public virtual void  ShowScore (){
		if (itsPhase == itsScorePhaseIndex.HIDE)	itsPhase = itsScorePhaseIndex.INMENU;
	}

	public virtual void  QuitGame (){
		itsPhase = itsScorePhaseIndex.ENDING;
	}

	/// <summary>
	/// Bubbles the current score up from the bottom of the sorted table, then rebuilds the two text
	/// columns around its row.
	/// </summary>
	private	void  TestHighscore (){
		int i;
		if (0 < itsScore) {
			// Example: with 50, 40, 30, … and a score of 35, lower entries shift down, 35 stops
			// below 40, and the rank is 2. An equal existing score stays above the new one.
			itsScoreRank = 10;
			for (i = 9; 0 <= i; i--)
				if (itsHighscore[i] < itsScore) {
					itsHighscore[i+1] = itsHighscore[i];
					itsHighscore[i] = itsScore;
					itsScoreRank = i;
				} else
					break;
		} else itsScoreRank = 11;
		// The ten keys are rewritten only when the score entered the table.
		if (itsScoreRank < 10) {
			for (i = 0; i < 10; ++i)	PlayerPrefs.SetInt (itsPrefsKey[i], itsHighscore[i]);
			PlayerPrefs.Save ();
		}
		itsHighscoreStringH = string.Empty;
		// The upper column holds the entries above the score's row, and ranks 10 and 11 both list
		// all ten.
		if (0 < itsScoreRank)
			if (itsScoreRank < 11)
				for (i = 0; i < itsScoreRank; ++i)		itsHighscoreStringH += itsHighscore[i] + "\n";
			else
				for (i = 0; i < 10; ++i)		itsHighscoreStringH += itsHighscore[i] + "\n";
		itsHighscoreStringL = string.Empty;
		// The lower column holds entries below the score's row and stays empty from rank 9 on.
		if (itsScoreRank < 9)
			for (i = itsScoreRank + 1; i < 10; ++i)		itsHighscoreStringL += itsHighscore[i] + "\n";
	}

	public virtual void  ChangeGuiMatrix (Matrix4x4 theGuiMatrix){
		itsGuiMatrix = theGuiMatrix;
	}
}
