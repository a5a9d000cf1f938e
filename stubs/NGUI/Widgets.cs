// Stand-in for the NGUI toolkit's widgets: labels, sprites, atlases, panels, sliders, toggles,
// scroll views and button messages, as plain state (nothing is drawn).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    /// <summary>Attaches one side of a widget to a point of a target's rectangle.</summary>
    [Serializable]
    public sealed class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public void Set(float relative, float absolute)
        {
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }

        internal UIWidget targetWidget;

        /// <summary>The anchored coordinate along an axis, from the target's position and size.</summary>
        internal float Resolve(bool horizontal)
        {
            float position = horizontal ? target.position.x : target.position.y;
            float size = targetWidget == null ? 0f : horizontal ? targetWidget.width : targetWidget.height;
            return position - size / 2f + relative * size + absolute;
        }
    }

    public Color color = Color.white;
    [SerializeField] int mWidth = 100;
    [SerializeField] int mHeight = 100;
    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint();
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint();

    public float alpha
    {
        get { return color.a; }
        set { color.a = Mathf.Clamp01(value); }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = Mathf.Max(value, 2); }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = Mathf.Max(value, 2); }
    }

    /// <summary>Looks up the widgets that the anchors' targets carry.</summary>
    public void ResetAnchors()
    {
        foreach (AnchorPoint anchor in new[] { leftAnchor, rightAnchor, bottomAnchor, topAnchor })
        {
            anchor.targetWidget = anchor.target != null ? anchor.target.GetComponent<UIWidget>() : null;
        }
    }

    /// <summary>Sizes and places the widget between its anchored sides.</summary>
    public void UpdateAnchors()
    {
        Vector3 position = transform.localPosition;
        Vector3 parent = transform.parent != null ? transform.parent.position : Vector3.zero;
        if (leftAnchor.target != null && rightAnchor.target != null)
        {
            float left = leftAnchor.Resolve(true), right = rightAnchor.Resolve(true);
            width = Mathf.RoundToInt(right - left);
            position.x = (left + right) / 2f - parent.x;
        }
        if (bottomAnchor.target != null && topAnchor.target != null)
        {
            float bottom = bottomAnchor.Resolve(false), top = topAnchor.Resolve(false);
            height = Mathf.RoundToInt(top - bottom);
            position.y = (bottom + top) / 2f - parent.y;
        }
        transform.localPosition = position;
    }

    /// <summary>Snaps the widget to whole pixels.</summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 position = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.y), position.z);
    }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = string.Empty;

    public string text
    {
        get { return mText; }
        set { mText = value ?? string.Empty; }
    }
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;

    /// <summary>Takes the size of the atlas sprite.</summary>
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        UISpriteData sprite = atlas != null ? atlas.GetSprite(spriteName) : null;
        if (sprite != null)
        {
            width = sprite.width;
            height = sprite.height;
        }
    }
}

[Serializable]
public class UISpriteData
{
    public string name;
    public int width;
    public int height;
}

/// <summary>A list of sprite names and sizes; the pictures themselves are blank.</summary>
public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name) => spriteList.Find(sprite => sprite.name == name);
}

public class UIPanel : MonoBehaviour
{
    [SerializeField] float mAlpha = 1f;

    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }
}

public class UISlider : MonoBehaviour
{
    [SerializeField] float mValue;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}

/// <summary>
/// A click turns the toggle on; toggles sharing a group number turn the others off. Each change
/// sets <see cref="current"/> and sends OnChange to the toggle's object.
/// </summary>
public class UIToggle : MonoBehaviour
{
    static readonly List<UIToggle> s_List = new List<UIToggle>();

    public static UIToggle current;

    public int group;
    [SerializeField] bool mIsActive;

    public bool value
    {
        get { return mIsActive; }
        set
        {
            if (value == mIsActive)
            {
                return;
            }
            if (value && group != 0)
            {
                foreach (UIToggle other in s_List.ToArray())
                {
                    if (other != null && other != this && other.group == group && other.mIsActive)
                    {
                        other.value = false;
                    }
                }
            }
            mIsActive = value;
            UIToggle previous = current;
            current = this;
            SendMessage("OnChange", SendMessageOptions.DontRequireReceiver);
            current = previous;
        }
    }

    void OnEnable() => s_List.Add(this);

    void OnDisable() => s_List.Remove(this);

    void OnClick() => value = true;
}

public class UIScrollView : MonoBehaviour
{
    public Vector2 dragAmount;
    bool mStarted;

    public bool IsReady => mStarted;

    void Start() => mStarted = true;

    /// <summary>No scrollbars are drawn here, so there is nothing to move.</summary>
    public void UpdateScrollbars(bool recalculateBounds) { }

    /// <summary>How far the content is scrolled, 0 to 1 on each axis.</summary>
    public void SetDragAmount(float x, float y, bool updateScrollbars) => dragAmount = new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y));
}

public class UICamera : MonoBehaviour
{
    public static bool inputHasFocus;
}

/// <summary>On click, sends the function name to the target (or to its own object).</summary>
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick() => (target != null ? target : gameObject).SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
}
