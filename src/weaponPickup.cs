/*
 * Marks a world object as a weapon pickup carrying its GunData.
 */
using UnityEngine;

public class weaponPickup : MonoBehaviour
{
    public GunData gun;
}
