/*
 * Scratch test for FloatRingBuffer created with 5. It enqueues 0, 1, 2 and so on until the buffer
 * reports full, logging after each step. It then dequeues until empty, logging each value and the
 * remaining contents.
 */
using UnityEngine;

public class Playpen : MonoBehaviour {
    FloatRingBuffer buffer = new FloatRingBuffer(5);
	// Use this for initialization
	void Start () {
        int i = 0;
        while (!buffer.IsFull)
        {
            buffer.Enqueue(i);
            Debug.Log(buffer);
            Debug.Log(ListHelper.ToStringContent(buffer.Enum()));
            i++;
        }

        while (!buffer.IsEmpty)
        {
            float k = buffer.Dequeue();
            Debug.Log(k);
            Debug.Log(buffer);
            Debug.Log(ListHelper.ToStringContent(buffer.Enum()));
        }

	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
