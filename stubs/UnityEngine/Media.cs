// Stand-in for the Unity engine: camera, audio, animator and UI text. Nothing is drawn or played;
// each change a player would see or hear is printed. Event-system types are bare declarations.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private float size = 5;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); }
        }

        public float orthographicSize
        {
            get { return size; }
            set
            {
                if (size == value) return;
                size = value;
                Host.Print("Camera " + name + " size " + value);
            }
        }

        /// <summary>
        /// The world point under a screen pixel, for an orthographic camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var unitsPerPixel = 2 * size / Screen.height;
            var center = transform.position;
            return new Vector3(center.x + (position.x - Screen.width / 2f) * unitsPerPixel, center.y + (position.y - Screen.height / 2f) * unitsPerPixel, center.z + position.z);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play()
        {
            CheckAlive();
            Host.Print("Audio plays " + clip.name);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            CheckAlive();
            Host.Print("Audio plays " + oneShot.name);
        }

        public void Stop()
        {
            CheckAlive();
            Host.Print("Audio stops " + clip.name);
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> flags = new Dictionary<string, bool>();

        public float speed = 1;

        public void SetBool(string flag, bool value)
        {
            if (value && !(flags.TryGetValue(flag, out var before) && before)) Host.Print("Animator " + name + " " + flag);
            flags[flag] = value;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        private string shown = "";

        public string text
        {
            get { return shown; }
            set
            {
                CheckAlive();
                if (shown == value) return;
                shown = value;
                Host.Print("Text " + name + " \"" + value + "\"");
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
    }

    public class AxisEventData : BaseEventData
    {
    }

    public class UIBehaviour : MonoBehaviour
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }
}
