using UnityEngine;

public static class IntersectionHelper
{
	/// <summary>
	/// Closed intervals, so touching ends count: [0,1] and [1,2] intersect. Expects a0&lt;=a1 and
	/// b0&lt;=b1.
	/// </summary>
	public static bool isIntervalIntersecting(float a0, float a1, float b0, float b1){
		return (b0<=a1 && a0<=b1);
	}
	/**
	 * returns true if left<=p<=right
	 */
	public static bool isPointInInterval(float p, float left, float right){
		return left<=p && p<=right;
	}
	/**
	 * 
	 * 
	 * @param aabbLeftTop the left-top-front corner of the AABB
	 * @param aabbRightBottom the right-bottom-back corner of the AABB
	 */
	public static bool isPointInAABBRectangle(Vector3 point, Vector3 aabbLeftTop, Vector3 aabbRightBottom)
	{
		// Inclusive on every axis. If any component of aabbLeftTop is greater than
		// aabbRightBottom, the result is always false.
		return isPointInInterval(point.x, aabbLeftTop.x, aabbRightBottom.x)
		    && isPointInInterval(point.y, aabbLeftTop.y, aabbRightBottom.y)
			&& isPointInInterval(point.z, aabbLeftTop.z, aabbRightBottom.z);
	}
	
	public static float[] vector3ToFloatArray(Vector3 v){
		float[] result = new float[3];
		result[0]=v[0];
		result[1]=v[1];
		result[2]=v[2];
		return result;
	}

	/// <summary>
	/// Returns true when the ray from orig along dir crosses the triangle v0, v1, v2.
	/// </summary>
	public static bool intersect_triangle(Vector3 orig, Vector3 dir, Vector3 v0, Vector3 v1, Vector3 v2){
		return intersect_triangle(
			vector3ToFloatArray(orig),
		    vector3ToFloatArray(dir),
		    vector3ToFloatArray(v0),
		    vector3ToFloatArray(v1),
		    vector3ToFloatArray(v2)
		    );
	}
	
	public static bool intersect_triangle(float[] orig, float[] dir, float[] vert0, float[] vert1, float[] vert2){
		float t=0f,u=0f,v=0f;
		return intersect_triangle(orig, dir, vert0, vert1, vert2, ref t, ref u, ref v);
	}
	
	/*
	 * intersect_triangle() with the following additions:
	 * - u,v,t are also returned
	 */
	public static bool intersect_triangle(float[] orig, float[] dir,
	                                       float[] vert0, float[] vert1, float[] vert2, ref float t, ref float u, ref float v)
	{
		float[] edge1 = new float[3];
		float[] edge2 = new float[3];
		float[] tvec = new float[3];
		float[] pvec = new float[3];
		float[] qvec = new float[3];
		
		/* find vectors for two edges sharing vert0 */
		for (int i = 0; i < 3; i++) {
			edge1[i] = vert1[i] - vert0[i];
			edge2[i] = vert2[i] - vert0[i];
		}
		
		/* begin calculating determinant - also used to calculate U parameter */
		pvec[0] = dir[1]*edge2[2] - dir[2]*edge2[1];
		pvec[1] = dir[2]*edge2[0] - dir[0]*edge2[2];
		pvec[2] = dir[0]*edge2[1] - dir[1]*edge2[0];
		
		float det = edge1[0]*pvec[0] + edge1[1]*pvec[1] + edge1[2]*pvec[2];
		
		// A near-zero determinant means the ray is parallel to the triangle plane; rejecting it
		// also avoids dividing by zero. Negative values pass, so both faces can be hit.
		if (det > -0.000001f && det < 0.000001f){
			return false;		
		}
		float inv_det = 1.0f / det;
		
		/* calculate distance from vert0 to ray origin */
		for (int i = 0; i < 3; i++) {
			tvec[i] = orig[i] - vert0[i];
		}
		
		u = (tvec[0]*pvec[0] + tvec[1]*pvec[1] + tvec[2]*pvec[2])*inv_det;
		
		if (u < 0.0 || u > 1.0){
			return false;
		}
		/* prepare to test V parameter */
		qvec[0] = tvec[1]*edge1[2] - tvec[2]*edge1[1];
		qvec[1] = tvec[2]*edge1[0] - tvec[0]*edge1[2];
		qvec[2] = tvec[0]*edge1[1] - tvec[1]*edge1[0];
		
		/* compute V' parameter and test bounds */
		v = (dir[0]*qvec[0]+dir[1]*qvec[1]+dir[2]*qvec[2])*inv_det;
		
		// u and v are barycentric weights; u+v>1 lies outside the triangle.
		if (v < 0.0 || u + v > 1.0){
			return false;
		}
		
		/* compute t, ie, the distance before intersection */
		t = (edge2[0]*qvec[0] + edge2[1]*qvec[1] + edge2[2]*qvec[2]) * inv_det;		
		return t >= 0f;
	}
	
}
