using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static scene, so the tests run one at a time.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// Starts the example's scene from an empty one and records the events the tests listen for.
/// </summary>
public abstract class SceneTest
{
	protected ExampleScene scene;
	protected List<string> events = new List<string>();

	protected static Game game { get { return MonoSingleton<Game>.instance; } }

	// Builds the scene, lets the setup change scene values, runs until the board is built, and
	// builds again until the layout fits the test.
	protected void StartRound( Action<ExampleScene> setup = null, Func<bool> fits = null )
	{
		for ( int iTry = 0; iTry < 200; iTry++ )
		{
			Host.Reset();
			events.Clear();
			scene = ExampleScene.Build();
			setup?.Invoke( scene );
			Host.Run( 1.0f );
			if ( fits == null || fits() )
				return;
		}
		throw new InvalidOperationException( "no layout fits" );
	}

	protected void Listen( params string[] astrEventTypes )
	{
		foreach ( string strEventType in astrEventTypes )
			MonoSingleton<EventManager>.instance.Register( Record, strEventType );
	}

	private EventManager.GameEvent Record( string strEventType, Dictionary<string, string> dictData )
	{
		events.Add( strEventType + "/" + dictData["SubEvent"] + ( dictData.ContainsKey( "Loc" ) ? " " + dictData["Loc"] : "" ) );
		return null;
	}

	protected static Game.eNodeTypes TypeAt( int iX, int iY )
	{
		return game.Grid.NodeTypes[iX][iY];
	}

	// The cells of that type, row by row.
	protected static List<(int x, int y)> Cells( Game.eNodeTypes eType )
	{
		List<(int, int)> listCells = new List<(int, int)>();
		for ( int iY = 0; iY < 5; iY++ )
			for ( int iX = 0; iX < 5; iX++ )
				if ( TypeAt( iX, iY ) == eType )
					listCells.Add( (iX, iY) );
		return listCells;
	}

	protected static List<GameObject> Named( string strName )
	{
		return Host.objects.Where( obj => obj.name == strName ).ToList();
	}

	protected int GridObjectCount()
	{
		return Host.objects.Count( obj => obj.transform.parent == scene.level.transform );
	}

	protected static GameObject NumberAt( int iX, int iY )
	{
		return Host.objects.FirstOrDefault( obj => obj.GetComponent<CountTextScript>() != null && obj.GetComponent<CountTextScript>().Location == new Vector2( iX, iY ) );
	}

	protected static uint BombsAround( int iX, int iY )
	{
		return game.Grid.NodeTypesAround( Game.eNodeTypes.Bomb, new Vector2( iX, iY ) );
	}

	// The opened number at the cell shows the bombs around it, blank for none.
	protected static void AssertShowsBombsAround( int iX, int iY )
	{
		Assert.Equal( BombsAround( iX, iY ) == 0 ? "" : BombsAround( iX, iY ).ToString(), NumberAt( iX, iY ).GetComponent<TextMesh>().text );
	}

	protected void Do( string strCommand )
	{
		Assert.Null( scene.Execute( strCommand ) );
	}
}
