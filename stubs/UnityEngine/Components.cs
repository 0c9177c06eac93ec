// A plain stand-in for the Unity engine's light, particle, audio and physics components, with only
// the members that the scripts call. Nothing is drawn, heard or simulated over time.
using System.Linq;

namespace UnityEngine
{
    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class ParticleSystem : Component
    {
        public float startSize = 1;
        public float startSpeed = 5;
        public float startLifetime = 5;

        public bool isPlaying { get; private set; }

        // No particles are simulated, so there are none to clear.
        public void Clear()
        {
        }

        public void Play()
        {
            isPlaying = true;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }

    public enum ForceMode
    {
        Impulse
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity;

        /// <summary>
        /// An impulse away from the point, falling off to nothing at the radius. The upwards
        /// modifier moves the centre down for the direction only, so bodies are lifted. Only
        /// ForceMode.Impulse is used: the velocity changes at once, by the force over the mass.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius,
                                      float upwardsModifier, ForceMode mode)
        {
            float distance = (transform.position - explosionPosition).magnitude;
            if (distance >= explosionRadius)
            {
                return;
            }
            var away = transform.position - (explosionPosition - Vector3.up * upwardsModifier);
            float impulse = explosionForce * (1 - distance / explosionRadius);
            velocity = velocity + away * (impulse / (away.magnitude * mass));
        }
    }

    public class Collider : Component
    {
        public Rigidbody attachedRigidbody
        {
            get { return GetComponent<Rigidbody>(); }
        }
    }

    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Engine.objects.Where(o => o.activeSelf && (o.transform.position - position).magnitude <= radius)
                .SelectMany(o => o.GetComponents<Collider>()).ToArray();
        }
    }
}
