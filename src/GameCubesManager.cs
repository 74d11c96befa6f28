/*
 * Spawns and reuses cubes. PlaceCube takes the oldest cube from a FIFO standby list or, if the
 * list is empty, creates a new one. It then sets the cube up and starts its entry coroutine.
 * StandbyCube appends to that list, and WithdrawCubes asks every cube under this object to
 * withdraw.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class GameCubesManager : MonoBehaviour
{
	public GameObject itsGameCube;
	
	int itsCubeCounter;
	StandbyQueue itsStandbyQueueTop;
	StandbyQueue itsStandbyQueueEnd;
	
	public virtual void Awake()
	{
		this.itsCubeCounter = 0;
		this.itsStandbyQueueTop = null;
		this.itsStandbyQueueEnd = null;
	}
	
	public virtual void PlaceCube(int theCubeCount)
	{
		GameObject theCube;
		theCube = null;
		
		Transform child;
		child = null;
		StandbyQueue nextTop;
		nextTop = null;
		
		// Pops the head and clears its next link; when it was the last entry, both ends of the
		// list become empty.
		if (this.itsStandbyQueueTop) {
			child = this.itsStandbyQueueTop.transform;
			nextTop = this.itsStandbyQueueTop.RefQueueNext();
			if (nextTop) {
				this.itsStandbyQueueTop.SetQueueNext(null);
				this.itsStandbyQueueTop = nextTop;
			}else {
				this.itsStandbyQueueTop = null;
				this.itsStandbyQueueEnd = null;
			}
		}else {
			// New cubes appear off to the side at x = counter, y = 10, and their Awake records
			// that spot as where they park after removal.
			theCube = UnityEngine.Object.Instantiate(this.itsGameCube, new Vector3(this.itsCubeCounter, 10, 0f), Quaternion.identity);
			theCube.name = "GameCube" + itsCubeCounter.ToString("D3");
			theCube.GetComponent<StandbyQueue>().SetHost(this);
			child = theCube.transform;
			child.parent = this.transform;
			(this.itsCubeCounter)++;
		}
		
		child.GetComponent<GameCubeRule>().Setup(theCubeCount);
		// Columns cycle with the count: count 1 gives x = -3.5, count 8 gives 3.5, and count 9
		// starts again at -3.5.
		child.position = new Vector3(((theCubeCount - 1) % 8) - 3.5f, 6.5f, 0f);
		
		StartCoroutine(child.GetComponent<GameCubeAction>().EnterCube());
	}
	
	public virtual void WithdrawCubes()
	{
		this.BroadcastMessage("Withdraw", SendMessageOptions.DontRequireReceiver);
	}
	
	
	public virtual void StandbyCube(StandbyQueue theCube)
	{
		// Appends at the tail; when the list is empty, the cube also becomes the head.
		if (this.itsStandbyQueueEnd) {
			this.itsStandbyQueueEnd.SetQueueNext(theCube);
		}else {
			this.itsStandbyQueueTop = theCube;
		}
		this.itsStandbyQueueEnd = theCube;
	}
	
}
