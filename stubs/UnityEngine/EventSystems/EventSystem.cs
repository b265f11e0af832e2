// Stand-in for UnityEngine.EventSystems.EventSystem (Unity engine): the current selection (sending select/deselect for real); no pointer is tracked unless the host says so.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// No Update is defined here, so unlike Unity no input module is processed each frame and no
    /// pointer or navigation events are sent from this class.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        static EventSystem()
        {
            Engine.Resetting += () => s_Systems.Clear();
        }

        [System.NonSerialized] private GameObject m_CurrentSelected;
        [System.NonSerialized] private bool m_SelectionGuard;
        [System.NonSerialized] private bool m_PointerOver;

        public static EventSystem current
        {
            get { return s_Systems.Count > 0 ? s_Systems[0] : null; }
            set
            {
                int index = s_Systems.IndexOf(value);
                if (index >= 0)
                {
                    s_Systems.RemoveAt(index);
                    s_Systems.Insert(0, value);
                }
            }
        }

        public GameObject firstSelectedGameObject { get; set; }
        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
        public GameObject lastSelectedGameObject { get; private set; }
        public bool alreadySelecting { get { return m_SelectionGuard; } }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Systems.Add(this);
        }

        protected override void OnDisable()
        {
            s_Systems.Remove(this);
            base.OnDisable();
        }

        protected override void Start()
        {
            base.Start();
            if (m_CurrentSelected == null && firstSelectedGameObject != null) SetSelectedGameObject(firstSelectedGameObject);
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        // The old selection gets OnDeselect and the new one OnSelect, as in Unity.
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected) return;
                if (m_CurrentSelected != null)
                    foreach (var h in m_CurrentSelected.GetComponents<IDeselectHandler>())
                        if (IsLive(h)) h.OnDeselect(pointer);
                lastSelectedGameObject = m_CurrentSelected;
                m_CurrentSelected = selected;
                if (selected != null)
                    foreach (var h in selected.GetComponents<ISelectHandler>())
                        if (IsLive(h)) h.OnSelect(pointer);
            }
            finally
            {
                m_SelectionGuard = false;
            }
        }

        private static bool IsLive(IEventSystemHandler handler)
        {
            var b = handler as Behaviour;
            return b == null || b.isActiveAndEnabled;
        }

        // Nothing is drawn, so the pointer is over UI only when the host says it is.
        public bool IsPointerOverGameObject() { return m_PointerOver; }

        public override string ToString()
        {
            return "Selected:" + currentSelectedGameObject;
        }
    }
}
