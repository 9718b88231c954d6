using UnityEngine;

/// <summary>
/// Ein Hilfskonstrukt um etwas allgemein aus Timeouts zu Ziehen.
/// 
/// Mit Fokus direkt auf die Unity Time gesetzt, wir wollen ja im Spielfluss damit arbeiten.
/// 
/// Man kann ein Timeout luxuseren schaffen, aber im besten Fall der Objektmenge, wollen wir
/// eine gewisse Reduktion erhalten. Man muss gewisse Dinge mitbringen, aber im Gesamtsystem 
/// kriegt man dadurch mehr zurück.
/// </summary>
public class Timeout
{
	public float startTime;
	public float lengthInSec;
	
	public Timeout(float lengthInSec)
	{
		// Uses scaled game time, so pausing timeScale also pauses the timeout.
		startTime = Time.time;
		this.lengthInSec = lengthInSec;
	}
	
	public float endTime 
	{
		get 
		{
			return startTime + lengthInSec;
		}
		set 
		{
			// Setting endTime keeps startTime and changes the length instead.
			this.lengthInSec = (value - startTime);			
		}
	}

	/// <summary>
	/// Gibt die Prozentualle Verteilung der vergangenen Zeit in einer Normalisierten form zurück. 
	/// 
	/// </summary>
	/// <value>
	/// The percentage.
	/// </value>
	public float percentage
	{
		// Relies on mapIntoRange clamping to 0..1, since finished compares to exactly 1.
		get { return MathHelper.mapIntoRange( Time.time, startTime, endTime, 0, 1); }
	}
		
	/// <summary>
	/// Gibt true zurück, wenn die Zeit um ist ( der [erwartende/gewünschte] Bereichsrand erreicht ), false wenn nicht.
	/// </summary>
	public bool finished
	{
		get 
		{
			return (percentage == 1);
		}
	}

	public void restart()
	{
		// Length is kept, so the same duration runs again from now.
		this.startTime = Time.time;
	}
}
