// Stand-in for UnityEngine.UI.Selectable (Unity engine): interactable state, pointer/selection state machine and its colour/sprite/animation transitions.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler,
        IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition
        {
            None = 0,
            ColorTint = 1,
            SpriteSwap = 2,
            Animation = 3,
        }

        protected enum SelectionState
        {
            Normal = 0,
            Highlighted = 1,
            Pressed = 2,
            Disabled = 3,
        }

        private static readonly List<Selectable> s_List = new List<Selectable>();

        static Selectable()
        {
            Engine.Resetting += () => s_List.Clear();
        }

        [SerializeField] private Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] private Transition m_Transition = Transition.ColorTint;
        [SerializeField] private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] private SpriteState m_SpriteState;
        [SerializeField] private AnimationTriggers m_AnimationTriggers = new AnimationTriggers();
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        [System.NonSerialized] private bool m_IsPointerInside;
        [System.NonSerialized] private bool m_IsPointerDown;
        [System.NonSerialized] private bool m_HasSelection;

        public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }

        public ColorBlock colors
        {
            get { return m_Colors; }
            set { m_Colors = value; OnSetProperty(); }
        }

        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
            set { m_TargetGraphic = value; OnSetProperty(); }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
                OnSetProperty();
            }
        }

        public Image image
        {
            get { return m_TargetGraphic as Image; }
            set { m_TargetGraphic = value; }
        }

        public Animator animator { get { return GetComponent<Animator>(); } }

        // Interactable, and every parent canvas group (up to one that ignores its parents) allows it.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            }
            return true;
        }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                if (m_IsPointerDown) return SelectionState.Pressed;
                if (m_HasSelection || m_IsPointerInside) return SelectionState.Highlighted;
                return SelectionState.Normal;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_List.Contains(this)) s_List.Add(this);
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject) m_HasSelection = true;
            m_IsPointerDown = false;
            DoStateTransition(currentSelectionState, true);
        }

        protected override void OnDisable()
        {
            s_List.Remove(this);
            InstantClearState();
            base.OnDisable();
        }

        protected override void OnCanvasGroupChanged()
        {
            OnSetProperty();
        }

        private void OnSetProperty()
        {
            if (gameObject != null && gameObject.activeInHierarchy) DoStateTransition(currentSelectionState, false);
        }

        protected virtual void InstantClearState()
        {
            string trigger = m_AnimationTriggers.normalTrigger;
            m_IsPointerInside = false;
            m_IsPointerDown = false;
            m_HasSelection = false;
            switch (m_Transition)
            {
                case Transition.ColorTint:
                    StartColorTween(Color.white, true);
                    break;
                case Transition.SpriteSwap:
                    DoSpriteSwap(null);
                    break;
                case Transition.Animation:
                    TriggerAnimation(trigger);
                    break;
            }
        }

        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            if (gameObject == null || !gameObject.activeInHierarchy) return;
            Color tint;
            Sprite sprite;
            string trigger;
            switch (state)
            {
                case SelectionState.Highlighted:
                    tint = m_Colors.highlightedColor;
                    sprite = m_SpriteState.highlightedSprite;
                    trigger = m_AnimationTriggers.highlightedTrigger;
                    break;
                case SelectionState.Pressed:
                    tint = m_Colors.pressedColor;
                    sprite = m_SpriteState.pressedSprite;
                    trigger = m_AnimationTriggers.pressedTrigger;
                    break;
                case SelectionState.Disabled:
                    tint = m_Colors.disabledColor;
                    sprite = m_SpriteState.disabledSprite;
                    trigger = m_AnimationTriggers.disabledTrigger;
                    break;
                default:
                    tint = m_Colors.normalColor;
                    sprite = null;
                    trigger = m_AnimationTriggers.normalTrigger;
                    break;
            }
            switch (m_Transition)
            {
                case Transition.ColorTint:
                    StartColorTween(tint * m_Colors.colorMultiplier, instant);
                    break;
                case Transition.SpriteSwap:
                    DoSpriteSwap(sprite);
                    break;
                case Transition.Animation:
                    TriggerAnimation(trigger);
                    break;
            }
        }

        private void StartColorTween(Color targetColor, bool instant)
        {
            if (m_TargetGraphic == null) return;
            m_TargetGraphic.CrossFadeColor(targetColor, instant ? 0f : m_Colors.fadeDuration, true, true);
        }

        private void DoSpriteSwap(Sprite newSprite)
        {
            if (image == null) return;
            image.overrideSprite = newSprite;
        }

        private void TriggerAnimation(string triggername)
        {
            Animator a = animator;
            // This stub does not check the animator's hasBoundPlayables, unlike Unity, which also
            // returns early when the animator has no bound playables.
            if (m_Transition != Transition.Animation || a == null || !a.isActiveAndEnabled || string.IsNullOrEmpty(triggername)) return;
            a.ResetTrigger(m_AnimationTriggers.normalTrigger);
            a.ResetTrigger(m_AnimationTriggers.pressedTrigger);
            a.ResetTrigger(m_AnimationTriggers.highlightedTrigger);
            a.ResetTrigger(m_AnimationTriggers.disabledTrigger);
            a.SetTrigger(triggername);
        }

        private void EvaluateAndTransitionToSelectionState()
        {
            if (!IsActive() || !IsInteractable()) return;
            DoStateTransition(currentSelectionState, false);
        }

        // ---- navigation ----

        public virtual Selectable FindSelectableOnLeft()
        {
            return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnLeft : null;
        }

        public virtual Selectable FindSelectableOnRight()
        {
            return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnRight : null;
        }

        public virtual Selectable FindSelectableOnUp()
        {
            return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnUp : null;
        }

        public virtual Selectable FindSelectableOnDown()
        {
            return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnDown : null;
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable next = null;
            switch (eventData.moveDir)
            {
                case MoveDirection.Left: next = FindSelectableOnLeft(); break;
                case MoveDirection.Right: next = FindSelectableOnRight(); break;
                case MoveDirection.Up: next = FindSelectableOnUp(); break;
                case MoveDirection.Down: next = FindSelectableOnDown(); break;
            }
            if (next != null && next.IsActive())
            {
                eventData.selectedObject = next.gameObject;
            }
        }

        // ---- pointer and selection ----

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            m_IsPointerDown = true;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_IsPointerDown = false;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            m_IsPointerInside = true;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            m_IsPointerInside = false;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            m_HasSelection = true;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            m_HasSelection = false;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }
}
