// Stand-in for Unity's UnityEngine.EventSystems (UIBehaviour, EventSystem, StandaloneInputModule,
// BaseEventData, PointerEventData): called members only.
namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components; subclasses override its lifecycle methods.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
    }

    public class EventSystem : UIBehaviour { }

    public abstract class BaseInputModule : UIBehaviour { }

    public class StandaloneInputModule : BaseInputModule { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }
}
