// The player's small helpers for building scenes and prefabs in code, as Unity's editor would.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

static class Build
{
    /// <summary>A new object with these components, under parent (keeping its local position).</summary>
    public static GameObject Obj(string name, Transform parent, params System.Type[] types)
    {
        var go = new GameObject(name, types);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static GameObject At(this GameObject go, float x, float y)
    {
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static GameObject Hidden(this GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    public static Text Text(Transform parent, string name, string text = "")
    {
        var t = Obj(name, parent, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        t.text = text;
        // The dark grey that Unity's editor gives a new UI Text.
        t.color = new Color(50 / 255f, 50 / 255f, 50 / 255f);
        return t;
    }

    public static Image Image(Transform parent, string name)
    {
        return Obj(name, parent, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
    }

    public static Slider Slider(Transform parent, string name)
    {
        return Obj(name, parent, typeof(RectTransform), typeof(Slider)).GetComponent<Slider>();
    }

    /// <summary>A button wired as Unity's inspector would wire its On Click list.</summary>
    public static Button Button(Transform parent, string name, System.Action onClick)
    {
        var b = Obj(name, parent, typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>();
        b.onClick.AddListener(() => onClick());
        return b;
    }

    /// <summary>A canvas whose animator plays the fades: EndFadeIn as it opens, EndFadeOut after each given trigger.</summary>
    public static Animator Canvas(string name, bool fadeIn, params string[] fadeOutTriggers)
    {
        var animator = Obj(name, null, typeof(RectTransform), typeof(Animator), typeof(FadeEventReceiver)).GetComponent<Animator>();
        if (fadeIn) animator.AddClip("", 0.5f, "EndFadeIn");
        foreach (var trigger in fadeOutTriggers) animator.AddClip(trigger, 0.5f, "EndFadeOut");
        return animator;
    }

    /// <summary>Sets a field the editor serializes but the script keeps private.</summary>
    public static T Set<T>(this T target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        return target;
    }
}
