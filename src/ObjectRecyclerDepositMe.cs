using UnityEngine;

/// <summary>
/// Marks an object as belonging to a pool of the recycler: Deposit puts it back instead of
/// destroying it.
/// </summary>
public class ObjectRecyclerDepositMe : MonoBehaviour {
	public new string tag;
	public ObjectRecycler recycler;

	public void Deposit() {
		gameObject.SetActive(false);
		recycler.deposit(tag, gameObject);
	}
}
