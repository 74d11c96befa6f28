/*
 * Draws a title banner with a version label that slides down from y -100 to 50 at start and stays
 * until QuitTitle slides it back up. HideTitle stops drawing, and ShowTitle restores the resting
 * phase wherever the banner was.
 */
using UnityEngine;

[System.Serializable]
public class TitleDisplay : MonoBehaviour {
	public GUIStyle		itsTitleStyle;
	public GUIStyle		itsVersionStyle;
	public TextAsset	itsVersionText;
	private	 enumTitlePhase	itsTitlePhase;
	private	float	itsGroupPosY;
	private	float	itsGroupSpeedY;
	private	Matrix4x4	itsGuiMatrix;

	public virtual void  Start (){
		itsGroupPosY = -100;
		itsTitlePhase = enumTitlePhase.OPENING;
		itsGuiMatrix = ScreenManager.GetGuiMatrix (Vector2.zero, 1,0);
	}
	
	public virtual void  OnGUI (){
		if (itsTitlePhase != enumTitlePhase.HIDE) {
			// OnGUI runs for each GUI event; the banner moves only on the frame's one repaint.
			if (Event.current.type == EventType.Repaint)
			switch (itsTitlePhase){
			case enumTitlePhase.OPENING:
				// At 150 px per second, the 150 px descent takes one second.
				itsGroupPosY += 150 * Time.deltaTime;
				if (50 < itsGroupPosY) {
					itsGroupPosY = 50;
					itsTitlePhase = enumTitlePhase.RUN;
				}
				break;
			case enumTitlePhase.ENDING:
				// The exit climbs at 50 px per second, taking three seconds. At -100, the 100 px
				// tall group lies wholly above y 0.
				itsGroupPosY -= 50 * Time.deltaTime;
				if (itsGroupPosY < -100) {
					itsGroupPosY = -100;
					itsTitlePhase = enumTitlePhase.ENDED;
				}
				break;
			}
			useGUILayout = false;
			GUI.matrix = itsGuiMatrix;
			GUI.BeginGroup (new Rect (620, Mathf.RoundToInt (itsGroupPosY), 160, 100));
			if (GUI.Button (new Rect (16, 9,128,82), string.Empty, itsTitleStyle))
				if (itsTitlePhase == enumTitlePhase.RUN) {
				}
			GUI.Label (new Rect (10, 50, 140, 41), itsVersionText.text, itsVersionStyle);
			GUI.EndGroup ();
		}
	}
	
	public virtual void  HideTitle (){
		itsTitlePhase = enumTitlePhase.HIDE;
	}
	
	public virtual void  ShowTitle (){
		itsTitlePhase = enumTitlePhase.RUN;
	}

	public virtual void  QuitTitle (){
		itsTitlePhase = enumTitlePhase.ENDING;
	}

	public virtual void ChangeGuiMatrix (Matrix4x4 theGuiMatrix){
		itsGuiMatrix = theGuiMatrix;
	}
}
