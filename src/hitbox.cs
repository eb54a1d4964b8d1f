/*
 * Tags a collider with a body region and maps each region to a fixed damage value, from 80 for the
 * head down to 15 for forearms and forelegs.
 */
using UnityEngine;

public class hitbox : MonoBehaviour
{
    public hitBoxType type;

    public enum hitBoxType
    {
        Head, Body, Arm, Forearm, Leg, Foreleg

    }
    /// <summary>
    /// Static so damage can be looked up from a type alone; the default 10 covers any integer cast
    /// to the enum outside its declared members.
    /// </summary>
    public static int getDamage(hitBoxType type)
    {
        switch (type)
        {
            case hitBoxType.Head:
                return 80;
            case hitBoxType.Body:
                return 30;
            case hitBoxType.Arm:
                return 20;
            case hitBoxType.Forearm:
                return 15;
            case hitBoxType.Leg:
                return 20;
            case hitBoxType.Foreleg:
                return 15;
            default:
                return 10;
        }

    }
}
