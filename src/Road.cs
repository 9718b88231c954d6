/*
 * Defines a road by its left and right edge paths. In the editor it draws both edges and 20 evenly
 * spaced rungs between them. spawnPathOnRoad samples both edges at the same fractions of their
 * lengths and blends each pair.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class Road : MonoBehaviour {

	public VisualPath left;
	public VisualPath right;
	
	void OnDrawGizmos() {
		
		Road road = this;

		if(road != null && road.enabled && road.left != null && road.right != null && road.right.nodeCount > 0 && road.left.nodeCount > 0){
			VisualPath.DrawPath(road.left.nodes.ToArray(), Color.green);
			VisualPath.DrawPath(road.right.nodes.ToArray(), Color.red);
			
			Gizmos.color = Color.blue;

			Path p1 = new Path(road.left.nodes);
			Path p2 = new Path(road.right.nodes);
		
			const int N = 20;
			for(int i=0;i<N;i++){
				float factor = i/(float)(N-1);
				
				Vector3 v1 = p1.getPointAtLength(factor * p1.length);
				Vector3 v2 = p2.getPointAtLength(factor * p2.length);
				Gizmos.DrawLine(v1, v2);
			}
		}
	}

	public List<Vector3> spawnPathOnRoad(float p, int pointCount){
		List<Vector3> path = new List<Vector3>();
	
		Path p1 = new Path(left.nodes);
		Path p2 = new Path(right.nodes);
		
		// pointCount must be at least 2 so the fractions run from 0 to 1; for example, 3 points
		// give 0, 0.5 and 1. A p of 1 lies on the left edge and a p of 0 on the right.
		foreach(float s in Enumerable.Range(0, pointCount).Select(x=>x/(float)(pointCount-1))){
			
			Vector3 v1 = p1.getPointAtLength(s * p1.length);
			Vector3 v2 = p2.getPointAtLength(s * p2.length);
			path.Add(v1*p + v2*(1-p));
		}
		
		return path;
	}

}
