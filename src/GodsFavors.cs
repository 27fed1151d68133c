/*
 * Tracks a favor level per god; GodEncounter raises Demeter's or Atenea's favor by one, and any
 * other name has no effect.
 */
using UnityEngine;

public class GodsFavors : MonoBehaviour
{
    [Header("Nivel de poder de cada dios")]
    public int favorDemeter;
    public int favorAtenea;
    int favorHermes = 4;
    int favorHestia;
    int favorApolo;
    int favorAfrodita;
    int favorAres;
    int favorPoseidon;
    int favorArtemisa;
    int favorHefesto;
    int favorZeus;
    int favorHera;

    Estadisticas estadisticas;
    private void Start()
    {
        estadisticas = GetComponent<Estadisticas>();
    }
    
    public void GodEncounter(string godName)
    {
        switch (godName)
        {
            case "Demeter":
                favorDemeter += 1;
                break;
            case "Atenea":
                favorAtenea += 1;
                // Each meeting with Atenea sets both current and maximum magic to 3.
                estadisticas.magiaActual = 3; 
                estadisticas.magiaMax = 3;
                break;
        }
    }
}
