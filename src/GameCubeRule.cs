/*
 * Holds the board logic: a shared table of landed cubes, 8 columns by 9 rows, and for each cube
 * which of its four sides carries a link hand. Setup picks a random link shape and FixRotation
 * applies the player's turn. StopMove, StartMove and OverMove register or clear this cube and the
 * cubes stacked on it. A resting cube in STOP runs a depth-first search in LateUpdate over
 * neighbours whose hands face each other; groups of four or more score and are deleted, and
 * smaller groups are marked DONE. InitializeTable must run before Setup, which reads the link
 * tables it creates.
 */
using System;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class GameCubeRule : MonoBehaviour
{
	public GameObject itsCubeLink;
	[NonSerialized]
	static GameSequence itsGameSequence;
	[NonSerialized]
	static ScoreManager itsScoreManager;
	[NonSerialized]
	static GameCubeRule[] itsMapTable;
	/// <summary>
	/// Indexed by link type 0 to 5, these say whether the base shape has a hand up, left, down or
	/// right. Directions here are 0 up, 1 left, 2 down, 3 right.
	/// </summary>
	[NonSerialized]
	static bool[] itsLinkTableU;
	[NonSerialized]
	static bool[] itsLinkTableL;
	[NonSerialized]
	static bool[] itsLinkTableD;
	[NonSerialized]
	static bool[] itsLinkTableR;
	
	Transform itsTransform;
	GameCubeAction itsCubeAction;
	GameCubeConnector itsConnector;
	
	int itsCubeCount;
	
	/// <summary>
	/// Column 0 to 7 and row 0 to 8; row 10 means the cube has not landed yet.
	/// </summary>
	int itsPosX;
	int itsPosY;
	int itsLinkType;
	int itsLinkRotation;
	
	GameObject[] itsCubeLinkInstance;
	/// <summary>
	/// itsLinkHand is the shape after its random rotation; itsActualHand adds the player's turn and
	/// is what the search reads.
	/// </summary>
	bool[] itsLinkHand;
	bool[] itsActualHand;
	
	/// <summary>
	/// Neighbours found by the last search, forming the tree that CleanCube walks.
	/// </summary>
	GameCubeRule[] itsLinkedCube;
	
	enumTestStatus itsTestStatus;
	
	public virtual void Awake()
	{
		int i;
		i = 0;
		
		this.itsTransform = this.transform;
		this.itsCubeAction = (GameCubeAction)this.GetComponent(typeof(GameCubeAction));
		this.itsConnector = (GameCubeConnector)this.GetComponent(typeof(GameCubeConnector));
		
		this.itsCubeLinkInstance = new GameObject[4]{ null, null, null, null};
		
		for (i = 0; i < 4; i++) {
			// Each marker starts just above and in front of the centre and is turned by i quarter
			// turns, so marker i shows the hand in direction i.
			this.itsCubeLinkInstance[i] = UnityEngine.Object.Instantiate(this.itsCubeLink, this.itsTransform.position + new Vector3(0f, 0.23f, - 0.5f), Quaternion.identity);
			this.itsCubeLinkInstance[i].transform.parent = this.itsTransform;
			this.itsCubeLinkInstance[i].transform.RotateAround(this.itsTransform.position, Vector3.forward, i * 90);
		}
		
		this.itsCubeCount = 0;
		this.itsLinkType = 0;
		this.itsLinkRotation = 0;
		
		this.itsTestStatus = enumTestStatus.IDLE;
	}
	
	public virtual void LateUpdate()
	{
		int i;
		i = 0;
		
		if (this.itsTestStatus == enumTestStatus.STOP) {
			i = this.SearchCubeMain();
			// Four or more linked cubes score and are removed; CleanCube then settles every cube
			// the search MARKed to OUT or DONE.
			if (3 < i) {
				itsScoreManager.AddScore(i, this.itsCubeCount);
				this.CleanCube(true);
			}else {
				this.CleanCube(false);
			}
		}
	}
	
	public virtual void Setup(int theCount)
	{
		float v;
		v = 0f;
		
		this.itsCubeCount = theCount;
		
		// One roll picks the type: under 0.01 gives type 5 and under 0.1 gives type 4. Otherwise
		// the type is 1 only if v reaches 0.9 + 9.6 / count, else 2 (70%) or 3 (30%). The
		// threshold is above 1 while count is below 96; at count 192 it is 0.95.
		v = UnityEngine.Random.value;
		
		if (v >= 0.01f) {
			if (v >= 0.1f) {
				if (v >= 0.9f + 9.6f / this.itsCubeCount) {
					this.itsLinkType = 1;
				}else {
					this.itsLinkType = (UnityEngine.Random.value >= 0.3f ? 2 : 3);
				}
			}else {
				this.itsLinkType = 4;
			}
		}else {
			this.itsLinkType = 5;
		}
		
		this.itsLinkRotation = UnityEngine.Random.Range(0, 4);
		
		// Rotates the base shape by itsLinkRotation quarter turns: its up hand goes to index
		// itsLinkRotation, its left hand one step further, and so on.
		this.itsLinkHand = new bool[4]{ false, false, false, false};
		this.itsLinkHand[this.itsLinkRotation] = itsLinkTableU[this.itsLinkType];
		this.itsLinkHand[(this.itsLinkRotation + 1) % 4] = itsLinkTableL[this.itsLinkType];
		this.itsLinkHand[(this.itsLinkRotation + 2) % 4] = itsLinkTableD[this.itsLinkType];
		this.itsLinkHand[(this.itsLinkRotation + 3) % 4] = itsLinkTableR[this.itsLinkType];
		
		this.itsLinkedCube = new GameCubeRule[4]{ null, null, null, null};
		
		this.itsCubeLinkInstance[0].GetComponent<Renderer>().enabled = this.itsLinkHand[0];
		this.itsCubeLinkInstance[1].GetComponent<Renderer>().enabled = this.itsLinkHand[1];
		this.itsCubeLinkInstance[2].GetComponent<Renderer>().enabled = this.itsLinkHand[2];
		this.itsCubeLinkInstance[3].GetComponent<Renderer>().enabled = this.itsLinkHand[3];
		
		this.itsTestStatus = enumTestStatus.ENTER;
	}
	
	public virtual void FixRotation(int theRotation)
	{
		this.itsActualHand = new bool[4]{ false, false, false, false};
		// Rotates again by the player's direction. Example: a lone hand at index 0 with
		// theRotation 1 ends at index 1, left, matching a 90-degree counterclockwise turn.
		this.itsActualHand[theRotation] = this.itsLinkHand[0];
		this.itsActualHand[(theRotation + 1) % 4] = this.itsLinkHand[1];
		this.itsActualHand[(theRotation + 2) % 4] = this.itsLinkHand[2];
		this.itsActualHand[(theRotation + 3) % 4] = this.itsLinkHand[3];
		
		// Centres from -3.5 to 3.5 give columns 0 to 7; row 10 stays off the map until StopMove
		// sets the real row.
		this.itsPosX = Mathf.FloorToInt(this.itsTransform.position.x + 4);
		this.itsPosY = 10;
	}
	
	public virtual void StopMove()
	{
		Transform cube;
		cube = null;
		
		this.itsTestStatus = enumTestStatus.STOP;
		// Resting heights -4.5 to 3.5 become rows 0 to 8.
		this.itsPosY = Mathf.FloorToInt(this.itsTransform.position.y + 5);
		itsMapTable[XyToIndex(this.itsPosX, this.itsPosY)] = this;
		cube = this.itsConnector.RefChild();
		if (cube) {
			((GameCubeRule)cube.GetComponent(typeof(GameCubeRule))).StopMove();
		}
	}
	
	public virtual void OverMove()
	{
		Transform cube;
		cube = null;
		
		this.itsTestStatus = enumTestStatus.OVER;
		this.itsPosY = Mathf.FloorToInt(this.itsTransform.position.y + 5);
		itsMapTable[XyToIndex(this.itsPosX, this.itsPosY)] = this;
		cube = this.itsConnector.RefChild();
		if (cube) {
			print("Over Child");
			((GameCubeRule)cube.GetComponent(typeof(GameCubeRule))).OverMove();
		}
	}
	
	
	public virtual void StartMove()
	{
		Transform cube;
		cube = null;
		
		this.itsTestStatus = enumTestStatus.FALL;
		// Clears the old cell; StopMove sets the new one. The stacked cubes fall with this one
		// because they are parented to it.
		itsMapTable[XyToIndex(this.itsPosX, this.itsPosY)] = null;
		cube = this.itsConnector.RefChild();
		if (cube) {
			((GameCubeRule)cube.GetComponent(typeof(GameCubeRule))).StartMove();
		}
	}
	
	public virtual void DeleteCube()
	{
		int index = XyToIndex(this.itsPosX, this.itsPosY);
		
		this.itsTestStatus = enumTestStatus.IDLE;
		// A cube withdrawn before it lands is in row 10, off the map, or holds an old cell that
		// another cube may have taken since.
		if (index < itsMapTable.Length && itsMapTable[index] == this) {
			itsMapTable[index] = null;
		}
	}
	
	public virtual int SearchCubeMain()
	{
		GameCubeRule cube;
		cube = null;
		
		int count;
		count = 0;
		
		int linkedCount;
		linkedCount = 0;
		
		// MARK hides this cube from SearchCubeSub, so cycles in the links count each cube only
		// once.
		this.itsTestStatus = enumTestStatus.MARK;
		count++;
		for (int i = 0; i < 4; i++) {
			this.itsLinkedCube[i] = null;
			
			if (this.itsActualHand[i]) {
				cube = this.GetNextCube(i);
				if (cube) {
					// The neighbour counts only if its hand points back, in direction (i + 2) % 4.
					linkedCount = cube.SearchCubeSub((i + 2) % 4);
					if (0 < linkedCount) {
						this.itsLinkedCube[i] = cube;
						count += linkedCount;
					}
				}
			}
		}
		
		return count;
	}
	
	
	public virtual int SearchCubeSub(int theDirection)
	{
		GameCubeRule cube;
		cube = null;
		
		int count;
		count = 0;
		
		int linkedCount;
		linkedCount = 0;
		
		// Only resting cubes not yet in this search can join: DONE from an earlier search or STOP
		// still waiting for its own. Other states return 0.
		if ((this.itsTestStatus == enumTestStatus.DONE) || (this.itsTestStatus == enumTestStatus.STOP)) {
			if (this.itsActualHand[theDirection]) {
				this.itsTestStatus = enumTestStatus.MARK;
				count++;
				for (int i = 0; i < 4; i++) {
					this.itsLinkedCube[i] = null;
					
					// Skips the side the search came from.
					if (i != theDirection) {
						if (this.itsActualHand[i]) {
							cube = this.GetNextCube(i);
							if (cube) {
								linkedCount = cube.SearchCubeSub((i + 2) % 4);
								if (0 < linkedCount) {
									this.itsLinkedCube[i] = cube;
									count += linkedCount;
								}
							}
						}
					}
					
				}
			}
		}
		
		return count;
	}
	
	GameCubeRule GetNextCube(int theDirection)
	{
		GameCubeRule cube;
		cube = null;
		
		switch (theDirection) {
			case 0:
				// Edge checks keep lookups inside the table; a direction off the board yields
				// null.
				if (this.itsPosY < 8) {
					cube = itsMapTable[XyToIndex(this.itsPosX, this.itsPosY + 1)];
				}
			break;
			
			case 1:
				if (0 < this.itsPosX) {
					cube = itsMapTable[XyToIndex(this.itsPosX - 1, this.itsPosY)];
				}
			break;
			
			case 2:
				if (0 < this.itsPosY) {
					cube = itsMapTable[XyToIndex(this.itsPosX, this.itsPosY - 1)];
				}
			break;
			
			case 3:
				if (this.itsPosX < 7) {
					cube = itsMapTable[XyToIndex(this.itsPosX + 1, this.itsPosY)];
				}
			break;

		}
		
		return cube;
	}
	
	public virtual void CleanCube(bool theDeleteFlag)
	{
		// Only cubes MARKed by the current search are changed, and the recursion follows the
		// itsLinkedCube tree the search built.
		if (this.itsTestStatus == enumTestStatus.MARK) {
			for (int i = 0; i < 4; i++) {
				if (this.itsLinkedCube[i]) {
					this.itsLinkedCube[i].CleanCube(theDeleteFlag);
				}
			}
			
			if (theDeleteFlag) {
				this.itsTestStatus = enumTestStatus.OUT;
				itsMapTable[XyToIndex(this.itsPosX, this.itsPosY)] = null;
				this.itsCubeAction.DeleteCube();
			}else {
				// DONE cubes can still join a later search when a new cube links to them.
				this.itsTestStatus = enumTestStatus.DONE;
			}
		}
	}
	
	public static int GetTopHeight()
	{
		int index;
		index = 0;
		
		for (index = GameCubeRule.itsMapTable.Length - 1; 0 <= index; index--) {
			if (GameCubeRule.itsMapTable[index]) {
				break;
			}
		}
		
		// Turns the top occupied index into row + 1. Example: index 17 is row 2 and gives 25 / 8 =
		// 3; an empty map leaves index -1 and gives 0.
		return (index + 8) / 8;
	}
	
	public static void InitializeTable()
	{
		int index;
		index = 0;
		
		// Lookups and tables are built on the first call only; every call empties the map.
		if (!GameCubeRule.itsGameSequence) {
			GameCubeRule.itsGameSequence = (GameSequence)GameObject.Find("GameWorldController").GetComponent(typeof(GameSequence));
			GameCubeRule.itsScoreManager = (ScoreManager)GameCubeRule.itsGameSequence.GetComponent(typeof(ScoreManager));
			
			GameCubeRule.itsMapTable = new GameCubeRule[72];
			GameCubeRule.itsLinkTableU = new bool[6] { 	false, true, true, true, true, true };
			GameCubeRule.itsLinkTableL = new bool[6] { 	false, false, true, false, true, true };
			GameCubeRule.itsLinkTableD = new bool[6] { 	false, false, false, true, false, true };
			GameCubeRule.itsLinkTableR = new bool[6] { 	false, false, false, false, true, true };
		}
		
		for (index = 0; index < GameCubeRule.itsMapTable.Length; index++) {
			GameCubeRule.itsMapTable[index] = null;
		}
	}
	
	static int XyToIndex(int theX, int theY)
	{
		// Row-major with 8 columns, so (3, 2) maps to 19.
		return theY * 8 + theX;
	}
}
