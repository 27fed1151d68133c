// Stand-in for the Unity engine, not Unity: only the members that the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.UI { }

namespace UnityEngine.Rendering { }

namespace UnityEngine
{
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Quaternion
    {
        public static readonly Quaternion identity;
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        static Dictionary<string, float> actuales = new Dictionary<string, float>();
        static Dictionary<string, float> anteriores = actuales;

        /// <summary>
        /// Holds the buttons and axes of a line such as "Horizontal=1, Fire 2" for the next frame.
        /// </summary>
        public static void Fijar(string entradas)
        {
            anteriores = actuales;
            actuales = new Dictionary<string, float>();
            foreach (string entrada in entradas.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                string[] partes = entrada.Split('=');
                actuales[partes[0]] = partes.Length > 1 ? float.Parse(partes[1], CultureInfo.InvariantCulture) : 1f;
            }
        }

        public static bool GetButton(string buttonName) => actuales.ContainsKey(buttonName);

        public static bool GetButtonDown(string buttonName) => GetButton(buttonName) && !anteriores.ContainsKey(buttonName);

        public static bool GetButtonUp(string buttonName) => !GetButton(buttonName) && anteriores.ContainsKey(buttonName);

        /// <summary>
        /// The value from the input line is returned at once with no smoothing, as Unity's
        /// GetAxisRaw does, whereas Unity's GetAxis eases keyboard axes in and out.
        /// </summary>
        public static float GetAxis(string axisName) => actuales.GetValueOrDefault(axisName);
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// Only the name with "(Clone)", the tag and the position are copied, and the rotation is
        /// ignored, whereas Unity clones every component of the original.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copia = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copia.transform.position = position;
            return copia;
        }

        /// <summary>
        /// Only GameObjects are removed: for a component the cast gives null and nothing is taken
        /// out, whereas Unity destroys just that component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f) => Engine.Programar(t, () => Engine.Escena.Remove(obj as GameObject));
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        internal readonly List<Component> componentes = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Escena.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T componente = new T { gameObject = this };
            componentes.Add(componente);
            return componente;
        }

        public T GetComponent<T>() => componentes.OfType<T>().FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Escena.Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
    }

    public class MonoBehaviour : Component
    {
        internal bool iniciado;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine rutina = new Coroutine { rutina = routine };
            rutina.Avanzar();
            return rutina;
        }

        public void StopCoroutine(Coroutine routine) => routine.detenida = true;

        public void Invoke(string methodName, float time) => Engine.Programar(time, () => Engine.Llamar(this, methodName));
    }

    public class Coroutine
    {
        internal IEnumerator rutina;
        internal bool detenida;

        internal void Avanzar()
        {
            if (!detenida && rutina.MoveNext())
            {
                Engine.Programar(rutina.Current is WaitForSeconds espera ? espera.segundos : 0f, Avanzar);
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float segundos;

        public WaitForSeconds(float seconds)
        {
            segundos = seconds;
        }
    }
}
