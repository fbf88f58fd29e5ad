using UnityEngine;

/// <summary>
/// The one T of the game, made with its own GameObject on first use; Init runs once then.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	private static T m_instance;

	public static T instance
	{
		get
		{
			// A destroyed instance reads as null, so a new one is made in its place
			if ( m_instance == null )
			{
				m_instance = new GameObject( typeof(T).Name ).AddComponent<T>();
				m_instance.Init();
			}
			return m_instance;
		}
	}

	public virtual void Init()
	{
	}
}
