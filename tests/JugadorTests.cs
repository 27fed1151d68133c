/*
 * Checks the player's behaviour end to end: each test builds the scene with Escena.Crear and steps
 * Engine with held inputs. xUnit makes a new class instance per test, so every test gets a fresh
 * scene, and the constructor's 5 frames run every Start and settle the player on the ground.
 * Engine and Input are static, so parallel test runs are switched off. The helpers move the player
 * directly, touch an object by standing on it and stepping away, and measure how high a jump
 * peaks.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JugadorTests
{
    readonly GameObject jugador = Escena.Crear();
    Player player => jugador.GetComponent<Player>();
    Estadisticas estadisticas => jugador.GetComponent<Estadisticas>();
    Rigidbody2D rb2d => jugador.GetComponent<Rigidbody2D>();

    public JugadorTests() => Frames(5);

    static void Frames(int cantidad, string entradas = "")
    {
        for (int i = 0; i < cantidad; i++)
            Engine.Frame(Escena.Paso, entradas);
    }

    void Llevar(float x, float y) => jugador.transform.position = new Vector3(x, y, 0f);

    /// <summary>
    /// Looks an object up by exact name and returns null once it has left Escena; the tests use
    /// this to see which pickups were used up.
    /// </summary>
    static GameObject Objeto(string nombre) => Engine.Escena.FirstOrDefault(g => g.name == nombre);

    /// <summary>
    /// Two frames at the object's x make the player overlap its trigger, since every trigger
    /// reaches y = 1. Two frames back at x = 0 then drop the contact, so a later Tocar of the same
    /// object starts with a fresh enter.
    /// </summary>
    void Tocar(string nombre)
    {
        Llevar(Objeto(nombre).transform.position.x, 1f);
        Frames(2);
        Llevar(0f, 1f);
        Frames(2);
    }

    /// <summary>
    /// Holds Jump for the first framesPulsado of 80 frames (1.6 s) and returns the highest y
    /// reached. The player rests at y = 1, so a peak above 1.5 means a real jump.
    /// </summary>
    float AlturaDeSalto(int framesPulsado)
    {
        float altura = 0f;
        for (int i = 0; i < 80; i++)
        {
            Frames(1, i < framesPulsado ? "Jump" : "");
            altura = Math.Max(altura, jugador.transform.position.y);
        }
        return altura;
    }

    [Fact]
    public void ColliderSigueLaPostura()
    {
        BoxCollider2D caja = jugador.GetComponent<BoxCollider2D>();
        Assert.Equal(2f, caja.size.y);
        Frames(2, "Vertical=-1");
        Assert.Equal(1f, caja.size.y);
        Llevar(0f, 6f);
        Frames(5);
        Assert.Equal((Player.PlayerState.Caida, 1.8f), (player.nuevoEstado, caja.size.y));
        Frames(2, "Vertical=-1");
        Assert.Equal(1f, caja.size.y);
    }

    [Fact]
    public void RecogidasDanLoQueFalta()
    {
        Ataques ataques = jugador.GetComponent<Ataques>();
        Tocar("Municion");
        Tocar("Plus Salud");
        Tocar("Plus Magia");
        // The player starts with 3 arrows, 5/5 health and 1/3 magic. Afterwards the ammo has been
        // used up and has raised the arrows to 9, the health pickup stays because health was
        // already full, and magic has risen to its maximum.
        Assert.Equal((9, 5, 3), (ataques.carcajActual, estadisticas.saludActual, estadisticas.magiaActual));
        Assert.Equal((false, true, false), (Objeto("Municion") != null, Objeto("Plus Salud") != null, Objeto("Plus Magia") != null));
        estadisticas.saludActual = 1;
        Tocar("Plus Salud");
        Assert.Equal((4, false), (estadisticas.saludActual, Objeto("Plus Salud") != null));

        // The enemy is knocked out and moved away so the Buff's effect shows: the player's stats
        // go back to full, the enemy returns to health 3 at its start x = 6, and the Buff object
        // stays.
        Characters enemigo = Objeto("Enemigo").GetComponent<Characters>();
        enemigo.saludActual = 0;
        enemigo.transform.position = new Vector3(30f, 5f, 0f);
        (estadisticas.saludActual, estadisticas.magiaActual, ataques.carcajActual) = (2, 1, 0);
        Tocar("Buff");
        Assert.Equal((5, 3, 10), (estadisticas.saludActual, estadisticas.magiaActual, ataques.carcajActual));
        Assert.Equal((3, 6f), (enemigo.saludActual, enemigo.transform.position.x));
        Assert.NotNull(Objeto("Buff"));
    }

    [Fact]
    public void EnemigoDaniaEmpujaYDaInmunidad()
    {
        Frames(1, "Fire 2");
        Llevar(5.5f, 1f);
        Frames(1, "Fire 2");
        // Touching the enemy while Fire 2 is held still costs 1 health and leaves aguante at 3.
        // The player enters InDamage, faces right and is pushed left.
        Assert.Equal((4, 3f, Player.PlayerState.InDamage, 1f), (estadisticas.saludActual, estadisticas.aguanteActual, player.nuevoEstado, jugador.transform.localScale.x));
        Assert.True(rb2d.velocity.x < 0f);
        estadisticas.TakeDamage(1, true, true, jugador.transform.position, default);
        Assert.Equal(4, estadisticas.saludActual);
        // 45 frames is 0.9 s, past the 0.8 s at which Escena sets the Damage state's ResetInmune
        // event.
        Frames(45);
        Assert.Equal((false, Player.PlayerState.Quieto), (estadisticas.inmune, player.nuevoEstado));
    }

    [Fact]
    public void TutorialSoloSeLeeEnElSuelo()
    {
        // Dropped at y = 4, the player is still in the air after 2 frames, so Leyendo must not
        // start yet; 40 more frames let it land and begin reading.
        Llevar(16f, 4f);
        Frames(2, "Interactuar");
        Assert.NotEqual(Player.PlayerState.Leyendo, player.nuevoEstado);
        Frames(40, "Interactuar");
        Assert.Equal(Player.PlayerState.Leyendo, player.nuevoEstado);
    }

    [Fact]
    public void CaminaYMiraEnAmbasDirecciones()
    {
        Frames(1, "Horizontal=1");
        Assert.Equal((5f, 1f), (rb2d.velocity.x, jugador.transform.localScale.x));
        Frames(1, "Horizontal=-1");
        Assert.Equal((-5f, -1f), (rb2d.velocity.x, jugador.transform.localScale.x));
    }

    [Fact]
    public void SaltoUnicoMasAltoCuantoMasSePulsa()
    {
        float corto = AlturaDeSalto(3);
        Assert.True(AlturaDeSalto(12) > corto && corto > 1.5f);
        // Holding Jump for 20 or 40 frames must give the same peak, so a longer hold only helps up
        // to a limit.
        Assert.Equal(AlturaDeSalto(20), AlturaDeSalto(40));
        Frames(2, "Jump");
        Frames(1);
        float velocidadAntes = rb2d.velocity.y;
        Frames(2, "Jump");
        // In the air, a second press must not jump again: gravity alone takes about 29.4 × 0.04 ≈
        // 1.18 off the vertical velocity over these two frames.
        Assert.True(rb2d.velocity.y < velocidadAntes - 0.5f);
    }

    [Fact]
    public void CoyoteTimePulsacionGuardadaYAterrizaje()
    {
        // Two frames after the player leaves the ground for y = 5, a press must still give an
        // upward velocity.
        Llevar(0f, 5f);
        Frames(2);
        Frames(2, "Jump");
        Assert.True(rb2d.velocity.y > 0f);
        Frames(100);

        Llevar(0f, 6f);
        // After 8 frames of falling from y = 6 a press is too late to jump. A new press just above
        // the ground (y ≤ 1.6) must jump on landing, leave two dust copies in the scene and play
        // Pisada.
        Frames(8);
        Frames(2, "Jump");
        Assert.True(rb2d.velocity.y < 0f);
        while (jugador.transform.position.y > 1.6f)
            Frames(1);
        Frames(6, "Jump");
        Assert.True(rb2d.velocity.y > 0f);
        Assert.Equal(2, Engine.Escena.Count(g => g.name == "Polvo(Clone)"));
        Assert.True(Objeto("Sonido Pisada").GetComponent<AudioSource>().isPlaying);

        Frames(100);
        Frames(3, "Jump");
        Frames(1);
        Frames(8, "Jump");
        // After a jump, a press held in the air must still start a jump once the player is set
        // back onto the ground at y = 0.9.
        Llevar(0f, 0.9f);
        Frames(2, "Jump");
        Assert.True(rb2d.velocity.y > 0f);
    }

    [Fact]
    public void EscudoGastaAguanteHastaAgotarse()
    {
        Frames(1, "Fire 2");
        estadisticas.TakeDamage(1, true, false, jugador.transform.position, default);
        Assert.Equal((5, 2f), (estadisticas.saludActual, estadisticas.aguanteActual));
        Assert.True(Objeto("Sonido Bloqueo").GetComponent<AudioSource>().isPlaying);
        // 45 frames is 0.9 s, shorter than the delayRegeneracion of 1 s, so aguante must still be
        // 2; once aguante is 0, the same hit costs health.
        Frames(45);
        Assert.Equal(2f, estadisticas.aguanteActual);
        Frames(1, "Fire 2");
        estadisticas.aguanteActual = 0f;
        estadisticas.TakeDamage(1, true, false, jugador.transform.position, default);
        Assert.Equal(4, estadisticas.saludActual);
    }

    [Fact]
    public void AguanteVuelveJustoAlMaximo()
    {
        Frames(1, "Fire 2");
        estadisticas.TakeDamage(1, true, false, jugador.transform.position, default);
        // 150 frames is 3 s, long enough to regenerate, and aguante must stop at exactly
        // aguanteMax, 3.
        Frames(150);
        Assert.Equal(3f, estadisticas.aguanteActual);
    }

    [Fact]
    public void MorirDevuelveAlInicio()
    {
        Llevar(8f, 1f);
        // A health below zero is caught by the death check in the next frame's Update, which must
        // return the player to x = 0 with health 5.
        estadisticas.saludActual = -1;
        Frames(1);
        Assert.Equal((0f, 5), (jugador.transform.position.x, estadisticas.saludActual));
    }

    [Fact]
    public void EncuentroConDioses()
    {
        GodsFavors favores = jugador.GetComponent<GodsFavors>();
        favores.GodEncounter("Hermes");
        favores.GodEncounter("Demeter");
        favores.GodEncounter("Atenea");
        // Hermes is expected to change neither favor counter; Demeter and Atenea add one favor
        // each, and magic ends at 3 of 3.
        Assert.Equal((1, 1, 3, 3), (favores.favorDemeter, favores.favorAtenea, estadisticas.magiaActual, estadisticas.magiaMax));
    }
}
