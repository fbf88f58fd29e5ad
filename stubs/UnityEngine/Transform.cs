// Stand-in for the Unity engine's Transform: a position kept relative to the parent, a scale and
// angles that nothing draws.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal List<Transform> m_listChildren = new List<Transform>();
		private Transform m_objParent;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 eulerAngles;

		public Vector3 position
		{
			get { return m_objParent == null ? localPosition : m_objParent.position + localPosition; }
			set { localPosition = m_objParent == null ? value : value - m_objParent.position; }
		}

		// Changing the parent keeps the world position, as the engine does.
		public Transform parent
		{
			get { return m_objParent; }
			set
			{
				Vector3 v3Position = position;
				if ( m_objParent != null )
					m_objParent.m_listChildren.Remove( this );
				m_objParent = value;
				if ( value != null )
					value.m_listChildren.Add( this );
				position = v3Position;
			}
		}

		public int GetChildCount()
		{
			return m_listChildren.Count;
		}

		public void Translate( Vector3 v3Move )
		{
			position += v3Move;
		}

		// Turns the position round the point about the axis by fAngle degrees (Rodrigues' formula).
		public void RotateAround( Vector3 v3Point, Vector3 v3Axis, float fAngle )
		{
			Vector3 k = v3Axis.normalized;
			Vector3 v = position - v3Point;
			float fRad = fAngle * (float)Math.PI / 180.0f;
			float fCos = (float)Math.Cos( fRad );
			float fSin = (float)Math.Sin( fRad );
			float fDot = k.x * v.x + k.y * v.y + k.z * v.z;
			Vector3 v3Cross = new Vector3( k.y * v.z - k.z * v.y, k.z * v.x - k.x * v.z, k.x * v.y - k.y * v.x );
			position = v3Point + v * fCos + v3Cross * fSin + k * ( fDot * ( 1.0f - fCos ) );
			eulerAngles = eulerAngles + k * fAngle;
		}
	}
}
