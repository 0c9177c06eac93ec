/*
 * Plays one clip chosen at random from extinguishSounds on the object's AudioSource at start. The
 * integer Random.Range excludes its upper bound, so the chosen index is always within the array.
 */
using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class SmokeParticles : MonoBehaviour
    {
        public AudioClip[] extinguishSounds;


        // Use this for initialization
        private void Start()
        {
            GetComponent<AudioSource>().clip = extinguishSounds[Random.Range(0, extinguishSounds.Length)];
            GetComponent<AudioSource>().Play();
        }
    }
}
