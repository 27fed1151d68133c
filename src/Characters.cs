using UnityEngine;

/// <summary>
/// A character of the level, such as an enemy, that a Buff puts back as it started.
/// </summary>
public class Characters : MonoBehaviour
{
    [Header("Salud del personaje")]
    public int saludActual;
    public int saludMax;

    Vector3 start_position;

    void Start()
    {
        start_position = transform.position;
    }

    public void Revivir()
    {
        saludActual = saludMax;
        transform.position = start_position;
    }
}
