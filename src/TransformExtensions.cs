using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Transformの座標操作
/// </summary>
public static class TransformExtensions
{
    public static void SetPositionY(this Transform t, float y)
    {
        var p = t.position;
        t.position = new Vector3(p.x, y, p.z);
    }

    public static void AddPositionX(this Transform t, float x)
    {
        t.position = t.position.AddX(x);
    }

    public static void AddPositionY(this Transform t, float y)
    {
        t.position = t.position.AddY(y);
    }

    public static void AddPositionZ(this Transform t, float z)
    {
        var p = t.position;
        t.position = new Vector3(p.x, p.y, p.z + z);
    }

    public static void SetLocalPositionY(this Transform t, float y)
    {
        var p = t.localPosition;
        t.localPosition = new Vector3(p.x, y, p.z);
    }

    public static void SetLocalScaleY(this Transform t, float y)
    {
        var s = t.localScale;
        t.localScale = new Vector3(s.x, y, s.z);
    }

    /// <summary>
    /// ローカルの位置・回転・拡大率を保ったまま親を変える
    /// </summary>
    public static void SetParentKeepState(this Transform t, Transform parent)
    {
        var position = t.localPosition;
        var rotation = t.localRotation;
        var scale = t.localScale;
        t.parent = parent;
        t.localPosition = position;
        t.localRotation = rotation;
        t.localScale = scale;
    }
}

/// <summary>
/// コンポーネント検索。集めてから呼ぶので、actionで破棄してもよい。
/// </summary>
public static class ComponentExtensions
{
    /// <summary>
    /// 自身のT
    /// </summary>
    public static void FindComponent<T>(this Component c, System.Action<T> action) where T : Component
    {
        var found = c.GetComponent<T>();
        if (found != null)
            action(found);
    }

    /// <summary>
    /// 直下の子のT
    /// </summary>
    public static void FindChildComponent<T>(this Component c, System.Action<T> action) where T : Component
    {
        var list = new List<T>();
        foreach (Transform child in c.transform)
            Collect(child, list, false);
        list.ForEach(action);
    }

    /// <summary>
    /// すべての子孫のT
    /// </summary>
    public static void FindAllChildComponent<T>(this Component c, System.Action<T> action) where T : Component
    {
        var list = new List<T>();
        foreach (Transform child in c.transform)
            Collect(child, list, true);
        list.ForEach(action);
    }

    /// <summary>
    /// 自身とすべての子孫のT
    /// </summary>
    public static void FindChildrensComponent<T>(this Component c, System.Action<T> action) where T : Component
    {
        var list = new List<T>();
        Collect(c.transform, list, true);
        list.ForEach(action);
    }

    static void Collect<T>(Transform t, List<T> list, bool recursive) where T : Component
    {
        var found = t.GetComponent<T>();
        if (found != null)
            list.Add(found);
        if (!recursive)
            return;
        foreach (Transform child in t)
            Collect(child, list, true);
    }
}
