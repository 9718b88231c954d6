/*
 * Picks a random point in the box around center, reaching extends each way on each axis: for
 * example, center 5 and extent 2 give 3 to 7.
 */
using UnityEngine;

public static class GeometryHelper {
  public static Vector3 getRandomPointInArea (Vector3 center, Vector3 extends) {
    Vector3 result;

    result.x = Random.Range (center.x - extends.x, center.x + extends.x);
    result.y = Random.Range (center.y - extends.y, center.y + extends.y);
    result.z = Random.Range (center.z - extends.z, center.z + extends.z);

    return result;
  }
}
