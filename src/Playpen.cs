using UnityEngine;

public class Playpen : MonoBehaviour {
    /// <summary>
    /// Holds five floats.
    /// </summary>
    FloatRingBuffer b = new FloatRingBuffer(5);
	// Use this for initialization
	void Start () {
        int i = 0;
        // Pushes 0 to 4 until full, then pops until empty, logging the buffer each step.
        while (!b.IsFull)
        {
            b.Enqueue(i);
            Debug.Log(b);
            Debug.Log(ListHelper.ToStringContent(b.Enum()));
            i++;
        }

        while (!b.IsEmpty)
        {
            float k = b.Dequeue();
            Debug.Log(k);
            Debug.Log(b);
            Debug.Log(ListHelper.ToStringContent(b.Enum()));
        }

	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
