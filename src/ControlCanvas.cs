/*
 * Bridges the on-screen UI and the local player: Update locates the PlayerController whose
 * isLocalPlayer is set, button handlers forward presses to it, and the player side can push
 * health, weapon-slot highlights and gun-control visibility back into the UI elements held here.
 */
using UnityEngine.UI;
using UnityEngine;

public class ControlCanvas : MonoBehaviour
{

    public PlayerController player;
    public Text debugTxt;
    public GameObject lootPanelToggler;
    public GameObject[] gunControls;

    public GameObject weaponSlot1Selected;
    public GameObject weaponSlot2Selected;

    public Image weapon1Img;
    public Image weapon2Img;
    public Image healthBar;
    public RectTransform lootPanel;
    public Inventory inventory;

    void Update()
    {
        // Searches every frame until a local player is found; the forwarding methods below depend
        // on player having been set by then.
        if (player == null)
        {
            PlayerController[] players = FindObjectsOfType<PlayerController>();
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i].isLocalPlayer)
                {
                    player = players[i];
                    break;
                }
            }
        }
    }

    public void updateHealth(float health)
    {
        // Fill is health over 100, so 65 gives 0.65; the tint steps at 80 and 50: 65 is above 50
        // but not above 80 and gets pale yellow, while 50 or less gets red.
        healthBar.fillAmount = health / 100f;

        if (health > 80)
        {
            healthBar.color = Color.white;
        }
        else if (health > 50)
        {
            healthBar.color = new Color32(255, 255, 170, 255);
        }
        else
        {
            healthBar.color = new Color32(255, 110, 110, 255);
        }
    }

    public void selectWeaponSlot1()
    {
        // At most one slot highlight is shown at a time; clearSelectedWeapon hides both.
        weaponSlot1Selected.SetActive(true);
        weaponSlot2Selected.SetActive(false);
    }

    public void selectWeaponSlot2()
    {
        weaponSlot1Selected.SetActive(false);
        weaponSlot2Selected.SetActive(true);
    }

    public void clearSelectedWeapon()
    {
        weaponSlot1Selected.SetActive(false);
        weaponSlot2Selected.SetActive(false);
    }

    public void toggleGunControls(bool value)
    {
        foreach (GameObject go in gunControls)
        {
            go.SetActive(value);
        }
    }

    public void jump()
    {
        player.jump();
    }

    //Cam & Weapon
    public void onAimBtnClicked()
    {
        player.aimBtnClicked();
    }

    public void onShootBtnClicked()
    {
        player.shootBtnClicked();
    }

    public void onShootBtnUp()
    {
        player.shootBtnUp();
    }

    public void reload()
    {
        player.reload();
    }

    public void crouch()
    {
        player.toggleCrouch();
    }

    public void changeSlot(int id)
    {
        player.changeSlot(id);
    }

}
