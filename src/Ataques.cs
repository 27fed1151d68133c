using UnityEngine;

/// <summary>
/// Holds the player's arrows.
/// </summary>
public class Ataques : MonoBehaviour
{
    [Header("Flechas del carcaj")]
    public int carcajActual;
    public int carcajMax;
}
