using UnityEngine;

/// <summary>
/// The sand-castle game's phases, in order (the bucket's, the cup's, what follows); the first one
/// is active at the start.
/// </summary>
public class PhaseHandler : MonoBehaviour
{
    public GameObject[] phases;

    private int current;

    /// <summary>
    /// Ends the current phase and activates the next one.
    /// </summary>
    public void EndPhase()
    {
        if (current < phases.Length)
        {
            phases[current].SetActive(false);
        }

        current++;

        if (current < phases.Length)
        {
            phases[current].SetActive(true);
        }
    }
}
