/*
 * Plain data for loot: a world pickup carrying an item and a count, and a list entry pairing these
 * with a quantity text.
 */
using Mirror;
using UnityEngine;
[System.Serializable]
public class lootsListItem
{
    public PickupItem item;
    public int count;
    public TMPro.TextMeshProUGUI quantityText;
    public lootsListItem(PickupItem _item, int _count)
    {
        item = _item;
        count = _count;
    }
}
public class pickupObject : MonoBehaviour
{
    public PickupItem item;
    public int count = 1;






}
