// Stand-in for the Unity engine (not the engine): objects, components and the messages that the
// frame loop in Host.cs sends to them by name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool m_bDestroyed;

		public static Object Instantiate( Object original )
		{
			// Only GameObjects can be copied in this stub, and any other object throws
			// InvalidCastException, whereas Unity also instantiates a component along with its
			// object.
			return Host.Instantiate( (GameObject)original );
		}

		public static void Destroy( Object obj )
		{
			Host.Destroy( obj );
		}

		public static void DestroyObject( Object obj )
		{
			Host.Destroy( obj );
		}

		// The stand-in loads no scenes, so every object stays.
		public static void DontDestroyOnLoad( Object obj )
		{
		}

		// As in the engine, a destroyed object equals null.
		public static bool operator ==( Object a, Object b )
		{
			bool bANull = (object)a == null || a.m_bDestroyed;
			bool bBNull = (object)b == null || b.m_bDestroyed;
			return ( bANull || bBNull ) ? bANull && bBNull : ReferenceEquals( a, b );
		}

		public static bool operator !=( Object a, Object b )
		{
			return !( a == b );
		}

		public override bool Equals( object obj )
		{
			return ReferenceEquals( this, obj );
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	public class Component : Object
	{
		internal GameObject m_objGameObject;

		public GameObject gameObject { get { return m_objGameObject; } }
		public Transform transform { get { return m_objGameObject.transform; } }
		public Renderer renderer { get { return m_objGameObject.renderer; } }
		public ParticleSystem particleSystem { get { return m_objGameObject.GetComponent<ParticleSystem>(); } }

		// This object's components of type T, then its children's, depth first.
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> listFound = new List<T>();
			foreach ( Component objComponent in m_objGameObject.m_listComponents )
			{
				if ( objComponent is T )
					listFound.Add( (T)objComponent );
			}
			foreach ( Transform objChild in transform.m_listChildren )
				listFound.AddRange( objChild.GetComponentsInChildren<T>() );
			return listFound.ToArray();
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool m_bAwoken;
		internal bool m_bStarted;

		/// <summary>
		/// Returns nothing here, while Unity's StartCoroutine returns a Coroutine that can be
		/// yielded on or stopped.
		/// </summary>
		public void StartCoroutine( string strMethod )
		{
			StartCoroutine( strMethod, null );
		}

		public void StartCoroutine( string strMethod, object objArg )
		{
			Host.StartCoroutine( this, (System.Collections.IEnumerator)Send( strMethod, objArg ) );
		}

		// Calls the method of that name declared on this class or the nearest base class, private
		// ones included, as the engine sends its messages; returns what it returns.
		internal object Send( string strMethod, object objArg = null )
		{
			for ( Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType )
			{
				MethodInfo info = type.GetMethod( strMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );
				if ( info != null )
				{
					try
					{
						return info.Invoke( this, info.GetParameters().Length == 0 ? null : new object[] { objArg } );
					}
					catch ( TargetInvocationException e )
					{
						System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture( e.InnerException ).Throw();
					}
				}
			}
			return null;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> m_listComponents = new List<Component>();
		internal bool m_bActive = true;
		internal bool m_bPrefab;
		public Transform transform;

		public GameObject( string strName ) : this( strName, false )
		{
		}

		internal GameObject( string strName, bool bPrefab )
		{
			name = strName;
			m_bPrefab = bPrefab;
			transform = AddComponent<Transform>();
			if ( !bPrefab )
				Host.s_listObjects.Add( this );
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public bool activeSelf { get { return m_bActive; } }
		public bool activeInHierarchy { get { return m_bActive && ( transform.parent == null || transform.parent.gameObject.activeInHierarchy ); } }

		public void SetActive( bool bActive )
		{
			// Deactivating sends no OnDisable in this stub, unlike Unity, which calls OnDisable on
			// the object's enabled behaviours.
			bool bWasActive = activeInHierarchy;
			m_bActive = bActive;
			if ( !bWasActive )
				Host.Wake( this );
		}

		public T AddComponent<T>() where T : Component
		{
			T objComponent = Activator.CreateInstance<T>();
			objComponent.m_objGameObject = this;
			m_listComponents.Add( objComponent );
			if ( objComponent is MonoBehaviour && !m_bPrefab && activeInHierarchy )
				Host.Wake( (MonoBehaviour)(object)objComponent );
			return objComponent;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)m_listComponents.Find( objComponent => objComponent is T );
		}

		public Component GetComponent( string strType )
		{
			return m_listComponents.Find( objComponent => objComponent.GetType().Name == strType );
		}

		// Calls the method on every behaviour of this object that has it.
		public void SendMessage( string strMethod, object objArg )
		{
			// A method that no behaviour has is silently ignored here, whereas Unity's SendMessage
			// with this overload logs an error when there is no receiver.
			foreach ( Component objComponent in m_listComponents.ToArray() )
			{
				if ( objComponent is MonoBehaviour && !objComponent.m_bDestroyed )
					( (MonoBehaviour)objComponent ).Send( strMethod, objArg );
			}
		}
	}
}
