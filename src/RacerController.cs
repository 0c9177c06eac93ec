using UnityEngine;

/// <summary>
/// The player car's script. The pause menu sets its steering limit from the saved "MaxSteer".
/// </summary>
public class RacerController : MonoBehaviour
{
    public float maxSteer;
}
