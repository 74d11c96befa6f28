/*
 * Loops a music clip by replaying it every itsLoopTime seconds and works out, from the time since
 * the latest replay, the current beat and the number of loops heard. Update also runs the fade
 * that StopBgm starts and destroys the object when the fade reaches silence.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BgmPlayer : MonoBehaviour {
	[System.NonSerialized]
	public static	float	itsSoundVolume = 0.3f;
	public AudioClip	itsAudioClip;
	public float		itsStartOffset;
	public float		itsLoopTime;
	public int			itsBeatTotal;
	public string		itsBgmTitle;
	private	AudioSource	itsAudioSource;
	private	int		itsLoopCount;
	private	int		itsBgmLoopCount;
	private	float	itsLoopStart;
	private	int		itsBeatCount;
	private	float	itsFadeScale;
	private	float	itsFadeSpeed;

	public virtual void  Awake (){
		itsLoopCount = 0;
		itsBgmLoopCount = 0;
		itsLoopStart = 0;
		itsBeatCount = 0;
		itsFadeScale = 1;
		itsFadeSpeed = 0;
	}

	public virtual IEnumerator Start (){
		itsAudioSource = GetComponent <AudioSource> ();
		itsAudioSource.volume = itsSoundVolume;
		while (true) {
			itsLoopCount++;
			itsLoopStart = Time.time;
			itsAudioSource.PlayOneShot (itsAudioClip, 1);
			// A replay starts after a fixed wait, not at the clip's end, and the beat count starts
			// over with it.
			yield return new WaitForSeconds (itsLoopTime);
		}
	}
	
	public virtual void  Update (){
		int lastBeatCount = itsBeatCount;
		// Example: itsLoopTime 8, itsBeatTotal 16, offset 0.5; 2.5 s after a replay gives floor(2
		// / 8 * 16) + 1 = 5, and the cap holds the last beat at 16.
		itsBeatCount = Mathf.Min (Mathf.FloorToInt ((Time.time - itsStartOffset - itsLoopStart) / itsLoopTime * itsBeatTotal) + 1, itsBeatTotal);
		if (itsBeatCount != lastBeatCount) {
			// Before the offset has run, the count can drop below zero; after the first loop it
			// wraps to the previous loop's last beats, so -1 becomes 15.
			if (itsBeatCount < 0)
				if (1 < itsLoopCount)	itsBeatCount += itsBeatTotal;
				else					itsBeatCount = 0;
			// GetLoopCount reports a new loop only once a positive beat is reached.
			if (itsBgmLoopCount < itsLoopCount)
				if (0 < itsBeatCount)	itsBgmLoopCount = itsLoopCount;
		}
		if (0 < itsFadeSpeed) {
			itsFadeScale -= itsFadeSpeed * Time.deltaTime;
			if (0 < itsFadeScale)
				itsAudioSource.volume = itsSoundVolume * itsFadeScale;
			else {
				itsAudioSource.volume = 0;
				Destroy (gameObject);
			}
		} else
			itsAudioSource.volume = itsSoundVolume;
	}

	public virtual int GetLoopCount (){
		return itsBgmLoopCount;
	}

	public virtual int GetBeatCount (){
		return itsBeatCount;
	}

	public virtual void  StopBgm (float theFadeTime){
		// Fade time is in beats: a 0.5 s beat and 4 beats give 1 / 2 = 0.5 volume per second. Only
		// the first call sets the speed.
		if (itsFadeSpeed == 0)	itsFadeSpeed = Mathf.Max (1 / (itsLoopTime / itsBeatTotal * theFadeTime), 0.02f);
	}

	public virtual string RefBgmTitle (){
		return itsBgmTitle;
	}

	public static void  SetSoundVolume (float theValue){
		itsSoundVolume = theValue;
	}
}
