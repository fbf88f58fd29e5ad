using UnityEngine;

/// <summary>
/// Hides its own object as soon as it starts.
/// </summary>
public class FlagScript : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		gameObject.SetActive( false );
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
