using System;
using System.Collections;
using System.Collections.Generic;


public class RingBuffer<T>
{
	T[] buffer;
	
	int writeIndex;
	int readIndex;
	int count;
	
	int size;
	
	public RingBuffer(int size)
	{
		this.size = size;
		
		this.buffer = new T[this.size];
		
		this.count = 0;
		this.writeIndex = 0;
		this.readIndex = 0;
	}
	
	public bool IsEmpty 
	{
		get 
		{
			return count <= 0;
		}
	}
	
	public int Count 
	{
		get 
		{
			return count;
		}
	}
	
	public bool IsFull 
	{
		get 
		{
			return count >= size;
		}
	}
	
	/// <summary>
	/// Once full, each Enqueue overwrites the oldest value.
	/// </summary>
	public void Enqueue( T e ) 
	{
		buffer[writeIndex % size] = e;
		
		if (count < size) count++;
		else readIndex++;
		
		writeIndex++;
	}
	
	public T Dequeue() 
	{
		// On an empty buffer this returns whatever value the slot already held and still advances
		// readIndex.
		T result = buffer[readIndex % size];
		
		if (count > 0) count--;
		readIndex++;
		
		return result;
	}
	
	public IEnumerable<T> Enum()
	{
		int i = 0;
		while (i < count) 
		{
			yield return buffer[(readIndex + i) % size];
			i++;
		}
	}
	
	/// <summary>
	/// Old values stay in the array until overwritten.
	/// </summary>
	public void Clear()
	{
		writeIndex = 0;
		readIndex = 0;
		count = 0;
	}
	
	public override string ToString ()
	{
		return string.Format ("[RingBuffer: IsEmpty={0}, Count={1}, IsFull={2}]", IsEmpty, Count, IsFull);
	}
}
