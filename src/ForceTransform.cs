/*
 * Each frame overwrites only the chosen axes of the object's position and Euler rotation with the
 * stored values, in local or world space as isLocal selects.
 */
using UnityEngine;

public class ForceTransform : MonoBehaviour {
  public bool forcePositionX;
  public bool forcePositionY;
  public bool forcePositionZ;

  public bool forceRotationX;
  public bool forceRotationY;
  public bool forceRotationZ;

  public bool isLocal;

  public Vector3 position;
  public Vector3 rotation;

  void Update () {
    if (forcePositionX || forcePositionY || forcePositionZ) {
      // Starting from the current vector keeps the axes that are not forced unchanged.
      var p = isLocal ? transform.localPosition : transform.position;

      if (forcePositionX)
        p.x = position.x;

      if (forcePositionY)
        p.y = position.y;

      if (forcePositionZ)
        p.z = position.z;

      if (isLocal)
        transform.localPosition = p;
      else
        transform.position = p;
    }

    if (forceRotationX || forceRotationY || forceRotationZ) {
      // Rotation is written back as a full Euler vector, so forcing only y to 90 keeps the x and z
      // as they were read this frame.
      var r = isLocal ? transform.localEulerAngles : transform.eulerAngles;

      if (forceRotationX)
        r.x = rotation.x;

      if (forceRotationY)
        r.y = rotation.y;

      if (forceRotationZ)
        r.z = rotation.z;

      if (isLocal)
        transform.localEulerAngles = r;
      else
        transform.eulerAngles = r;
    }
  }
}
