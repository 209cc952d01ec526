/*
 * Holds an empty flag, which AllStartPoints sets true during its Awake.
 */
using UnityEngine;

public class StartPoint : MonoBehaviour
{
    public bool empty;
}
