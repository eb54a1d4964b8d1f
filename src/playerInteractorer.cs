/*
 * Each frame, sweeps a sphere around the player for item and weapon pickups and mirrors them into
 * a loot panel on the control canvas. Each row button in the panel collects its entry. Rows list
 * weapons first, then loots, and a button's index maps back into the two lists by that order, so
 * collectLoot and updateLootPanel must agree on it. A toggle button hides the panel without
 * stopping the scan.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.AI;
using UnityEngine.UI;

[System.Serializable]
public class weaponsListItem
{
    public GunData gun;
    public weaponsListItem(GunData _gun)
    {
        gun = _gun;
    }
}
[RequireComponent(typeof(Collider))]
public class playerInteractorer : MonoBehaviour
{
    public PlayerController player;
    public Color gizmoColor = Color.magenta;
    public float checkRadius = 1f;
    public Vector3 offset;
    public LayerMask mask;
    /// <summary>
    /// Rebuilt on every Update, so a button click indexes into the latest scan.
    /// </summary>
    List<pickupObject> lootsAround = new List<pickupObject>();
    List<weaponPickup> weaponsAround = new List<weaponPickup>();

    [Header("LOOTS UX")]
    private GameObject lootPanelToggleBtn;
    private RectTransform lootPanel;
    /// <summary>
    /// When false the panel stays hidden even with loot nearby.
    /// </summary>
    bool showPanel = true;

    // Start is called before the first frame update
    void Start()
    {
        ControlCanvas ctrlCanvas = FindObjectOfType<ControlCanvas>();
        lootPanel = ctrlCanvas.lootPanel;
        lootPanelToggleBtn = ctrlCanvas.lootPanelToggler;
        lootPanelToggleBtn.GetComponent<Button>().onClick.AddListener(togglePanel);
        // Every row button under the panel's first child gets a listener carrying its own row
        // index.
        for (int i = 0; i < lootPanel.GetChild(0).GetComponentsInChildren<Button>().Length; i++)
        {
            Button b = lootPanel.GetChild(0).GetComponentsInChildren<Button>()[i];
            // Copying i into j gives each closure its own index; capturing the for variable
            // directly would make every button use its final value.
            int j = i;
            b.onClick.AddListener(() => { collectLoot(j); });
        }

    }
    void collectLoot(int id)
    {
        // Rows after the weapons are loots: with 2 weapons, row 3 is lootsAround[1].
        if (id > weaponsAround.Count - 1)
        {
            player.pickupLoot(lootsAround[id - weaponsAround.Count].item, lootsAround[id - weaponsAround.Count].count);
            AudioSource.PlayClipAtPoint(lootsAround[id - weaponsAround.Count].item.pickupSFX, transform.position);
            Destroy(lootsAround[id - weaponsAround.Count].gameObject);
        }
        else
        {
            AudioSource.PlayClipAtPoint(weaponsAround[id].gun.pickupSFX, transform.position);
            player.pickupWeapon(weaponsAround[id].gun);

            // Weapon pickups are removed through the player's CmdRequestDestroy, while loot above
            // is destroyed locally.
            player.CmdRequestDestroy(weaponsAround[id].gameObject);



        }






    }
    // Update is called once per frame
    void Update()
    {
        // Casts upward from the offset origin for a distance of checkRadius with the same radius,
        // covering a capsule from the origin up to checkRadius above it, and hits only layers in
        // mask.
        RaycastHit[] hits = Physics.SphereCastAll(new Ray(transform.position + offset, Vector3.up), checkRadius, checkRadius, mask);
        lootsAround = new List<pickupObject>();
        weaponsAround = new List<weaponPickup>();

        for (int i = 0; i < hits.Length; i++)
        {
            // An object carrying both components is added to both lists.
            if (hits[i].transform.GetComponent<pickupObject>() != null)
            {
                pickupObject p = hits[i].transform.GetComponent<pickupObject>();
                lootsAround.Add(p);
            }
            if (hits[i].transform.GetComponent<weaponPickup>() != null)
            {
                weaponPickup p = hits[i].transform.GetComponent<weaponPickup>();
                weaponsAround.Add(p);
            }
        }

        updateLootPanel(lootsAround, weaponsAround);




    }
    public void updateLootPanel(List<pickupObject> loots, List<weaponPickup> weapons)
    {
        // The toggle button shows whenever anything is nearby, even while the panel itself is
        // hidden.
        lootPanelToggleBtn.SetActive(loots.Count > 0 || weapons.Count > 0);
        if (showPanel)
        {
            if (loots.Count > 0 || weapons.Count > 0)
            {
                lootPanel.gameObject.SetActive(true);
                // Height is 40 plus 120 per row, so 1 weapon and 2 loots give 400.
                lootPanel.sizeDelta = new Vector2(lootPanel.sizeDelta.x, 40 + 120 * (loots.Count + weapons.Count));
                for (int i = 0; i < weapons.Count; i++)
                {
                    // Rows are existing children of the panel's first child, reused in order, so
                    // item i fills row i.
                    GameObject obj = lootPanel.GetChild(0).GetChild(i).gameObject;
                    obj.SetActive(true);
                    obj.transform.GetChild(0).GetComponent<Image>().sprite = weapons[i].gun.UIimg;
                    obj.transform.GetChild(1).GetComponent<Text>().text = weapons[i].gun.Name;
                    // Weapons show no quantity.
                    obj.transform.GetChild(2).GetComponent<Text>().text = "";

                }
                for (int i = weapons.Count; i < loots.Count + weapons.Count; i++)
                {
                    GameObject obj = lootPanel.GetChild(0).GetChild(i).gameObject;
                    obj.SetActive(true);
                    obj.transform.GetChild(0).GetComponent<Image>().sprite = loots[i - weapons.Count].item.imgToShow;
                    obj.transform.GetChild(1).GetComponent<Text>().text = loots[i - weapons.Count].item.name;
                    obj.transform.GetChild(2).GetComponent<Text>().text = loots[i - weapons.Count].count.ToString();
                }
                // Rows beyond the current item count are hidden so entries from an earlier scan do
                // not stay visible.
                for (int i = (loots.Count + weapons.Count); i < lootPanel.GetChild(0).childCount; i++)
                {
                    lootPanel.GetChild(0).GetChild(i).gameObject.SetActive(false);
                }
            }
            else
                lootPanel.gameObject.SetActive(false);
        }
        else
            lootPanel.gameObject.SetActive(false);

    }
    void togglePanel()
    {
        showPanel = !showPanel;
    }
    void OnDrawGizmos()
    {
        Gizmos.color = gizmoColor;
        // Draws the cast's starting sphere in the editor.
        Gizmos.DrawWireSphere(transform.position + offset, checkRadius);
    }

}
