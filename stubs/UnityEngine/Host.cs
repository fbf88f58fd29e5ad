// Stand-in for the Unity engine's player loop (not the engine): the host (the example, the tests)
// builds the scene and calls Frame or Run. Each frame: Start once for behaviours that have not
// started, then Update, then coroutines, then the destroys asked for in that frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		private class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public float fResumeAt;
			public int iLastFrame;
		}

		internal static List<GameObject> s_listObjects = new List<GameObject>();
		internal static HashSet<string> s_setButtonsDown = new HashSet<string>();
		private static HashSet<string> s_setButtonsPressed = new HashSet<string>();
		private static List<Routine> s_listRoutines = new List<Routine>();
		private static List<Object> s_listToDestroy = new List<Object>();
		private static int s_iFrame;

		// Seconds of game time since the scene began.
		public static float time { get { return s_iFrame * Time.deltaTime; } }

		// The live objects of the scene, children included.
		public static GameObject[] objects { get { return s_listObjects.ToArray(); } }

		// An object kept out of the scene, to be copied by Instantiate: it gets no messages.
		public static GameObject Prefab( string strName )
		{
			return new GameObject( strName, true );
		}

		// Starts again from an empty scene: every object is gone without messages.
		public static void Reset()
		{
			foreach ( GameObject objGameObject in s_listObjects )
			{
				objGameObject.m_bDestroyed = true;
				objGameObject.m_listComponents.ForEach( objComponent => objComponent.m_bDestroyed = true );
			}
			s_listObjects.Clear();
			s_listRoutines.Clear();
			s_listToDestroy.Clear();
			s_setButtonsPressed.Clear();
			s_setButtonsDown.Clear();
			s_iFrame = 0;
		}

		public static void PressButton( string strButton )
		{
			s_setButtonsPressed.Add( strButton );
		}

		public static void Run( float fSeconds )
		{
			for ( float fEnd = time + fSeconds - 0.0001f; time < fEnd; )
				Frame();
		}

		public static void Frame()
		{
			s_iFrame++;
			s_setButtonsDown = s_setButtonsPressed;
			s_setButtonsPressed = new HashSet<string>();

			List<MonoBehaviour> listBehaviours = new List<MonoBehaviour>();
			foreach ( GameObject objGameObject in s_listObjects )
			{
				foreach ( Component objComponent in objGameObject.m_listComponents )
				{
					if ( objComponent is MonoBehaviour )
						listBehaviours.Add( (MonoBehaviour)objComponent );
				}
			}
			foreach ( MonoBehaviour objBehaviour in listBehaviours )
			{
				if ( !objBehaviour.m_bStarted && IsLive( objBehaviour ) )
				{
					objBehaviour.m_bStarted = true;
					objBehaviour.Send( "Start" );
				}
			}
			foreach ( MonoBehaviour objBehaviour in listBehaviours )
			{
				if ( objBehaviour.m_bStarted && IsLive( objBehaviour ) )
					objBehaviour.Send( "Update" );
			}
			foreach ( Routine objRoutine in s_listRoutines.ToArray() )
			{
				if ( !IsLive( objRoutine.owner ) )
					s_listRoutines.Remove( objRoutine );
				else if ( objRoutine.iLastFrame < s_iFrame && time >= objRoutine.fResumeAt - 0.0001f )
					Step( objRoutine );
			}
			while ( s_listToDestroy.Count > 0 )
			{
				Object objDestroy = s_listToDestroy[0];
				s_listToDestroy.RemoveAt( 0 );
				Remove( objDestroy );
			}
		}

		private static bool IsLive( MonoBehaviour objBehaviour )
		{
			return !objBehaviour.m_bDestroyed && objBehaviour.gameObject.activeInHierarchy;
		}

		// Runs the coroutine at once up to its first yield.
		internal static void StartCoroutine( MonoBehaviour objOwner, IEnumerator steps )
		{
			Routine objRoutine = new Routine { owner = objOwner, steps = steps };
			s_listRoutines.Add( objRoutine );
			Step( objRoutine );
		}

		// null waits a frame; WaitForSeconds waits its seconds of game time.
		private static void Step( Routine objRoutine )
		{
			objRoutine.iLastFrame = s_iFrame;
			if ( !objRoutine.steps.MoveNext() )
			{
				s_listRoutines.Remove( objRoutine );
				return;
			}
			WaitForSeconds objWait = objRoutine.steps.Current as WaitForSeconds;
			objRoutine.fResumeAt = time + ( objWait == null ? 0 : objWait.m_fSeconds );
		}

		internal static void Destroy( Object obj )
		{
			if ( obj != null && !s_listToDestroy.Contains( obj ) )
				s_listToDestroy.Add( obj );
		}

		private static void Remove( Object obj )
		{
			if ( obj.m_bDestroyed )
				return;
			Component objComponent = obj as Component;
			if ( objComponent != null )
			{
				if ( objComponent is MonoBehaviour )
					( (MonoBehaviour)objComponent ).Send( "OnDestroy" );
				objComponent.gameObject.m_listComponents.Remove( objComponent );
				obj.m_bDestroyed = true;
				return;
			}
			GameObject objGameObject = (GameObject)obj;
			foreach ( Transform objChild in objGameObject.transform.m_listChildren.ToArray() )
				Remove( objChild.gameObject );
			foreach ( Component objPart in objGameObject.m_listComponents.ToArray() )
			{
				if ( objPart is MonoBehaviour && ( (MonoBehaviour)objPart ).m_bAwoken )
					( (MonoBehaviour)objPart ).Send( "OnDestroy" );
				objPart.m_bDestroyed = true;
			}
			objGameObject.transform.parent = null;
			objGameObject.m_bDestroyed = true;
			s_listObjects.Remove( objGameObject );
		}

		// Awake once, then OnEnable, for the behaviours of an active object and its children.
		internal static void Wake( GameObject objGameObject )
		{
			if ( objGameObject.m_bPrefab || !objGameObject.activeInHierarchy )
				return;
			foreach ( Component objComponent in objGameObject.m_listComponents.ToArray() )
			{
				if ( objComponent is MonoBehaviour )
					Wake( (MonoBehaviour)objComponent );
			}
			foreach ( Transform objChild in objGameObject.transform.m_listChildren.ToArray() )
				Wake( objChild.gameObject );
		}

		internal static void Wake( MonoBehaviour objBehaviour )
		{
			if ( !objBehaviour.m_bAwoken )
			{
				objBehaviour.m_bAwoken = true;
				objBehaviour.Send( "Awake" );
			}
			objBehaviour.Send( "OnEnable" );
		}

		// A live copy: each component a new instance with its public fields copied, each renderer
		// with a material of its own, the children copied too; then Awake and OnEnable.
		internal static GameObject Instantiate( GameObject original )
		{
			GameObject objCopy = Copy( original, original.name + "(Clone)" );
			objCopy.transform.position = original.transform.position;
			Wake( objCopy );
			return objCopy;
		}

		private static GameObject Copy( GameObject original, string strName )
		{
			GameObject objCopy = new GameObject( strName ) { m_bActive = original.m_bActive };
			objCopy.transform.localScale = original.transform.localScale;
			objCopy.transform.eulerAngles = original.transform.eulerAngles;
			foreach ( Component objComponent in original.m_listComponents )
			{
				if ( objComponent is Transform )
					continue;
				Component objNew = (Component)Activator.CreateInstance( objComponent.GetType() );
				foreach ( FieldInfo info in objComponent.GetType().GetFields( BindingFlags.Instance | BindingFlags.Public ) )
					info.SetValue( objNew, info.GetValue( objComponent ) );
				if ( objNew is Renderer )
					( (Renderer)objNew ).material = new Material( ( (Renderer)objComponent ).material );
				objNew.m_objGameObject = objCopy;
				objCopy.m_listComponents.Add( objNew );
			}
			foreach ( Transform objChild in original.transform.m_listChildren )
			{
				GameObject objChildCopy = Copy( objChild.gameObject, objChild.gameObject.name );
				objChildCopy.transform.parent = objCopy.transform;
				objChildCopy.transform.localPosition = objChild.localPosition;
			}
			return objCopy;
		}
	}
}
