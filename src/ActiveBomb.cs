/*
 * Plays a timed sequence on its own object: it tweens through each colour, and the matching scale,
 * for the paired duration. It then spawns every effect prefab at its position and flags itself for
 * removal, which Update carries out on a later frame.
 */
using UnityEngine;
using System.Collections;

public class ActiveBomb : MonoBehaviour 
{
	public GameObject bombToReplace;
	public float[] times;
	public Vector3[] scale;
	public Color[] colors;
	public GameObject[] selectedEffects;
	public Vector3[] effectOffset;

	private bool m_bDestroy;

	// Use this for initialization
	void Start () 
	{
		// Gradually change my color
		StartCoroutine( "PlayBomb" );
	}

	private IEnumerator PlayBomb()
	{
		if ( colors.Length > 0 && times.Length > 0 )
		{
			// Steps run only as far as the shorter of colors and times, so with 3 colours and 2
			// times just two steps play; a scale step is applied only where the scale array has an
			// entry.
			for ( int iIndex = 0; iIndex < colors.Length && iIndex < times.Length; iIndex++ )
			{
				iTween.ColorTo( gameObject, colors[iIndex], times[iIndex] );
				if ( iIndex < scale.Length )
					iTween.ScaleTo( gameObject, scale[iIndex], times[iIndex] );

				yield return new WaitForSeconds( times[iIndex] );
			}
		}

		// Play Effect & Destroy Object
		for ( int iIndex = 0; iIndex < selectedEffects.Length; iIndex++ )
		{
			GameObject newEffect = Instantiate( selectedEffects[iIndex] ) as GameObject;
			newEffect.transform.position = gameObject.transform.position;

			// Offsets are optional per effect, so effects past the end of effectOffset appear
			// exactly at the bomb's position.
			if ( iIndex < effectOffset.Length )
				newEffect.transform.position += effectOffset[iIndex];
		}
		m_bDestroy = true;
	}

	// Update is called once per frame
	void Update () 
	{
		if (m_bDestroy)
			DestroyObject( gameObject );
	}

	private void OnDestroy()
	{
	}
}
