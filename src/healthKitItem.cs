/*
 * Publishes the last-awakened instance statically, exposing the health kit PickupItem.
 */
using UnityEngine;

public class healthKitItem : MonoBehaviour
{
    public static healthKitItem Instance;
    public PickupItem healthKitPickupItem;

    void Awake()
    {
        Instance = this;
    }
}
