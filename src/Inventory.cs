/*
 * Drives the inventory panel: Start binds each child button under itemsParent to select its own
 * index, updateInventory writes a loot list into those buttons, and updateSelectedInventoryItem
 * tints the chosen row and enables the use button from the matching entry. lootList keeps only the
 * entries actually shown, so button index and lootList index line up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class Inventory : MonoBehaviour
{

    public float heightPerItem = 120;
    public float paddingsHeight = 40;

    List<lootsListItem> lootList;

    public GameObject inventory;
    public RectTransform itemsParent;
    public Button[] items;
    public int selectedItemIndex;
    public Transform weapon1;
    public Transform weapon2;

    public Button inventory_use_btn;
    public Button inventory_drop_btn;
    public Button weapon1_drop_btn;
    public Button weapon2_drop_btn;


    void Start()
    {
        lootList = new List<lootsListItem>();
        items = itemsParent.GetComponentsInChildren<Button>();
        for (int i = 0; i < items.Length; i++)
        {
            // Copying i into id gives each listener its own index; the lambda would otherwise
            // capture the shared loop variable.
            int id = i;
            items[id].onClick.AddListener(() =>
            {
                setSelectedItemIndex(id);
            });
        }
        updateSelectedInventoryItem();
        // The panel starts hidden; toggle flips it.
        gameObject.SetActive(false);
    }


    public void updateInventory(List<lootsListItem> list)
    {
        updateHealthAndAmmo(list);
        // lootList is rebuilt before the capacity check, so an oversized list leaves it empty and
        // the buttons unchanged.
        lootList = new List<lootsListItem>();

        if (items.Length < list.Count)
        {
            Debug.LogError("Not enough listItems in inventory to show!!!");
            return;
        }

        int listCount = 0;
        for (int i = 0; i < list.Count; i++)
        {
            // Entries that are null, have no item, or have a count of zero or less are skipped and
            // take no button, so listCount counts only shown rows.
            if (list[i] != null)
            {
                if (list[i].item != null)
                {
                    if (list[i].count > 0)
                    {
                        items[listCount].gameObject.SetActive(true);
                        items[listCount].transform.GetChild(0).GetComponent<Image>().sprite = list[i].item.imgToShow;
                        items[listCount].transform.GetChild(1).GetComponent<Text>().text = list[i].item.name;
                        items[listCount].transform.GetChild(2).GetComponent<Text>().text = list[i].count.ToString();
                        lootList.Add(list[i]);
                        listCount++;
                    }
                }
            }
        }

        inventory_drop_btn.interactable = listCount > 0;
        // Content height grows with the rows shown: two rows give 40 + 120 * 2 = 280.
        itemsParent.sizeDelta = new Vector2(itemsParent.sizeDelta.x, paddingsHeight + heightPerItem * listCount);
        for (int i = listCount; i < items.Length; i++)
        {
            items[i].gameObject.SetActive(false);
        }
    }

    public void setSelectedItemIndex(int id)
    {
        selectedItemIndex = id;
        updateSelectedInventoryItem();
    }

    public void updateSelectedInventoryItem()
    {
        foreach (Button b in items)
        {
            b.GetComponent<Image>().color = new Color(1, 1, 1);
        }
        items[selectedItemIndex].GetComponent<Image>().color = new Color(0.7f, 0.7f, 0.7f);

        // The catch covers a selected row with no lootList entry, such as when fewer items are
        // shown, leaving use disabled.
        try
        { 
            inventory_use_btn.interactable = lootList[selectedItemIndex].item.usable;    
        }
        catch
        {
            inventory_use_btn.interactable = false;
        }
    }

    public void toggle()
    {
        gameObject.SetActive(!gameObject.activeSelf);
    }


}
