/*
 * Moves one cube through its play phases: ENTER slides it down, HOLD lets the player turn it, and
 * FALL drops it until a raycast finds something beneath, where it lands in STOP or OVER. EnterCube
 * is the coroutine that steps IDLE, ENTER, HOLD and FALL on timers. Update does the per-frame
 * movement, input and landing for the current phase. A resting cube goes back to FALL through
 * RestartFall or is removed through DeleteCube, and Withdraw removes any cube in play. Both
 * removal paths notify the sibling connector, rule and standby-queue components and park the cube
 * at its spawn spot as IDLE.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class GameCubeAction : MonoBehaviour
{
	/// <summary>
	/// Shared by every cube and filled by the first Awake; itsSpeed1 is the ENTER velocity and
	/// itsSpeed2 the FALL velocity.
	/// </summary>
	[NonSerialized]
	static Vector3 itsSpeed1 = Vector3.zero;
	[NonSerialized]
	static Vector3 itsSpeed2 = Vector3.zero;
	[NonSerialized]
	static GameSequence itsGameSequence;
	[NonSerialized]
	static float itsWait1;
	[NonSerialized]
	static float itsWait2;
	/// <summary>
	/// Negative, about -15.4: the FALL speed with 10% slack, used to predict whether the next frame
	/// would pass the landing height.
	/// </summary>
	[NonSerialized]
	static float itsStopMargin;
	
	Transform itsTransform;
	GameCubeConnector itsConnector;
	GameCubeRule itsRule;
	StandbyQueue itsStandbyQueue;
	ParticleSystem itsParticleSystem;
	
	enumCubePhase itsPhase;
	
	Transform itsHub;
	/// <summary>
	/// Position at Awake, where a removed cube is parked.
	/// </summary>
	Vector3 itsBasePosition;
	/// <summary>
	/// Quarter turns counterclockwise, 0 to 3; TurnL adds one and TurnR subtracts one, wrapping
	/// around.
	/// </summary>
	int itsDirection;
	/// <summary>
	/// 1 while turning left, -1 while turning right, 0 when still; also the sign of the rotation
	/// speed.
	/// </summary>
	int itsTurningStatus;
	float itsTurningTime;
	
	public virtual void Awake()
	{
		// The null check on the shared GameSequence lets only the first cube fill the statics.
		// wait1 is about 0.4286 s and wait2 about 0.857 s; speed1 is -2 / 0.4286, about -4.67
		// units/s, so ENTER covers 2 units, and speed2 is -14 units/s.
		if (!GameCubeAction.itsGameSequence) {
			GameCubeAction.itsGameSequence = (GameSequence)GameObject.Find("GameWorldController").GetComponent(typeof(GameSequence));
			GameCubeAction.itsWait1 = 0.42857143f;
			GameCubeAction.itsWait2 = GameCubeAction.itsWait1 * 2;
			GameCubeAction.itsSpeed1 = Vector3.up * (- 2 / GameCubeAction.itsWait1);
			GameCubeAction.itsSpeed2 = GameCubeAction.itsSpeed1 * 3;
			GameCubeAction.itsStopMargin = GameCubeAction.itsSpeed2.y * 1.1f;
		}
		
		this.itsTransform = this.transform;
		this.itsConnector = (GameCubeConnector)this.GetComponent(typeof(GameCubeConnector));
		this.itsRule = (GameCubeRule)this.GetComponent(typeof(GameCubeRule));
		this.itsStandbyQueue = (StandbyQueue)this.GetComponent(typeof(StandbyQueue));
		this.itsParticleSystem = (ParticleSystem)this.GetComponent(typeof(ParticleSystem));
		
		this.itsPhase = enumCubePhase.IDLE;
		this.itsBasePosition = this.itsTransform.position;
		this.itsDirection = 0;
		this.itsTurningStatus = 0;
	}
	
	public virtual void Update()
	{
		RaycastHit hit;
		
		switch (this.itsPhase) {
			case enumCubePhase.ENTER:
				this.itsTransform.Translate(itsSpeed1 * Time.deltaTime, Space.World);
			break;
			
			case enumCubePhase.HOLD:
				// A turn starts only when none is running and Void is not pressed this frame;
				// TurnL and TurnR pressed together start nothing.
				if ((this.itsTurningStatus == 0) && (!Input.GetButtonDown("Void"))) {
					if (Input.GetButtonDown("TurnL")) {
						if (!Input.GetButtonDown("TurnR")) {
							this.itsTurningStatus = 1;
							this.itsDirection = (this.itsDirection >= 3 ? 0 : this.itsDirection + 1);
							// At 540 degrees per second, 0.158 s turns about 85 degrees; the snap
							// below makes up the rest to an exact 90.
							this.itsTurningTime = Time.time + 0.158f;
						}
					}else if (Input.GetButtonDown("TurnR")) {
						this.itsTurningStatus = - 1;
						this.itsDirection = (0 >= this.itsDirection ? 3 : this.itsDirection - 1);
						this.itsTurningTime = Time.time + 0.158f;
					}
				}
			break;
			
			case enumCubePhase.FALL:
				// Only hits within 1.5 units below the centre count; with no hit the cube keeps
				// falling.
				if (Physics.Raycast(this.itsTransform.position, - Vector3.up, out hit, 1.5f)) {
					// Lands when this frame's step plus margin would carry it below one unit above
					// the hit centre. Example: hit at -4.5, cube at -3.4, deltaTime 0.016: -3.4 -
					// 0.246 = -3.646 < -3.5, so it stops.
					if (this.itsTransform.position.y + GameCubeAction.itsStopMargin * Time.deltaTime < hit.transform.position.y + 1) {
						Vector3 position = this.itsTransform.position;
						// Snaps to a half-integer height one unit above the hit: Round(-4.5 + 1.5)
						// - 0.5 = -3.5.
						position.y = Mathf.Round(hit.transform.position.y + 1.5f) - 0.5f;
						this.itsTransform.position = position;
						this.itsConnector.SetParent(hit.transform);
						// GameSequence decides from the landing height whether the cube ends in
						// OVER or rests in STOP.
						if (GameCubeAction.itsGameSequence.CubeStop(this.itsTransform.position.y)) {
							this.itsPhase = enumCubePhase.OVER;
							this.itsRule.OverMove();
						}else {
							this.itsPhase = enumCubePhase.STOP;
							this.itsRule.StopMove();
						}
					}else {
						this.itsTransform.Translate(itsSpeed2 * Time.deltaTime, Space.World);
					}
				}else {
					this.itsTransform.Translate(itsSpeed2 * Time.deltaTime, Space.World);
				}
			break;
		}
		
		// Runs in every phase, so a turn begun in HOLD finishes even after FALL has started.
		if (this.itsTurningStatus != 0) {
			if (Time.time < this.itsTurningTime) {
				 this.itsTransform.Rotate(Vector3.forward * 540 * this.itsTurningStatus * Time.deltaTime, Space.World);
			}else {
				// Replacing the accumulated rotation with an exact multiple of 90 degrees keeps
				// frame-time drift out of the final angle.
				this.itsTransform.eulerAngles = (Vector3.forward * 90 * this.itsDirection);
				this.itsTurningStatus = 0;
			}
		}
	}
	
	public virtual IEnumerator EnterCube()
	{
		// A cube that is not IDLE ignores the call, so one already in play is not restarted.
		if (this.itsPhase == enumCubePhase.IDLE) {
			this.itsPhase = enumCubePhase.ENTER;
			
			yield return new WaitForSeconds(itsWait1);
			
			this.itsPhase = enumCubePhase.HOLD;
			
			yield return new WaitForSeconds(itsWait2);
			
			// itsDirection is updated when a turn begins, so the rule gets the final direction
			// even while the animation still runs.
			this.itsRule.FixRotation(this.itsDirection);
			this.itsPhase = enumCubePhase.FALL;
		}
	}
	
	public virtual void RestartFall()
	{
		// Only a resting cube resumes falling; the connector calls this when the cube below is
		// removed.
		if (this.itsPhase == enumCubePhase.STOP) {
			this.itsPhase = enumCubePhase.FALL;
			this.itsRule.StartMove();
		}
	}
	
	public virtual void DeleteCube()
	{
		// MARK, then EXIT in DeleteSequence, takes the cube out of STOP at once, so a repeated
		// call does nothing.
		if (this.itsPhase == enumCubePhase.STOP) {
			this.itsPhase = enumCubePhase.MARK;
			StartCoroutine(this.DeleteSequence());
		}
	}
	
	IEnumerator DeleteSequence()
	{
		this.itsPhase = enumCubePhase.EXIT;
		
		yield return new WaitForSeconds(0.1f);
		
		this.itsParticleSystem.Emit(50);
		// The connector detaches this cube and makes the cube resting on it fall again.
		this.itsConnector.DeleteCube();
		this.itsRule.DeleteCube();
		this.itsStandbyQueue.DeleteCube();
		
		// Back to IDLE at the spawn spot with no rotation, ready for EnterCube to reuse it.
		this.itsPhase = enumCubePhase.IDLE;
		this.itsTransform.position = this.itsBasePosition;
		this.itsTransform.rotation = Quaternion.identity;
		this.itsDirection = 0;
		this.itsTurningStatus = 0;
	}
	
	public virtual IEnumerator Withdraw()
	{
		// A cube already in EXIT is skipped, because a removal is already running for it.
		if ((this.itsPhase != enumCubePhase.IDLE) && (this.itsPhase != enumCubePhase.EXIT)) {
			this.itsPhase = enumCubePhase.EXIT;
			
			// Waits one frame, rather than DeleteSequence's 0.1 s, before cleaning up.
			yield return null;
			
			this.itsParticleSystem.Emit(50);
			this.itsConnector.DeleteCube();
			this.itsRule.DeleteCube();
			this.itsStandbyQueue.DeleteCube();
			
			this.itsPhase = enumCubePhase.IDLE;
			this.itsTransform.position = this.itsBasePosition;
			this.itsTransform.rotation = Quaternion.identity;
			this.itsDirection = 0;
			this.itsTurningStatus = 0;
		}
	}
	
	
}
