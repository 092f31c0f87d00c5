// Stand-in for Unity's UnityEngine.UI (Graphic, Text, Image, Selectable, Button, InputField,
// ScrollRect, Shadow) and UnityEngine's Canvas and CanvasGroup: called members only.
// No layout, rendering or raycasting: values are stored, and the handlers a pointer or a
// selection would reach are plain methods a test can call.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        /// <summary>True when no Canvas sits on an ancestor.</summary>
        public bool isRootCanvas
        {
            get
            {
                for (Transform t = transform.parent; t != null; t = t.parent)
                    if (t.GetComponent<Canvas>() != null)
                        return false;
                return true;
            }
        }

        /// <summary>No layout is computed here, so there is nothing to bring up to date.</summary>
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = string.Empty;

        /// <summary>Null is kept as an empty text.</summary>
        public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        private float m_FillAmount = 1f;

        public Sprite sprite;
        public Type type = Type.Simple;

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        /// <summary>False when the selectable or a CanvasGroup above it is not interactable.</summary>
        public virtual bool IsInteractable()
        {
            if (!interactable)
                return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable)
                    return false;
            }
            return true;
        }

        /// <summary>Visual state changes only; nothing to do here.</summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }

        public virtual void OnSelect(BaseEventData eventData) { }

        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>A click: raises onClick when the button is active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable())
                onClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        public Graphic placeholder;
        public string text = string.Empty;

        public bool isFocused { get; private set; }

        public void ActivateInputField()
        {
            if (isActiveAndEnabled && IsInteractable())
                isFocused = true;
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            isFocused = false;
            base.OnDeselect(eventData);
        }
    }

    /// <summary>
    /// Keeps the drag state and the velocity (set by the caller, no pointer here); out of a drag
    /// the velocity decays as Unity's inertia does (deceleration rate per second) and moves the
    /// content.
    /// </summary>
    public class ScrollRect : UIBehaviour
    {
        private bool m_Dragging;

        public RectTransform content;
        public float decelerationRate = 0.135f;

        public Vector2 velocity { get; set; }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            m_Dragging = true;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }

        protected virtual void LateUpdate()
        {
            if (m_Dragging || velocity == Vector2.zero)
                return;
            float deltaTime = Time.unscaledDeltaTime;
            Vector2 v = velocity * Mathf.Pow(decelerationRate, deltaTime);
            if (v.magnitude < 1f)
                v = Vector2.zero;
            velocity = v;
            if (content != null)
                content.anchoredPosition += v * deltaTime;
        }
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
    }
}
