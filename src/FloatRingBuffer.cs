/*
 * Keeps a bounded set of floats together with a running sum, so Average is found without
 * re-summing. Every insert and removal goes through Enqueue and Dequeue here, which keeps the sum
 * matching the held values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloatRingBuffer {
  RingBuffer<float> buffer;
  /// <summary>
  /// The sum of the values held. For example, enqueuing 2, 4 and 6 gives a sum of 12 and an
  /// Average of 4.
  /// </summary>
  float sum;

  public FloatRingBuffer (int size) {
    sum = 0f;
    buffer = new RingBuffer<float> (size);
  }

  public bool IsEmpty {
    get {
      return buffer.IsEmpty;
    }
  }

  public int Count {
    get {
      return buffer.Count;
    }
  }

  public bool IsFull {
    get {
      return buffer.IsFull;
    }
  }

  public float Average {
    get {
      // An empty buffer reports 0 instead of dividing by a zero count.
      if (Count == 0)
        return 0;
      else
        return sum / Count;
    }
  }

  public void Enqueue (float e) {
    // When the buffer is full, one value leaves through Dequeue first, so sum loses that value
    // before e is added and still matches the contents.
    if (buffer.IsFull)
      Dequeue ();
    sum += e;
    buffer.Enqueue (e);
  }

  public float Dequeue () {
    var e = buffer.Dequeue ();
    sum -= e;
    return e;
  }

  public IEnumerable<float> Enum () {
    foreach (var e in buffer.Enum ())
      yield return e;
  }

  public void Clear () {
    buffer.Clear ();
    sum = 0;
  }

  public override string ToString () {
    return string.Format ("[FloatRingBuffer: IsEmpty={0}, Count={1}, IsFull={2} Average={3}]", IsEmpty, Count, IsFull, Average);
  }
}
