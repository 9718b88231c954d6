using System;
using UnityEngine;

/// <summary>
/// Speziell erstellte Klasse, die eine Drehung zählt.
/// Man kann das Intervall definieren und in welche Slots man die aktuelle Drehung reinschreiben will.
/// 
/// Es wird bei der Drehung um ein einzelnes Gelenk ausgelegt. Fürr/x oder r/y oder r/z. Es gibt ein einzelne RotationCounterXYZ für
/// Drehungen, bei denen man die x,y,z Position kriegt.
/// 
/// Die einzelnen Slots sind, je nach dem wie das Intervall ist, mal mehr oder weniger groß.
/// 
/// Praktisches Beispiel: im Bankstandscript mit RotationCounter(359,1,72)
/// </summary>
public class RotationCounter
{
    float min;
    float max;

    int slotCount;
    Boolean[] slots;

    int completed;

    public RotationCounter(float min, float max, int slotCount)
    {
        this.min = min;
        this.max = max;
        this.slotCount = slotCount;

        this.slots = new Boolean[slotCount];

        this.completed = 0;

        clearSlots();
    }

    public void reset()
    {
        clearSlots();
        this.completed = 0;
    }

    void clearSlots()
    {
        for (int i = 0; i < slotCount; i++)
        {
            this.slots[i] = false;
        }
    }


    int countTrueSlots()
    {
        int counter = 0;

        for (int i = 0; i < slotCount; i++)
        {
            if (slots[i])
                counter++;
        }

        return counter;
    }

    /// <summary>
    /// Values between min and max map to slots 0..slotCount-1, e.g. min 359, max 1, 72 slots: x 180
    /// maps to about slot 35.
    /// </summary>
    int calculateSlotsFromNumber(float x)
    {
        // wir mappen die eingabe so um, dass die möglichen Werte von 0 bis slotCount-1 gehen
        float mapped = MathHelper.mapIntoRange(x, min, max, 0, slotCount - 1);

        // rounden
        return (int)Math.Round(mapped);
    }

    /// <summary>
    /// Out-of-range input can round to a slot outside the array, so callers must pass values inside
    /// the interval.
    /// </summary>
    public void putInNumber(float x)
    {
        int slot = calculateSlotsFromNumber(x);
        this.slots[slot] = true;
        checkForSlotsComplete();
    }

    /// <summary>
    /// One completion is counted only once every slot has been hit at least once since the last
    /// clear; order does not matter.
    /// </summary>
    void checkForSlotsComplete()
    {
        if (this.countTrueSlots() == slotCount)
        {
            this.completed++;
            this.clearSlots();
        }
    }


    /// <summary>
    /// Kept across completions; only reset() sets it back to zero.
    /// </summary>
    public int getNumberOfCompleted()
    {
        return this.completed;
    }

}
