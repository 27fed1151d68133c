using UnityEngine;

/// <summary>
/// The settings of one sound effect, set in the inspector.
/// </summary>
[System.Serializable]
public class Sonido
{
    public AudioClip clip;
    [Range(0f, 1f)]
    public float volumen = 1f;
}
