/*
 * Adds extension helpers for creating objects and searching a hierarchy. The deep searches recurse
 * depth-first through enumChilds. They check an object before its children, and children in index
 * order. findComponentUpwards walks the parent chain instead.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GameObjectHelper {
  public static T createWithComponent<T> (string name, bool dontDestroyOnLoad) where T : Component {
    var go = new GameObject (name);
    go.transform.position = Vector3.zero;
    if (dontDestroyOnLoad)
      UnityEngine.Object.DontDestroyOnLoad (go);

    return go.AddComponent<T> ();
  }

  public static T createWithComponent<T> (string name) where T : Component {
    return createWithComponent<T> (name, false);
  }

  /// <summary>
  /// Returns the first match depth-first, with the object's own component ahead of any
  /// descendant's, or null when none exists.
  /// </summary>
  public static T findComponentDeep<T> (this GameObject go) where T : Component {
    var c = go.GetComponent<T> ();
    if (c != null)
      return c;
    foreach (var child in go.enumChilds ()) {
      c = child.findComponentDeep<T> ();
      if (c != null)
        return c;
    }
    return null;
  }

  public static IEnumerable<T> enumComponentsDeep<T> (this GameObject go) where T : Component {
    foreach (var c in go.GetComponents<T> ())
      yield return c;
    foreach (var child in go.enumChilds ())
      foreach (var c in child.enumComponentsDeep<T> ())
        yield return c;
  }

  /// <summary>
  /// Only descendants are compared, never go itself, so a duplicate name resolves to the earliest
  /// one in depth-first child order.
  /// </summary>
  public static GameObject findChildByNameDeep (this GameObject go, string name) {
    foreach (var child in go.enumChilds ()) {
      if (child.name == name)
        return child;
      var found = child.findChildByNameDeep (name);
      if (found != null)
        return found;
    }
    return null;
  }

  public static T ensureComponent<T> (this GameObject go) where T : Component {
    var c = go.GetComponent<T> ();
    if (c == null)
      c = go.AddComponent<T> ();
    return c;
  }

  /// <summary>
  /// childCount is read on every step, so children added or removed during iteration change what is
  /// yielded.
  /// </summary>
  public static IEnumerable<GameObject> enumChilds (this GameObject go) {
    var t = go.transform;
    for (int i = 0; i < t.childCount; i++)
      yield return t.GetChild (i).gameObject;
  }

  public static void visitGameObjectsDeep (this GameObject go, System.Action<GameObject> visit) {
    visit (go);
    foreach (var child in go.enumChilds ())
      child.visitGameObjectsDeep (visit);
  }

  public static T findComponentUpwards<T> (this GameObject go) where T : Component {
    // The search starts at go itself, so a component on go wins over one on any ancestor.
    for (var t = go.transform; t != null; t = t.parent) {
      var c = t.GetComponent<T> ();
      if (c != null)
        return c;
    }
    return null;
  }

  public static void removeAllChildren (this GameObject go) {
    // Unity's Destroy takes effect later in the frame, so the children stay in place while
    // enumChilds walks them.
    foreach (var child in go.enumChilds ())
      UnityEngine.Object.Destroy (child);
  }
}
