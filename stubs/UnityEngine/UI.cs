// A stand-in for Unity's UI and events (Button, Image, UnityEvent), and for the namespaces WordCrow
// only imports; not the engine.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>A button; a copy made by Instantiate starts with no listeners.</summary>
    public class Button : Component
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Image : Component
    {
        public Color color = new Color(1, 1, 1);

        internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
        {
            color = ((Image)original).color;
        }
    }
}

// Imported by the scripts, nothing of them is called.
namespace UnityEngine.EventSystems { internal class Imported { } }
namespace UnityEngine.SceneManagement { internal class Imported { } }
namespace SimpleFileBrowser { internal class Imported { } }
