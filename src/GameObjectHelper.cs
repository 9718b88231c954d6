using UnityEngine;

public static class GameObjectHelper {
  /// <summary>
  /// Creates a named object at the world origin and returns the added component. With
  /// dontDestroyOnLoad set, the object survives scene loads.
  /// </summary>
  public static T createWithComponent<T> (string name, bool dontDestroyOnLoad) where T : Component {
    var go = new GameObject (name);
    go.transform.position = Vector3.zero;
    if (dontDestroyOnLoad)
      UnityEngine.Object.DontDestroyOnLoad (go);

    return go.AddComponent<T> ();
  }

  public static T createWithComponent<T> (string name) where T : Component {
    // Defaults to an object that is removed when the scene unloads.
    return createWithComponent<T> (name, false);
  }
}
