/*
 * Turns player input into horizontal movement, facing, knockback and a buffered, variable-height
 * jump with coyote time. Update records jump presses in a short-lived queue and tracks ground
 * contact. SaltoInicial uses up a buffered press when a jump is allowed and keeps pushing the
 * player upward while the button is held. Timed Invoke calls to QuitJump and FixJumps clear stale
 * presses and re-arm the jump counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class Control : MonoBehaviour
{
    [Header("Variables del salto")]
    [Range(1f, 10)]
    [SerializeField] private float poderDeSalto;
    [Range(0, 0.3f)]
    [SerializeField] private float coyoteTimeTotal = 0.1f;
    [Range(0f, 1f)]
    [SerializeField] private float tiempoTotalDeSalto;
    [HideInInspector]
    public bool puedeSaltar;

    [Header("Variables del rebote")]
    [SerializeField] private Vector2 velocidadRebote;

    [Header("Particulas")]
    [SerializeField] private GameObject ps_effectoDePolvo;
    [SerializeField] Transform zonaDelEffecto;

    [Header("Sonido de caida")]
    [SerializeField] protected Sonido stompSound;

    private bool saltar;
    private bool estaSaltando;
    private float tiempoRestanteDeSalto;
    private int saltosTotales;
    private bool reiniciarSaltos;
    private float coyoteTimeTranscurrido;
    /// <summary>
    /// Each press enqueues "jump", and each entry lives about 0.2 s, so a press made shortly before
    /// landing still triggers a jump.
    /// </summary>
    private Queue<string> jumpBuffer;
    /// <summary>
    /// Counts buffered entries already used by a jump, so the matching QuitJump call decrements
    /// this counter instead of dequeuing a newer press.
    /// </summary>
    private int saltosUsados;

    private Rigidbody2D rb2d;
    private Player player;
    private void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();
        player = GetComponent<Player>();

        jumpBuffer = new Queue<string>();
    }

    private void Update()
    {
        //Saltar
        saltar = Input.GetButtonDown("Jump") && !player.enCinematica;
        
        if (saltar)
        {
            jumpBuffer.Enqueue("jump");
            Invoke("QuitJump", 0.2f); 
        }

        if (player.detectaSuelo)
        {
            // reiniciarSaltos is set only after coyote time runs out in the air or by FixJumps, so
            // on landing the dust and stomp sound play only when the state is Caida.
            if (reiniciarSaltos)
            {
                if(player.nuevoEstado == Player.PlayerState.Caida)
                {
                    Instantiate(ps_effectoDePolvo, zonaDelEffecto.position, Quaternion.identity);
                    SoundManager.CrearSonido(stompSound, transform.position, false);
                }

                saltosTotales = 0;
                reiniciarSaltos = false;
            }
            coyoteTimeTranscurrido = 0;
            puedeSaltar = true;
        }
        else
        {
            // Example: with coyoteTimeTotal at 0.1, walking off a ledge leaves puedeSaltar true
            // for about 0.1 s of air time.
            coyoteTimeTranscurrido += Time.deltaTime;

            if (coyoteTimeTranscurrido > coyoteTimeTotal)
            {
                puedeSaltar = false;
                reiniciarSaltos = true;
            }
        }
    }

    public void Movimiento(bool puedeMover, bool puedeRotar)
    {
        float movimientoHorizontal = Input.GetAxis("Horizontal");

        if (puedeMover)
        {
            rb2d.velocity = new Vector2(movimientoHorizontal * player.velocidad, rb2d.velocity.y);
        }

        if (puedeRotar && player.velocidad > 0)
        {
            // The ±0.1 dead zone keeps small stick input from flipping the sprite.
            if (movimientoHorizontal > 0.1f)
                transform.localScale = new Vector3(+1f, 1f, 1f);

            else if (movimientoHorizontal < -0.1f)
                transform.localScale = new Vector3(-1f, 1f, 1f);
        }
    }

    public void Rebote(Vector3 jugador, Vector3 hit)
    {
        Vector2 reboteNegativo = new Vector2(-velocidadRebote.x, velocidadRebote.y);

        // Velocity is zeroed first so the impulse alone decides the knockback; when both x
        // positions are equal, no force is added and the player stops.
        rb2d.velocity = Vector2.zero;
        if (jugador.x > hit.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            rb2d.AddForce(velocidadRebote, ForceMode2D.Impulse);
        }
        else if (jugador.x < hit.x)
        {
            transform.localScale = new Vector3(+1f, 1f, 1f);
            rb2d.AddForce(reboteNegativo, ForceMode2D.Impulse);
        }
    }

    public void SaltoInicial()
    {
        // Because saltosTotales must be below 1, only one jump is allowed until the counter is
        // reset to 0 on the ground.
        if (puedeSaltar && saltosTotales < 1 && jumpBuffer.Count > 0 && jumpBuffer.Peek() == "jump")
        {
            saltosTotales++;
            jumpBuffer.Dequeue();
            saltosUsados++;

            Invoke("FixJumps", 0.12f);

            estaSaltando = true;
            tiempoRestanteDeSalto = tiempoTotalDeSalto;
        }

        if (Input.GetButton("Jump") && estaSaltando)
        {
            if (tiempoRestanteDeSalto > 0)
            {
                // Holding Jump sets the vertical speed to poderDeSalto on each call until
                // tiempoTotalDeSalto seconds have passed; releasing early ends the rise and gives
                // a lower jump.
                rb2d.velocity = new Vector2(rb2d.velocity.x, poderDeSalto);
                tiempoRestanteDeSalto -= Time.deltaTime;
            }
            else estaSaltando = false;
        }

        if (Input.GetButtonUp("Jump"))
        {
            estaSaltando = false;
        }
    }

    private void FixJumps()
    {
        // This runs 0.12 s after a jump; if the player is still grounded or within coyote time, it
        // arms the reset so the counter returns to 0 on the next grounded Update.
        if (puedeSaltar)
        {
            reiniciarSaltos = true;
        }
    }

    protected void QuitJump()
    {
        if (saltosUsados > 0)
        {
            saltosUsados--;
        }
        else if (jumpBuffer.Count > 0)
        {
            jumpBuffer.Dequeue();
        }
    }
}
