/*
 * Fills the inventory's left panel with count rows for health/armor and ammo loot, and handles
 * clicks on the weapon slots. updateHealthAndAmmo sorts the loot and sends each item to
 * createHealthOrArmorUI or createAndUpdateAmmoUI. Both of those store the row's TextMeshProUGUI in
 * the item's quantityText, so a later call for the same item only rewrites its count. Update moves
 * the object in draggingGO to the mouse while the left button is held. onInventoryPressed finds
 * which weapon slot was clicked from the clicked object's grandparent and calls changeSlot or
 * dropWeapon on the control canvas player.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
public partial class Inventory : MonoBehaviour
{
    [Header("Left Panel")]
    public Transform healthScrollViewContents;
    public Transform ammoScrollViewContents;

    // scrollview prefabs
    public GameObject healthKitScrollViewPrefab;
    public GameObject armorPlateScrollViewPrefab;
    public GameObject bulletBox556ScrollViewPrefab;

    [Header("Dragging")]
    public Transform canvas;
    private GameObject draggingGO;
    void updateHealthAndAmmo(List<lootsListItem> lootList)
    {
        // Sorts into a new list, so the caller's list keeps its order and the Remove below changes
        // only this copy.
        lootList = (from item in lootList orderby item.count ascending select item).ToList();

        // Walks from the highest count down. Only index 0, the smallest count, is tested for the
        // health_armor tag; every other index goes to the ammo rows, index 1 with index 0 and the
        // rest with the default 200. Example: counts 60 (ammo) and 1 (health kit) sort to [1, 60];
        // i = 1 sends the ammo to createAndUpdateAmmoUI(item, 0), then i = 0 builds the health
        // row.
        for (int i = lootList.Count - 1; i >= 0; i--)
        {
            if (i == 0 && lootList[i].item.tag == "health_armor")
            {
                // if item is health or armor and index is 0, create ui and destory object automatically
                createHealthOrArmorUI(lootList[i]);
                // Removing at index 0 cannot disturb the walk because it is the loop's last pass.
                lootList.Remove(lootList[i]);
            }
            else
            {
                // index 1 is always on left
                if (i == 1)
                {
                    createAndUpdateAmmoUI(lootList[i], 0);
                }
                else
                {
                    createAndUpdateAmmoUI(lootList[i]);
                }
            }
        }
    }

    void Update()
    {
        // draggingGO is not assigned in this file; while it is non-null and mouse button 0 is
        // held, its RectTransform follows the mouse every frame.
        if (Input.GetMouseButton(0))
        {
            if (draggingGO != null)
            {
                Debug.Log("I have " + draggingGO.name);
                RectTransform rtrans = draggingGO.GetComponent<RectTransform>();
                Vector2 screenPoint = Input.mousePosition;
                rtrans.position = screenPoint;
            }
        }
    }

    void createAndUpdateAmmoUI(lootsListItem obj, int index = 200)
    {
        // An item that already has a row keeps it and only its count changes, whatever index is
        // passed.
        if (obj.quantityText != null)
        {
            obj.quantityText.text = obj.count.ToString();
            return;
        }

        if (index != 0)
        {
            GameObject go;
            // Default 200 clones the last row under ammoScrollViewContents, so that list must
            // already hold a row to copy.
            if (index == 200)
            {
                go = Instantiate(ammoScrollViewContents.GetChild(ammoScrollViewContents.childCount - 1).gameObject, ammoScrollViewContents);
            }
            else
            {
                // Any other non-zero index clones the row at that index and moves the clone to the
                // top.
                go = Instantiate(ammoScrollViewContents.GetChild(index).gameObject, ammoScrollViewContents);
                go.transform.SetSiblingIndex(0);
            }

            //Image - used as a thumbnail and text button component to check
            var tmp = go.GetComponentInChildren<TextMeshProUGUI>(true);
            tmp.text = obj.count.ToString();
            obj.quantityText = tmp;
        }
        else
        {
            // Index 0 builds a new bullet-box row from the prefab and puts it second in the list.
            var bulletBoxScrollView = Instantiate(bulletBox556ScrollViewPrefab, ammoScrollViewContents);
            bulletBoxScrollView.transform.SetSiblingIndex(1);
            //Image - used as a thumbnail and text button component to check
            var tmp = bulletBoxScrollView.GetComponentInChildren<TextMeshProUGUI>(true);
            tmp.text = obj.count.ToString();
            obj.quantityText = tmp;
        }

    }

    void createHealthOrArmorUI(lootsListItem obj)
    {
        if (obj.quantityText != null)
        {
            // Health and armor rows show the count after "/x", e.g. /x1 for one kit; ammo rows
            // show the bare number.
            obj.quantityText.text = "/x" + obj.count.ToString();
            return;
        }

        GameObject scrollView;

        //Image - used as a thumbnail and text button component to check
        if (obj.item == healthKitItem.Instance.healthKitPickupItem)
        {
            scrollView = Instantiate(healthKitScrollViewPrefab, healthScrollViewContents);
        }
        else
        {
            scrollView = Instantiate(armorPlateScrollViewPrefab, healthScrollViewContents);
        }

        var tmp = scrollView.GetComponentInChildren<TextMeshProUGUI>(true);
        tmp.text = "/x" + obj.count.ToString();
        obj.quantityText = tmp;
    }

    public void onInventoryPressed(PointerEventData data)
    {
        // The weapon icon sits in weaponN under weaponNHolder, so its grandparent is the holder,
        // which is weapon1.parent or weapon2.parent. Left click selects that slot, right click
        // drops its weapon, and any other button logs an error.
        if (data.pointerClick.transform.parent.parent == weapon1.parent)
        {
            Debug.Log(data.pointerClick.name);
            if (data.button == PointerEventData.InputButton.Left)
            {
                // show player's loots
                FindObjectOfType<ControlCanvas>().player.changeSlot(1);

            }
            else if (data.button == PointerEventData.InputButton.Right)
            {
                FindObjectOfType<ControlCanvas>().player.dropWeapon(1);
            }
            else
            {
                Debug.LogError("Not built");
            }
        }
        else if (data.pointerClick.transform.parent.parent == weapon2.parent)
        {
            Debug.Log(data.pointerClick.name);
            if (data.button == PointerEventData.InputButton.Left)
            {
                // show player's loots
                FindObjectOfType<ControlCanvas>().player.changeSlot(2);

            }
            else if (data.button == PointerEventData.InputButton.Right)
            {
                FindObjectOfType<ControlCanvas>().player.dropWeapon(2);
            }
            else
            {
                Debug.LogError("Not built");
            }
        }
        else
        {

            // A click outside both weapon holders only logs the clicked name; left and right
            // buttons do nothing more.
            Debug.Log(data.pointerClick.name);
            if (data.button == PointerEventData.InputButton.Left)
            {
                // show player's loots
                return;
            }
            else if (data.button == PointerEventData.InputButton.Right)
            {
                return;
            }
            else
            {
                Debug.LogError("Not built");
            }
        }
    }
}
