/*
 * Shows a paged help panel built from text assets and removes its own object when closed. Start
 * fills the page and page-number strings, then steps through the phases: OPENING for 1.2 seconds
 * with a damped shake drawn in OnGUI, then RUN until the exit button sets ENDING, then ENDED
 * shortly before Destroy. OnGUI draws the current page and the navigation buttons. The buttons
 * work only in RUN and ENDING and are replaced by the disabled pictures otherwise.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HelpManager : MonoBehaviour
{
	public TextAsset[] itsHelpText;
	public GUIStyle itsDisplayStyle;
	public GUIStyle itsPageLtStyle;
	public GUIStyle itsPageRtStyle;
	public GUIStyle itsTopBtnStyle;
	public GUIStyle itsPrevBtnStyle;
	public GUIStyle itsNextBtnStyle;
	public GUIStyle itsLastBtnStyle;
	public GUIStyle itsExitBtnStyle;
	public Texture2D itsTopBtnDdPicture;
	public Texture2D itsPrevBtnDdPicture;
	public Texture2D itsNextBtnDdPicture;
	public Texture2D itsLastBtnDdPicture;
	public Texture2D itsExitBtnDdPicture;
	//
	[System.NonSerialized]private static int itsCurrentPage = 0;
	private int itsPageLength;
	private string[] itsHelpString;
	private string itsPageLtString;
	private string[] itsPageRtString;
	//
	private enumHelpPhase itsHelpPhase;
	private float itsTrembleStart;
	private Matrix4x4 itsGuiMatrix;
	
	//
	public IEnumerator Start()
	{
		int _page;

		itsPageLtString = "page:";
		itsPageLength = itsHelpText.Length;
		itsHelpString = new string[itsPageLength];
		itsPageRtString = new string[itsPageLength];
		for( _page = 0 ; _page < itsPageLength ; _page ++ ){
			itsHelpString[_page] = itsHelpText[_page].text;
			// With three assets, for example, the second page reads "2 / 3".
			itsPageRtString[_page] = (_page+1).ToString() + " / " + itsPageLength;
		}
		// Keeps the remembered page within range if the number of help texts differs.
		itsCurrentPage = Mathf.Clamp( itsCurrentPage, 0, (itsPageLength - 1) );
		//
		itsHelpPhase = enumHelpPhase.OPENING;
		itsTrembleStart = Time.time;
		itsGuiMatrix = ScreenManager.GetGuiMatrix( new Vector2(0.5f,0.5f), 1, 0.0f );
		yield return new WaitForSeconds( 1.2f );
		itsHelpPhase = enumHelpPhase.RUN;
		// Waits for the exit button in OnGUI to change the phase to ENDING.
		while( itsHelpPhase == enumHelpPhase.RUN ){
			yield return new WaitForSeconds( 0.1f );
		}
		yield return new WaitForSeconds( 0.1f );
		itsHelpPhase = enumHelpPhase.ENDED;
		yield return new WaitForSeconds( 0.5f );
		Destroy( gameObject );
	}

	//
	public void OnGUI()
	{
		float _elapsed;
		float _angle;
		
		useGUILayout = false;
		if( itsHelpPhase == enumHelpPhase.OPENING ){
			_elapsed = Time.time - itsTrembleStart;
			// Damped oscillation: the amplitude is 3 at the start and shrinks by exp(-3t), to
			// about 0.08 by the 1.2-second end of OPENING.
			_angle = Mathf.Cos( _elapsed * 25 ) * Mathf.Exp( -_elapsed * 3 ) * 3;
			GUI.matrix = ScreenManager.GetGuiMatrix( new Vector2(0.5f,0.5f), 1, _angle );
		}else{
			GUI.matrix = itsGuiMatrix;
		}
		//
		GUI.BeginGroup( new Rect(-380,-280,760,510) );

		// All positions are relative to the 760 by 510 group placed at (-380,-280) from the matrix
		// origin.
		GUI.Label( new Rect(0,0,760,460), itsHelpString[itsCurrentPage], itsDisplayStyle );

		GUI.Label( new Rect(52,470,96,30), itsPageLtString, itsPageLtStyle );

		GUI.Label( new Rect(52,470,96,30), itsPageRtString[itsCurrentPage], itsPageRtStyle );

		// Top and Prev exist only after the first page, and Next and Last only before the last, so
		// the index stays within 0 to length minus 1.
		if( 0 < itsCurrentPage ){
			if( itsHelpPhase == enumHelpPhase.RUN || itsHelpPhase == enumHelpPhase.ENDING ){
				if( GUI.Button( new Rect(305,469,32,32), string.Empty, itsTopBtnStyle ) )	itsCurrentPage = 0;
				if( GUI.Button( new Rect(355,469,32,32), string.Empty, itsPrevBtnStyle ) )	itsCurrentPage --;
			}else{
				GUI.DrawTexture( new Rect(305,469,32,32), itsTopBtnDdPicture );
				GUI.DrawTexture( new Rect(355,469,32,32), itsPrevBtnDdPicture );
			}
		}else{
			GUI.DrawTexture( new Rect(305,469,32,32), itsTopBtnDdPicture );
			GUI.DrawTexture( new Rect(355,469,32,32), itsPrevBtnDdPicture );
		}

		if( itsCurrentPage < (itsPageLength - 1) ){
			if( itsHelpPhase == enumHelpPhase.RUN || itsHelpPhase == enumHelpPhase.ENDING ){
				if( GUI.Button( new Rect(455,469,32,32), string.Empty, itsLastBtnStyle ) )	itsCurrentPage = itsPageLength - 1;
				if( GUI.Button( new Rect(405,469,32,32), string.Empty, itsNextBtnStyle ) )	itsCurrentPage ++;
			}else{
				GUI.DrawTexture( new Rect(455,469,32,32), itsLastBtnDdPicture );
				GUI.DrawTexture( new Rect(405,469,32,32), itsNextBtnDdPicture );
			}
		}else{
			GUI.DrawTexture( new Rect(455,469,32,32), itsLastBtnDdPicture );
			GUI.DrawTexture( new Rect(405,469,32,32), itsNextBtnDdPicture );
		}

		if( itsHelpPhase == enumHelpPhase.RUN || itsHelpPhase == enumHelpPhase.ENDING ){
			if( GUI.Button( new Rect(530,469,32,32), string.Empty, itsExitBtnStyle ) )
				itsHelpPhase = enumHelpPhase.ENDING;
		}else{
			GUI.DrawTexture( new Rect(530,469,32,32), itsExitBtnDdPicture );
		}

		GUI.EndGroup();
	}
	//
	public void ChangeGuiMatrix( Matrix4x4 theGuiMatrix )
	{
		// Rebuilds the centered, unrotated matrix, as Start does, for use outside OPENING.
		itsGuiMatrix = ScreenManager.GetGuiMatrix( new Vector2(0.5f,0.5f), 1, 0.0f );
	}
}
