/*
 * Links cubes into a singly linked standby list, and DeleteCube hands a cube back to its
 * GameCubesManager through StandbyCube. SetHost must be called first.
 */
using UnityEngine;

[System.Serializable]
public class StandbyQueue : MonoBehaviour {
	private	GameCubesManager	itsHost;
	private	StandbyQueue		itsQueueNext;

	public virtual void Awake (){
		itsQueueNext = null;
	}

	public virtual void SetQueueNext (StandbyQueue theValue){
		itsQueueNext = theValue;
	}

	public virtual StandbyQueue RefQueueNext (){
		return itsQueueNext;
	}

	public virtual void DeleteCube (){
		itsHost.StandbyCube (this);
	}
	
	public virtual	void SetHost (GameCubesManager theHost){
		itsHost = theHost;
	}
}
