using UnityEngine;

/// <summary>
/// A menu button: a click posts its event type and sub-event.
/// </summary>
public class MenuButtonScript : MonoBehaviour
{
	public string eventType;
	public string subEvent;

	private void OnMouseUpAsButton()
	{
		MonoSingleton<EventManager>.instance.PostEvent( eventType, subEvent );
	}
}
