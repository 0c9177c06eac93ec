/*
 * Pushes nearby rigidbodies away from the explosion with a single impulse. This happens one frame
 * after spawning, so debris created alongside the explosion is caught too.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace UnityStandardAssets.Effects
{
    public class ExplosionPhysicsForce : MonoBehaviour
    {
        public float explosionForce = 4;


        // Use this for initialization
        private IEnumerator Start()
        {
            // wait one frame because some explosions instantiate debris which should then
            // be pushed by physics force
            yield return null;

            // Needs a ParticleSystemMultiplier on the same object. A multiplier of 2 gives a
            // radius of 20, a force of 8 and an upward modifier of 2.
            float multiplier = GetComponent<ParticleSystemMultiplier>().multiplier;
            float r = 10*multiplier;
            var cols = Physics.OverlapSphere(transform.position, r);
            var rigidbodies = new List<Rigidbody>();
            // Each rigidbody is collected once, because a body with several colliders inside the
            // sphere would otherwise receive the impulse several times.
            foreach (var col in cols)
            {
                if (col.attachedRigidbody != null && !rigidbodies.Contains(col.attachedRigidbody))
                {
                    rigidbodies.Add(col.attachedRigidbody);
                }
            }
            foreach (var rb in rigidbodies)
            {
                rb.AddExplosionForce(explosionForce*multiplier, transform.position, r, 1*multiplier,
                                     ForceMode.Impulse);
            }
        }
    }
}
