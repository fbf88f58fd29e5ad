// Stand-in for the Unity engine's static services and attributes: the console, the buttons, a
// fixed frame time and gravity.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log( object objMessage )
		{
			Console.WriteLine( objMessage );
		}

		public static void LogWarning( object objMessage )
		{
			Console.WriteLine( "Warning: " + objMessage );
		}

		public static void LogError( object objMessage )
		{
			Console.WriteLine( "Error: " + objMessage );
		}
	}

	public static class Input
	{
		// True in the frame after the host pressed the button.
		public static bool GetButtonDown( string strButton )
		{
			return Host.s_setButtonsDown.Contains( strButton );
		}
	}

	public static class Time
	{
		public static float deltaTime { get { return 0.02f; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3( 0, -9.81f, 0 );
	}

	public class WaitForSeconds
	{
		internal float m_fSeconds;

		public WaitForSeconds( float fSeconds )
		{
			m_fSeconds = fSeconds;
		}
	}

	[AttributeUsage( AttributeTargets.All )]
	public class HideInInspector : Attribute
	{
	}

	[AttributeUsage( AttributeTargets.Class, AllowMultiple = true )]
	public class RequireComponent : Attribute
	{
		public RequireComponent( Type type )
		{
		}
	}
}
