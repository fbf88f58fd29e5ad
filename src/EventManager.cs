using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Delivers events to the handlers registered for their type. Posted events wait in a queue that
/// Update delivers, oldest first.
/// </summary>
public class EventManager : MonoSingleton<EventManager>
{
	public class GameEvent
	{
		public string eventType;
		public Dictionary<string, string> data;
	}

	public delegate GameEvent Handler( string strEventType, Dictionary<string, string> dictData );

	private Dictionary<string, List<Handler>> m_dictHandlers = new Dictionary<string, List<Handler>>();
	private Queue<GameEvent> m_queueEvents = new Queue<GameEvent>();

	public void Register( Handler handler, string strEventType )
	{
		if ( !m_dictHandlers.ContainsKey( strEventType ) )
		{
			m_dictHandlers.Add( strEventType, new List<Handler>() );
		}

		// A handler is held once per type, however often it registers
		if ( !m_dictHandlers[strEventType].Contains( handler ) )
		{
			m_dictHandlers[strEventType].Add( handler );
		}
	}

	public void Unregister( Handler handler, string strEventType )
	{
		if ( m_dictHandlers.ContainsKey( strEventType ) )
		{
			m_dictHandlers[strEventType].Remove( handler );
		}
	}

	public void PostEvent( string strEventType, string strSubEvent )
	{
		PostEvent( strEventType, new Dictionary<string, string> { {"SubEvent", strSubEvent} } );
	}

	public void PostEvent( string strEventType, Dictionary<string, string> dictData )
	{
		m_queueEvents.Enqueue( new GameEvent { eventType = strEventType, data = dictData } );
	}

	void Update()
	{
		// Events posted while delivering are delivered in the same pass
		while ( m_queueEvents.Count > 0 )
		{
			GameEvent objEvent = m_queueEvents.Dequeue();
			if ( !m_dictHandlers.ContainsKey( objEvent.eventType ) )
			{
				continue;
			}

			// Walks a copy so handlers may unregister meanwhile; one unregistered meanwhile is skipped
			List<Handler> listHandlers = m_dictHandlers[objEvent.eventType];
			foreach ( Handler handler in listHandlers.ToArray() )
			{
				if ( listHandlers.Contains( handler ) )
				{
					handler( objEvent.eventType, objEvent.data );
				}
			}
		}
	}
}
