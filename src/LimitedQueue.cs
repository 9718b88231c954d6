using System;
using System.Collections.Generic;
using System.Linq;

/**
 * A Queue that will automatically remove old element if its capacity is reached
 * 
 *
 */
public class LimitedQueue <T> : System.Collections.IEnumerable, System.Collections.Generic.IEnumerable<T> where T : System.IComparable
{

	
	
	private Queue<T> content = new Queue<T>();
	
	public int maxCapacity{ get; set;}
	
	public LimitedQueue(int maxCapacity)
	{
		this.maxCapacity = maxCapacity;
	}

	/**
	 * Enqueue a new element in the queue, if the queue exceeds maxCapacity elements, the oldest elements are removed from the queue
	 * 
	 */
	public void Enqueue(T t){
		content.Enqueue(t);
		//if we exceeded capacity, remove oldest element
		while(content.Count > maxCapacity){
			content.Dequeue();
		}
	}
	

	
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}
	

	/// <summary>
	/// Yields elements from oldest to newest.
	/// </summary>
	public System.Collections.Generic.IEnumerator<T> GetEnumerator(){
		foreach (T t in content){
			yield return t;
		}
	}
	/**
	 * Returns the median of all elements in the queue
	 * 
	 */
	public T median(){
		if( content.Count == 0) return default(T);
		T[] temp = content.ToArray();
		Array.Sort(temp);
		// For an even count the upper middle value is returned: {1,2,3,4} gives 3. Nothing is
		// averaged, because T is only comparable.
		return temp[temp.Length/2];
	}
	
	public int count(){
		return content.Count;
	}

	public void clear ()
	{
		content.Clear();
	}
	
	
	
}
