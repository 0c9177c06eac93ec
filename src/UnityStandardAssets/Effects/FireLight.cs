/*
 * Flickers a Light's intensity and jitters its local position with Perlin noise every frame. This
 * continues until Extinguish turns both off.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace UnityStandardAssets.Effects
{
    public class FireLight : MonoBehaviour
    {
        private float m_Rnd;
        private Light m_Light;

        private bool m_Burning = true;
        // Use this for initialization
        private void Start()
        {
            // A per-instance random offset into the noise field keeps several fires from
            // flickering in step.
            m_Rnd = Random.value*100;
            m_Light = GetComponent<Light>();
        }


        // Update is called once per frame
        private void Update()
        {
            if (m_Burning)
            {
                // PerlinNoise returns roughly 0 to 1, so the intensity swings between about 0 and
                // 2.
                m_Light.intensity = 2*Mathf.PerlinNoise(m_Rnd + Time.time, m_Rnd + 1 + Time.time*1);
                float rndx = Mathf.PerlinNoise(m_Rnd + Time.time*2, m_Rnd + 1 + Time.time*2) - 0.5f;
				float rndy = Mathf.PerlinNoise(m_Rnd + 2 + Time.time*2, m_Rnd + 3 + Time.time*2) - 0.5f;
                float rndz = Mathf.PerlinNoise(m_Rnd + 4 + Time.time * 2, m_Rnd + 5 + Time.time * 2) - 0.5f;
                // Each axis is offset by about -0.5 to 0.5 around a point one unit above the
                // parent.
                transform.localPosition = Vector3.up + new Vector3(rndx, rndy, rndz)*1.0f;
            }
        }


        /// <summary>
        /// Nothing in this class sets m_Burning back to true, so once extinguished the light stays
        /// off.
        /// </summary>
        public void Extinguish()
        {
            m_Burning = false;
            m_Light.enabled = false;
        }
    }
}
