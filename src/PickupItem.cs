/*
 * Describes a loot item as an asset: prefab, icon, pickup sound, display name, usable flag and
 * tag.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/LootItem", order = 1)]
public class PickupItem : ScriptableObject
{
    public GameObject lootPrefab;
    public Sprite imgToShow;
    public AudioClip pickupSFX;
    public string name;
    public bool usable;
    public string tag;
}
