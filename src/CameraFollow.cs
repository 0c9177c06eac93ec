/*
 * Keeps the camera at a fixed z offset from the object tagged Player. Once isFinished is set, the
 * camera stops tracking and drifts along z on its own.
 */
using UnityEngine;
using System.Collections;

public class CameraFollow : MonoBehaviour
{
    [HideInInspector] public Transform target;

    [HideInInspector] public bool isFinished;

    private bool started;

    public float zOffset = -14;


    private IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        target = GameObject.FindGameObjectWithTag("Player").transform;
        started = true;
    }


    private void Update()
    {
        // The target is only looked up after the first frame ends, so this guard keeps target from
        // being used while it is still null.
        if (!started) return;

        if (!isFinished)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, (target.position.z + zOffset));
        }
        else
        {
            // The drift is -zOffset per second, so the default of -14 moves the camera forward 14
            // units every second.
            transform.position = new Vector3(transform.position.x, transform.position.y,
                                             (transform.position.z - zOffset*Time.deltaTime));
        }
    }
}
