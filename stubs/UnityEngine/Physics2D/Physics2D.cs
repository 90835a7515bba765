// Stands in for UnityEngine's 2D physics: Rigidbody2D, Collider2D, Collision2D (inert: nothing is simulated; values read back).
namespace UnityEngine
{
	public sealed class Rigidbody2D : Component
	{
		[field: SerializeField] public Vector2 velocity { get; set; }
		[field: SerializeField] public float angularVelocity { get; set; }
		[field: SerializeField] public float gravityScale { get; set; } = 1f;
		[field: SerializeField] public bool isKinematic { get; set; }

		// The body is where its transform is.
		public Vector2 position
		{
			get => transform.position;
			set => transform.position = new Vector3(value.x, value.y, transform.position.z);
		}

		public float rotation
		{
			get => transform.eulerAngles.z;
			set => transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, value);
		}
	}

	public class Collider2D : Behaviour
	{
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject => collider != null ? collider.gameObject : null;
	}
}
