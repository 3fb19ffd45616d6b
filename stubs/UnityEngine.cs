// Stand-in for the Unity engine's objects: a plain tree of GameObjects and components that get
// Unity's Awake and OnDestroy calls; nothing is drawn.
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name { get; set; }

    // Copies the GameObject with its components and children under the parent.
    public static GameObject Instantiate(GameObject original, Transform parent)
    {
        var copy = new GameObject(original.name);
        original.components.ForEach(part => copy.Add((Component)part.MemberwiseClone()));
        original.transform.children.ForEach(child => Instantiate(child.gameObject, copy.transform));
        copy.transform.parent = parent;
        return copy;
    }

    // Takes a component off its GameObject, or a GameObject out of its parent, and calls OnDestroy.
    public static void Destroy(Object gone)
    {
        if (gone is GameObject whole)
        {
            whole.transform.parent = null;
            whole.components.ForEach(part => part.Call("OnDestroy"));
            return;
        }
        var one = (Component)gone;
        one.gameObject.components.Remove(one);
        one.Call("OnDestroy");
    }
}

public sealed class GameObject : Object
{
    internal readonly List<Component> components = [];

    public GameObject(string name = null)
    {
        this.name = name;
        transform = new RectTransform { gameObject = this };
    }

    public Transform transform { get; }

    public bool activeSelf { get; private set; } = true;

    public void SetActive(bool value) => activeSelf = value;

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    // Itself first, then its children; every caller asks for the inactive ones too.
    public T GetComponentInChildren<T>(bool includeInactive) =>
        GetComponent<T>() ?? transform.children.Select(child => child.gameObject.GetComponentInChildren<T>(includeInactive))
            .FirstOrDefault(found => found != null);

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type type) => Add((Component)Activator.CreateInstance(type, true));

    internal Component Add(Component part)
    {
        part.gameObject = this;
        components.Add(part);
        part.Call("Awake");
        return part;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }

    public Transform transform => gameObject.transform;

    internal void Call(string message) =>
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
}

public class MonoBehaviour : Component
{
}

public class Transform : Component
{
    internal readonly List<Transform> children = [];
    private Transform above;

    public Transform parent
    {
        get => above;
        set
        {
            above?.children.Remove(this);
            above = value;
            value?.children.Add(this);
        }
    }

    public Transform Find(string child) => children.Find(found => found.gameObject.name == child);
}

public sealed class RectTransform : Transform
{
    public Vector2 anchorMin, anchorMax, pivot, anchoredPosition, sizeDelta;
}

public struct Vector2(float x, float y)
{
    public float x = x, y = y;
}

public static class SystemInfo
{
    // A dedicated server is started with -nographics, so it has no graphics device.
    public static Rendering.GraphicsDeviceType graphicsDeviceType { get; set; } =
        Environment.GetCommandLineArgs().Contains("-nographics") ? Rendering.GraphicsDeviceType.Null : Rendering.GraphicsDeviceType.Vulkan;
}
