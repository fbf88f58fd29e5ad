/*
 * Cycles through three background environments behind a fade plane until the main menu's play
 * event arrives. Start instantiates the first three prefabs, hides them and shows one. The FadeIn
 * and FadeOut coroutines then chain into each other: fade the plane out, hold for the delay tied
 * to the current environment, fade it back in, swap to the next environment and repeat. Clearing
 * m_bActive ends the chain at the next FadeOut check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnvironmentShuffler : MonoBehaviour 
{
	public float[] switchDelays;
	public GameObject[] environments;
	public GameObject fadePlane;
	private float m_fFadeSpeed = 1.0f;

	private int m_iIndex;
	private float m_fTimeUntilNextSwitch;
	private List<GameObject> listEnvironments = new List<GameObject>();
	private GameObject ShownObject1;
	private float m_fOldGravity;
	private bool m_bActive;

	// Use this for initialization
	void Start () 
	{
		m_bActive = true;

		// register our event handler
		MonoSingleton<EventManager>.instance.Register( ProcessEvent, "MainMenu" );

		// create object
		listEnvironments.Add( Instantiate(environments[0]) as GameObject );
		listEnvironments.Add( Instantiate(environments[1]) as GameObject );
		listEnvironments.Add( Instantiate(environments[2]) as GameObject );

		// deactivate some of the objects
		listEnvironments[0].SetActive(false);
		listEnvironments[1].SetActive(false);
		listEnvironments[2].SetActive(false);

		// The integer overload excludes the upper bound, so the first environment shown is index 0
		// or 1.
		m_iIndex = Random.Range( 0, 2 );
		listEnvironments[m_iIndex].SetActive( true );

		StartCoroutine( "FadeIn", 0.0f );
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
					MonoSingleton<EventManager>.instance.Unregister( ProcessEvent, "MainMenu" );
					m_bActive = false;
					break;
				}
			}
			break;
		}

		return null;
	}

	private void SwapEnvironments()
	{
		if ( m_iIndex < listEnvironments.Count )
		{
			listEnvironments[m_iIndex].SetActive(false);
			m_iIndex++;
			// Wraps back to the first environment after the last, so indices run 0, 1, 2, 0.
			if ( m_iIndex >= listEnvironments.Count )
				m_iIndex = 0;
			listEnvironments[m_iIndex].SetActive(true);
		}
	}

	private IEnumerator FadeIn( float fTime )
	{
		yield return new WaitForSeconds( fTime );

		iTween.FadeTo( fadePlane, 0, m_fFadeSpeed );
		yield return new WaitForSeconds( m_fFadeSpeed );
		
		// switchDelays is indexed by environment, so it needs an entry for each index that can be
		// shown.
		StartCoroutine( "FadeOut", switchDelays[m_iIndex] );
	}

	private IEnumerator FadeOut( float fTime )
	{
		if ( m_bActive )
		{
			yield return new WaitForSeconds( fTime );

			// Checked again after the wait because play may arrive during the hold.
			if ( m_bActive )
			{
				iTween.FadeTo( fadePlane, 1, m_fFadeSpeed );
				yield return new WaitForSeconds( m_fFadeSpeed );
				
				SwapEnvironments();
				StartCoroutine( "FadeIn", 0.5f );
			}
		}
	}

	// Update is called once per frame
	void Update () 
	{

	}
}
