/*
 * Builds a randomised grid level when a LevelFlow gridprepared event arrives and clears it on
 * gridfinished. CreateLevel fills a node-type table with random blocks and then bombs, and hands
 * the table and bomb limit to the Game singleton. It then starts a coroutine that spawns one
 * object per cell: a block, or a container told its location and given the prefab it hides. When
 * spawning ends it posts LevelStatus Ready, and a status field keeps creation and destruction from
 * running out of order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelCreatorScript : MonoBehaviour
{
	/// <summary>
	/// Level lifecycle: Empty to Populating in CreateLevel, Active once every cell is spawned, and
	/// back to Empty in DestroyCurrentLevel.
	/// </summary>
	private enum eLevelStatus
	{
		emEmpty = 0,
		emPopulating,
		emActive,
		emDestroying
	};

	public GameObject containerObject;
	public GameObject blockObject;
	public GameObject bombObject;
	public GameObject numberObject;
	public GameObject itemObject;
	public Vector2 gridSize = new Vector2(1,1);
	public int maxBombs = 1;
	public int bombsUntilGameOver = 1;
	public int minBlocks = 0;
	public int maxBlocks;
	public float timeBetweenSpawns = 0.005f;
	public int minBombs;
	public float bufferSpace;

	private eLevelStatus m_eLevelStatus = eLevelStatus.emEmpty;
	/// <summary>
	/// Indexed [x][y] and sized from gridSize when a level is created.
	/// </summary>
	private Game.eNodeTypes[][] m_v2NodeTypes;

	// Use this for initialization
	void Start ()
	{
		MonoSingleton<EventManager>.instance.Register( ProcessEvent, "LevelFlow" );
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public EventManager.GameEvent ProcessEvent( string strEventType, Dictionary<string, string> dictData )
	{
		switch ( strEventType )
		{
		case "LevelFlow":
			if ( dictData.ContainsKey("SubEvent") )
			{
				string strSubEvent = dictData["SubEvent"].ToLower();
				switch ( strSubEvent )
				{
				case "gridprepared":
					CreateLevel();
					break;
				case "gridfinished":
					DestroyCurrentLevel();
					break;
				}
			}
			break;
		}

		return null;
	}

	private void CreateLevel()
	{
		// Only an empty level can be populated, so a second gridprepared during spawning or play
		// is ignored.
		if ( m_eLevelStatus == eLevelStatus.emEmpty )
		{
			m_eLevelStatus = eLevelStatus.emPopulating;

			// allocate 2d array
			m_v2NodeTypes = new Game.eNodeTypes[(int)gridSize.x][];
			for ( int iIndexX = 0; iIndexX < (int)gridSize.x; iIndexX++ )
			{
				m_v2NodeTypes[iIndexX] = new Game.eNodeTypes[(int)gridSize.y];
				for ( int iIndexY = 0; iIndexY < (int)gridSize.y; iIndexY++ )
				{
					m_v2NodeTypes[iIndexX][iIndexY] = Game.eNodeTypes.None;
				}
			}

			// get random lever of data
			int iNumberOfBlocks = Random.Range( minBlocks, maxBlocks );

			// fill block data
			FillBoard( iNumberOfBlocks, Game.eNodeTypes.Block );

			// add bombs
			int iNumberOfBombs = Random.Range( minBombs, maxBombs + 1 );
			// The bomb count can reach maxBombs because the integer range excludes its upper
			// bound, while the block count above never reaches maxBlocks; with minBombs 2 and
			// maxBombs 4 the result is 2, 3 or 4.
			FillBoard( iNumberOfBombs, Game.eNodeTypes.Bomb );

			// Give the memory to the Grid
			MonoSingleton<Game>.instance.Grid.NodeTypes = m_v2NodeTypes;
			// At least one bomb must blow before game over, even if bombsUntilGameOver is zero or
			// negative.
			MonoSingleton<Game>.instance.BombsUntilGameOver = (uint)Mathf.Max( 1, bombsUntilGameOver );

			// create the grid objects
			StartCoroutine( "InstantiateGridObjects" );
		}
	}

	private void FillBoard( int iNumber, Game.eNodeTypes eType )
	{
		int iOpenNodes = CountOpenNodes();
		uint uiErrorNum = 0;

		// Placement is attempted only when enough empty cells exist, counted before any of this
		// type are placed.
		if ( iOpenNodes >= iNumber )
		{
			for ( int iIndex = 0; iIndex < iNumber; iIndex++ )
			{
				// pick random spot
				int iX = Random.Range( 0, (int)gridSize.x );
				int iY = Random.Range( 0, (int)gridSize.y );

				if ( m_v2NodeTypes[iX][iY] == Game.eNodeTypes.None )
				{
					m_v2NodeTypes[iX][iY] = eType;
				}
				else
				{
					// A taken cell does not count toward iNumber: the index is stepped back and
					// the retry counted. After more than 1000 retries the fill stops early,
					// leaving fewer items than asked.
					iIndex--; // we will have to try again
					uiErrorNum++;
				}

				if ( uiErrorNum > 1000 )
				{
					Debug.LogError( "Create a larger board. There isn't enough room for " + iNumber.ToString() + " " + eType.ToString() + "s."  ) ;
					break;
				}
			}
		}
		else
			Debug.LogError( "Not enough open nodes (" + iOpenNodes.ToString() + ") for " + iNumber.ToString() + " " + eType.ToString() + "s." ) ;

	}

	private IEnumerator InstantiateGridObjects()
	{
		// Cells spawn row by row, y outer and x inner, with a timeBetweenSpawns wait after each,
		// so a 3 by 3 grid at 0.005 seconds takes at least about 0.045 seconds.
		for ( int iIndexY = 0; iIndexY < (int)gridSize.y; iIndexY++ )
		{
			for ( int iIndexX = 0; iIndexX < (int)gridSize.x; iIndexX++ )
			{
				Dictionary<string, string> dictNodeSettings = new Dictionary<string,string>();
				dictNodeSettings.Add( "Loc", "("+iIndexX.ToString()+","+iIndexY.ToString()+")" );

				GameObject objGridObject;
				Vector3 v3Position;

				if ( m_v2NodeTypes[iIndexX][iIndexY] == Game.eNodeTypes.Block )
				{
					objGridObject = Instantiate(blockObject) as GameObject;
					v3Position = GetPositionOfGridObject( objGridObject.transform.localScale, iIndexX, iIndexY );
					// Blocks take half their scaled height as y, while containers keep the y from
					// GetPositionOfGridObject.
					v3Position.y = objGridObject.transform.localScale.y / 2.0f;
				}
				else
				{
					objGridObject = Instantiate(containerObject) as GameObject;
					objGridObject.SendMessage( "Initialize", dictNodeSettings );
					v3Position = GetPositionOfGridObject( objGridObject.transform.localScale, iIndexX, iIndexY );

					// Store the object inside
					GameObject objToStore = FindObjectToStore( m_v2NodeTypes[iIndexX][iIndexY] );
					objGridObject.SendMessage( "Store", objToStore );
				}

				objGridObject.transform.position = v3Position;
				objGridObject.transform.parent = gameObject.transform;

				Debug.Log( "Container Add - (" + iIndexX + ", " + iIndexY + ")" );

				yield return new WaitForSeconds( timeBetweenSpawns );

			}
		}

		m_eLevelStatus = eLevelStatus.emActive;
		MonoSingleton<EventManager>.instance.PostEvent( "LevelStatus", "Ready" );
	}

	public void DestroyCurrentLevel()
	{
		// Only an active level is torn down; this clears the table, posts LevelStatus destroyed,
		// which grid objects listen for, and lets CreateLevel run again.
		if ( m_eLevelStatus == eLevelStatus.emActive )
		{
			m_eLevelStatus = eLevelStatus.emEmpty;
			m_v2NodeTypes = null;
			MonoSingleton<EventManager>.instance.PostEvent( "LevelStatus", "destroyed" );
		}
	}

	/// <summary>
	/// Starts from this object's local position, shifts back by gridSize minus one on x and forward
	/// on z, then steps by object size plus bufferSpace per cell. With a 3 by 3 grid, size 1 and
	/// buffer 0.5, cell (1,2) lands at x offset -2 + 1.5 = -0.5 and z offset 2 - 3 = -1.
	/// </summary>
	private Vector3 GetPositionOfGridObject( Vector3 v3GridObjectSize, int iX, int iY )
	{
		Vector3 v3Position = transform.localPosition;
		
		// box 1
		v3Position.x -= ( gridSize.x - 1 );
		v3Position.z += ( gridSize.y - 1 );
		
		v3Position.x += ( iX * (v3GridObjectSize.x + bufferSpace) );
		v3Position.z -= ( iY * (v3GridObjectSize.z + bufferSpace) );

		return v3Position;
	}

	private int CountOpenNodes()
	{
		int iCount = 0;

		for ( int iIndexX = 0; iIndexX < (int)gridSize.x; iIndexX++ )
		{
			for ( int iIndexY = 0; iIndexY < (int)gridSize.y; iIndexY++ )
			{
				if ( m_v2NodeTypes[iIndexX][iIndexY] == Game.eNodeTypes.None )
					iCount++;
			}
		}

		return iCount;
	}

	private void OnDestroy()
	{
		// Unregister Events
		if ( MonoSingleton<EventManager>.instance != null )
		{
			MonoSingleton<EventManager>.instance.Unregister( ProcessEvent, "LevelFlow" );
		}
	}

	private void RemoveLevel()
	{
		DestroyCurrentLevel();
	}

	private GameObject FindObjectToStore( Game.eNodeTypes type )
	{
		GameObject objStore = null;

		switch ( type )
		{
		case Game.eNodeTypes.None:
			objStore = numberObject;
			break;
		case Game.eNodeTypes.Bomb:
			objStore = bombObject;
			break;
		case Game.eNodeTypes.Item:
			objStore = itemObject;
			break;
		default:
			Debug.LogError( "Can not find type: " + type.ToString() );
			break;
		}

		return objStore;
	}
}
