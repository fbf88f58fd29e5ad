// Stand-in for the Unity engine's value types and helpers, with the members the scripts use.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2( float fX, float fY )
		{
			x = fX;
			y = fY;
		}

		public static Vector2 zero { get { return new Vector2( 0, 0 ); } }

		public static bool operator ==( Vector2 a, Vector2 b )
		{
			// Compares exactly in this stub, while Unity's Vector2 equality treats vectors that
			// are very close as equal.
			return a.x == b.x && a.y == b.y;
		}

		public static bool operator !=( Vector2 a, Vector2 b )
		{
			return !( a == b );
		}

		public override bool Equals( object obj )
		{
			return obj is Vector2 && this == (Vector2)obj;
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ y.GetHashCode();
		}

		// Printed as the engine prints it: "(2.0, 5.0)".
		public override string ToString()
		{
			return string.Format( CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y );
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3( float fX, float fY, float fZ )
		{
			x = fX;
			y = fY;
			z = fZ;
		}

		public static Vector3 zero { get { return new Vector3( 0, 0, 0 ); } }
		public static Vector3 one { get { return new Vector3( 1, 1, 1 ); } }
		public static Vector3 up { get { return new Vector3( 0, 1, 0 ); } }
		public static Vector3 forward { get { return new Vector3( 0, 0, 1 ); } }

		public Vector3 normalized
		{
			get
			{
				float fLength = (float)Math.Sqrt( x * x + y * y + z * z );
				return fLength > 0 ? this * ( 1.0f / fLength ) : zero;
			}
		}

		public void Scale( Vector3 v3Scale )
		{
			x *= v3Scale.x;
			y *= v3Scale.y;
			z *= v3Scale.z;
		}

		public static Vector3 operator +( Vector3 a, Vector3 b )
		{
			return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z );
		}

		public static Vector3 operator -( Vector3 a, Vector3 b )
		{
			return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z );
		}

		public static Vector3 operator *( Vector3 a, float f )
		{
			return new Vector3( a.x * f, a.y * f, a.z * f );
		}

		public override string ToString()
		{
			return string.Format( CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z );
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color( float fR, float fG, float fB, float fA = 1.0f )
		{
			r = fR;
			g = fG;
			b = fB;
			a = fA;
		}

		public override string ToString()
		{
			return string.Format( CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a );
		}
	}

	public static class Mathf
	{
		public static int Max( int a, int b )
		{
			return Math.Max( a, b );
		}
	}

	public static class Random
	{
		private static System.Random s_objRandom = new System.Random();

		// The maximum is excluded.
		public static int Range( int iMin, int iMax )
		{
			return iMax <= iMin ? iMin : s_objRandom.Next( iMin, iMax );
		}

		// The maximum is included.
		public static float Range( float fMin, float fMax )
		{
			return fMin + (float)s_objRandom.NextDouble() * ( fMax - fMin );
		}
	}
}
