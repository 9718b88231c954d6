/*
 * Builds circles as ordered point lists. The radius is fixed, and the number of points is either
 * given or derived from a wanted outline segment length. Points start from a vector MathHelper
 * returns for the normal, are rotated around the normal in equal angular steps, and are set at
 * radius from the center.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Shape
{
	
	public Shape() 
	{
		points = new LinkedList<Vector3>();
	}

	public LinkedList<Vector3> points { get; private set; }

	public static Shape create2DCircleWithSegmentOutlineSize(Vector3 center, 
	                                                         Vector3 centerNormal, 
	                                                         float radius, 
	                                                         float segmentOutlineSize)
	{
		float circleCircumference = 2 * Mathf.PI * radius;
		// Floors the segment count, e.g. radius 1 and size 0.5 give 6.283 / 0.5 = 12.57, so 12
		// points; a size longer than the circumference gives 0 points and an empty shape.
		int segments = (int) Math.Floor( circleCircumference / segmentOutlineSize) ;
		
		return create2DCircleWithSegmentCount(center, centerNormal, radius, segments);
	} 

	public static Shape create2DCircleWithSegmentCount( Vector3 center, 
	                                                    Vector3 centerNormal, 
	                                                    float radius, 
	                                                    int segments )
	{
		Shape shape = new Shape();		
		Vector3 dir = MathHelper.getRandomOrthogonalUnitVector( centerNormal );
		
		for (int i=0; i < segments; i++) 
		{
			// Equal steps of 360 / segments, e.g. 12 segments give angles 0, 30, …, 330.
			float angle = i * (360f / segments);
			Vector3 dir2 = MathHelper.rotateVectorAroundAxis(dir, centerNormal, angle);
			// Normalizing before scaling puts each point exactly radius away from center, whatever
			// length the rotated vector has.
			dir2 = dir2.normalized * radius;
	
			shape.points.AddLast(center + dir2);
		}
		
		return shape;	
	}
}
