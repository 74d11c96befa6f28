/*
 * Saves screenshots to the desktop for a requested number of consecutive frames, one per frame.
 * Capture only raises a static pending count, which the most recently awakened instance spends in
 * LateUpdate.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ScreenCapture : MonoBehaviour {
	[System.NonSerialized]
	private static	ScreenCapture		itsInstance;
	[System.NonSerialized]
	private static	string				itsCapturePath = string.Empty;
	[System.NonSerialized]
	private static	int					itsCaptureCount;
	
	public virtual void  Awake (){
		if (itsCapturePath == string.Empty)	itsCapturePath = System.Environment.GetFolderPath (System.Environment.SpecialFolder.Desktop) + "/ScreenShot";
		itsInstance = this;
	}
	
	public virtual void  LateUpdate (){
		if (itsInstance == this && 0 < itsCaptureCount) {
			itsCaptureCount--;
			StartCoroutine (CaptureSequence ());
		}
	}
	
	public virtual IEnumerator CaptureSequence (){
		yield return new WaitForEndOfFrame ();
		// Waiting for the frame's end captures it after rendering. Files are named ScreenShot plus
		// the frame number.
		UnityEngine.ScreenCapture.CaptureScreenshot (itsCapturePath + Time.frameCount + ".png");
	}
	
	public static void  Capture (int theFrames){
		itsCaptureCount = Mathf.Max (theFrames, itsCaptureCount);
	}
}
