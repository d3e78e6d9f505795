// Stand-in for Unity's engine (UnityEngine, UnityEngine.UI, UnityEngine.Events, UnityEditor):
// attributes, camera, renderers, screen, canvas and UI, events and the editor's menu attribute.
// No rendering: the console is the screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    /// <summary>
    /// The header text is dropped, and without AllowMultiple two headers on one field will not
    /// compile; Unity keeps the text to show in the Inspector and allows several headers on one
    /// field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string _header) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    public static class Screen
    {
        /// <summary>The stand-in display's size; the host's part may set another.</summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (var c in Object.FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        /// <summary>Orthographic, one world unit a screen pixel, centred on the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 _position)
        {
            Vector3 local = _position - transform.position;
            return new Vector3(local.x / Screen.width + 0.5f, local.y / Screen.height + 0.5f, local.z);
        }
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }
    public class MeshRenderer : Renderer { }
    public class Canvas : Behaviour { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction _call) => listeners.Add(_call);
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public bool raycastTarget = true;
        public virtual Color color { get => m_Color; set => m_Color = value; }
    }
    public class Image : Graphic { }
    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }
}

namespace UnityEditor
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MenuItem : Attribute { public MenuItem(string _itemName) { } }
}
