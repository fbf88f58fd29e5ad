// The example plays the engine's part: it builds the scene that a Unity scene would hold (blank
// placeholders for art), runs the frame loop, takes typed commands as the mouse and the buttons,
// and prints what a player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ExampleScene
{
	/// <summary>
	/// Prefabs and live objects made by Build; Execute sends clicks to playButton and resetButton,
	/// and Render measures positions against level and reads the grid settings from creator.
	/// </summary>
	public GameObject level, box, block, number, bomb, explosion, debris, menu, activeBomb, backdrop, fadePlane, flag, playButton, resetButton, camera;
	public LevelCreatorScript creator;
	/// <summary>
	/// The object the typed mouse is over, or null when it is over none; MoveMouse keeps it up to
	/// date and Render reports it.
	/// </summary>
	private GameObject m_objHovered;

	public static void Main()
	{
		ExampleScene scene = Build();
		// One second of frames, 50 at the stub's fixed 0.02 s step, lets every Start and the first
		// coroutine steps run before the first board is printed.
		Host.Run( 1.0f );
		Console.WriteLine( scene.Render() );
		// Ends at the end of input, where ReadLine gives null, or at quit; blank lines are skipped
		// without letting any time pass.
		for ( string strLine = Console.ReadLine(); strLine != null && strLine.Trim() != "quit"; strLine = Console.ReadLine() )
		{
			if ( strLine.Trim().Length == 0 )
				continue;
			Console.WriteLine( "> " + strLine.Trim() );
			// Execute returns null on success, so the board is printed then; otherwise only the
			// usage or error text is shown.
			Console.WriteLine( scene.Execute( strLine ) ?? scene.Render() );
		}
	}

	public static ExampleScene Build()
	{
		ExampleScene scene = new ExampleScene();
		Color grey = new Color( 0.5f, 0.5f, 0.5f ), red = new Color( 1, 0, 0 ), orange = new Color( 1, 0.5f, 0 ), black = new Color( 0, 0, 0 );

		// effects: an explosion of particle parts, and debris flying off
		scene.explosion = Host.Prefab( "Explosion" );
		// The explosion is a prefab holding two Sparks particle children; the box and the bomb
		// below both list this same explosion and the debris prefab as their effects.
		scene.explosion.AddComponent<CFX_AutodestructWhenNoChildren>();
		for ( int iIndex = 0; iIndex < 2; iIndex++ )
			Particles( Host.Prefab( "Sparks" ) ).transform.parent = scene.explosion.transform;
		scene.debris = Particles( Host.Prefab( "Debris" ) );
		scene.debris.AddComponent<CFX_Demo_RandomDir>();
		scene.debris.AddComponent<CFX_Demo_RandomDirectionTranslate>().gravity = true;

		// the grid objects
		scene.box = Art( Host.Prefab( "Box" ), grey );
		// Symbol tells flagged boxes apart by comparing the renderer colour with these two
		// colours, so they must differ from each other and from the grey the box starts with.
		ContainerScript objBox = scene.box.AddComponent<ContainerScript>();
		objBox.flagHighColor = red;
		objBox.flagLowColor = new Color( 1, 1, 0 );
		objBox.openEffects = new[] { scene.explosion, scene.debris };
		scene.block = Art( Host.Prefab( "Block" ), new Color( 0.2f, 0.2f, 0.2f ) );
		scene.block.AddComponent<BaseGridObject>();
		scene.number = Art( Host.Prefab( "Number" ), new Color( 1, 1, 1 ) );
		scene.number.AddComponent<CountTextScript>();
		scene.number.AddComponent<TextMesh>();
		scene.bomb = Art( Host.Prefab( "Bomb" ), black );
		BombScript objBomb = scene.bomb.AddComponent<BombScript>();
		objBomb.times = new[] { 0.3f, 0.3f };
		objBomb.colors = new[] { orange, red };
		objBomb.scale = new[] { new Vector3( 1.2f, 1.2f, 1.2f ), new Vector3( 1.5f, 1.5f, 1.5f ) };
		objBomb.selectedEffects = new[] { scene.explosion, scene.debris };
		objBomb.effectOffset = new[] { new Vector3( 0, 0.5f, 0 ) };

		// the level
		scene.level = new GameObject( "Level" );
		// The level is a live, active object, so adding a behaviour runs its Awake and OnEnable at
		// once, while its Start waits for the first frame.
		scene.creator = scene.level.AddComponent<LevelCreatorScript>();
		scene.creator.containerObject = scene.box;
		scene.creator.blockObject = scene.block;
		scene.creator.bombObject = scene.bomb;
		scene.creator.numberObject = scene.number;
		// Render reads gridSize and bufferSpace as well, to turn positions back into cells, so
		// changing them changes how the printed board is laid out.
		scene.creator.gridSize = new Vector2( 5, 5 );
		scene.creator.minBlocks = 2;
		scene.creator.maxBlocks = 4;
		scene.creator.minBombs = 3;
		scene.creator.maxBombs = 5;
		scene.creator.bufferSpace = 0.1f;
		scene.level.AddComponent<LevelFlowScript>();

		// the main menu: its bomb, the backdrop, the hidden flag and the buttons
		scene.menu = new GameObject( "Menu" );
		scene.menu.transform.position = new Vector3( 0, 3, 8 );
		ShowBomb objShowBomb = scene.menu.AddComponent<ShowBomb>();
		objShowBomb.bombToShow = Art( Host.Prefab( "MenuBomb" ), black );
		scene.activeBomb = Art( Host.Prefab( "ActiveBomb" ), black );
		ActiveBomb objActiveBomb = scene.activeBomb.AddComponent<ActiveBomb>();
		// The active bomb takes the bomb's arrays themselves, not copies, so an element set in one
		// is seen by the other; only its effects differ, the explosion without the debris.
		objActiveBomb.times = objBomb.times;
		objActiveBomb.colors = objBomb.colors;
		objActiveBomb.scale = objBomb.scale;
		objActiveBomb.selectedEffects = new[] { scene.explosion };
		objActiveBomb.effectOffset = objBomb.effectOffset;
		objShowBomb.bombToReplace = scene.activeBomb;
		scene.backdrop = new GameObject( "Backdrop" );
		EnvironmentShuffler objShuffler = scene.backdrop.AddComponent<EnvironmentShuffler>();
		objShuffler.switchDelays = new[] { 2.0f, 2.0f, 2.0f };
		objShuffler.environments = new[] { Art( Host.Prefab( "Desert" ), orange ), Art( Host.Prefab( "Forest" ), new Color( 0, 0.6f, 0 ) ), Art( Host.Prefab( "Snow" ), new Color( 1, 1, 1 ) ) };
		scene.fadePlane = objShuffler.fadePlane = Art( new GameObject( "FadePlane" ), black );
		scene.flag = new GameObject( "Flag" );
		scene.flag.AddComponent<FlagScript>();
		// Each button posts its event type with its sub-event when Execute sends it
		// OnMouseUpAsButton.
		scene.playButton = Button( "PlayButton", "MainMenu", "play" );
		scene.resetButton = Button( "ResetButton", "GameMenu", "reset" );

		scene.camera = new GameObject( "Camera" );
		scene.camera.transform.position = new Vector3( 0, 8, -8 );
		scene.camera.AddComponent<CFX_Demo_RotateCamera>().rotationCenter = scene.level.transform;
		return scene;
	}

	private static GameObject Art( GameObject obj, Color color )
	{
		// Sets the colour on a new MeshRenderer and returns the object so the call can be nested
		// in others; Symbol and Render read this colour back.
		obj.AddComponent<MeshRenderer>().material.color = color;
		return obj;
	}

	private static GameObject Particles( GameObject obj )
	{
		obj.AddComponent<ParticleSystem>();
		obj.AddComponent<CFX_AutoDestructShuriken>();
		obj.AddComponent<CFX_ShurikenThreadFix>();
		return obj;
	}

	private static GameObject Button( string strName, string strEventType, string strSubEvent )
	{
		GameObject obj = new GameObject( strName );
		MenuButtonScript objButton = obj.AddComponent<MenuButtonScript>();
		objButton.eventType = strEventType;
		objButton.subEvent = strSubEvent;
		return obj;
	}

	// Runs one command and lets a short time pass; returns what was wrong with it, or null.
	public string Execute( string strLine )
	{
		// Words are split on runs of spaces; a line of only spaces gives an empty command, which
		// falls through to the unknown-command answer.
		string[] astrWords = strLine.Trim().Split( ' ', StringSplitOptions.RemoveEmptyEntries );
		string strCommand = astrWords.Length > 0 ? astrWords[0] : "";
		GameObject objBox = null;
		float fSeconds = 0;
		// All checks come before any action, so a rejected command neither moves the mouse nor
		// lets time pass.
		if ( strCommand == "open" || strCommand == "flag" || strCommand == "hover" )
		{
			int iX, iY;
			if ( astrWords.Length != 3 || !int.TryParse( astrWords[1], out iX ) || !int.TryParse( astrWords[2], out iY ) )
				return "Usage: " + strCommand + " X Y";
			objBox = FindBox( iX, iY );
			if ( objBox == null )
				return "No box at " + iX + " " + iY;
		}
		else if ( strCommand == "wait" && ( astrWords.Length != 2 || !float.TryParse( astrWords[1], NumberStyles.Float, CultureInfo.InvariantCulture, out fSeconds ) ) )
			return "Usage: wait SECONDS";
		else if ( strCommand != "play" && strCommand != "reset" && strCommand != "wait" )
			return "Unknown command: " + strLine.Trim() + " (open X Y, flag X Y, hover X Y, play, reset, wait SECONDS, quit)";

		// For play and reset objBox is null, so the mouse leaves whatever box it was over and that
		// box gets OnMouseExit; wait leaves the mouse where it is.
		if ( strCommand != "wait" )
			MoveMouse( objBox );
		if ( strCommand == "open" )
			objBox.SendMessage( "OnMouseUpAsButton", null );
		else if ( strCommand == "flag" )
		{
			// The stub turns a press into GetButtonDown only in the next frame, so one frame runs
			// while the box is still hovered, and only then does the mouse leave it.
			Host.PressButton( "Select" );
			Host.Frame();
			MoveMouse( null );
		}
		else if ( strCommand == "play" || strCommand == "reset" )
			( strCommand == "play" ? playButton : resetButton ).SendMessage( "OnMouseUpAsButton", null );
		// Every accepted command lets time pass: 0.2 s, ten frames of 0.02 s, plus the seconds of
		// a wait, so wait 1.5 runs 1.7 s, 85 frames.
		Host.Run( fSeconds + 0.2f );
		return null;
	}

	private void MoveMouse( GameObject objTo )
	{
		// Messages go only on a change of target: hovering the same box twice sends nothing, and
		// moving to null sends only the exit.
		if ( m_objHovered != objTo && m_objHovered != null )
			m_objHovered.SendMessage( "OnMouseExit", null );
		if ( m_objHovered != objTo && objTo != null )
			objTo.SendMessage( "OnMouseEnter", null );
		m_objHovered = objTo;
	}

	public GameObject FindBox( int iX, int iY )
	{
		// Host.objects holds only live objects, so the box prefab is never matched; Location must
		// equal the coordinates exactly, and the first match wins.
		foreach ( GameObject obj in Host.objects )
		{
			ContainerScript objBox = obj.GetComponent<ContainerScript>();
			if ( objBox != null && objBox.Location == new Vector2( iX, iY ) )
				return obj;
		}
		return null;
	}

	// The board, a character a cell, then the game state and a line for each other live object.
	public string Render()
	{
		int iWidth = (int)creator.gridSize.x, iHeight = (int)creator.gridSize.y;
		// Cells start as '\0', which prints as a space wherever no child of the level lands.
		char[,] acCells = new char[iWidth, iHeight];
		List<string> listLines = new List<string>();
		foreach ( GameObject obj in Host.objects )
		{
			Vector3 v3Offset = obj.transform.position - level.transform.position;
			// Undoes a spacing of 1 + bufferSpace: with width 5 and 0.1, an x offset of -4.0 gives
			// (-4 + 4) / 1.1 = 0, column 0, and 0.4 gives 4.4 / 1.1 = 4; rows run the other way,
			// so a z offset of 4.0 is row 0.
			int iX = (int)Math.Round( ( v3Offset.x + iWidth - 1 ) / ( 1 + creator.bufferSpace ) );
			int iY = (int)Math.Round( ( iHeight - 1 - v3Offset.z ) / ( 1 + creator.bufferSpace ) );
			// Only children of the level land on the board, a later object in a cell overwriting
			// an earlier one; other active top-level objects get a line, and children of other
			// objects show only in their parent's parts count.
			if ( obj.transform.parent == level.transform && iX >= 0 && iX < iWidth && iY >= 0 && iY < iHeight )
				acCells[iX, iY] = Symbol( obj );
			else if ( obj.transform.parent == null && obj != level && obj.activeSelf )
				listLines.Add( obj.name + " " + obj.transform.position + ( obj.renderer != null ? " " + obj.renderer.material.color : "" ) + ( obj.transform.GetChildCount() > 0 ? " parts " + obj.transform.GetChildCount() : "" ) );
		}
		string strBoard = "";
		for ( int iY = 0; iY < iHeight; iY++ )
		{
			for ( int iX = 0; iX < iWidth; iX++ )
				strBoard += acCells[iX, iY] == '\0' ? ' ' : acCells[iX, iY];
			strBoard += "\n";
		}
		Game objGame = MonoSingleton<Game>.instance;
		// Before any node types exist NodeTypes is null, and the bomb count is shown as 0.
		uint uiBombs = objGame.Grid.NodeTypes == null ? 0 : objGame.Grid.TypeCount[Game.eNodeTypes.Bomb];
		if ( m_objHovered != null )
			listLines.Add( "mouse on " + m_objHovered.name + " " + m_objHovered.transform.position + " scale " + m_objHovered.transform.localScale );
		return strBoard + "input allowed: " + objGame.InputAllowed + ", bombs until game over: " + objGame.BombsUntilGameOver + ", bombs on grid: " + uiBombs + "\n" + string.Join( "\n", listLines );
	}

	private static char Symbol( GameObject obj )
	{
		ContainerScript objBox = obj.GetComponent<ContainerScript>();
		TextMesh objText = obj.GetComponent<TextMesh>();
		// A box reads F or f when its renderer colour exactly equals the high or low flag colour,
		// and ? otherwise; this check comes first, so a box is never shown by its other
		// components.
		if ( objBox != null )
			return obj.renderer.material.color.Equals( objBox.flagHighColor ) ? 'F' : obj.renderer.material.color.Equals( objBox.flagLowColor ) ? 'f' : '?';
		if ( obj.GetComponent<BombScript>() != null )
			return '*';
		// Number cells show the first character of their text, or '.' when it is empty; blocks and
		// anything else show '#'.
		if ( objText != null )
			return objText.text.Length == 0 ? '.' : objText.text[0];
		return '#';
	}
}
