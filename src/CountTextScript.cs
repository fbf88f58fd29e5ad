/*
 * Shows on its TextMesh how many Bomb nodes the grid reports around this object's location,
 * leaving the text blank when there are none. The number is set when StartRoutine runs and is
 * recomputed each time a Game gridchange event arrives.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(TextMesh))]
public class CountTextScript : BaseGridObject 
{
	public override void StartRoutine()
	{
		base.StartRoutine();
		SetNumber( MonoSingleton<Game>.instance.Grid.NodeTypesAround(Game.eNodeTypes.Bomb,Location) );
		MonoSingleton<EventManager>.instance.Register( ProcessEvent, "Game" );
	}

	public override EventManager.GameEvent ProcessEvent( string strEventType, Dictionary<string, string> dictData )
	{
		base.ProcessEvent( strEventType, dictData );

		switch ( strEventType )
		{
		case "LevelStatus":
			if ( dictData.ContainsKey("SubEvent") )
			{
				string strSubEvent = dictData["SubEvent"].ToLower();
				switch ( strSubEvent )
				{
				// A destroyed level stops further count updates by dropping the Game registration.
				case "destroyed":
					MonoSingleton<EventManager>.instance.Unregister( ProcessEvent, "Game" );
					break;
				}
			}
			break;
		case "Game":
			if ( dictData.ContainsKey("SubEvent") )
			{
				string strSubEvent = dictData["SubEvent"].ToLower();
				switch ( strSubEvent )
				{
				case "gridchange":
					SetNumber( MonoSingleton<Game>.instance.Grid.NodeTypesAround(Game.eNodeTypes.Bomb,Location) );
					break;
				}
			}
			break;
		}
		return null;
	}

	private void SetNumber( uint uiNumber )
	{
		// Zero becomes an empty string, so cells with no neighbouring bombs show nothing rather
		// than 0.
		if ( uiNumber > 0 )
		ChangeText( uiNumber.ToString() );
		else
			ChangeText( string.Empty );
	}

	private void ChangeText( string strText )
	{
		TextMesh objText = gameObject.GetComponent("TextMesh") as TextMesh;
		objText.text = strText;
	}

	/// <summary>
	/// Unregistering is skipped when no event manager instance is available.
	/// </summary>
	private void OnDestroy()
	{
		// Unregister Events
		if ( MonoSingleton<EventManager>.instance != null )
		{
			MonoSingleton<EventManager>.instance.Unregister( ProcessEvent, "Game" );
			MonoSingleton<EventManager>.instance.Unregister( ProcessEvent, "LevelStatus" );
		}
	}

	public override void OnDestroyRoutine()
	{
		base.OnDestroyRoutine();
		// UnRegister Passed in Events
		if ( MonoSingleton<EventManager>.instance != null )
		{
			MonoSingleton<EventManager>.instance.Unregister( ProcessEvent, "Game" );
		}
	}
}
