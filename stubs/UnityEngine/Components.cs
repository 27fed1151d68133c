// Stand-in for the Unity engine, not Unity: plain 2D physics, animation events and silent audio.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Impulse = 1 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;

        /// <summary>
        /// The mode is ignored and the force is added straight to velocity, which matches Unity
        /// only for an Impulse on a body of mass 1.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size;

        internal Vector2 Centro => (Vector2)transform.position + offset;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
    }

    public static class Physics2D
    {
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            foreach (BoxCollider2D caja in Engine.Todos<BoxCollider2D>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                float dx = point.x - Mathf.Clamp(point.x, caja.Centro.x - caja.size.x / 2, caja.Centro.x + caja.size.x / 2);
                float dy = point.y - Mathf.Clamp(point.y, caja.Centro.y - caja.size.y / 2, caja.Centro.y + caja.size.y / 2);
                if (dx * dx + dy * dy <= radius * radius)
                {
                    return caja;
                }
            }
            return null;
        }
    }

    public class Animator : Component
    {
        /// <summary>
        /// Each function is sent by name to the object at its time after Play starts its state.
        /// </summary>
        public readonly List<(string estado, float tiempo, string funcion)> eventos = new List<(string, float, string)>();

        /// <summary>
        /// The body is empty here, whereas Unity sets the trigger parameter that drives state
        /// transitions.
        /// </summary>
        public void SetTrigger(string name) { }

        public void Play(string stateName)
        {
            foreach (var evento in eventos.Where(e => e.estado == stateName))
            {
                Engine.Programar(evento.tiempo, () => Engine.Enviar(gameObject, evento.funcion));
            }
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }
}
