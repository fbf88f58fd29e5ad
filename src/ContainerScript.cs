/*
 * Acts as a covered grid cell that holds a prefab handed to it through Store and reveals it on a
 * click or on a matching Bomb node event. While the pointer is over it, the Select button cycles a
 * flag marking through high, low and unmarked colours, and a flagged box ignores clicks. Revealing
 * instantiates the held prefab in its place, sends it Initialize with the cell location, plays the
 * open effects and destroys the box. Its handlers are registered in StartRoutine and removed on
 * destruction or when a node event consumes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ContainerScript : BaseGridObject
{
	/// <summary>
	/// Flag state; the Select button advances Available to FlagHigh to FlagLow and back to
	/// Available.
	/// </summary>
	private enum Status
	{
		emAvailable = -1,
		emFlagHigh,
		emFlagLow
	}

	public Color flagHighColor;
	public Color flagLowColor;
	public GameObject[] openEffects;

	private GameObject containedObject;
	private bool m_bFocus;
	private Color originalColor;
	private Status m_eStatus = Status.emAvailable;
	private Vector3 m_OriginalScale = Vector3.one;
	private float m_fOriginalHeight;
	
	public override void StartRoutine()
	{
		base.StartRoutine();

		MonoSingleton<EventManager>.instance.Register( ProcessEvent, "LevelStatus" );
		MonoSingleton<EventManager>.instance.Register( ProcessEvent, "Bomb" );
		// Colour, height and scale are captured here so Highlight and the last flag step can
		// restore them exactly instead of reversing their own changes.
		originalColor = gameObject.renderer.material.color;
		m_fOriginalHeight = transform.position.y;
		m_OriginalScale = transform.localScale;
	}

	/// <summary>
	/// Reached through SendMessage from the level builder; the held prefab is not instantiated
	/// until ShowContents.
	/// </summary>
	private void Store( GameObject objStore )
	{
		containedObject = objStore;
	}

	public override void UpdateRoutine()
	{
		base.UpdateRoutine();
		if ( m_bFocus )
		{
			if ( Input.GetButtonDown("Select") && MonoSingleton<Game>.instance.InputAllowed )
			{
				if ( m_eStatus == Status.emAvailable )
				{
					iTween.ColorTo( gameObject, flagHighColor, 0.1f );
					m_eStatus = Status.emFlagHigh;
				}
				else if ( m_eStatus == Status.emFlagHigh )
				{
					iTween.ColorTo( gameObject, flagLowColor, 0.1f );
					m_eStatus = Status.emFlagLow;
				}
				else if ( m_eStatus == Status.emFlagLow )
				{
					iTween.ColorTo( gameObject, originalColor, 0.1f );
					m_eStatus = Status.emAvailable;
				}
			}
		}
	}

	public override EventManager.GameEvent ProcessEvent( string strEventType, Dictionary<string, string> dictData )
	{
		base.ProcessEvent( strEventType, dictData );
		
		switch ( strEventType )
		{
		case "Bomb":
			if ( dictData.ContainsKey("SubEvent") )
			{
				string strSubEvent = dictData["SubEvent"].ToLower();
				switch ( strSubEvent )
				{
				case "node":
					if ( dictData.ContainsKey("Loc") )
					{
						Vector2 v2Loc = StringToV2( dictData["Loc"] );
						// Only the box whose Location equals the posted Loc reacts, and it
						// unregisters first so no further events reach a box that is about to be
						// destroyed.
						if ( v2Loc == Location )
						{
							// this cube needs to be destroyed
							MonoSingleton<EventManager>.instance.Unregister( ProcessEvent, "LevelStatus" );
							MonoSingleton<EventManager>.instance.Unregister( ProcessEvent, "Bomb" );
							// An empty grid node means the box is revealed; any other node type
							// means the box is removed with its effects and its grid node is
							// cleared.
							if ( MonoSingleton<Game>.instance.Grid.GetNodeType(Location) == Game.eNodeTypes.None )
							{
								// show the contents of the box
								Debug.Log( "Box Show Cotents at " + Location.ToString() );
								ShowContents();
							}
							else
							{
								// the node is occupied, so the container should be destroyed
								Debug.Log( "Box Destroy at " + Location.ToString() );

								Highlight( false );
								PlayEffects( openEffects );
								Destroy( gameObject );
								ClearGridNode();
							}
						}
					}
					break;
				}
			}
			break;
		}

		return null;
	}

	private void OnApplicationQuit()
	{
	}

	private void OnMouseUpAsButton()
	{
		// Clicks open the box only while it carries no flag, so a flagged box cannot be opened by
		// clicking.
		if ( MonoSingleton<Game>.instance.InputAllowed && m_eStatus == Status.emAvailable )
		{
			ShowContents();
		}
	}

	private void OnMouseExit()
	{
		Highlight( false );
		m_bFocus = false;
	}

	private void OnMouseEnter()
	{
		Highlight( true );
		m_bFocus = true;
	}

	private void ShowContents()
	{
		// show what we contain
		if ( containedObject != null )
		{
			GameObject objShow = Instantiate( containedObject ) as GameObject;
			objShow.transform.position = gameObject.transform.position;
			objShow.transform.parent = gameObject.transform.parent;
		
			objShow.SendMessage( "Initialize", new Dictionary<string, string> { {"Loc", Location.ToString()} } );
			Highlight( false );
			PlayEffects( openEffects );
			Destroy( gameObject );
		}
		else
			Debug.LogError( "No object to show!" );
	}

	/// <summary>
	/// Raising moves the box up by a fifth of its current height and enlarges it by 1.3, so a box
	/// of height 1 rises 0.2 and grows to 1.3. Lowering restores the stored height and scale rather
	/// than undoing the change, so an enter and exit pair leaves no drift.
	/// </summary>
	private void Highlight( bool bFlag )
	{
		if ( bFlag )
		{
			Vector3 v3NewPosition = transform.position;
			v3NewPosition.y += transform.localScale.y / 5.0f;
			transform.position = v3NewPosition;

			Vector3 v3NewScale = transform.localScale;
			v3NewScale *= 1.3f;
			transform.localScale = v3NewScale;
		}
		else
		{
			Vector3 v3NewPosition = transform.position;
			v3NewPosition.y = m_fOriginalHeight;
			transform.position = v3NewPosition;
			transform.localScale = m_OriginalScale;
		}
	}

	/// <summary>
	/// Each effect is spawned at the box's current position.
	/// </summary>
	private void PlayEffects( GameObject[] selectedEffects )
	{
		foreach ( GameObject objEffect in selectedEffects )
		{
			// instantiate the object
			GameObject newEffect = Instantiate( objEffect ) as GameObject;
			newEffect.transform.position = transform.position;
		}
	}

	public override void OnDestroyRoutine()
	{
		base.OnDestroyRoutine();
		// UnRegister Passed in Events
		if ( MonoSingleton<EventManager>.instance != null )
		{
			MonoSingleton<EventManager>.instance.Unregister( ProcessEvent, "LevelStatus" );
			MonoSingleton<EventManager>.instance.Unregister( ProcessEvent, "Bomb" );
		}
	}
}
