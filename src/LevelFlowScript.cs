/*
 * Drives the start and end of each level through events. It posts LevelFlow gridPrepared after a
 * short delay and counts down the allowed bombs on each Bomb blown event. When that count or the
 * grid's bombs run out, or a GameMenu reset arrives, it records an end reason, which Update turns
 * into gridFinished followed by a delayed restart. m_bLevelCreationInProgress blocks a second end
 * while a restart is pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelFlowScript : MonoBehaviour 
{
	[HideInInspector]
	public enum eLevelEndReasons
	{
		emNone = -1,
		emBomb = 0,
		emGameMenu
	}

	public string[] flow;

	private bool m_bLevelCreationInProgress;
	private eLevelEndReasons m_eEndLevel = eLevelEndReasons.emNone;

	// Use this for initialization
	void Start () 
	{
		// Register Event
		MonoSingleton<EventManager>.instance.Register( ProcessEvent, "Bomb" );
		MonoSingleton<EventManager>.instance.Register( ProcessEvent, "GameMenu" );

		// Start Event Flow
		StartCoroutine( "StartGameDelay", 0.25f );
	}

	// Update is called once per frame
	void Update () 
	{
		// An end request is consumed here even when a restart is already pending, so requests
		// arriving in that window are dropped.
		if ( m_eEndLevel != eLevelEndReasons.emNone )
		{
			switch ( m_eEndLevel )
			{
			case eLevelEndReasons.emBomb:
				if ( !m_bLevelCreationInProgress )
				{
					m_bLevelCreationInProgress = true;
					EndGame();
					// A bomb ending restarts after 3 seconds and a menu reset after 1; StartGame
					// clears the in-progress flag.
					StartCoroutine( "StartGameDelay", 3.0f );
				}
				break;
			case eLevelEndReasons.emGameMenu:
				if ( !m_bLevelCreationInProgress )
				{
					m_bLevelCreationInProgress = true;
					EndGame();
					StartCoroutine( "StartGameDelay", 1.0f );
				}
				break;
			}
			m_eEndLevel = eLevelEndReasons.emNone;
		}
	}

	public EventManager.GameEvent ProcessEvent( string strEventType, Dictionary<string, string> dictData )
	{
		switch ( strEventType )
		{
		case "Bomb":
			if ( dictData.ContainsKey("SubEvent") )
			{
				string strSubEvent = dictData["SubEvent"].ToLower();
				switch ( strSubEvent )
				{
				case "blown":

					// reduce the amount of bombs before game over
					MonoSingleton<Game>.instance.BombsUntilGameOver--;

					// count bombs on grid
					uint uiNumberOfBombs = MonoSingleton<Game>.instance.Grid.TypeCount[Game.eNodeTypes.Bomb];

					// Either limit ends the level: with bombsUntilGameOver at 2 it ends on the
					// second blast, or sooner once no bombs remain on the grid; otherwise input is
					// turned back on.
					if ( MonoSingleton<Game>.instance.BombsUntilGameOver == 0 || uiNumberOfBombs == 0 )
					{
						// Destroy the level
						StartCoroutine( "EndLevelDelay", eLevelEndReasons.emBomb );
					}
					else
					{
						// allow the user to continue
						MonoSingleton<Game>.instance.InputAllowed = true;
					}
					break;
				}

			}
			break;

		case "GameMenu":
			if ( dictData.ContainsKey("SubEvent") )
			{
				string strSubEvent = dictData["SubEvent"].ToLower();
				switch ( strSubEvent )
				{
				case "reset":
					EndLevel( eLevelEndReasons.emGameMenu );
					break;
				}
			}
			break;
		}

		return null;
	}

	private IEnumerator StartGameDelay( float fTime )
	{
		yield return new WaitForSeconds( fTime );
		StartGame();
	}

	private void StartGame()
	{
		MonoSingleton<EventManager>.instance.PostEvent( "LevelFlow", "gridPrepared" );
		// Input is re-enabled as soon as the creation event is posted, while the level's objects
		// may still be spawning.
		MonoSingleton<Game>.instance.InputAllowed = true;
		m_bLevelCreationInProgress = false;
	}

	private IEnumerator EndLevelDelay( eLevelEndReasons eReason )
	{
		yield return new WaitForSeconds( 1 );
		EndLevel( eReason );
	}

	public void EndLevel( eLevelEndReasons eReason )
	{
		m_eEndLevel = eReason;
	}

	// Destroy the Grid
	private void EndGame()
	{
		MonoSingleton<EventManager>.instance.PostEvent( "LevelFlow", "gridFinished" );
	}

	private void ResetLevel()
	{
		MonoSingleton<EventManager>.instance.PostEvent( "LevelFlow", new Dictionary<string,string> 
		                                               {
			{"SubEvent", "reset"},
			{"Delay", "3.0"}
		});
	}

	private void OnDestroy()
	{
		// UnRegister Passed in Events
		if ( MonoSingleton<EventManager>.instance != null )
		{
			MonoSingleton<EventManager>.instance.Unregister( ProcessEvent, "Bomb" );
			MonoSingleton<EventManager>.instance.Unregister( ProcessEvent, "GameMenu" );
		}
	}
}
