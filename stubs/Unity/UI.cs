// Stand-in for the Unity engine's UI (not Unity itself): UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Events and TextMeshPro's TMPro, with only the members the game's scripts and the
// example call. Nothing is drawn; the example prints what these components hold.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action listeners;
        public void AddListener(Action call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }

    public class UnityEvent<T0>
    {
        Action<T0> listeners;
        public void AddListener(Action<T0> call) => listeners += call;
        public void Invoke(T0 arg) => listeners?.Invoke(arg);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    /// <summary>Hits the active, enabled Images below its object whose rectangle holds the point, topmost first.</summary>
    public class GraphicRaycaster : Behaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var hits = new List<RaycastResult>();
            Collect(transform, eventData.position, hits);
            hits.Reverse();
            resultAppendList.AddRange(hits);
        }

        static void Collect(Transform t, Vector2 point, List<RaycastResult> hits)
        {
            if (!t.gameObject.activeSelf) return;
            // Only Images are hit, and every enabled one counts, unlike Unity, where any Graphic,
            // TextMeshProUGUI included, is a target and raycastTarget can switch a graphic off.
            var image = t.GetComponent<Image>();
            if (image != null && image.enabled)
            {
                Vector3 centre = t.position;
                if (Math.Abs(point.x - centre.x) <= t.sizeDelta.x / 2 && Math.Abs(point.y - centre.y) <= t.sizeDelta.y / 2)
                    hits.Add(new RaycastResult { gameObject = t.gameObject });
            }
            for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), point, hits);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    /// <summary>
    /// Sends the mouse to the UI: a press goes to the top hit (OnPointerDown on it or a parent);
    /// the release goes to the same object (OnPointerUp), and clicks a Button released over it.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        GameObject pressed;

        /// <summary>
        /// Only the left button's press and release are handled; Unity's event system also sends
        /// enter, exit, click and drag events.
        /// </summary>
        void Update()
        {
            var data = new PointerEventData(this) { position = Input.mousePosition };
            if (Input.GetMouseButtonDown(0))
            {
                pressed = TopHit(data);
                if (pressed != null) Handler<IPointerDownHandler>(pressed)?.OnPointerDown(data);
            }
            else if (Input.GetMouseButtonUp(0) && pressed != null)
            {
                var target = pressed;
                pressed = null;
                Handler<IPointerUpHandler>(target)?.OnPointerUp(data);
                var button = Handler<UI.Button>(target);
                var over = TopHit(data);
                if (button != null && button.enabled && over != null && Handler<UI.Button>(over) == button) button.onClick.Invoke();
            }
        }

        static GameObject TopHit(PointerEventData data)
        {
            var results = new List<RaycastResult>();
            foreach (var root in SceneManagement.SceneManager.roots.ToArray())
                foreach (var raycaster in Raycasters(root))
                    raycaster.Raycast(data, results);
            return results.Count > 0 ? results[0].gameObject : null;
        }

        static IEnumerable<UI.GraphicRaycaster> Raycasters(Transform t)
        {
            if (!t.gameObject.activeSelf) yield break;
            var r = t.GetComponent<UI.GraphicRaycaster>();
            if (r != null && r.enabled) yield return r;
            for (int i = 0; i < t.childCount; i++)
                foreach (var inner in Raycasters(t.GetChild(i))) yield return inner;
        }

        static T Handler<T>(GameObject go) where T : class
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var h = t.GetComponent<T>();
                if (h != null) return h;
            }
            return null;
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
        public UnityEngine.Color color = UnityEngine.Color.white;
    }

    public class TMP_InputField : UnityEngine.Behaviour
    {
        public string text = "";
        /// <summary>
        /// Nothing in this stub edits the text or raises onEndEdit unless the host does so, unlike
        /// Unity, where typing and leaving the field do both.
        /// </summary>
        public UnityEngine.Events.UnityEvent<string> onEndEdit = new UnityEngine.Events.UnityEvent<string>();
    }
}
