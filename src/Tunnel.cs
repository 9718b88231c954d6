/*
 * Fakes an endless fall through a tunnel. Five 45-unit parts stack up to 225 units. Each frame the
 * camera drops, spins and drifts sideways, and near 180 it jumps back to 225 while every part
 * moves up one slot, so the view repeats. Decorations spawn on a timer, rise each frame and are
 * destroyed above 225. Their container follows the camera's height, so they stay continuous across
 * the jump.
 */
using UnityEngine;

public class Tunnel : MonoBehaviour {

	public Transform tunnel_deco, tunnel_part;
	private const int PART_HEIGHT = 45, PARTS = 5;

	Vector3 _cameraTarget;
	GameObject _detailContainer;

	// Use this for initialization
	void Start () {
		for (int i=0; i< PARTS; i++)
		{
			Transform tunnelPart = (Transform)Instantiate(tunnel_part);
			tunnelPart.parent = transform;
			tunnelPart.localPosition = new Vector3(0, i * PART_HEIGHT, 0);
			// GetChild(i) assumes the tunnel had no children before this loop.
			showWallElements(transform.GetChild(i));
		}
		_detailContainer = new GameObject("DetailContainer");
		spawnDetail();
		createCameraPos();
	}
	
	private void spawnDetail()
	{
		Transform detail = (Transform)Instantiate(tunnel_deco);
		detail.parent = _detailContainer.transform;
		int idx = Random.Range(0, detail.childCount);
		for (int i=0; i< detail.childCount; i++)
		{
			detail.GetChild(i).renderer.enabled = (i == idx);
		}
		detail.localPosition = new Vector3(Random.Range(2f, 5f), 0, 0);
		// Places the decoration 2 to 5 units off-axis at a random angle around the tunnel.
		detail.RotateAround(Vector3.zero, Vector3.up, Random.Range(0, 360));
		// Re-invokes itself, spawning one decoration every 0.5 to 2.5 seconds for as long as the
		// object lives.
		Invoke("spawnDetail", Random.Range(0.5f, 2.5f));
	}
	private void createCameraPos()
	{
		// Integer Random.Range excludes the maximum, so x and z are each -1, 0 or 1.
		_cameraTarget = new Vector3(Random.Range(-1, 2), 0, Random.Range(-1, 2)); 
		Invoke("createCameraPos", 3);
	}
	
	// Update is called once per frame
	void Update () {
		moveCameraAndPosTunnel();	
		moveDetails();
	}

	const float DETAILS_SPEED = 2f,
				DETAILS_ROTATION_MULTIPLIER = 2f;
	private void moveDetails()
	{
		Transform detContainer = _detailContainer.transform;
		for (int i=0; i< detContainer.childCount; i++)
		{
			Vector3 v = detContainer.GetChild(i).localPosition;
			v.y += DETAILS_SPEED;
			detContainer.GetChild(i).localPosition = v;
			detContainer.GetChild(i).Rotate(detContainer.GetChild(i).localPosition.x * DETAILS_ROTATION_MULTIPLIER, 1, detContainer.GetChild(i).localPosition.z * DETAILS_ROTATION_MULTIPLIER);
			//hide
			if (detContainer.GetChild(i).localPosition.y > 225)
				Destroy(detContainer.GetChild(i).gameObject);
		}
		Vector3 detContTrans = Vector3.zero;
		// Container y is camera y minus 225: camera at 225 gives 0 and at 181 gives -44, so
		// details jump along with the camera.
		detContTrans.y = -(225 - Camera.main.transform.localPosition.y);
		_detailContainer.transform.position = detContTrans;
	}


	const float CAMERA_SPEED = 2f,
				CAMERA_ROTATION = 2f;
	private void moveCameraAndPosTunnel()
	{
		Camera.main.transform.Rotate(0, 0, CAMERA_ROTATION);
		Vector3 cameraLocalPos = Camera.main.transform.localPosition;
		cameraLocalPos.y -= CAMERA_SPEED;
		Camera.main.transform.localPosition = cameraLocalPos;
		// Copying y into the target makes the lerp below move only x and z.
		_cameraTarget.y = cameraLocalPos.y;

		Camera.main.transform.localPosition = Vector3.Lerp(Camera.main.transform.localPosition, _cameraTarget, 0.025f);
		cameraLocalPos = Camera.main.transform.localPosition;
		// Triggers once y drops to 182 or below; returning to 225 equals one 45-unit part, matched
		// by shifting every part up 45.
		if (cameraLocalPos.y - CAMERA_SPEED <= 180) {
			cameraLocalPos.y = 225;
			Camera.main.transform.localPosition = cameraLocalPos; 
			repositionTunnelParts();
		}
	}

	private void showWallElements(Transform part)
	{
		Transform details = part.Find("Detail");
		for (int i=0; i< details.childCount; i++)
		{
			// Range(0, 3) gives 0, 1 or 2, so each element shows with a one-in-three chance.
			details.GetChild(i).renderer.enabled = (Random.Range(0, 3) == 1);
		}
		details.Rotate(0, 0, Random.Range(0,360));
	}

	private void repositionTunnelParts()
	{
		for (int i=0; i< transform.childCount; i++)
		{
			Vector3 partLocPos = transform.GetChild(i).localPosition;
			partLocPos.y += PART_HEIGHT;
			// Parts at 0, 45, 90, 135 and 180 shift up; the one reaching 225 wraps to 0 and gets
			// fresh wall elements.
			if (partLocPos.y >= 225)
			{
				partLocPos.y = 0;
				showWallElements(transform.GetChild(i));
			}
			transform.GetChild(i).localPosition = partLocPos;
		}
	}
}
