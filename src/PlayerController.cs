/*
 * Runs a networked third-person player whose owning client, on each FixedUpdate, reads touch or
 * keyboard input, senses walls ahead, handles climbing, refreshes the weapon HUD, aims, fires,
 * reloads and then moves the CharacterController. Weapon slots, the held slot and ammo counts live
 * on the local client. Changes to the animator controller, visible weapons, slot number and fire
 * effects go to the server through Commands and reach other clients through ClientRpcs that skip
 * the local player, which has already applied them. Hits come from a raycast through the screen
 * centre, and the server checks range before applying damage. Start must first find the canvas,
 * cameras and inventory that later methods use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Cinemachine;
using Mirror;

public class PlayerController : NetworkBehaviour
{
    // network ---------------------------------------
    [Header("Network")]
    [SyncVar] public string p_name;
    /// <summary>
    /// Lowered only by damage, which runs on the server. As a SyncVar it reaches clients, and the
    /// local player's FixedUpdate shows it on the canvas.
    /// </summary>
    [SyncVar] public float health;


    // movement ---------------------------------------
    public joystick movementJoystick;
    public CharacterController controller;
    public Transform cam;
    /// <summary>
    /// aimToggle keeps exactly one of these two enabled. While aiming, FixedUpdate copies the
    /// normal camera's axes into the aim camera, so switching cameras does not change the view
    /// direction.
    /// </summary>
    public CinemachineFreeLook cineCam;
    public CinemachineFreeLook aimCam;
    public Transform normalCamFollow;
    public Transform aimCamFollow;
    /// <summary>
    /// Both cameras follow this while a wall climb plays. wallClimb switches them back to
    /// normalCamFollow once the climb passes wallClimbAnimationTime.
    /// </summary>
    public Transform rootMotionCamFollow;
    [Header("Movement")]
    public float speed = 6f;
    public float jumpSpeed = 10f;
    /// <summary>
    /// Set by the jump button and cleared by move in its next jump branch, whether or not the
    /// player was grounded, so a press while airborne is dropped.
    /// </summary>
    public bool jumped;
    public float turnSmoothTime = 0.1f;
    /// <summary>
    /// Velocity state for SmoothDampAngle, shared by the moving, idle and airborne turning branches
    /// in move.
    /// </summary>
    float turnSmoothVelocity;
    public GameObject blobShadow;
    /// <summary>
    /// Only y is changed here, and it acts as vertical velocity. It is -1 when a jump starts on a
    /// wall, jumpSpeed for a normal jump, and it falls by 9.8 per second while not grounded.
    /// </summary>
    [HideInInspector] public Vector3 moveDirection = Vector3.zero;

    // extra movement ---------------------------------------
    public Vector3 movingVector;

    // crouching ---------------------------------------
    public Vector3 crouchCamOffset;

    // shooting ---------------------------------------
    [Header("Shooting")]

    public bool aiming;
    public bool shooting;
    public Transform aimSpine;
    public float maxDist = 2.0f;

    // weapons ---------------------------------------
    [Header("Weapons")]
    public LayerMask weaponMask;
    /// <summary>
    /// Every weapon object on this player, indexed by localId. CmdFire, RpcFire and the
    /// active-weapon flag arrays send these indices, so the order must be the same on every copy of
    /// the player.
    /// </summary>
    public weapon[] weapons;
    /// <summary>
    /// 0 means empty hands, 1 means slot1 and 2 means slot2. The value is copied to the server
    /// through CmdUpdateSlotNumber.
    /// </summary>
    public int curSlotNumber;
    /// <summary>
    /// References into weapons found by findWeaponObject, or null when the slot is empty.
    /// </summary>
    public weapon slot1, slot2;
    public crosshair m_crosshair;
    /// <summary>
    /// Multiplies walking speed whenever move counts the player as in action (aiming, shooting,
    /// reloading, changing gun, crouched or picking up).
    /// </summary>
    public float aimingSpeedMultiplier = 0.5f;
    /// <summary>
    /// Local positions where a stowed gun's back model is placed.
    /// </summary>
    public Transform weaponSlot1Position, weaponSlot2Position;

    // loots ---------------------------------------
    public List<lootsListItem> lootList = new List<lootsListItem>();
    [Header("Loots")]
    public Inventory inventory;

    // ui ---------------------------------------
    [Header("Weapon UI")]
    public Image weapon1Img, weapon2Img;


    // animation ---------------------------------------
    [Header("Animations")]
    public AvatarMask legsMask;
    public Animator anim;
    /// <summary>
    /// Controller ids 0 (emptyHand) and 1 (rifle) are what the animator sync Command and ClientRpc
    /// carry.
    /// </summary>
    public AnimatorOverrideController emptyHand;
    public AnimatorOverrideController rifle;

    // Special Position ---------------------------------------
    [Header("Special Positions")]
    public float wallClimbAnimationTime = 0.7f;
    public Vector2 wallClimbPositionDiffer = new Vector2(1, 2);
    /// <summary>
    /// Vertical offset added to the player's position both when a climb starts and when it ends.
    /// </summary>
    public float heightDiffer = 0.2f;
    /// <summary>
    /// Hips position recorded on each step before the climb threshold. The last recorded value
    /// becomes the player's position after the climb.
    /// </summary>
    private Vector3 lastHipsPos = Vector3.zero;

    //  Front Sensor ---------------------------------------
    [Header("Front Sensor")]
    public Transform sensingObject;

    // SFX ---------------------------------------
    [Header("SFX")]
    public AudioClip[] footsteps;
    public Transform hips;

    // monitor
    [Header("Monitor")]
    public Vector3 eulerAngles;
    /// <summary>
    /// Set by the reload button, or by shoot when the magazine is empty and reserve ammo exists.
    /// shoot clears it once the Reloading animation passes 80%.
    /// </summary>
    public bool reloading;

    /// <summary>
    /// Reread from the base layer's state at the end of each wallClimb call. move is skipped while
    /// this is true.
    /// </summary>
    bool climbingWall;
    /// <summary>
    /// Makes the end-of-climb repositioning run only once per climb.
    /// </summary>
    bool climbFinished;
    /// <summary>
    /// Mirrors whether upper-body layer 1 is in the Pickup state. While true it blocks firing.
    /// </summary>
    bool pickingLoot;

    /// <summary>
    /// Only assigned on the local player. FixedUpdate, which uses it, returns early on other
    /// copies.
    /// </summary>
    ControlCanvas _cc;
    /// <summary>
    /// Camera follow positions captured in Start, before any crouch offset is added.
    /// </summary>
    Vector3 normalTargetDef;
    Vector3 aimTargetDef;
    /// <summary>
    /// Raw input vector from the last grounded move. FixedUpdate reads it before move runs, so the
    /// crosshair uses the previous step's input.
    /// </summary>
    Vector3 direction;
    bool crouched;
    /// <summary>
    /// True while the DrawGun animation plays. It blocks firing and is the only state in which the
    /// changeWeapon animation event switches the slot.
    /// </summary>
    bool changingGun;
    /// <summary>
    /// Slot that changeWeapon switches to when the draw animation's event fires.
    /// </summary>
    int nextGun;


    #region start functions

    /// <summary>
    /// Gun ids and the delayed animator run on every copy, while everything after the isLocalPlayer
    /// check only runs for the owner. The order matters: canvas, cameras and inventory are found
    /// before updateActiveGun and the inventory calls that use them.
    /// </summary>
    public void Start()
    {
        // Ids are assigned on every copy so that an index sent over the network means the same
        // weapon on all machines.
        giveLocalGunIds();
        StartCoroutine(startAnimator());

        if (!isLocalPlayer)
        {
            // Remote copies disable their interactor component and skip the rest of the setup.
            gameObject.GetComponentInChildren<playerInteractorer>().enabled = false;
            return;
        }

        _cc = FindObjectOfType<ControlCanvas>();

        // Sends the stored username to the server, and the p_name SyncVar then carries it to all
        // clients.
        CmdUpdateName(PlayerPrefs.GetString("username"));

        normalTargetDef = normalCamFollow.localPosition;
        aimTargetDef = aimCamFollow.localPosition;

        Application.targetFrameRate = 60;

        if (movementJoystick == null)
        {
            movementJoystick = FindObjectOfType<joystick>();
        }

        cam = Camera.main.transform;

        // Scene cameras are looked up by object name only when not assigned in the inspector, then
        // pointed at this player's follow targets.
        if (cineCam == null)
        {
            cineCam = GameObject.Find("playerNormalCamera").GetComponent<CinemachineFreeLook>();
            cineCam.Follow = normalCamFollow;
            cineCam.LookAt = normalCamFollow;
        }

        if (aimCam == null)
        {
            aimCam = GameObject.Find("playerAimCamera").GetComponent<CinemachineFreeLook>();
            aimCam.Follow = aimCamFollow;
            aimCam.LookAt = aimCamFollow;
        }

        weapon1Img = _cc.weapon1Img;
        weapon2Img = _cc.weapon2Img;
        m_crosshair = FindObjectOfType<crosshair>();

        // The owner starts empty-handed locally, and the Command tells the server and the other
        // clients to match.
        anim.runtimeAnimatorController = emptyHand;
        // sync new player with active weapons
        CmdUpdateAnimatorRuntimeController(0);

        // With no gun held this hides every weapon and broadcasts the resulting active flags.
        updateActiveGun();

        lootList = new List<lootsListItem>();

        inventory = _cc.inventory;

        // Each lambda captures its own slot id, so the first button drops slot 1 and the second
        // drops slot 2.
        inventory.weapon1_drop_btn.onClick.AddListener(() => dropWeapon(1));
        inventory.weapon2_drop_btn.onClick.AddListener(() => dropWeapon(2));

        inventory.updateInventory(lootList);

    }

    private void giveLocalGunIds()
    {
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i].localId = i;
        }
    }

    IEnumerator startAnimator()
    {
        // NetworkAnimator is enabled one second after Start rather than immediately.
        yield return new WaitForSeconds(1);
        GetComponent<NetworkAnimator>().enabled = true;
    }


    // network functions ----------------------------
    [Command]
    public void CmdUpdateName(string _pname)
    {
        p_name = _pname;
        // Runs on the server. The log reports how many connections the server currently holds.
        Debug.Log("New player " + NetworkServer.connections.Count);
    }

    [Command]
    public void CmdUpdateAnimatorRuntimeController(int id)
    {
        // An id other than 0 or 1 leaves the server's controller unchanged but is still forwarded
        // to the clients.
        if (id == 0)
        {
            anim.runtimeAnimatorController = emptyHand;
        }
        else if (id == 1)
        {
            anim.runtimeAnimatorController = rifle;
        }
        RpcUpdateAnimatorRuntimeController(id);

    }

    // this one updates for other players
    [ClientRpc]
    public void RpcUpdateAnimatorRuntimeController(int id)
    {
        // The owner set its controller before sending the Command, so it ignores the echo.
        if (isLocalPlayer) return;

        if (id == 0)
        {
            anim.runtimeAnimatorController = emptyHand;
        }
        else if (id == 1)
        {
            anim.runtimeAnimatorController = rifle;
        }
    }

    [Command]
    public void CmdFire(int localGunId, bool trueHit, bool playerHit, Vector3 hitPoint, Vector3 hitNormal)
    {
        // The server plays the effect on its own copy, then the ClientRpc repeats it on clients
        // other than the shooter, who already played it in shoot.
        weapons[localGunId].FireFx(trueHit, playerHit, hitPoint, hitNormal);
        RpcFire(localGunId, trueHit, playerHit, hitPoint, hitNormal);
    }

    [ClientRpc]
    public void RpcFire(int localGunId, bool trueHit, bool playerHit, Vector3 hitPoint, Vector3 hitNormal)
    {
        if (isLocalPlayer) return;
        weapons[localGunId].FireFx(trueHit, playerHit, hitPoint, hitNormal);
    }

    [Command]
    public void CmdPingShotPlayer(uint netID, hitbox.hitBoxType type)
    {
        // the server takes the damage from the hitbox struck, and only for a player within the drawn gun's range
        NetworkIdentity target = getNetworkIdentity(netID);
        weapon gun = GetComponentInChildren<weapon>();
        // Returns without damage for an unknown netId, a target with no PlayerController, no
        // active child weapon, or a distance beyond the gun's range. For example, a range of 100
        // against a target 120 away is rejected. GetComponentInChildren skips inactive objects by
        // default, so it finds the weapon left active by CmdUpdateActiveWeapon.
        if (target == null || target.GetComponent<PlayerController>() == null || gun == null || Vector3.Distance(transform.position, target.transform.position) > gun.gunData.shootingRange) return;
        target.GetComponent<PlayerController>().damage(hitbox.getDamage(type));
    }


    public void damage(int amount)
    {
        // Runs on the server. For example, 100 health hit for 30 becomes 70 and is then synced to
        // clients.
        health -= amount;
    }

    /// <summary>
    /// Called every FixedUpdate for the owner. Inventory slots are read by child index: 0 is the
    /// icon, 1 is the name and 2 is the drop button.
    /// </summary>
    private void updateGunUI()
    {
        // for visually good part
        if (slot1 == null)
        {
            // An empty slot's HUD icon is faded to near-zero alpha rather than disabled, and its
            // text is cleared.
            weapon1Img.color = new Color(weapon1Img.color.r, weapon1Img.color.g, weapon1Img.color.b, 0.001f);
            weapon1Img.GetComponentInChildren<Text>().text = "";
            inventory.weapon1.GetChild(0).GetComponent<Image>().enabled = false;
            inventory.weapon1.GetChild(1).GetComponent<Text>().text = "";
            inventory.weapon1.GetChild(2).GetComponent<Button>().interactable = false;
        }
        else
        {
            weapon1Img.color = new Color(weapon1Img.color.r, weapon1Img.color.g, weapon1Img.color.b, 1);
            weapon1Img.sprite = slot1.gunData.flatIcon;
            // Shows "magazine  /reserve", for example "12  /60". getLootQuantity also refreshes
            // the inventory display as a side effect.
            weapon1Img.GetComponentInChildren<Text>().text = slot1.roundsInMag + "  /" + getLootQuantity(slot1.gunData.ammoType);
            // Replaces the colour set above: white while rounds remain and red when the magazine
            // is empty.
            weapon1Img.color = slot1.roundsInMag > 0 ? Color.white : Color.red;

            // also update inventory gun display
            inventory.weapon1.GetChild(0).GetComponent<Image>().enabled = true;
            inventory.weapon1.GetChild(0).GetComponent<Image>().sprite = slot1.gunData.inventoryIcon;
            inventory.weapon1.GetChild(1).GetComponent<Text>().text = slot1.gunData.Name;
            inventory.weapon1.GetChild(2).GetComponent<Button>().interactable = true;
        }

        if (slot2 == null)
        {
            // Same empty-slot handling as slot 1, applied to the second HUD icon and inventory
            // row.
            weapon2Img.color = new Color(weapon2Img.color.r, weapon2Img.color.g, weapon2Img.color.b, 0.001f);
            weapon2Img.GetComponentInChildren<Text>().text = "";
            inventory.weapon2.GetChild(0).GetComponent<Image>().enabled = false;
            inventory.weapon2.GetChild(1).GetComponent<Text>().text = "";
            inventory.weapon2.GetChild(2).GetComponent<Button>().interactable = false;
        }
        else
        {
            weapon2Img.color = new Color(weapon2Img.color.r, weapon2Img.color.g, weapon2Img.color.b, 1);
            weapon2Img.sprite = slot2.gunData.flatIcon;
            // Same "magazine  /reserve" text as slot 1, using slot2's ammo type.
            weapon2Img.GetComponentInChildren<Text>().text = slot2.roundsInMag + "  /" + getLootQuantity(slot2.gunData.ammoType);
            weapon2Img.color = slot2.roundsInMag > 0 ? Color.white : Color.red;

            // also update inventory gun display
            inventory.weapon2.GetChild(0).GetComponent<Image>().enabled = true;
            inventory.weapon2.GetChild(0).GetComponent<Image>().sprite = slot2.gunData.inventoryIcon;
            inventory.weapon2.GetChild(1).GetComponent<Text>().text = slot2.gunData.Name;
            inventory.weapon2.GetChild(2).GetComponent<Button>().interactable = true;
        }
    }

    [Command]
    public void CmdUpdateActiveWeapon(bool[] _weapons, bool[] weaponsInBack)
    {
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i].gameObject.SetActive(_weapons[i]);
            weapons[i].weaponInBack.gameObject.SetActive(weaponsInBack[i]);
        }
        RpcUpdateActiveWeapon(_weapons, weaponsInBack);
    }

    [ClientRpc]
    public void RpcUpdateActiveWeapon(bool[] _weapons, bool[] weaponsInBack)
    {
        // we already changed weapon on local client
        if (isLocalPlayer) return;

        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i].gameObject.SetActive(_weapons[i]);
            weapons[i].weaponInBack.gameObject.SetActive(weaponsInBack[i]);
        }
    }

    [ClientRpc]
    public void RpcRequestUpdateActiveGun()
    {
        // Only the owner holds the real slot state, so only the owner rebroadcasts it.
        if (isLocalPlayer)
        {
            updateActiveGun();
        }
    }
    #endregion

    #region connection change

    public override void OnStartClient()
    {
        base.OnStartClient();
        Debug.Log("NEW PLAYER JOINED!");

        // isServer is true here only on a host. Its copies each ask their owning client to resend
        // active weapons, so a newly joined client sees them.
        if (isServer)
        {
            foreach (PlayerController player in FindObjectsOfType<PlayerController>())
            {
                // requeest other clients to update their active guns because new player just joined the game
                player.RpcRequestUpdateActiveGun();
            }
        }
    }

    #endregion


    #region gun Functions

    /// <summary>
    /// Checks curSlotNumber against the slots, picks the animator controller from the held gun's
    /// animType, activates only the held weapon and then sends the slot number and active flags to
    /// the server. For example, curSlotNumber 2 with slot2 null falls back to 0 and empty hands.
    /// </summary>
    private void updateActiveGun()
    {
        if ((curSlotNumber == 1 && slot1 == null) || (curSlotNumber == 2 && slot2 == null))
        {
            curSlotNumber = 0;
            anim.runtimeAnimatorController = emptyHand;
            CmdUpdateAnimatorRuntimeController(0); // 0 == emptyhand
        }

        Debug.Log("test @" + curSlotNumber);

        if (curSlotNumber == 0)
        {
            if (isLocalPlayer)
            {
                FindObjectOfType<ControlCanvas>().toggleGunControls(false);
            }
            CmdUpdateAnimatorRuntimeController(0);
        }
        else
        {
            if (isLocalPlayer)
            {
                FindObjectOfType<ControlCanvas>().toggleGunControls(true);
            }
        }

        // Every weapon is hidden first, then the one matching the held slot is shown again and its
        // back model hidden.
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i].gameObject.SetActive(false);

            if (curSlotNumber == 0)
            {
                // When empty-handed, the canvas clears its slot highlight on each pass of the
                // loop.
                FindObjectOfType<ControlCanvas>().clearSelectedWeapon();
            }
            else if (curSlotNumber == 1 && weapons[i] == slot1)
            {
                // hand pose
                switch (slot1.gunData.animType)
                {
                    case AnimationType.BareHands:
                        anim.runtimeAnimatorController = emptyHand;
                        CmdUpdateAnimatorRuntimeController(0);
                        break;
                    case AnimationType.Rifle:
                        anim.runtimeAnimatorController = rifle;
                        CmdUpdateAnimatorRuntimeController(1);
                        break;
                }


                weapons[i].gameObject.SetActive(true);
                weapons[i].weaponInBack.gameObject.SetActive(false);
                FindObjectOfType<ControlCanvas>().selectWeaponSlot1();
            }
            else if (curSlotNumber == 2 && weapons[i] == slot2)
            {
                // hand pose
                switch (slot2.gunData.animType)
                {
                    case AnimationType.BareHands:
                        anim.runtimeAnimatorController = emptyHand;
                        CmdUpdateAnimatorRuntimeController(0);
                        break;
                    case AnimationType.Rifle:
                        anim.runtimeAnimatorController = rifle;
                        CmdUpdateAnimatorRuntimeController(1);
                        break;
                }

                weapons[i].gameObject.SetActive(true);
                weapons[i].weaponInBack.gameObject.SetActive(false);
                FindObjectOfType<ControlCanvas>().selectWeaponSlot2();
            }
        }

        CmdUpdateSlotNumber(curSlotNumber);

        // sync active weapons on all clients
        bool[] _thisPlayersWeapons = new bool[weapons.Length];
        bool[] _thisPlayersWeaponsInBack = new bool[weapons.Length];
        for (int i = 0; i < weapons.Length; i++)
        {
            _thisPlayersWeapons[i] = weapons[i].gameObject.activeSelf;
            _thisPlayersWeaponsInBack[i] = weapons[i].weaponInBack.gameObject.activeSelf;
        }
        CmdUpdateActiveWeapon(_thisPlayersWeapons, _thisPlayersWeaponsInBack);
    }

    [Command]
    public void CmdUpdateSlotNumber(int number)
    {
        curSlotNumber = number;
    }
    /// <summary>
    /// Returns the count of the first entry whose item matches, or 0 if none matches. It refreshes
    /// the inventory display on every call.
    /// </summary>
    private int getLootQuantity(PickupItem lootType)
    {
        inventory.updateInventory(lootList);
        for (int i = 0; i < lootList.Count; i++)
        {
            if (lootList[i].item == lootType)
            {
                return lootList[i].count;
            }
        }
        return 0;
    }

    /// <summary>
    /// Adds amount to the matching entry, using a negative amount to consume. When no entry for
    /// that item exists, nothing is added and only the display refreshes.
    /// </summary>
    private void updateLootQuantity(PickupItem lootType, int amount)
    {
        for (int i = 0; i < lootList.Count; i++)
        {
            if (lootList[i].item == lootType)
            {
                lootList[i].count = lootList[i].count + amount;
                inventory.updateInventory(lootList);
                return;
            }
        }
        inventory.updateInventory(lootList);
    }

    // this function is inside player component !! not pickup !!
    public void pickupLoot(PickupItem loot, int count)
    {
        aimToggle(false);
        anim.CrossFadeInFixedTime("Pickup", 0.01f);

        for (int i = 0; i < lootList.Count; i++)
        {
            if (lootList[i].item == loot)
            {
                lootList[i].count = lootList[i].count + count;
                inventory.updateInventory(lootList);
                return;
            }
        }
        lootList.Add(new lootsListItem(loot, count));
        inventory.updateInventory(lootList);
    }


    // gun loot function(this is not bullets/bandages/etc.) --------------------------------------------
    public void pickupWeapon(GunData gun)
    {
        aimToggle(false);
        anim.CrossFadeInFixedTime("Pickup", 0.01f);

        // set clip to 0
        findWeaponObject(gun).roundsInMag = 0;

        // Fills slot1 first, then slot2. If both are full, the held slot's gun is dropped and
        // replaced. If both are full and nothing is held, no slot changes.
        if (slot1 == null)
        {
            slot1 = findWeaponObject(gun);
            if (curSlotNumber == 0)
            {
                // With nothing held the new gun is drawn at once, because looted skips the DrawGun
                // animation.
                StartCoroutine(_changeSlot(1, looted: true));
            }
            else if (curSlotNumber == 2)
            {
                // While the other slot is held, the new gun appears on the player's back.
                slot1.weaponInBack.gameObject.SetActive(true);
                slot1.weaponInBack.localPosition = weaponSlot1Position.localPosition;
            }

        }
        else if (slot2 == null)
        {
            slot2 = findWeaponObject(gun);
            if (curSlotNumber == 0)
            {
                StartCoroutine(_changeSlot(2, looted: true));
            }
            else if (curSlotNumber == 1)
            {
                slot2.weaponInBack.gameObject.SetActive(true);
                slot2.weaponInBack.localPosition = weaponSlot2Position.localPosition;
            }
        }
        else if (curSlotNumber == 1)
        {
            // Slot 1 was held, so dropWeapon resets curSlotNumber to 0 and the check below draws
            // the new gun straight away.
            dropWeapon(1);
            slot1 = findWeaponObject(gun);
            if (curSlotNumber == 0)
            {
                StartCoroutine(_changeSlot(1, looted: true));
            }
        }
        else if (curSlotNumber == 2)
        {
            // Same replacement for slot 2: dropWeapon resets curSlotNumber to 0, so the new gun is
            // drawn at once.
            dropWeapon(2);
            slot2 = findWeaponObject(gun);
            if (curSlotNumber == 0)
            {
                StartCoroutine(_changeSlot(2, looted: true));
            }
        }

        inventory.updateInventory(lootList);
        updateActiveGun();
    }
    /// <summary>
    /// Returns the magazine's rounds to reserve ammo, asks the server to spawn the gun's loot
    /// prefab, hides its back model and empties the slot before refreshing the held weapon.
    /// </summary>
    public void dropWeapon(int slotId)
    {
        if (slotId == 1)
        {
            if (slot1 == null) return;

            // Rounds go back only if an ammo entry of that type already exists in lootList.
            updateLootQuantity(slot1.gunData.ammoType, slot1.roundsInMag);

            if (curSlotNumber == 1)
            {
                curSlotNumber = 0;
            }

            CmdSpawnGun(transform.position, slot1.gunData.gunId);

            slot1.weaponInBack.gameObject.SetActive(false);
            slot1 = null;
            updateActiveGun();
        }
        else if (slotId == 2)
        {
            if (slot2 == null) return;

            updateLootQuantity(slot2.gunData.ammoType, slot2.roundsInMag);

            if (curSlotNumber == 2)
            {
                curSlotNumber = 0;
            }

            CmdSpawnGun(transform.position, slot2.gunData.gunId);

            slot2.weaponInBack.gameObject.SetActive(false);
            slot2 = null;
            updateActiveGun();
        }
    }

    [Command]
    public void CmdSpawnGun(Vector3 position, int gunId)
    {
        try
        {
            // If no weapon has this gunId the prefab is null, Instantiate throws, and the catch
            // returns with nothing spawned. The server places the loot at its own copy of the
            // player's position.
            GameObject wpnPrefab = findWeaponPrefab(gunId);
            GameObject go = Instantiate(wpnPrefab, transform.position, wpnPrefab.transform.rotation);
            NetworkServer.Spawn(go);
        }
        catch
        {
            return;
        }
    }

    // gun loot function ^^ ---------------------------------------------


    [Command]
    public void CmdRequestDestroy(GameObject go)
    {
        // only a gun's loot is taken away
        if (go == null || go.GetComponent<weaponPickup>() == null) return;
        // NetworkServer.Destroy removes the object on the server and on every client.
        NetworkServer.Destroy(go);
    }

    /// <summary>
    /// Matches the GunData reference and returns the first weapon using it, or null.
    /// </summary>
    private weapon findWeaponObject(GunData gun)
    {
        foreach (weapon _wpn in weapons)
        {
            if (_wpn.gunData == gun)
            {
                return _wpn;
            }
        }

        return null;
    }

    /// <summary>
    /// Matches by gunId and returns that gun's loot prefab, or null when no weapon has the id.
    /// </summary>
    private GameObject findWeaponPrefab(int gunId)
    {
        foreach (weapon _wpn in weapons)
        {
            if (_wpn.gunData.gunId == gunId)
            {
                return _wpn.gunData.lootPrefab;
            }
        }

        return null;
    }
    /// <summary>
    /// Called every FixedUpdate on the owner. It resolves the held gun, raycasts through the screen
    /// centre, hides the crosshair when an obstacle is closer than the muzzle, fires when allowed
    /// and finishes reloads.
    /// </summary>
    private void shoot()
    {
        RaycastHit hit = new RaycastHit();
        weapon currentSlot = null;

        // double check
        if (curSlotNumber > 0)
        {
            if ((curSlotNumber == 1 && slot1 == null) || (curSlotNumber == 2 && slot2 == null))
            {
                curSlotNumber = 0;
            }
        }


        if (curSlotNumber == 1)
        {
            currentSlot = slot1;
        }
        else if (curSlotNumber == 2)
        {
            currentSlot = slot2;
        }

        // if no slots, zero
        if (currentSlot == null)
        {
            anim.runtimeAnimatorController = emptyHand; // back to empty hands animation
            CmdUpdateAnimatorRuntimeController(0); //sync change with others
            return;
        }

        var firingPos = currentSlot.firingPosition;
        var range = currentSlot.gunData.shootingRange;

        bool trueHit = false; // true when somewhere shot
        hitbox.hitBoxType hitBoxType = hitbox.hitBoxType.Arm;

        bool playerHit = false;

        // check where camera look's at and send raycasts
        if (Physics.Raycast(FindObjectOfType<Camera>().ScreenPointToRay(new Vector2(Screen.width / 2, Screen.height / 2)), out hit, range, weaponMask))
        {
            Debug.DrawLine(firingPos.transform.position, hit.point);

            // see if the hit thing is another player/player component
            if (hit.collider.transform.GetComponent<hitbox>())
            {
                playerHit = true;
                hitBoxType = hit.collider.transform.GetComponent<hitbox>().type;
            }

            // set true since raycast hit something
            trueHit = true;
        }

        // For example, a muzzle 0.8 from the player against a wall 0.5 away drops aim, hides the
        // crosshair and returns, which also skips firing and reload handling for this step.
        if (curSlotNumber > 0 && trueHit)
        {
            float distanceToAim = Vector3.Distance(transform.position, firingPos.position);
            float distanceToObstacle = Vector3.Distance(transform.position, hit.point);
            // hide crosshair when aiming at fence etc. (sensing with weapons firing position wit raycast)
            if (distanceToAim > distanceToObstacle)
            {
                aimToggle(false);
                m_crosshair.active = false;
                return;
            }
        }

        m_crosshair.active = true;

        if (shooting && !reloading && !changingGun && !pickingLoot)
        {
            // Holding fire forces aim mode.
            aimToggle(true);

            // Layer 1 weight climbs toward 1 over several FixedUpdates while aiming, so firing
            // waits until it is exactly 1.
            if (curSlotNumber > 0 && currentSlot.readyToFire && anim.GetLayerWeight(1) == 1)
            {
                if (currentSlot.roundsInMag > 0)
                {
                    if (playerHit) // if a player got hit
                    {
                        // The server repeats the range check before applying any damage.
                        CmdPingShotPlayer(hit.collider.GetComponentInParent<NetworkIdentity>().netId, hitBoxType);
                    }
                    // Effects play locally first. hit.collider != null equals trueHit, because the
                    // ray struct stays empty on a miss.
                    currentSlot.FireFx(hit.collider != null, playerHit, hit.point, hit.normal);
                    CmdFire(currentSlot.localId, hit.collider != null, playerHit, hit.point, hit.normal);

                    // fire impulse
                    transform.GetComponent<CinemachineImpulseSource>().GenerateImpulse(Camera.main.transform.forward);

                    // set crosshair firing
                    m_crosshair.firing = true;

                }
                else if (getLootQuantity(currentSlot.gunData.ammoType) > 0)
                {
                    // An empty magazine with reserve ammo starts a reload. With no reserve,
                    // nothing happens.
                    reloading = true;
                }
            }
        }

        if (reloading)
        {
            anim.SetBool("reloading", true);

            // The reload completes once layer 1's Reloading state passes 80%.
            if (anim.GetCurrentAnimatorStateInfo(1).IsName("Reloading"))
            {
                if (anim.GetCurrentAnimatorStateInfo(1).normalizedTime > 0.8f)
                {
                    anim.SetBool("reloading", false);
                    // Takes the smaller of reserve and missing rounds. For example, a 30-round mag
                    // holding 12 with 10 in reserve ends at 22 with 0 left, and with 50 in reserve
                    // ends at 30 with 32 left.
                    int bulletsGiving = Mathf.Clamp(getLootQuantity(currentSlot.gunData.ammoType), 0, currentSlot.gunData.roundsPerMag - currentSlot.roundsInMag);
                    currentSlot.roundsInMag += bulletsGiving;
                    updateLootQuantity(currentSlot.gunData.ammoType, -bulletsGiving);
                    reloading = false;
                }
            }
        }
    }


    #endregion

    #region movement functions

    /// <summary>
    /// Owner only. Per step the order is: walls ahead are sensed, then climbing is handled, then
    /// the HUD refreshes, then shooting runs, then movement runs, so climbing and movement read
    /// this step's sensingObject.
    /// </summary>
    private void FixedUpdate()
    {
        if (!isLocalPlayer) return;

        _cc.updateHealth(health);
        // rtt is in seconds, so 0.045 is shown as "45 ms".
        _cc.debugTxt.text = (NetworkTime.rtt * 1000).ToString("n0") + " ms";

        eulerAngles = transform.eulerAngles;
        pickingLoot = anim.GetCurrentAnimatorStateInfo(1).IsName("Pickup");
        anim.SetBool("crouch", crouched);

        // crosshair related things
        m_crosshair.firing = false;
        m_crosshair.walking = direction.magnitude >= 0.1f;
        m_crosshair.visible = aiming;

        // crouching camera ajustment
        if (crouched)
        {
            normalCamFollow.localPosition = normalTargetDef + crouchCamOffset;
            aimCamFollow.localPosition = aimTargetDef + crouchCamOffset;
        }
        else
        {
            normalCamFollow.localPosition = normalTargetDef;
            aimCamFollow.localPosition = aimTargetDef;
        }

        checkFront();

        wallClimb();

        updateGunUI();

        shoot();

        if (!climbingWall) move();

        if (aiming)
        {
            aimCam.m_XAxis = cineCam.m_XAxis;
            aimCam.m_YAxis = cineCam.m_YAxis;
            anim.SetFloat("aimCamY", aimCam.m_YAxis.Value);
            // Weight eases halfway toward 1 each step: 0, 0.5, 0.75 and so on.
            anim.SetLayerWeight(1, Mathf.Lerp(anim.GetLayerWeight(1), 1, 0.5f));
        }
        else
        {
            // Outside aim, the upper-body layer stays up during shooting, reloading, switching or
            // pickup, and otherwise drops to 0 at once.
            if (anim.GetCurrentAnimatorStateInfo(1).IsName("shoot") || reloading || changingGun || pickingLoot)
            {
                anim.SetLayerWeight(1, Mathf.Lerp(anim.GetLayerWeight(1), 1, 0.5f));
            }
            else
            {
                anim.SetLayerWeight(1, 0);
            }
        }
    }

    /// <summary>
    /// Two Moves per step: vertical velocity from moveDirection first, then the horizontal
    /// movingVector at the end.
    /// </summary>
    public void move()
    {
        controller.Move(moveDirection * Time.deltaTime);

        if (controller.isGrounded == false)
        {
            // if falling, fall down;
            moveDirection.y -= 9.8f * Time.deltaTime;
            aimToggle(false);
        }
        if (Input.GetKey(KeyCode.Space) || jumped)
        {
            if (controller.isGrounded)
            {
                // When the front object is a wall, the controller is disabled so the position can
                // be set directly. The cameras switch to the climb target, and the player is
                // placed beside the wall, raised by heightDiffer and turned to face it.
                moveDirection.y = -1f;
                if (sensingObject != null && sensingObject.tag == "Wall")
                {
                    controller.enabled = false;
                    anim.CrossFadeInFixedTime("WallClimb", 0.1f);
                    cineCam.LookAt = rootMotionCamFollow;
                    cineCam.Follow = rootMotionCamFollow;
                    transform.position = PlayerControllerHelper.playerPositionNearWall(sensingObject, transform.position, 0.2f) + new Vector3(0, heightDiffer);
                    transform.eulerAngles = PlayerControllerHelper.getWallRotation(sensingObject, transform.position);
                }
                else
                {
                    moveDirection.y = jumpSpeed;
                }
            }
            jumped = false; // restore after completion
        }

        // Any of these slows walking. For example, speed 6 times 0.5 gives 3.
        bool inAction = aiming || shooting || reloading || changingGun || crouched || pickingLoot;

        // grounded movement control ------------
        if (controller.isGrounded)
        {
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("fallToLand"))
            {
                // Returning here also skips the final horizontal Move, so the player stands still
                // while landing.
                return;
            }

            float _horiz = 0f;
            float _vertiz = 0f;
            // Keyboard axes take priority. The joystick is read only when both are exactly zero.
            if (Input.GetAxis("Horizontal") == 0f && Input.GetAxis("Vertical") == 0f)
            {
                _horiz = movementJoystick.input.x;
                _vertiz = movementJoystick.input.y;
            }
            else
            {
                _horiz = Input.GetAxis("Horizontal");
                _vertiz = Input.GetAxis("Vertical");
            }

            // direction for movement
            direction = new Vector3(_horiz, 0f, _vertiz);

            // animation control
            if (aiming)
            {
                anim.SetFloat("Horizontal", _horiz);
                anim.SetFloat("Vertical", _vertiz);
            }
            else
            {
                // When not aiming the body turns to the motion, so the animator always gets
                // straight-forward input.
                anim.SetFloat("Horizontal", 0);
                anim.SetFloat("Vertical", 1f);
            }

            // if moving..
            if (direction.magnitude >= 0.1f)
            {
                // Input angle relative to camera yaw. For example, input (1,0) gives Atan2 of 90°,
                // plus a camera yaw of 30° gives 120°.
                float targetAngle = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg + cam.eulerAngles.y;
                float angle = Mathf.SmoothDampAngle(transform.eulerAngles.y, targetAngle, ref turnSmoothVelocity, turnSmoothTime);
                // if aiming, rotate the player to the direction of camera
                if (aiming) angle = cam.eulerAngles.y;

                transform.rotation = Quaternion.Euler(0f, angle, 0f);

                // Uses the raw targetAngle, not the smoothed one, so the path follows the input
                // while the body is still turning.
                Vector3 moveDir = Quaternion.Euler(0f, targetAngle, 0f) * Vector3.forward; // calculate look at vector with raw targetAngle

                // Magnitude is floored at 0.3. For example, speed 6, full input, not in action and
                // a step of 0.02 gives 0.12 units, and movingSpeed becomes 1.2.
                movingVector = moveDir.normalized * (direction.magnitude < 0.3f ? 0.3f : direction.magnitude) * speed * (inAction ? aimingSpeedMultiplier : 1) * Time.deltaTime;
                anim.SetBool("moving", true);
                anim.SetFloat("movingSpeed", new Vector3(movingVector.x, 0, movingVector.z).magnitude * 10);
            }
            // if not moving..
            else
            {
                if (!climbingWall)
                {
                    float targetAngle = cam.eulerAngles.y;
                    // When idle, the body turns toward the camera yaw with five times the
                    // smoothing time, so it turns more slowly.
                    float angle = Mathf.SmoothDampAngle(transform.eulerAngles.y, targetAngle, ref turnSmoothVelocity, turnSmoothTime * 5);
                    Vector3 oldAngle = transform.eulerAngles;
                    if (aiming) angle = cam.eulerAngles.y;

                    transform.rotation = Quaternion.Euler(0f, angle, 0f);
                    movingVector = Vector3.zero;
                    anim.SetBool("moving", false);
                    // Yaw change this step, clamped to ±0.9. Lerp with t=1 returns that clamped
                    // value directly.
                    anim.SetFloat("rotatingSpeed", Mathf.Lerp(anim.GetFloat("rotatingSpeed"), Mathf.Clamp((transform.eulerAngles.y - oldAngle.y) / 1f, -0.9f, 0.9f), 1)); // check for rotating speed
                }
            }

            anim.SetBool("jumping", false);
        }
        else
        {
            if (!climbingWall)
            {
                float targetAngle = cam.eulerAngles.y;
                // Airborne, the body turns toward the camera while movingVector keeps its last
                // grounded value, so horizontal momentum carries on.
                float angle = Mathf.SmoothDampAngle(transform.eulerAngles.y, targetAngle, ref turnSmoothVelocity, turnSmoothTime * 5);
                // if aiming, rotate the player to the direction of camera
                if (aiming) angle = cam.eulerAngles.y;
                transform.rotation = Quaternion.Euler(0f, angle, 0f);
            }
            anim.SetBool("jumping", true);
        }

        controller.Move(movingVector);
    }

    private void wallClimb()
    {
        // Skips climb handling for this call only, because climbingWall is reread from the
        // animator at the end.
        if (reloading)
            climbingWall = false;

        if (climbingWall)
        {
            // if still animating
            aimToggle(false);
            // Past the threshold, the cameras are restored once, Idle is crossfaded in and the
            // player is placed at the last recorded hips position lowered by 0.25 and raised by
            // heightDiffer, with the controller disabled during the move.
            if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime > wallClimbAnimationTime)
            {
                if (!climbFinished)
                {
                    cineCam.LookAt = normalCamFollow;
                    cineCam.Follow = normalCamFollow;
                    controller.enabled = false;
                    anim.CrossFadeInFixedTime("Idle", 0.01f);
                    transform.position = lastHipsPos - new Vector3(0, 0.25f, 0) + new Vector3(0, heightDiffer);
                    controller.enabled = true;
                    climbFinished = true;
                }
            }
            else
            {
                
                // also climbingPosition could be in here, but can't use locked position at the beginning
                climbFinished = false;
                // Recorded on each step until the threshold, so the last value before the
                // threshold is the one used.
                lastHipsPos = hips.position;
            }
        }
        climbingWall = anim.GetCurrentAnimatorStateInfo(0).IsName("WallClimb");
    }

    private void checkFront()
    {
        RaycastHit hit;
        // Casts from the player's pivot straight ahead for 2 units against all layers.
        if (Physics.Raycast(new Ray(transform.position, transform.forward), out hit, 2f))
        {
            Debug.DrawLine(transform.position, hit.point, Color.red);
            sensingObject = hit.transform;
        }
        else
        {
            sensingObject = null;
        }
    }

    public void jump()
    {
        // A press while crouched only stands the player up, without jumping.
        if (crouched)
        {
            crouched = false;
            return;
        }
        jumped = true;
    }
    public void aimBtnClicked()
    {
        if (aiming)
        {
            aimToggle(false);
        }
        else
        {
            aimToggle(true);
        }

    }
    public void shootBtnClicked()
    {
        shooting = true; // start firing button click
    }
    public void shootBtnUp()
    {
        shooting = false; // end
    }

    private void aimToggle(bool value)
    {
        // Exactly one virtual camera is enabled at a time, and the animator's aiming flag follows.
        cineCam.enabled = !value;
        aimCam.enabled = value;
        aiming = value;
        anim.SetBool("aiming", value);
    }

    public void toggleCrouch()
    {
        crouched = !crouched;
    }

    public void reload()
    {
        reloading = true;
    }

    public void changeSlot(int slotNumber)
    {
        // Choosing the slot already held holsters the gun. For example, holding 1 and pressing 1
        // selects 0.
        if (curSlotNumber == slotNumber)
        {
            slotNumber = 0;
        }
        StartCoroutine(_changeSlot(slotNumber));
    }
    IEnumerator _changeSlot(int slotNumber, bool looted = false)
    {
        // Stored for changeWeapon, the animation event that makes the actual switch.
        nextGun = slotNumber;

        if (looted)
        {
            // Looted guns switch at once, without the draw animation.
            curSlotNumber = nextGun;
            updateActiveGun();
        }
        else
        {
            anim.CrossFadeInFixedTime("DrawGun", 0.1f);
            // The short wait lets the crossfade enter DrawGun before its progress is polled.
            yield return new WaitForSeconds(0.2f);
            // Polls every 0.1 seconds until DrawGun ends or reaches 90%, keeping aim off and
            // changingGun true meanwhile.
            while (anim.GetCurrentAnimatorStateInfo(1).IsName("DrawGun") && anim.GetCurrentAnimatorStateInfo(1).normalizedTime < 0.9f)
            {
                aimToggle(false);
                changingGun = true;
                yield return new WaitForSeconds(0.1f);
            }
            changingGun = false;
        }
    }

    // animation event function also
    public void changeWeapon()
    {
        // Ignored unless a draw started by _changeSlot is in progress.
        if (changingGun)
        {
            // The gun being put away is shown on the back before the switch. For example, going
            // from 1 to 2 stows slot1 and then draws slot2.
            if (curSlotNumber == 1)
            {
                slot1.weaponInBack.gameObject.SetActive(true);
                slot1.weaponInBack.localPosition = weaponSlot1Position.localPosition;
            }
            else if (curSlotNumber == 2)
            {
                slot2.weaponInBack.gameObject.SetActive(true);
                slot2.weaponInBack.localPosition = weaponSlot2Position.localPosition;
            }

            curSlotNumber = nextGun;
            updateActiveGun();
        }
    }

    #endregion

    public NetworkIdentity getNetworkIdentity(uint netId)
    {
        // Scans every NetworkIdentity in the scene for a matching netId and returns null when none
        // matches.
        NetworkIdentity[] allIdentities = FindObjectsOfType<NetworkIdentity>();
        foreach (NetworkIdentity iden in allIdentities)
        {
            if (iden.netId == netId)
            {
                return iden;
            }
        }
        return null;
    }
}
