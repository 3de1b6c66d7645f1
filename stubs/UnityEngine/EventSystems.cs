// Stand-in for Unity's engine API: UnityEngine.EventSystems (UIBehaviour, EventSystem). Keeps values;
// no rendering, physics simulation, audio or input.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class EventSystem : UIBehaviour
    {
        // As in Unity, the scene's event system becomes current when it is enabled.
        public static EventSystem current { get; set; }

        void OnEnable()
        {
            if (current == null)
                current = this;
        }

        void OnDisable()
        {
            if (current == this)
                current = null;
        }

        // No pointer ever exists, so none is over the UI.
        public bool IsPointerOverGameObject()
        {
            return false;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }
    }
}
