/*
 * Keeps the last-woken instance in the static Instance and exposes the scene's PhaseHandler.
 */
using UnityEngine;

public class SandCastlesManager : MonoBehaviour
{
    public static SandCastlesManager Instance { get; private set; }

    public PhaseHandler phaseHandler;

    void Awake()
    {
        Instance = this;
    }
}
