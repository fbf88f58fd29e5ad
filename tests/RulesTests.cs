/*
 * Tests the event manager, the two singletons and the node grid directly, with no example scene;
 * the constructor resets Host, and xUnit makes a new instance for each test, so each starts from
 * an empty scene. First and Second record what they hear in m_listHeard. First also unregisters
 * both handlers from "B" while it runs, so removal during delivery is covered too.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests
{
	private List<string> m_listHeard = new List<string>();

	public RulesTests()
	{
		Host.Reset();
	}

	private EventManager.GameEvent First( string strEventType, Dictionary<string, string> dictData )
	{
		m_listHeard.Add( "first " + strEventType + "/" + dictData["SubEvent"] );
		// the first handler takes itself and the second off "B"
		if ( strEventType == "B" )
		{
			MonoSingleton<EventManager>.instance.Unregister( First, "B" );
			MonoSingleton<EventManager>.instance.Unregister( Second, "B" );
		}
		return null;
	}

	private EventManager.GameEvent Second( string strEventType, Dictionary<string, string> dictData )
	{
		m_listHeard.Add( "second " + strEventType + "/" + dictData["SubEvent"] );
		return null;
	}

	[Fact]
	public void EventsReachTheirTypesHandlersOnceInOrderAtTheNextUpdate()
	{
		EventManager objManager = MonoSingleton<EventManager>.instance;
		// Unregistering a handler that was never registered is expected to do nothing.
		objManager.Unregister( First, "A" );
		objManager.Register( First, "A" );
		// First is registered twice for "A" but is expected to hear "two" only once.
		objManager.Register( First, "A" );
		objManager.Register( Second, "A" );
		objManager.Register( First, "B" );
		objManager.Register( Second, "B" );
		objManager.PostEvent( "B", "one" );
		objManager.PostEvent( "A", new Dictionary<string, string> { { "SubEvent", "two" } } );
		objManager.PostEvent( "C", "three" );
		// Posting delivers nothing until a frame runs, and "C" has no handler.
		Assert.Empty( m_listHeard );
		Host.Frame();
		// A second frame adds nothing, so each post is delivered once, in post order and then
		// registration order.
		Host.Frame();
		Assert.Equal( new[] { "first B/one", "first A/two", "second A/two" }, m_listHeard );

		// "B" is no longer heard, since First removed both handlers, and only First hears "five",
		// making four in all.
		objManager.PostEvent( "B", "four" );
		objManager.Unregister( Second, "A" );
		objManager.PostEvent( "A", "five" );
		Host.Frame();
		Assert.Equal( "first A/five", m_listHeard.Last() );
		Assert.Equal( 4, m_listHeard.Count );
	}

	[Fact]
	public void GameAndEventManagerAreMadeOnceOnFirstUse()
	{
		Assert.Same( MonoSingleton<Game>.instance, MonoSingleton<Game>.instance );
		Assert.Same( MonoSingleton<EventManager>.instance, MonoSingleton<EventManager>.instance );
		Assert.Single( Host.objects, obj => obj.GetComponent<Game>() != null );
		Assert.Single( Host.objects, obj => obj.GetComponent<EventManager>() != null );
		// A new Game starts with input off and one bomb allowed.
		Assert.False( MonoSingleton<Game>.instance.InputAllowed );
		Assert.Equal( 1u, MonoSingleton<Game>.instance.BombsUntilGameOver );
	}

	[Fact]
	public void TheGridCountsAndClipsAtItsEdges()
	{
		Game.NodeGrid objGrid = MonoSingleton<Game>.instance.Grid;
		Game.eNodeTypes B = Game.eNodeTypes.Bomb, N = Game.eNodeTypes.None, K = Game.eNodeTypes.Block;
		// Indexed [x][y]: column x = 0 holds B, B, N.
		objGrid.NodeTypes = new[] { new[] { B, B, N }, new[] { B, K, N }, new[] { N, N, B } };
		Assert.Equal( 4u, objGrid.TypeCount[B] );
		Assert.Equal( 1u, objGrid.TypeCount[K] );
		Assert.Equal( 4u, objGrid.TypeCount[N] );
		// The cell itself counts: around (0,0) the bombs are (0,0), (0,1) and (1,0), while (1,1)
		// is the block, giving 3.
		Assert.Equal( 3u, objGrid.NodeTypesAround( B, new Vector2( 0, 0 ) ) );
		Assert.Equal( 1u, objGrid.NodeTypesAround( B, new Vector2( 2, 2 ) ) );
		Assert.Equal( 4u, objGrid.NodeTypesAround( B, new Vector2( 1, 1 ) ) );
		// Cells come as "x,y", x first, clipped to the grid; radius 0 gives just the cell, and
		// radius 5 gives all 9.
		Assert.Equal( new[] { "0,0", "0,1", "1,0", "1,1" }, objGrid.NodesAroundLocation( new Vector2( 0, 0 ), 1 ) );
		Assert.Equal( new[] { "1,1", "1,2", "2,1", "2,2" }, objGrid.NodesAroundLocation( new Vector2( 2, 2 ), 1 ) );
		Assert.Equal( new[] { "2,1" }, objGrid.NodesAroundLocation( new Vector2( 2, 1 ), 0 ) );
		Assert.Equal( 9, objGrid.NodesAroundLocation( new Vector2( 0, 0 ), 5 ).Count );
	}

	[Fact]
	public void LocationsAreReadFromBothForms()
	{
		BaseGridObject objGridObject = new GameObject( "Cell" ).AddComponent<BaseGridObject>();
		// Loc is read both in Vector2.ToString form and as "3,4".
		objGridObject.Initialize( new Dictionary<string, string> { { "Loc", new Vector2( 2, 5 ).ToString() } } );
		Assert.Equal( new Vector2( 2, 5 ), objGridObject.Location );
		objGridObject.Initialize( new Dictionary<string, string> { { "Loc", "3,4" } } );
		Assert.Equal( new Vector2( 3, 4 ), objGridObject.Location );
		// Without Loc the previous location stays.
		objGridObject.Initialize( new Dictionary<string, string>() );
		Assert.Equal( new Vector2( 3, 4 ), objGridObject.Location );

		// a locale with a decimal comma reads them the same
		CultureInfo objCulture = CultureInfo.CurrentCulture;
		try
		{
			// A culture that writes a decimal comma must parse the same.
			CultureInfo.CurrentCulture = new CultureInfo( "de-DE" );
			objGridObject.Initialize( new Dictionary<string, string> { { "Loc", new Vector2( 2, 5 ).ToString() } } );
			Assert.Equal( new Vector2( 2, 5 ), objGridObject.Location );
		}
		finally
		{
			CultureInfo.CurrentCulture = objCulture;
		}
	}
}
