using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Small generic helpers for building UI objects in code, as a scene file would hold them. Each
/// object is parented before its components are added, so under an inactive root nothing wakes
/// until the root is activated. A control's label is a Text child named "Label".
/// </summary>
public static class Ui
{
    /// <summary>
    /// A root object, inactive from the start.
    /// </summary>
    public static GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    public static GameObject Obj(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    public static GameObject Obj(GameObject parent, string name, float x, float y, float width, float height)
    {
        GameObject go = Obj(parent, name);
        Place(go, x, y, width, height);
        return go;
    }

    /// <summary>
    /// An object that starts inactive (shown later by code).
    /// </summary>
    public static GameObject Hidden(GameObject parent, string name)
    {
        GameObject go = Obj(parent, name);
        go.SetActive(false);
        return go;
    }

    public static RectTransform Rect(GameObject go)
    {
        return (RectTransform)go.transform;
    }

    public static void Place(GameObject go, float x, float y, float width, float height)
    {
        RectTransform rt = Rect(go);
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(width, height);
        go.transform.localPosition = new Vector3(x, y, 0f);
    }

    public static void Size(GameObject go, float width, float height)
    {
        Rect(go).sizeDelta = new Vector2(width, height);
    }

    public static Text Text(GameObject parent, string name, string label)
    {
        Text text = Obj(parent, name).AddComponent<Text>();
        text.text = label;
        return text;
    }

    public static Image Image(GameObject parent, string name, Sprite sprite = null)
    {
        Image image = Obj(parent, name).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    /// <summary>
    /// A button with an Image (its target graphic) and, if label is given, a Text child; onClick
    /// stands for a listener wired in the inspector.
    /// </summary>
    public static Button Button(GameObject parent, string name, string label, UnityAction onClick = null)
    {
        GameObject go = Obj(parent, name);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        if (label != null)
            Text(go, "Label", label);
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    public static Toggle Toggle(GameObject parent, string name, string label, bool isOn = false)
    {
        GameObject go = Obj(parent, name);
        go.AddComponent<Image>();
        Toggle toggle = go.AddComponent<Toggle>();
        toggle.SetIsOnWithoutNotify(isOn);
        if (label != null)
            Text(go, "Label", label);
        return toggle;
    }

    public static InputField Input(GameObject parent, string name, string text = "")
    {
        GameObject go = Obj(parent, name);
        go.AddComponent<Image>();
        InputField field = go.AddComponent<InputField>();
        field.SetTextWithoutNotify(text);
        return field;
    }

    /// <summary>
    /// A dropdown with no options and its popup template (a child, hidden when the dropdown wakes).
    /// </summary>
    public static Dropdown Dropdown(GameObject parent, string name)
    {
        GameObject go = Obj(parent, name);
        go.AddComponent<Image>();
        Dropdown dropdown = go.AddComponent<Dropdown>();
        GameObject template = Obj(go, "Template", 0, -60, 400, 300);
        dropdown.template = Rect(template);
        return dropdown;
    }

    public static CanvasGroup Group(GameObject go, float alpha)
    {
        CanvasGroup group = go.AddComponent<CanvasGroup>();
        group.alpha = alpha;
        group.interactable = alpha > 0f;
        group.blocksRaycasts = alpha > 0f;
        return group;
    }

    /// <summary>
    /// A panel as a scene holds it: the component on an always-active holder, its `panel` an
    /// inactive child that holds the UI.
    /// </summary>
    public static T Panel<T>(GameObject parent, string name, out GameObject panel) where T : PanelControl
    {
        GameObject holder = Obj(parent, name);
        T control = holder.AddComponent<T>();
        panel = Hidden(holder, "Panel");
        control.panel = panel;
        return control;
    }

    /// <summary>
    /// A vertical scroll view: the ScrollRect on the view, its content a child RectTransform.
    /// </summary>
    public static GameObject Scroll(GameObject parent, string name, out GameObject content)
    {
        GameObject view = Obj(parent, name, 0, -40, 680, 1000);
        ScrollRect scroll = view.AddComponent<ScrollRect>();
        content = Obj(view, "Content", 0, 0, 680, 0);
        scroll.content = Rect(content);
        return view;
    }
}
