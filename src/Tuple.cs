/*
 * Small generic tuples of two, three and four public mutable fields. Each value can also be read
 * as Item1 to ItemN, and the first up to three as x, y and z. A static Create helper lets the
 * compiler infer the type arguments.
 */
using UnityEngine;

public class Tuple<A, B>
{
	public A a;
	public B b;
	public Tuple(A a, B b)
	{
		this.a = a;
		this.b = b;
	}

	public A Item1 { get { return this.a; } }
	public B Item2 { get { return this.b; } }
	
	public A x { get { return this.a; } }
	public B y { get { return this.b; } }
	
	public static Tuple<A, B> Create(A a, B b)
	{
		return new Tuple<A, B>(a, b);
	}
}

public class Tuple<A, B, C>
{
	public A a;
	public B b;
	public C c;
	public Tuple(A a, B b, C c)
	{
		this.a = a;
		this.b = b;
		this.c = c;
	}

	public A Item1 { get { return this.a; } }
	public B Item2 { get { return this.b; } }
	public C Item3 { get { return this.c; } }
	
	public A x { get { return this.a; } }
	public B y { get { return this.b; } }
	public C z { get { return this.c; } }
	
	public static Tuple<A, B, C> Create(A a, B b, C c)
	{
		return new Tuple<A, B, C>(a, b, c);
	}
}

public class Tuple<A, B, C, D>
{
	public A a;
	public B b;
	public C c;
	public D d;
	public Tuple(A a, B b, C c, D d)
	{
		this.a = a;
		this.b = b;
		this.c = c;
		this.d = d;
	}

	public A Item1 { get { return this.a; } }
	public B Item2 { get { return this.b; } }
	public C Item3 { get { return this.c; } }
	public D Item4 { get { return this.d; } }
	
	/// <summary>
	/// Only three coordinate-style aliases exist here; the fourth value is read through d or Item4.
	/// </summary>
	public A x { get { return this.a; } }
	public B y { get { return this.b; } }
	public C z { get { return this.c; } }
	
	public static Tuple<A, B, C, D> Create(A a, B b, C c, D d)
	{
		return new Tuple<A, B, C, D>(a, b, c, d);
	}
}
