using UnityEngine;

/// <summary>
/// Plays sound effects from objects of their own.
/// </summary>
public static class SoundManager
{
    /// <summary>
    /// Unless it loops, the sound's object is destroyed when the clip ends.
    /// </summary>
    public static void CrearSonido(Sonido sonido, Vector3 posicion, bool loop)
    {
        GameObject objeto = new GameObject("Sonido " + sonido.clip.name);
        objeto.transform.position = posicion;
        AudioSource fuente = objeto.AddComponent<AudioSource>();
        fuente.clip = sonido.clip;
        fuente.volume = sonido.volumen;
        fuente.loop = loop;
        fuente.Play();

        if (!loop)
        {
            Object.Destroy(objeto, sonido.clip.length);
        }
    }
}
