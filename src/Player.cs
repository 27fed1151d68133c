using UnityEngine;

/// <summary>
/// Joins the player's scripts: checks the ground, reads crouching and interaction, drives Control
/// and keeps the player's state.
/// </summary>
public class Player : MonoBehaviour
{
    public enum PlayerState { Quieto, Caida, Leyendo, InDamage }

    [Header("Movimiento")]
    public float velocidad;

    [Header("Deteccion del suelo")]
    [SerializeField] private Vector2 pies;
    [SerializeField] private float radioSuelo;
    [SerializeField] private LayerMask capaSuelo;

    [HideInInspector]
    public bool agachado, detectaSuelo, interactua, enCinematica;
    [HideInInspector]
    public PlayerState nuevoEstado;

    private Rigidbody2D rb2d;
    private Control control;
    private Estadisticas estadisticas;

    void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();
        control = GetComponent<Control>();
        estadisticas = GetComponent<Estadisticas>();
    }

    void FixedUpdate()
    {
        detectaSuelo = Physics2D.OverlapCircle((Vector2)transform.position + pies, radioSuelo, capaSuelo) != null;

        if (nuevoEstado != PlayerState.InDamage && nuevoEstado != PlayerState.Leyendo)
        {
            control.Movimiento(true, true);
            control.SaltoInicial();
        }
    }

    void Update()
    {
        agachado = Input.GetAxis("Vertical") < 0;
        interactua = Input.GetButton("Interactuar");
        estadisticas.CheckIsDead();
    }

    /// <summary>
    /// Runs after Control.Update, so that it still sees Caida on the frame the player lands.
    /// </summary>
    void LateUpdate()
    {
        if (nuevoEstado == PlayerState.InDamage || (nuevoEstado == PlayerState.Leyendo && interactua))
        {
            return;
        }

        if (detectaSuelo)
        {
            nuevoEstado = PlayerState.Quieto;
        }
        else if (rb2d.velocity.y < 0)
        {
            nuevoEstado = PlayerState.Caida;
        }
    }
}
