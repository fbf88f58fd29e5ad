/*
 * Drives whole rounds of the 5×5 board through SceneTest. Each test starts a round, sends scene
 * commands such as open, flag, hover, wait and reset through Do, and checks the grid types, the
 * objects parented to the level, the numbers and the recorded events. Cells are picked from the
 * grid's own NodeTypes after the random layout is made, and the fits predicate of StartRound
 * rebuilds until a layout has the bombs and empty cells a test needs. The waits are set to land
 * before or after expected moments, so changing game delays means changing these numbers.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardTests : SceneTest
{
	[Fact]
	public void ARoundBuildsOneObjectPerCellFromTheGrid()
	{
		// Built by hand instead of through StartRound, so the build can be watched in steps.
		Host.Reset();
		scene = ExampleScene.Build();
		Listen( "LevelFlow", "LevelStatus", "Game" );
		Host.Run( 0.2f );
		Assert.Empty( events );
		// Half a second in, some but not all 25 objects exist, so the board is built over time.
		Host.Run( 0.3f );
		Assert.InRange( GridObjectCount(), 1, 24 );
		Host.Run( 0.5f );

		// Recorded in this order, and only once the build is complete.
		Assert.Equal( new[] { "LevelFlow/gridPrepared", "Game/gridchange", "LevelStatus/Ready" }, events );
		Assert.InRange( game.Grid.TypeCount[Game.eNodeTypes.Bomb], 3u, 5u );
		Assert.InRange( game.Grid.TypeCount[Game.eNodeTypes.Block], 2u, 3u );
		Assert.Equal( 1u, game.BombsUntilGameOver );
		Assert.True( game.InputAllowed );
		Assert.Equal( 25, GridObjectCount() );
		// Each block cell gets one Block object.
		Assert.Equal( (int)game.Grid.TypeCount[Game.eNodeTypes.Block], Named( "Block(Clone)" ).Count );
		// Bomb cells get a box just like empty ones, so a bomb cannot be told apart before it is
		// opened.
		foreach ( (int x, int y) in Cells( Game.eNodeTypes.Bomb ).Concat( Cells( Game.eNodeTypes.None ) ) )
			Assert.NotNull( scene.FindBox( x, y ) );

		// maxBombs itself is reached
		StartRound( null, () => game.Grid.TypeCount[Game.eNodeTypes.Bomb] == 5u );
	}

	[Fact]
	public void OpeningABoxShowsWhatItStoresInItsPlace()
	{
		StartRound();
		(int x, int y) = Cells( Game.eNodeTypes.None )[0];
		Vector3 v3Place = scene.FindBox( x, y ).transform.position;
		// The box goes, and a number takes its place in x and z (its height may differ), with one
		// explosion and one debris.
		Do( "open " + x + " " + y );

		Assert.Null( scene.FindBox( x, y ) );
		Assert.Equal( v3Place.x, NumberAt( x, y ).transform.position.x );
		Assert.Equal( v3Place.z, NumberAt( x, y ).transform.position.z );
		Assert.Single( Named( "Explosion(Clone)" ) );
		Assert.Single( Named( "Debris(Clone)" ) );
	}

	[Fact]
	public void AFlaggedBoxOrBlockedInputIgnoresTheClick()
	{
		StartRound();
		(int x, int y) = Cells( Game.eNodeTypes.None )[0];
		(int x2, int y2) = Cells( Game.eNodeTypes.None )[1];
		// A flagged box ignores the open, and with InputAllowed false the second open is ignored
		// too, so no number appears anywhere.
		Do( "flag " + x + " " + y );
		Do( "open " + x + " " + y );
		game.InputAllowed = false;
		Do( "open " + x2 + " " + y2 );

		Assert.NotNull( scene.FindBox( x, y ) );
		Assert.NotNull( scene.FindBox( x2, y2 ) );
		Assert.Empty( Named( "Number(Clone)" ) );
	}

	[Fact]
	public void HoveringLiftsAndGrowsTheBoxAndLeavingRestoresIt()
	{
		StartRound();
		(int x, int y) = Cells( Game.eNodeTypes.None )[0];
		(int x2, int y2) = Cells( Game.eNodeTypes.None )[1];
		GameObject objBox = scene.FindBox( x, y );
		Vector3 v3Position = objBox.transform.position;
		// Lift and growth are checked with no wait, so they take effect at once.
		Do( "hover " + x + " " + y );
		Assert.Equal( v3Position.y + 0.2f, objBox.transform.position.y, 5 );
		Assert.Equal( 1.3f, objBox.transform.localScale.x, 5 );

		// Hovering another cell puts the first one back exactly.
		Do( "hover " + x2 + " " + y2 );
		Assert.Equal( v3Position.y, objBox.transform.position.y );
		Assert.Equal( Vector3.one, objBox.transform.localScale );
	}

	[Fact]
	public void EachSelectStepsTheFlagColour()
	{
		StartRound();
		(int x, int y) = Cells( Game.eNodeTypes.None )[0];
		Material objMaterial = scene.FindBox( x, y ).renderer.material;
		Color colorOriginal = objMaterial.color;
		ContainerScript objBox = scene.box.GetComponent<ContainerScript>();

		// Three flag steps cycle high colour, low colour and then the material's original colour.
		Do( "flag " + x + " " + y );
		Assert.Equal( objBox.flagHighColor, objMaterial.color );
		Do( "flag " + x + " " + y );
		Assert.Equal( objBox.flagLowColor, objMaterial.color );
		Do( "flag " + x + " " + y );
		Assert.Equal( colorOriginal, objMaterial.color );
	}

	[Fact]
	public void NumbersCountTheBombsAroundUntilTheLevelIsDestroyed()
	{
		StartRound();
		foreach ( (int x, int y) in Cells( Game.eNodeTypes.None ) )
			Do( "open " + x + " " + y );
		foreach ( (int x, int y) in Cells( Game.eNodeTypes.None ) )
			AssertShowsBombsAround( x, y );

		// after "destroyed" a grid change is no longer followed
		(int x1, int y1) = Cells( Game.eNodeTypes.None ).First( cell => BombsAround( cell.x, cell.y ) > 0 );
		MonoSingleton<EventManager>.instance.PostEvent( "LevelStatus", "destroyed" );
		// A fresh 5×5 grid of default values replaces the layout; one frame later the text must be
		// unchanged.
		game.Grid.NodeTypes = Enumerable.Range( 0, 5 ).Select( i => new Game.eNodeTypes[5] ).ToArray();
		TextMesh objText = NumberAt( x1, y1 ).GetComponent<TextMesh>();
		Host.Frame();
		Assert.NotEqual( "", objText.text );
	}

	[Fact]
	public void ABombBlocksInputStepsPostsItsCellsAndIsRemoved()
	{
		StartRound();
		(int x, int y) = Cells( Game.eNodeTypes.Bomb )[0];
		// Listening only after the build means only this bomb's events are recorded.
		Listen( "Bomb" );
		Do( "open " + x + " " + y );
		GameObject objBomb = Named( "Bomb(Clone)" ).Single();
		Assert.False( game.InputAllowed );
		Assert.True( objBomb.renderer.material.color.r > 0 && objBomb.transform.localScale.x > 1 );
		Vector3 v3Place = objBomb.transform.position;
		// After 0.6 s the events are active, one node event for each cell within radius 1 in
		// NodesAroundLocation order, then blown with the bomb's location.
		Do( "wait 0.6" );

		string[] astrNodes = game.Grid.NodesAroundLocation( new Vector2( x, y ), 1 ).Select( strCell => "Bomb/node " + strCell ).ToArray();
		Assert.Equal( new[] { "Bomb/active" }.Concat( astrNodes ).Append( "Bomb/blown " + x + "," + y ), events );
		Assert.True( objBomb == null );
		Assert.Equal( Game.eNodeTypes.None, TypeAt( x, y ) );
		Assert.Contains( Named( "Explosion(Clone)" ), obj => obj.transform.position.ToString() == ( v3Place + new Vector3( 0, 0.5f, 0 ) ).ToString() );
	}

	[Fact]
	public void TheBlastOpensEmptyBoxesAndRemovesBombBoxes()
	{
		// a bomb with another bomb beside it, and an empty cell beside that one
		Func<(int x, int y), (int x, int y), bool> near = ( a, b ) => Math.Abs( a.x - b.x ) <= 1 && Math.Abs( a.y - b.y ) <= 1;
		// Another bomb within one cell of b that itself has an empty neighbour; FirstOrDefault
		// gives default when there is none.
		Func<(int x, int y), (int x, int y)> partner = b => Cells( Game.eNodeTypes.Bomb ).FirstOrDefault( b2 => b2 != b && near( b, b2 ) && Cells( Game.eNodeTypes.None ).Any( n => near( n, b2 ) ) );
		StartRound( null, () => Cells( Game.eNodeTypes.Bomb ).Any( b => partner( b ) != default ) );
		(int x, int y) = Cells( Game.eNodeTypes.Bomb ).First( b => partner( b ) != default );
		(int x2, int y2) = partner( (x, y) );
		var empties = Cells( Game.eNodeTypes.None ).Where( n => near( n, (x, y) ) ).ToList();
		(int nx, int ny) = Cells( Game.eNodeTypes.None ).First( n => near( n, (x2, y2) ) );
		// The partner's empty neighbour is opened first so its count before the blast can be read.
		Do( "open " + nx + " " + ny );
		uint uiBefore = uint.Parse( NumberAt( nx, ny ).GetComponent<TextMesh>().text );
		Do( "open " + x + " " + y );
		Do( "wait 0.6" );

		Assert.Null( scene.FindBox( x2, y2 ) );
		Assert.Equal( Game.eNodeTypes.None, TypeAt( x2, y2 ) );
		foreach ( (int ex, int ey) in empties.Append( (nx, ny) ) )
			AssertShowsBombsAround( ex, ey );
		// The partner bomb was removed by the blast, so this count must have dropped.
		Assert.True( BombsAround( nx, ny ) < uiBefore );
	}

	[Fact]
	public void TheLastAllowedBombEndsTheRoundAndANewOneFollows()
	{
		// With the default allowance of one bomb, this open ends the round.
		StartRound();
		Listen( "LevelStatus" );
		(int x, int y) = Cells( Game.eNodeTypes.Bomb )[0];
		Do( "open " + x + " " + y );
		// No destroyed event after 1.0 s, one by 1.3 s, and a new board 3.2 s later ending with
		// Ready.
		Do( "wait 1.0" );
		Assert.Empty( events );
		Do( "wait 0.3" );
		Assert.Equal( new[] { "LevelStatus/destroyed" }, events );
		Assert.Equal( 0, GridObjectCount() );
		Do( "wait 3.2" );
		Assert.Equal( 25, GridObjectCount() );
		Assert.Equal( "LevelStatus/Ready", events.Last() );
	}

	[Fact]
	public void ARoundGoesOnWhileBombsAndAllowanceRemain()
	{
		// two allowed, a bomb left out of range: input comes back
		StartRound( s => s.creator.bombsUntilGameOver = 2, () => Cells( Game.eNodeTypes.Bomb ).Any( b => Math.Abs( b.x - Cells( Game.eNodeTypes.Bomb )[0].x ) > 1 || Math.Abs( b.y - Cells( Game.eNodeTypes.Bomb )[0].y ) > 1 ) );
		(int x, int y) = Cells( Game.eNodeTypes.Bomb )[0];
		Do( "open " + x + " " + y );
		Do( "wait 3" );
		Assert.True( game.InputAllowed );
		Assert.Equal( 1u, game.BombsUntilGameOver );
		Assert.True( GridObjectCount() > 20 );

		// two allowed, but the only bomb is gone: the round ends
		StartRound( s => { s.creator.bombsUntilGameOver = 2; s.creator.minBombs = 1; s.creator.maxBombs = 1; } );
		(x, y) = Cells( Game.eNodeTypes.Bomb )[0];
		Do( "open " + x + " " + y );
		Do( "wait 2" );
		Assert.Equal( 0, GridObjectCount() );
	}

	[Fact]
	public void ResetDestroysTheLevelAndANewRoundFollows()
	{
		StartRound();
		// Reset clears the board at once and a full board is back within 1.3 s.
		Do( "reset" );
		Assert.Equal( 0, GridObjectCount() );
		Do( "wait 1.3" );
		Assert.Equal( 25, GridObjectCount() );
	}

	[Fact]
	public void ResetDuringTheBuildDoesNothing()
	{
		Host.Reset();
		scene = ExampleScene.Build();
		Listen( "LevelStatus" );
		Host.Run( 0.4f );
		// A reset 0.4 s into the build is ignored: one Ready and a full board.
		Do( "reset" );
		Do( "wait 2" );
		Assert.Equal( new[] { "LevelStatus/Ready" }, events );
		Assert.Equal( 25, GridObjectCount() );
	}

	[Fact]
	public void TooFewOpenCellsPlaceNoBlocks()
	{
		// Asking for more blocks than the 25 cells places none, while bombs stay in their usual
		// range.
		StartRound( s => { s.creator.minBlocks = 30; s.creator.maxBlocks = 31; } );
		Assert.Equal( 0u, game.Grid.TypeCount[Game.eNodeTypes.Block] );
		Assert.InRange( game.Grid.TypeCount[Game.eNodeTypes.Bomb], 3u, 5u );
	}
}
