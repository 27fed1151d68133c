/*
 * Holds the player's health, magic and blocking stamina, and resolves incoming hits. Holding "Fire
 * 2" blocks. Update restarts stamina regeneration when blocking stops, and the RegenerarAguante
 * coroutine refills stamina in small steps until it is full or blocking resumes. TakeDamage either
 * spends stamina on a block, or costs one health, applies knockback through Control and sets
 * immunity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Estadisticas : MonoBehaviour
{
    [Header("Estadisticas del jugador")]
    public int saludActual;
    public int saludMax;
    public int magiaActual;
    public int magiaMax;
    public float aguanteActual;
    public float aguanteMax;
    float velocidadReal;

    [Header("Regeneracion de aguante")]
    [SerializeField] float indiceRegeneracion;
    [SerializeField] float delayRegeneracion;

    [Header("Efectos de sonido")]
    [SerializeField] Sonido[] sonidos;

    /// <summary>
    /// interrumpido records that a block cut regeneration short, so the next regeneration starts
    /// with no delay; it clears once stamina is full.
    /// </summary>
    bool cubriendo, regenerando, interrumpido;
    [HideInInspector]
    public bool inmune;

    Coroutine ultimaRegeneracion;

    Vector3 start_position;
    private Animator animator;
    private Player player;
    private Control control;
    void Start()
    {
        start_position = transform.position;
        animator = GetComponent<Animator>();
        player = GetComponent<Player>();
        control = GetComponent<Control>();

        velocidadReal = player.velocidad;
    }

    void Update()
    {
        cubriendo = Input.GetButton("Fire 2");

        //Regenerar aguante de defensa del jugador
        if (!cubriendo && !regenerando && aguanteActual < aguanteMax)
        {
            if (interrumpido)
            {
                ultimaRegeneracion = StartCoroutine(RegenerarAguante(0));
            }
            else
            {
                ultimaRegeneracion = StartCoroutine(RegenerarAguante(delayRegeneracion));
            }
        }

        if (aguanteActual == aguanteMax)
        {
            interrumpido = false;
        }
    }

    IEnumerator RegenerarAguante(float s)
    {
        regenerando = true;
        yield return new WaitForSeconds(s);

        do
        {
            // indiceRegeneracion is added every 0.025 s; for example, with a rate of 0.5 and a
            // maximum of 10, refilling from 0 takes 20 steps, about half a second.
            aguanteActual = Mathf.Clamp(aguanteActual + indiceRegeneracion, 0, aguanteMax);
            yield return new WaitForSeconds(0.025f);

            if (cubriendo)
            {
                interrumpido = true;
                regenerando = false;
                StopCoroutine(ultimaRegeneracion);
            }
        } while (aguanteActual < aguanteMax);
        regenerando = false;
    }

    public void TakeDamage(float damage, bool afectaAguante, bool trueDamage, Vector3 jugador, Vector3 hit)
    {
        if (inmune)
        {
            return;
        }

        // Either trueDamage or stamina at 0 bypasses the block.
        if (cubriendo && aguanteActual > 0 && !trueDamage)
        {
            interrumpido = false;

            if (afectaAguante)
            {
                // Example: stamina 2 and damage 3 clamp to 0, and regeneration then restarts with
                // the full delay.
                aguanteActual = Mathf.Clamp(aguanteActual - damage, 0, aguanteMax);

                if (regenerando)
                {
                    StopCoroutine(ultimaRegeneracion);
                }

                ultimaRegeneracion = StartCoroutine(RegenerarAguante(delayRegeneracion));
                SoundManager.CrearSonido(sonidos[0], transform.position, false);
            }
            else
            {
                SoundManager.CrearSonido(sonidos[0], transform.position, false);
            }
        }
        else
        {
            // An unblocked hit always costs exactly one health, whatever the damage value.
            saludActual -= 1;
            player.nuevoEstado = Player.PlayerState.InDamage;

            animator.SetTrigger("Hit");
            animator.Play("Damage");

            control.Rebote(jugador, hit);
            // Further hits are ignored until ResetInmune clears this flag.
            inmune = true;
        }
    }

    void ResetInmune()
    {
        inmune = false;
    }

    void ResetVelocidad()
    {
        player.nuevoEstado = Player.PlayerState.Quieto;
    }

    public void Curar(int curacion)
    {
        // The lower bound of 1 means healing never leaves health below 1.
        saludActual = Mathf.Clamp(saludActual + curacion, 1, saludMax);
    }

    public void DarMagia(int curacion)
    {
        magiaActual = Mathf.Clamp(magiaActual + curacion, 1, magiaMax);
    }

    public void CheckIsDead()
    {
        // Only an exact value of -1 restores full health and returns the player to the starting
        // position.
        if (saludActual == -1)
        {
            saludActual = saludMax;
            transform.position = start_position;
        }
    }
}
