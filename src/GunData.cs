/*
 * Defines a gun as an asset made from the ScriptableObjects/Gun menu: sprites, sounds, ammo item,
 * magazine size, fire rate and damage, with range defaulting to 300 and recoil to 1 vertical, 2
 * horizontal.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Gun", menuName = "ScriptableObjects/Gun", order = 1)]
public class GunData : ScriptableObject
{
    public Sprite flatIcon;
    public Sprite UIimg;
    public Sprite inventoryIcon;
    public int gunId;
    public string Name;
    public PickupItem ammoType;
    public int roundsPerMag;
    public float fireRate;
    public AudioClip fireSFX;
    public AudioClip pickupSFX;
    public AnimationType animType;
    public GameObject lootPrefab;
    public float shootingRange = 300;
    public float damage;
    public float verticalRecoil = 1f;
    public float horizontalRecoil = 2f;
}
