using UnityEngine;

/// <summary>
/// Speziell erstellte Klasse, die eine Drehung zählt.
/// Benutzt drei RotationCounter für jedes der drei Gelenke in x/y/z.
/// 
/// Es wird gezählt wenn man einmal das komplette Intervall in Schritten der Slots gedreht hat,
/// wird dann wieder ein Counter hochgezählt (getNumberOfCompleted()).
/// 
/// Benutzung: man kann ein bestehendes RotationCounterXYZ rotationCounter putInVector3 geben. 
/// Die drei Slots für die kompletten Drehungen werden dann geupdated.
/// 
/// Bankstand:
/// RotationCounterXYZ rotationCounter = new RotationCounterXYZ(359, 1, 72);
/// rotationCounter.putInVector3(go.eulerAngles);
/// adHocDisplay.stringText += "komplette Drehungen: "+rotationCounter.getNumberOfCompleted();
/// </summary>
public class RotationCounterXYZ
{

    RotationCounter x;
    RotationCounter y;
    RotationCounter z;

    /// <summary>
    /// All three axes share the same interval and slot count.
    /// </summary>
    public RotationCounterXYZ(float min, float max, int slotCount)
    {
        this.x = new RotationCounter(min, max, slotCount);
        this.y = new RotationCounter(min, max, slotCount);
        this.z = new RotationCounter(min, max, slotCount);
    }

    public void reset()
    {
        this.x.reset();
        this.y.reset();
        this.z.reset();
    }

    public void putInVector3(Vector3 eulerRotation)
    {
        this.x.putInNumber(eulerRotation.x);
        this.y.putInNumber(eulerRotation.y);
        this.z.putInNumber(eulerRotation.z);
    }

    /// <summary>
    /// Sum over the axes, so one full turn on each of two axes counts as 2.
    /// </summary>
    public int getNumberOfCompleted()
    {
        return this.x.getNumberOfCompleted() + this.y.getNumberOfCompleted() + this.z.getNumberOfCompleted();
    }

}
