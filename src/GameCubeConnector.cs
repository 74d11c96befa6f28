/*
 * Keeps the stacking link between cubes: a cube records the object it landed on, and that object
 * records it as its single child. Breaking the link restores the original parent and makes the
 * cube above fall again.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class GameCubeConnector : MonoBehaviour
{
	Transform itsTransform;
	GameCubeAction itsCubeAction;
	Transform itsChild;
	Transform itsHub;
	GameCubeConnector itsParentConnector;
	
	
	public virtual void Awake()
	{
		this.itsTransform = this.transform;
		this.itsCubeAction = (GameCubeAction)this.GetComponent(typeof(GameCubeAction));
		
		this.itsChild = null;
		this.itsHub = null;
		this.itsParentConnector = null;
	}
	
	public virtual void SetParent(Transform theParent)
	{
		// Links only once; an attached cube ignores further calls. The parent needs a
		// GameCubeConnector for ChildIn. itsHub keeps the old parent for ResetParent and
		// ParentOut.
		if (!this.itsParentConnector) {
			this.itsHub = this.itsTransform.parent;
			this.itsTransform.parent = theParent;
			this.itsParentConnector = (GameCubeConnector)theParent.GetComponent(typeof(GameCubeConnector));
			this.itsParentConnector.ChildIn(this.itsTransform);
		}
	}
	
	public virtual void ResetParent()
	{
		if (this.itsParentConnector) {
			this.itsTransform.parent = this.itsHub;
			this.itsParentConnector.ChildOut();
			this.itsParentConnector = null;
		}
	}
	
	public virtual void DeleteCube()
	{
		this.ResetParent();
		// The cube above loses its support and is asked to resume falling.
		if (this.itsChild) {
			((GameCubeConnector)this.itsChild.GetComponent(typeof(GameCubeConnector))).ParentOut();
			this.itsChild = null;
		}
	}
	
	public virtual Transform RefChild()
	{
		return this.itsChild;
	}
	
	public virtual void ChildIn(Transform theChild)
	{
		// Only one child is held; a later ChildIn replaces it.
		this.itsChild = theChild;
	}
	
	public virtual void ChildOut()
	{
		this.itsChild = null;
	}
	
	public virtual void ParentOut()
	{
		this.itsTransform.parent = this.itsHub;
		this.itsParentConnector = null;
		this.itsCubeAction.RestartFall();
	}
	
	
}
