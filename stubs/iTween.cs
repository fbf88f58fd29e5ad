// A small working replacement of the iTween library (not the published one): each call adds a
// tween to the object that moves one value linearly over `time` seconds of the frame loop and ends
// exactly on the target. A newer tween of the same kind on the object replaces the older one.
using UnityEngine;

public class iTween : MonoBehaviour
{
	private enum eKind
	{
		emColor,
		emScale,
		emAlpha
	}

	private eKind m_eKind;
	private Color m_colorFrom;
	private Color m_colorTo;
	private Vector3 m_v3From;
	private Vector3 m_v3To;
	private float m_fTime;
	private float m_fElapsed;

	public static void ColorTo( GameObject target, Color colorTo, float fTime )
	{
		Add( target, eKind.emColor, fTime ).m_colorTo = colorTo;
	}

	public static void ScaleTo( GameObject target, Vector3 v3To, float fTime )
	{
		Add( target, eKind.emScale, fTime ).m_v3To = v3To;
	}

	public static void FadeTo( GameObject target, float fAlpha, float fTime )
	{
		iTween objTween = Add( target, eKind.emAlpha, fTime );
		objTween.m_colorTo = objTween.m_colorFrom;
		objTween.m_colorTo.a = fAlpha;
	}

	private static iTween Add( GameObject target, eKind eTweenKind, float fTime )
	{
		foreach ( Component objOld in target.m_listComponents )
		{
			if ( objOld is iTween && ( (iTween)objOld ).m_eKind == eTweenKind )
				Destroy( objOld );
		}
		iTween objTween = target.AddComponent<iTween>();
		objTween.m_eKind = eTweenKind;
		objTween.m_fTime = fTime;
		objTween.m_v3From = target.transform.localScale;
		if ( target.renderer != null )
			objTween.m_colorFrom = target.renderer.material.color;
		return objTween;
	}

	void Update()
	{
		m_fElapsed += Time.deltaTime;
		float t = m_fTime > 0 && m_fElapsed < m_fTime ? m_fElapsed / m_fTime : 1.0f;
		// The last step sets the target itself, so the tween ends exactly on it.
		if ( m_eKind == eKind.emScale )
		{
			transform.localScale = t < 1.0f ? m_v3From + ( m_v3To - m_v3From ) * t : m_v3To;
		}
		else
		{
			renderer.material.color = t < 1.0f ? new Color( m_colorFrom.r + ( m_colorTo.r - m_colorFrom.r ) * t, m_colorFrom.g + ( m_colorTo.g - m_colorFrom.g ) * t,
				m_colorFrom.b + ( m_colorTo.b - m_colorFrom.b ) * t, m_colorFrom.a + ( m_colorTo.a - m_colorFrom.a ) * t ) : m_colorTo;
		}
		if ( t >= 1.0f )
			Destroy( this );
	}
}
