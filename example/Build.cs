using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>Short ways to lay out a scene's objects in code, as a scene file would hold them.</summary>
static class Build
{
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static T Add<T>(this GameObject go) where T : Component => go.AddComponent<T>();

    /// <summary>A UI object at an anchored position.</summary>
    public static RectTransform Ui(string name, Transform parent, float x = 0, float y = 0)
    {
        var rect = Obj(name, parent).Add<RectTransform>();
        rect.anchoredPosition = new Vector2(x, y);
        return rect;
    }

    public static CanvasGroup Group(string name, Transform parent, float x = 0, float y = 0) => Ui(name, parent, x, y).gameObject.Add<CanvasGroup>();

    public static Text Label(string name, Transform parent, string text = "")
    {
        var label = Ui(name, parent).gameObject.Add<Text>();
        label.text = text;
        return label;
    }

    public static Image Img(string name, Transform parent, string sprite)
    {
        var image = Ui(name, parent).gameObject.Add<Image>();
        image.sprite = sprite == null ? null : new Sprite(sprite);
        return image;
    }

    public static Button Btn(string name, Transform parent, UnityAction click, string sprite = null)
    {
        var button = Img(name, parent, sprite ?? "btn_" + name.ToLowerInvariant()).gameObject.Add<Button>();
        button.onClick.AddListener(click);
        return button;
    }

    /// <summary>A die's two meshes; Mesh0, the sixth dice's mesh, holds its own material, as the scene's mesh does.</summary>
    public static MeshRenderer[] Meshes(Transform die)
    {
        var meshes = new[] { Obj("Mesh0", die).Add<MeshRenderer>(), Obj("Mesh1", die).Add<MeshRenderer>() };
        meshes[0].material = new Material("dice_mesh0");
        return meshes;
    }

    public static Sprite[] Sheet(params string[] names) => names.Select(n => new Sprite(n)).ToArray();

    /// <summary>A box collider: a table, wall or ground, positioned and scaled.</summary>
    public static GameObject Box(string name, string tag, Transform parent, Vector3 position, Vector3 scale)
    {
        var go = Obj(name, parent, position.x, position.y, position.z);
        go.tag = tag;
        go.transform.localScale = scale;
        go.Add<BoxCollider>();
        return go;
    }
}
