// Stand-in for the Unity engine (UnityEngine.Events and UnityEngine.EventSystems): UnityAction/UnityEvent, UIBehaviour and the pointer handler interfaces.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Only run-time listeners exist in this stand-in; Instantiate gives a clone fresh, empty events.
    public abstract class UnityEventBase
    {
        internal abstract void ClearListeners();
        public void RemoveAllListeners() => ClearListeners();
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();
        public UnityEvent() { }
        public void AddListener(UnityAction call) { if (call != null) m_Calls.Add(call); }
        public void Invoke() { foreach (var c in m_Calls.ToArray()) c(); }
        internal override void ClearListeners() => m_Calls.Clear();
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public UnityEvent() { }
        public void AddListener(UnityAction<T0> call) { if (call != null) m_Calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (var c in m_Calls.ToArray()) c(arg0); }
        internal override void ClearListeners() => m_Calls.Clear();
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class PointerEventData
    {
        /// <summary>
        /// Takes no EventSystem argument, unlike Unity's constructor, and carries no pointer data.
        /// </summary>
        public PointerEventData() { }
    }
}
