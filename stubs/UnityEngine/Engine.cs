// Stand-in for the Unity engine, not Unity: the scene and the loop that runs it a frame at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> Escena = new List<GameObject>();
        static readonly List<(float vence, Action accion)> programados = new List<(float, Action)>();
        static HashSet<(Collider2D, Collider2D)> contactos = new HashSet<(Collider2D, Collider2D)>();
        static float ahora;
        const float gravedad = -9.81f;

        public static void Reiniciar()
        {
            Escena.Clear();
            programados.Clear();
            contactos.Clear();
            ahora = 0f;
            Input.Fijar("");
            Input.Fijar("");
        }

        /// <summary>
        /// Runs one frame in Unity's order, with the inputs that Input.Fijar reads held.
        /// </summary>
        public static void Frame(float deltaTime, string entradas = "")
        {
            Input.Fijar(entradas);
            Time.deltaTime = deltaTime;
            ahora += deltaTime;
            foreach (MonoBehaviour comportamiento in Todos<MonoBehaviour>().Where(c => !c.iniciado))
            {
                comportamiento.iniciado = true;
                Llamar(comportamiento, "Start");
            }
            // FixedUpdate runs exactly once per frame with the same delta as Update, whereas Unity
            // runs it on its own fixed step, zero or more times a frame.
            Enviar("FixedUpdate");
            Mover(deltaTime);
            Enviar("Update");
            var vencidos = programados.Where(p => p.vence <= ahora).OrderBy(p => p.vence).ToList();
            programados.RemoveAll(p => p.vence <= ahora);
            vencidos.ForEach(p => p.accion());
            Enviar("LateUpdate");
        }

        /// <summary>
        /// Each body's box lands on a non-trigger box below it, with no side contacts.
        /// </summary>
        static void Mover(float deltaTime)
        {
            BoxCollider2D[] cajas = Todos<BoxCollider2D>();
            foreach (Rigidbody2D cuerpo in Todos<Rigidbody2D>())
            {
                Transform transform = cuerpo.transform;
                BoxCollider2D caja = cuerpo.GetComponent<BoxCollider2D>();
                float centroAntes = transform.position.y + (caja?.offset.y ?? 0f);
                cuerpo.velocity.y += gravedad * cuerpo.gravityScale * deltaTime;
                transform.position.x += cuerpo.velocity.x * deltaTime;
                transform.position.y += cuerpo.velocity.y * deltaTime;
                foreach (BoxCollider2D suelo in cajas.Where(s => caja != null && s != caja && !s.isTrigger && Solapan(caja, s)))
                {
                    float arriba = suelo.Centro.y + suelo.size.y / 2;
                    if (centroAntes >= arriba)
                    {
                        transform.position.y += arriba - (caja.Centro.y - caja.size.y / 2);
                        cuerpo.velocity.y = 0f;
                    }
                }
            }

            var nuevos = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cajas.Length; i++)
            {
                for (int j = i + 1; j < cajas.Length; j++)
                {
                    BoxCollider2D a = cajas[i], b = cajas[j];
                    bool conCuerpo = a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null;
                    // Only box colliders are checked, and two non-trigger boxes get no message
                    // here, whereas Unity sends OnCollisionEnter2D for such pairs.
                    if ((a.isTrigger || b.isTrigger) && conCuerpo && Solapan(a, b))
                    {
                        nuevos.Add((a, b));
                        string mensaje = contactos.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                        Enviar(a.gameObject, mensaje, b);
                        Enviar(b.gameObject, mensaje, a);
                    }
                }
            }
            // Pairs that stop overlapping are simply dropped, so OnTriggerExit2D is never sent,
            // whereas Unity sends it when a trigger contact ends.
            contactos = nuevos;
        }

        static bool Solapan(BoxCollider2D a, BoxCollider2D b) =>
            Math.Abs(a.Centro.x - b.Centro.x) * 2 < a.size.x + b.size.x && Math.Abs(a.Centro.y - b.Centro.y) * 2 < a.size.y + b.size.y;

        internal static T[] Todos<T>() => Escena.SelectMany(g => g.componentes.OfType<T>()).ToArray();

        internal static void Programar(float demora, Action accion) => programados.Add((ahora + demora, accion));

        static void Enviar(string mensaje)
        {
            foreach (MonoBehaviour comportamiento in Todos<MonoBehaviour>())
                Llamar(comportamiento, mensaje);
        }

        internal static void Enviar(GameObject objeto, string mensaje, params object[] argumentos)
        {
            foreach (MonoBehaviour comportamiento in objeto.componentes.OfType<MonoBehaviour>().ToArray())
                Llamar(comportamiento, mensaje, argumentos);
        }

        internal static void Llamar(MonoBehaviour comportamiento, string metodo, params object[] argumentos)
        {
            comportamiento.GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(comportamiento, BindingFlags.DoNotWrapExceptions, null, argumentos, null);
        }
    }
}
