/*
 * Displays an instance of the bombToShow prefab at its own position until the main menu posts
 * play. It then destroys that instance, spawns the bombToReplace prefab in the same place and
 * removes itself on the next Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowBomb : MonoBehaviour 
{
	public GameObject bombToShow;
	public GameObject bombToReplace;

	private GameObject m_objBombToShow;
	private GameObject m_objBombToReplace;
	private bool m_bDestroy;

	// Use this for initialization
	void Start () 
	{
		// create the bomb
		m_objBombToShow = Instantiate( bombToShow ) as GameObject;
		m_objBombToShow.transform.position = this.transform.position;
		
		// register event
		MonoSingleton<EventManager>.instance.Register( ProcessEvent, "MainMenu" );
	}

	public EventManager.GameEvent ProcessEvent( string strEventType, Dictionary<string, string> dictData )
	{
		switch ( strEventType )
		{
		case "MainMenu":
			if ( dictData.ContainsKey("SubEvent") )
			{
				string strSubEvent = dictData["SubEvent"].ToLower();
				switch ( strSubEvent )
				{
				case "play":
					// The handler unregisters first, so a repeated play event cannot spawn a
					// second replacement.
					MonoSingleton<EventManager>.instance.Unregister( ProcessEvent, "MainMenu" );

					// Destroy my bomb
					DestroyObject( m_objBombToShow );

					GameObject newBomb = Instantiate( bombToReplace ) as GameObject;
					newBomb.transform.position = this.transform.position;

					m_bDestroy = true;
					break;
				}
			}
			break;
		}
		
		return null;
	}

	// Update is called once per frame
	void Update () 
	{
		// Removal is deferred to Update through m_bDestroy rather than done inside the event
		// handler.
		if (m_bDestroy)
			DestroyObject( gameObject );
	}

	private void OnDestroy()
	{
		// Unregister Events
		if ( MonoSingleton<EventManager>.instance != null )
		{
			MonoSingleton<EventManager>.instance.Unregister( ProcessEvent, "MainMenu" );
		}
	}
}
