/*
 * Reshapes the player's box collider every frame to fit crouching, falling or normal stance, and
 * applies the effects of trigger contacts. It reads state from Player and changes Estadisticas and
 * Ataques on the same object.
 */
using UnityEngine;

public class CollisionManager : MonoBehaviour
{
    [Header("Tamaños del box collider segun situacion")]
    [SerializeField] private Vector2 offset;
    [SerializeField] private Vector2 size;
    [SerializeField] private Vector2 offset_agachado;
    [SerializeField] private Vector2 size_agachado;
    [SerializeField] private Vector2 offset_cayendo;
    [SerializeField] private Vector2 size_cayendo;

    Player player;
    Estadisticas estadisticas;
    Ataques ataques;
    BoxCollider2D bc2d;

    void Start()
    {
        player = GetComponent<Player>(); 
        estadisticas = GetComponent<Estadisticas>();
        ataques = GetComponent<Ataques>();
        bc2d = GetComponent<BoxCollider2D>();
    }
    private void Update()
    {
        AdaptarCollider();
    }

    private void AdaptarCollider()
    {
        // Crouching takes priority over falling, so a crouching player keeps the crouch shape even
        // while in the Caida state.
        if (player.agachado)
        {
            bc2d.offset = offset_agachado;
            bc2d.size = size_agachado;
        }
        else
        {
            if (player.nuevoEstado == Player.PlayerState.Caida)
            {
                bc2d.offset = offset_cayendo;
                bc2d.size = size_cayendo;
            }
            else
            {
                bc2d.offset = offset;
                bc2d.size = size;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    { 
        switch (collision.gameObject.tag)
        {
            // A buff restores health, magic and arrows to their maxima and calls Revivir on every
            // object tagged "Enemy"; the buff object itself stays in the scene.
            case "Buff":
                estadisticas.Curar(estadisticas.saludMax);
                estadisticas.DarMagia(estadisticas.magiaMax);
                ataques.carcajActual = ataques.carcajMax;
                GameObject[] enemigos = GameObject.FindGameObjectsWithTag("Enemy");
                foreach (GameObject enemigo in enemigos)
                {
                    enemigo.GetComponent<Characters>().Revivir();
                }
                break;
            case "Municion":
                // Ammo adds six arrows with no cap against carcajMax.
                ataques.carcajActual += 6;
                Destroy(collision.gameObject);
                break;

            case "Plus Magia":
                // The pickup is consumed only while magic is below its maximum; at full magic it
                // stays in the scene. The health pickup below follows the same rule.
                if (estadisticas.magiaActual < estadisticas.magiaMax)
                {
                    estadisticas.DarMagia(2);
                    Destroy(collision.gameObject);
                }
                break;

            case "Plus Salud":
                if (estadisticas.saludActual < estadisticas.saludMax)
                {
                    estadisticas.Curar(3);
                    Destroy(collision.gameObject);
                }
                break;

            case "Enemy":
                // Passing true as the third argument means blocking never reduces this contact
                // damage.
                estadisticas.TakeDamage(1, true, true, transform.position, collision.transform.position);
                break;
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        switch (collision.gameObject.tag)
        {
            // This is checked on every physics step while the player is inside the zone, so
            // pressing interact on the ground at any moment switches the player to reading.
            case "Tutorial":
                if (player.detectaSuelo && player.interactua)
                {
                    player.nuevoEstado = Player.PlayerState.Leyendo;
                }
                break;
        }
    }
}
