// Stand-in for UnityEngine.UI, UnityEngine.Events and UnityEngine.EventSystems: the components src/ uses,
// keeping their state; UnityEvent keeps persistent listeners (a scene's wiring, copied by Instantiate with
// their targets remapped) apart from the ones added at run time (not copied), as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        [SerializeField] List<Delegate> persistent = new List<Delegate>();
        readonly List<Delegate> runtime = new List<Delegate>();

        protected void Add(Delegate call) { runtime.Add(call); }
        protected void Remove(Delegate call) { runtime.Remove(call); }
        protected void AddPersistent(Delegate call) { persistent.Add(call); }

        public void RemoveAllListeners()
        {
            runtime.Clear();
        }

        protected IEnumerable<Delegate> Calls()
        {
            return persistent.Concat(runtime).ToList();
        }

        internal UnityEventBase CloneFor(IDictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (Delegate d in persistent)
                copy.persistent.Add(d.Target is Object o && map.TryGetValue(o, out Object to)
                    ? Delegate.CreateDelegate(d.GetType(), to, d.Method) : d);
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }

        /// <summary>Scene wiring: a persistent call, such as a button's OnClick set in the editor.</summary>
        public void AddPersistentListener(UnityAction call) { AddPersistent(call); }

        public void Invoke()
        {
            foreach (UnityAction call in Calls()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls()) call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public bool IsDestroyed()
        {
            return destroyed;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        /// <summary>
        /// Does nothing here; Unity's Select makes this the EventSystem's selected object.
        /// </summary>
        public virtual void Select()
        {
        }

        /// <summary>Whether a tap reaches it: interactable, and no parent CanvasGroup blocks it.</summary>
        public bool IsInteractable()
        {
            if (!interactable) return false;
            // The walk checks the CanvasGroup of every ancestor, whereas Unity stops at a group
            // that has ignoreParentGroups set.
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && !g.interactable) return false;
            }
            return true;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>A tap on the button, as the player makes it.</summary>
        public void Press()
        {
            if (IsActive()) onClick.Invoke();
        }

        bool IsActive()
        {
            return isActiveAndEnabled && IsInteractable();
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        [SerializeField] string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set
            {
                // No character limit or content validation is applied here, unlike Unity's
                // InputField, which trims and validates the text it is given.
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public bool vertical = true;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
    }

    /// <summary>
    /// Layout groups here only hold their settings and move no children, unlike Unity's, which size
    /// and place child RectTransforms.
    /// </summary>
    public class LayoutGroup : UIBehaviour
    {
    }

    public class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100, 100);
    }

    public class LayoutElement : UIBehaviour
    {
        public float preferredWidth = -1f;
    }
}
