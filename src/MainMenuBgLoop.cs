/*
 * Animates a looping menu background. Two tiles scroll toward negative z at moveSpeed; once a tile
 * passes -tileSize it jumps forward two tile lengths, drops to y -15, then rises back to 0.
 * Meanwhile the car eases toward a random nearby point and picks a new one on arrival.
 */
using UnityEngine;
using System;

public class MainMenuBgLoop : MonoBehaviour
{
	public Transform transformA;
	public Transform transformB;
	
	public Transform car;
	public Vector3 moveTo;
	
	public float tileSize = 40f;
	public float moveSpeed = 10f;
	public float moveToCarSpeed = 0.01f;
	
	void Start()
	{
		createEndPoint();
	}
	
	void Update()
	{
		setTransform(transformA);
		setTransform(transformB);
		moveCar();
	}
	
	private void setTransform(Transform t)
	{
		Vector3 pos = t.position;
		pos.z -= moveSpeed * Time.deltaTime;
		float step = moveSpeed * Time.deltaTime;
		if(pos.y < -step) pos.y += step;
		else pos.y = 0;
		
		if(pos.z <= -tileSize)
		{
			// With tileSize 40, a tile reaching z -40 jumps to 40, one tile ahead of the other.
			pos.z += tileSize * 2f;
			pos.y = -15f;
		}

		t.position = pos;
	}
	
	private void moveCar()
	{
		car.localPosition = Vector3.Slerp(car.localPosition, moveTo, moveToCarSpeed);
		if(Vector3.Distance(car.localPosition, moveTo) < 0.1f)
		{
			createEndPoint();
		}
	}
	
	private void createEndPoint()
	{
		moveTo = Vector3.zero;
		moveTo.x = UnityEngine.Random.Range(-1.2f, 0.7f);
		moveTo.y = UnityEngine.Random.Range(0.05f, 0.2f);
		moveTo.z = UnityEngine.Random.Range(0f, 3.5f);
		
		// A new easing factor is drawn per target, so the car's pace varies between moves.
		moveToCarSpeed = UnityEngine.Random.Range(0.01f, 0.025f);
	}
}
