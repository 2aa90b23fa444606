// Unity engine stand-in: the UI components (UnityEngine.UI) and the text layout types they use.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight,
    }

    public struct UILineInfo
    {
        public int startCharIdx;
    }

    public struct TextGenerationSettings
    {
        public Vector2 generationExtents;
    }

    // Lays text out in lines broken at '\n' only; there are no font metrics here.
    public class TextGenerator
    {
        private readonly List<UILineInfo> lineList = new List<UILineInfo>();

        public IList<UILineInfo> lines
        {
            get { return lineList; }
        }

        public int lineCount
        {
            get { return lineList.Count; }
        }

        public bool Populate(string str, TextGenerationSettings settings)
        {
            lineList.Clear();
            // Lines break only at '\n', and the settings' extents are ignored. Unity also wraps by
            // font and width. A trailing '\n' starts no new line here.
            lineList.Add(new UILineInfo { startCharIdx = 0 });
            str = str ?? "";
            for (int i = 0; i < str.Length; i++)
                if (str[i] == '\n' && i + 1 < str.Length)
                    lineList.Add(new UILineInfo { startCharIdx = i + 1 });
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Text : Graphic
    {
        [SerializeField] protected string m_Text = "";
        private TextGenerator generator;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public TextGenerator cachedTextGenerator
        {
            get { return generator ?? (generator = new TextGenerator()); }
        }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            // Only the extents are set here. Unity's version also fills in the font, size,
            // alignment and other settings from the component.
            return new TextGenerationSettings { generationExtents = extents };
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp(value, 0f, 1f); }
        }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }
    }

    /// <summary>
    /// The body is empty here. Unity's Button has an onClick event that is raised when the button
    /// is pressed.
    /// </summary>
    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        [SerializeField] private bool m_IsOn = true;

        public bool isOn
        {
            get { return m_IsOn; }
            set { m_IsOn = value; }
        }
    }

    // value is kept within [minValue, maxValue], 0..1 unless set otherwise, as in Unity.
    public class Slider : Selectable
    {
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; this.value = m_Value; }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; this.value = m_Value; }
        }

        public float value
        {
            get { return m_Value; }
            // This setter only clamps. Unity's Slider also rounds the value when wholeNumbers is
            // on and raises onValueChanged.
            set { m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue); }
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class LayoutGroup : MonoBehaviour
    {
        [SerializeField] private TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public TextAnchor childAlignment
        {
            get { return m_ChildAlignment; }
            set { m_ChildAlignment = value; }
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Axis
        {
            Horizontal,
            Vertical,
        }

        public enum Constraint
        {
            Flexible,
            FixedColumnCount,
            FixedRowCount,
        }

        [SerializeField] private Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField] private Vector2 m_Spacing = Vector2.zero;
        [SerializeField] private Axis m_StartAxis = Axis.Horizontal;
        [SerializeField] private Constraint m_Constraint = Constraint.Flexible;
        [SerializeField] private int m_ConstraintCount = 2;

        public Vector2 cellSize
        {
            get { return m_CellSize; }
            set { m_CellSize = value; }
        }

        public Vector2 spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }

        public Axis startAxis
        {
            get { return m_StartAxis; }
            set { m_StartAxis = value; }
        }

        public Constraint constraint
        {
            get { return m_Constraint; }
            set { m_Constraint = value; }
        }

        public int constraintCount
        {
            get { return m_ConstraintCount; }
            set { m_ConstraintCount = Mathf.Max(1, value); }
        }
    }
}
