// Stands in for Unity 4's shortcut properties on Component (animation, particleSystem, collider2D, camera) and GameObject (particleSystem).
namespace UnityEngine
{
	public partial class Component
	{
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public partial class GameObject
	{
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}
}
