// Stand-in for the Unity engine's built-in components. Nothing is drawn: they hold the values a
// renderer, a text mesh and a particle system would show.
namespace UnityEngine
{
	public class Material
	{
		public Color color = new Color( 1, 1, 1 );

		public Material()
		{
		}

		public Material( Material source )
		{
			color = source.color;
		}
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	// Alive for `duration` seconds of the frame loop after it plays.
	public class ParticleSystem : Component
	{
		public float duration = 1.0f;
		public bool enableEmission = true;
		private float m_fAliveUntil = -1.0f;

		public void Play( bool bWithChildren )
		{
			foreach ( ParticleSystem objSystem in bWithChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this } )
				objSystem.m_fAliveUntil = Host.time + objSystem.duration;
		}

		public bool IsAlive( bool bWithChildren )
		{
			foreach ( ParticleSystem objSystem in bWithChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this } )
			{
				if ( Host.time < objSystem.m_fAliveUntil )
					return true;
			}
			return false;
		}
	}
}
