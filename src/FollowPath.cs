/*
 * Moves a game object along a Path in FixedUpdate as a small state machine. IDLE sets progress to
 * the path length nearest the object, and MOVE_TOWARDS_PATH steers straight to that point.
 * FOLLOW_PATH then advances progress by moveSpeed per fixed step, and END_REACHED holds once the
 * path end is within 0.1. Static helpers look a path up by object name and attach or remove the
 * component. A coroutine follows a path until a destination is reached or passed, then removes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FollowPath : MonoBehaviour
{
	enum State
	{
		IDLE,
		MOVE_TOWARDS_PATH,
		FOLLOW_PATH,
		END_REACHED,
		PAUSED,
	}

	State state;
	Path path;
	float currentPositionInLengthOnPath;

	public float moveSpeed = 1;
	public float rotateSpeed = 180;

	public bool endReached { get { return this.state == State.END_REACHED; } }

	void Start()
	{
	}

	public void setPath(Path path)
	{
		this.path = path;
		state = State.IDLE;
		currentPositionInLengthOnPath = 0.0f;
	}

	void updateIdle()
	{
		// Progress starts at the point on the path nearest the object rather than at its start, so
		// an object placed midway joins the path there.
		currentPositionInLengthOnPath = path.getLengthOfNearestPointFromPath(transform.position);
		state = State.MOVE_TOWARDS_PATH;
	}

	void updateFollowPath()
	{
		Vector3 endPos = path.getPointAtLength( path.length );
		if( (endPos - transform.position).magnitude < 0.1f)
		{
			state = State.END_REACHED;
		}
	}

	void updateMoveTowards()
	{
		Vector3 pathPos = path.getPointAtLength( currentPositionInLengthOnPath );
		if( (pathPos - transform.position).magnitude < 0.1f)
		{
			state = State.FOLLOW_PATH;
		}
	}

	void updateMove()
	{
		Vector3 pos = path.getPointAtLength( currentPositionInLengthOnPath );
		Vector3 dir = path.getDirectionAtLength( currentPositionInLengthOnPath );
		if( state == State.MOVE_TOWARDS_PATH )
		{
			// While approaching, the object turns to face the point it is heading for instead of
			// the path's direction at that point.
			dir = (pos - transform.position).normalized;
		}

		// The object chases the point at the current progress; progress only grows in FOLLOW_PATH,
		// so with moveSpeed 1 and a 0.02 s step both move 0.02 units per step.
		transform.position = Vector3.MoveTowards(transform.position, pos, moveSpeed * Time.fixedDeltaTime);

		if( dir.sqrMagnitude > 0.001f && rotateSpeed > 0 )
		{
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), rotateSpeed * Time.fixedDeltaTime);
		}

		if(state == State.FOLLOW_PATH)
		{
			currentPositionInLengthOnPath += moveSpeed * Time.fixedDeltaTime;
		}
	}

	void FixedUpdate()
	{
		switch(state)
		{
		case State.IDLE:
			updateIdle();
			break;

		case State.FOLLOW_PATH:
		case State.MOVE_TOWARDS_PATH:
			if(state == State.FOLLOW_PATH)
			{
				updateFollowPath();
			}
			else if(state == State.MOVE_TOWARDS_PATH)
			{
				updateMoveTowards();
			}

			// Movement is skipped when the fixed step is zero.
			if(Time.fixedDeltaTime > 0)
			{
				updateMove();
			}
			break;
		}
	}

	public static void setSpeed(GameObject o, float speed)
	{
		if(o.GetComponent<FollowPath>()) 
		{
			o.GetComponent<FollowPath>().moveSpeed = speed;
		}
	}

	public static void stop(GameObject o)
	{
		if(o.GetComponent<FollowPath>())
		{
			// DestroyImmediate removes the component at once, so GetComponent calls later in the
			// same frame no longer find it.
			GameObject.DestroyImmediate(o.GetComponent<FollowPath>());
		}
	}

	public static Path findPathByName(string name)
	{
		foreach(Road road in GameObject.FindObjectsOfType(typeof(Road)))
		{
			if(road.gameObject.name == name)
			{
				// Roads are searched before VisualPaths, so a road wins when both share a name;
				// its path is spawned with a random value from RandomHelper, so repeated calls can
				// give different paths.
				return new Path(road.spawnPathOnRoad((float)RandomHelper.instance.NextDouble(), 10));
			}
		}

		foreach(VisualPath visualPath in GameObject.FindObjectsOfType(typeof(VisualPath)))
		{
			if(visualPath.gameObject.name == name)
			{
				return new Path(visualPath.nodes);
			}
		}

		throw new System.Exception("path " + name + " not found");
	}

	public static void follow(GameObject o, string pathName, float moveSpeed, float rotateSpeed)
	{
		Path path = findPathByName(pathName);
		FollowPath script = o.ensureComponent<FollowPath>();
		// setPath resets the state to IDLE and progress to zero, so calling follow again on a
		// moving object restarts from the nearest point on the new path.
		script.setPath(path);
		script.moveSpeed = moveSpeed;
		script.rotateSpeed = rotateSpeed;
	}

	public static IEnumerator coFollowUntil(GameObject o, string pathName, float moveSpeed, float rotateSpeed, Vector3 destination, float reachDistance)
	{
		follow(o, pathName, moveSpeed, rotateSpeed);
		FollowPath f = o.GetComponent<FollowPath>();

		float sqReachDistance = reachDistance * reachDistance;

		// Wait until we are near the destination... or followed further away from it.
		float sqMinDist = float.MaxValue;
		// Phase one waits until the object is within reachDistance of the destination or the path
		// ends; distances are compared squared, so no square root is taken.
		while(!f.endReached && (o.transform.position - destination).sqrMagnitude >= sqReachDistance)
		{
			yield return null;
		}

		// Wait until we are no-longer getting closer because we are following the path.
		while(!f.endReached)
		{
			// Phase two keeps following while the distance shrinks; sqMinDist starts at
			// float.MaxValue, so the first frame never breaks, and the first frame the distance
			// grows means the closest approach has passed.
			float sqDist = (o.transform.position - destination).sqrMagnitude;
			if( sqDist > sqMinDist)
			{
				break;
			}
			sqMinDist = sqDist;
			yield return null;
		}

		// The component is removed wherever the object stands, whether or not the path end was
		// reached.
		stop(o);
		yield return  null;
	}
}
