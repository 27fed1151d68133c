/*
 * Builds a small level around one player object and steps it through Engine one frame at a time,
 * for the console and for JugadorTests. Crear resets Engine, then creates a ground box on layer 8,
 * a dust object kept out of the scene, the player with its components, and trigger boxes laid out
 * along x. Fijar fills the scripts' fields by reflection before any frame runs, so each Start
 * already sees them set. Main reads input lines, runs the frames each one asks for, reports
 * objects that appear or vanish, and prints one status line per input line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Does the engine's part: builds the scene the game would load and runs its frames.
/// </summary>
public static class Escena
{
    /// <summary>
    /// Seconds per frame passed to Engine.Frame; 0.02 gives 50 frames per simulated second, so 45
    /// frames cover 0.9 s.
    /// </summary>
    public const float Paso = 0.02f;

    public static GameObject Crear()
    {
        // Clears the scene, the scheduled calls, the trigger contacts and the clock, so a second
        // Crear starts from an empty scene instead of adding a second player.
        Engine.Reiniciar();
        // The ground is a solid 100 × 2 box centred at (20, -1), so its top lies at y = 0 and it
        // spans x from -30 to 70; layer 8 matches the player's capaSuelo mask 1 << 8.
        Caja("Suelo", "Untagged", 20f, -1f, 100f, 2f, false).layer = 8;

        GameObject polvo = new GameObject("Polvo");
        // Taken out of Escena at once, the dust object gets no messages or physics and is never
        // printed as added or removed; Control only holds it as a reference.
        Engine.Escena.Remove(polvo);

        // A 1 × 2 box centred at (0, 1) has its bottom on the ground's top at y = 0, and the feet
        // point (0, -1) lands exactly on that surface.
        GameObject jugador = Caja("Jugador", "Player", 0f, 1f, 1f, 2f, false);
        // With Engine's gravity of -9.81, a scale of 3 makes the player fall at about 29.4 units
        // per second squared.
        jugador.AddComponent<Rigidbody2D>().gravityScale = 3f;
        Animator animator = jugador.AddComponent<Animator>();
        // Playing the Damage state schedules ResetVelocidad 0.4 s later and ResetInmune 0.8 s
        // later, which is 20 and 40 frames at Paso.
        animator.eventos.Add(("Damage", 0.4f, "ResetVelocidad"));
        animator.eventos.Add(("Damage", 0.8f, "ResetInmune"));
        Fijar(jugador.AddComponent<Player>(), ("velocidad", 5f), ("pies", new Vector2(0f, -1f)), ("radioSuelo", 0.05f),
            ("capaSuelo", new LayerMask { value = 1 << 8 }));
        Fijar(jugador.AddComponent<Control>(), ("poderDeSalto", 8f), ("tiempoTotalDeSalto", 0.25f),
            ("velocidadRebote", new Vector2(4f, 4f)), ("ps_effectoDePolvo", polvo), ("zonaDelEffecto", jugador.transform),
            ("stompSound", Sonido("Pisada")));
        Fijar(jugador.AddComponent<Estadisticas>(), ("saludActual", 5), ("saludMax", 5), ("magiaActual", 1), ("magiaMax", 3),
            ("aguanteActual", 3f), ("aguanteMax", 3f), ("indiceRegeneracion", 0.1f), ("delayRegeneracion", 1f),
            ("sonidos", new[] { Sonido("Bloqueo") }));
        Fijar(jugador.AddComponent<CollisionManager>(), ("size", new Vector2(1f, 2f)),
            ("offset_agachado", new Vector2(0f, -0.5f)), ("size_agachado", new Vector2(1f, 1f)),
            ("offset_cayendo", new Vector2(0f, 0.1f)), ("size_cayendo", new Vector2(0.8f, 1.8f)));
        Fijar(jugador.AddComponent<Ataques>(), ("carcajActual", 3), ("carcajMax", 10));
        jugador.AddComponent<GodsFavors>();

        // The trigger boxes sit at x = 3, 6, 10, 13, 16 and 20, so the player at x = 0, 1 wide,
        // touches none of them at the start.
        Caja("Municion", "Municion", 3f, 0.5f, 1f, 1f, true);
        Fijar(Caja("Enemigo", "Enemy", 6f, 1f, 1f, 2f, true).AddComponent<Characters>(), ("saludActual", 3), ("saludMax", 3));
        Caja("Plus Salud", "Plus Salud", 10f, 0.5f, 1f, 1f, true);
        Caja("Plus Magia", "Plus Magia", 13f, 0.5f, 1f, 1f, true);
        Caja("Tutorial", "Tutorial", 16f, 2f, 2f, 4f, true);
        Caja("Buff", "Buff", 20f, 1f, 1f, 2f, true);
        return jugador;
    }

    static GameObject Caja(string nombre, string tag, float x, float y, float ancho, float alto, bool trigger)
    {
        // The tag is set in the initializer, after the constructor has already added the object to
        // Engine.Escena.
        GameObject objeto = new GameObject(nombre) { tag = tag };
        objeto.transform.position = new Vector3(x, y, 0f);
        BoxCollider2D caja = objeto.AddComponent<BoxCollider2D>();
        caja.size = new Vector2(ancho, alto);
        caja.isTrigger = trigger;
        return objeto;
    }

    /// <summary>
    /// Every clip lasts 0.3 s, which is the delay SoundManager uses before destroying a non-looping
    /// sound's object.
    /// </summary>
    static Sonido Sonido(string nombre) => new Sonido { clip = new AudioClip { name = nombre, length = 0.3f } };

    /// <summary>
    /// Sets inspector values the way scene loading does.
    /// </summary>
    static void Fijar(Component componente, params (string campo, object valor)[] valores)
    {
        foreach (var (campo, valor) in valores)
        {
            // Fields are found by name among the public and non-public instance fields of the
            // runtime type. An unknown name makes GetField return null, so the SetValue call
            // throws, and a value of the wrong type also makes SetValue throw.
            componente.GetType().GetField(campo, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(componente, valor);
        }
    }

    /// <summary>
    /// Each line of standard input is a frame's held inputs, after the number of frames if more
    /// than one.
    /// </summary>
    public static void Main()
    {
        GameObject jugador = Crear();
        Player player = jugador.GetComponent<Player>();
        Estadisticas estadisticas = jugador.GetComponent<Estadisticas>();
        Rigidbody2D rb2d = jugador.GetComponent<Rigidbody2D>();
        string linea;
        while ((linea = Console.ReadLine()) != null)
        {
            // A leading count repeats the rest of the line. "10 Horizontal=1" runs ten frames with
            // Horizontal held at 1, "Jump" or an empty line runs one frame, and "0 Jump" runs no
            // frame but still prints the status.
            string[] partes = linea.Trim().Split(' ', 2);
            if (int.TryParse(partes[0], out int veces))
            {
                linea = partes.Length > 1 ? partes[1] : "";
            }
            else
            {
                veces = 1;
            }

            for (int i = 0; i < veces; i++)
            {
                // The scene is copied before each frame, so comparing lists by reference
                // afterwards names the objects created or destroyed during that frame, for example
                // "  + Sonido Pisada".
                List<GameObject> antes = Engine.Escena.ToList();
                Engine.Frame(Paso, linea);
                Engine.Escena.Except(antes).ToList().ForEach(g => Console.WriteLine("  + " + g.name));
                antes.Except(Engine.Escena).ToList().ForEach(g => Console.WriteLine("  - " + g.name));
            }

            // The status is printed once per input line, after all of its repeated frames have
            // run.
            Vector3 posicion = jugador.transform.position;
            Vector2 caja = jugador.GetComponent<BoxCollider2D>().size;
            Console.WriteLine($"pos ({posicion.x:0.00}, {posicion.y:0.00}) vel ({rb2d.velocity.x:0.00}, {rb2d.velocity.y:0.00}) " +
                $"{player.nuevoEstado}{(player.detectaSuelo ? " suelo" : "")} salud {estadisticas.saludActual}/{estadisticas.saludMax} " +
                $"magia {estadisticas.magiaActual}/{estadisticas.magiaMax} aguante {estadisticas.aguanteActual:0.0} " +
                $"flechas {jugador.GetComponent<Ataques>().carcajActual} caja ({caja.x:0.0}, {caja.y:0.0})");
        }
    }
}
