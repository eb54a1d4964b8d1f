// The game's scenes, built in code: the objects, components, prefabs and assets that the Unity scenes held.
// Art is a blank placeholder: sprites and clips carry a name only.
using System;
using Cinemachine;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class scenes
{
    /// <summary>
    /// Level index 0 builds the menu and index 1 builds the game for a client, without serverOpt;
    /// only Main's server path calls game(true).
    /// </summary>
    public static void register() => Engine.levels = new Action[] { menu, () => game(false) };

    static GameObject make(string name, GameObject parent, params Type[] types)
    {
        // A child gets a RectTransform only when its parent has one. A null parent gives a plain
        // Transform, so the canvases are created directly with RectTransform to make all their UI
        // children RectTransforms.
        var g = parent?.transform is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // Parenting comes before the position reset, so the zero is relative to the parent, and a
        // child starts at its parent's origin until at() moves it.
        if (parent != null) g.transform.parent = parent.transform;
        g.transform.localPosition = Vector3.zero;
        foreach (var t in types) g.AddComponent(t);
        return g;
    }

    /// <summary>
    /// at, sized and hidden return the same object so that calls can be chained after make.
    /// </summary>
    static GameObject at(this GameObject g, float x, float y, float z) { g.transform.localPosition = new Vector3(x, y, z); return g; }
    static GameObject sized(this GameObject g, float x, float y, float z) { g.transform.localScale = new Vector3(x, y, z); return g; }
    static GameObject hidden(this GameObject g) { g.SetActive(false); return g; }
    static Text text(GameObject parent, string name, string value = "") { var t = make(name, parent, typeof(Text)).GetComponent<Text>(); t.text = value; return t; }
    static AudioClip clip(string name) => new AudioClip { name = name };
    static Sprite sprite(string name) => new Sprite { name = name };

    static Button button(GameObject parent, string name, Action onClick)
    {
        var b = make(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        b.onClick.AddListener(() => onClick());
        return b;
    }

    /// <summary>
    /// Reuses an existing EventTrigger, so setting pointerDown, drag and pointerUp in separate
    /// calls fills one component instead of adding several.
    /// </summary>
    static EventTrigger trigger(GameObject g) => g.GetComponent<EventTrigger>() ?? g.AddComponent<EventTrigger>();

    // A list row: a button with an image, a name and a count.
    static GameObject row(GameObject parent, string name)
    {
        // Child order is fixed: Icon is child 0, Name child 1 and Count child 2.
        var r = make(name, parent, typeof(Image), typeof(Button));
        make(name + "Icon", r, typeof(Image));
        text(r, name + "Name");
        text(r, name + "Count");
        return r;
    }

    // A health or ammo list row: an image and its quantity.
    static GameObject quantityRow(GameObject g)
    {
        // Adds the Image to the given object and one TextMeshProUGUI child named after it;
        // Inventory finds that text with GetComponentInChildren to show counts.
        g.AddComponent<Image>();
        make(g.name + "Count", g, typeof(TextMeshProUGUI));
        return g;
    }

    // Level 0: the main menu and the client carrier.
    public static void menu()
    {
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        // mainMenu gets no parent, so it lives outside the canvas with a plain Transform, while
        // the panels it refers to are built under the canvas.
        var menu = make("mainMenu", null, typeof(mainMenu)).GetComponent<mainMenu>();
        // The register panel starts hidden; its input and button are its children and so are
        // inactive in the hierarchy until it is shown.
        menu.registerPanel = make("registerPanel", canvas).hidden();
        menu.registerInput = make("registerInput", menu.registerPanel, typeof(InputField)).GetComponent<InputField>();
        menu.registerBtn = button(menu.registerPanel, "registerBtn", () => { });
        menu.greetingsText = text(canvas, "greetingsText", "Welcome {playerName}!");
        menu.startMatchBtn = button(canvas, "startMatchBtn", () => { });
        text(menu.startMatchBtn.gameObject, "startMatchTxt", "START");
        menu.matchMakingProgress = make("matchMakingProgress", canvas).hidden();
        menu.matchMakingTimeTxt = text(menu.matchMakingProgress, "matchMakingTimeTxt", "0:00");
        // The client object is created with the menu and handed to it through clientDataCarrier.
        var carrier = make("client", null, typeof(client)).GetComponent<client>();
        carrier.serverIP = "127.0.0.1";
        menu.clientDataCarrier = carrier;
    }

    static AnimatorOverrideController controller(string name)
    {
        // Each event pairs a function name with a time within the state; Walk has length 1, so its
        // two playFootStep events fall at a quarter and three quarters of it.
        AnimatorState state(string n, int layer, float length, string parameter = null, params (string f, float t)[] events)
        {
            var s = new AnimatorState { name = n, layer = layer, length = length, parameter = parameter };
            foreach (var e in events) s.events.Add(new AnimationEvent { functionName = e.f, time = e.t });
            return s;
        }
        var c = new AnimatorOverrideController { name = name };
        // Layer 0 holds the body states Idle, Walk, WallClimb and fallToLand; layer 1 holds Empty,
        // Pickup, DrawGun, Reloading and shoot. Only Walk ("moving") and Reloading ("reloading")
        // name a parameter.
        c.states.Add(state("Idle", 0, 1));
        c.states.Add(state("Walk", 0, 1, "moving", ("playFootStep", 0.25f), ("playFootStep", 0.75f)));
        c.states.Add(state("WallClimb", 0, 1.5f));
        c.states.Add(state("fallToLand", 0, 0.5f));
        c.states.Add(state("Empty", 1, 1));
        c.states.Add(state("Pickup", 1, 0.5f));
        var drawGun = state("DrawGun", 1, 0.6f, null, ("changeWeapon", 0.5f));
        // DrawGun alone carries a behaviour, an audio one with the drawGun clip; its changeWeapon
        // event fires at 0.5 of its 0.6 length.
        drawGun.behaviours.Add(new audio { clip = clip("drawGun") });
        c.states.Add(drawGun);
        // Reloading runs for 2 and fires takeMagToHand, dropMagInHand and reloadMag in that order
        // at 0.2, 0.4 and 0.7.
        c.states.Add(state("Reloading", 1, 2, "reloading", ("takeMagToHand", 0.2f), ("dropMagInHand", 0.4f), ("reloadMag", 0.7f)));
        c.states.Add(state("shoot", 1, 0.2f));
        return c;
    }

    static GameObject lootPrefab(string name)
    {
        var g = Engine.prefab(name).sized(0.8f, 0.2f, 0.3f);
        // Layer 8 matches interactor.mask (1 << 8 = 256), so the interactor can find dropped guns
        // as well as the ammo box and health kit set to the same layer.
        g.layer = 8;
        foreach (var t in new[] { typeof(Collider), typeof(MeshRenderer), typeof(MeshFilter), typeof(NetworkIdentity) }) g.AddComponent(t);
        return g;
    }

    // Level 1: the game scene; the dedicated server build adds serverOpt.
    public static void game(bool server)
    {
        var ammo = new PickupItem { name = "5.56 Ammo", imgToShow = sprite("ammoImg"), pickupSFX = clip("ammoPickup"), tag = "ammo" };
        var healthKit = new PickupItem { name = "Health Kit", imgToShow = sprite("healthKitImg"), pickupSFX = clip("healthKitPickup"), tag = "health_armor", usable = true };
        // Both guns share the ammo item and damage 30 and differ in id, name, magazine size and
        // fireRate: Rifle is 1 with 30 rounds at 0.15, SMG is 2 with 25 rounds at 0.1.
        GunData gun(int id, string name, int rounds, float fireRate) => new GunData
        {
            gunId = id, Name = name, flatIcon = sprite(name + "Flat"), UIimg = sprite(name + "UI"), inventoryIcon = sprite(name + "Inventory"),
            ammoType = ammo, roundsPerMag = rounds, fireRate = fireRate, fireSFX = clip(name + "Fire"), pickupSFX = clip(name + "Pickup"),
            animType = AnimationType.Rifle, lootPrefab = lootPrefab(name + "Loot"), damage = 30
        };
        var rifleData = gun(1, "Rifle", 30, 0.15f);
        var smgData = gun(2, "SMG", 25, 0.1f);
        // The pickup's link back to its GunData is set here because the GunData does not exist yet
        // inside gun()'s initializer, where the loot prefab is made.
        rifleData.lootPrefab.AddComponent<weaponPickup>().gun = rifleData;
        smgData.lootPrefab.AddComponent<weaponPickup>().gun = smgData;
        var decal = Engine.prefab("decal");
        // The decal and blood prefabs differ only in DecalDestroyer.lifeTime, 5 against 2.
        decal.AddComponent<DecalDestroyer>().lifeTime = 5;
        var blood = Engine.prefab("blood");
        blood.AddComponent<DecalDestroyer>().lifeTime = 2;

        // the player prefab
        var player = Engine.prefab("Player");
        var pc = player.AddComponent<PlayerController>();
        pc.controller = player.AddComponent<CharacterController>();
        player.AddComponent<NetworkIdentity>();
        // The player's NetworkAnimator is added switched off.
        player.AddComponent<NetworkAnimator>().enabled = false;
        player.AddComponent<CinemachineImpulseSource>();
        pc.health = 100;
        pc.crouchCamOffset = new Vector3(0, -0.5f, 0);
        // Mask value 1 + 512 = 513 selects layer 0 and layer 9, the layer every hitbox below is
        // put on; each weapon copies this mask.
        pc.weaponMask = (1 << 0) | (1 << 9);
        pc.normalCamFollow = make("normalCamFollow", player).at(0, 1.6f, 0).transform;
        pc.aimCamFollow = make("aimCamFollow", player).at(0.5f, 1.5f, 0).transform;
        pc.rootMotionCamFollow = make("rootMotionCamFollow", player).at(0, 1, 0).transform;
        pc.hips = make("hips", player).at(0, 1, 0).transform;
        pc.weaponSlot1Position = make("weaponSlot1Position", player).at(-0.2f, 1.4f, -0.2f).transform;
        pc.weaponSlot2Position = make("weaponSlot2Position", player).at(0.2f, 1.4f, -0.2f).transform;
        // emptyHand and rifle are built by the same controller() call and hold identical states,
        // differing only in name; the Animator starts on emptyHand.
        pc.emptyHand = controller("emptyHand");
        pc.rifle = controller("rifle");
        pc.legsMask = new AvatarMask();
        pc.footsteps = new[] { clip("footstep1"), clip("footstep2") };
        var model = make("model", player, typeof(Animator), typeof(playerAnimPropsManager), typeof(characterAudioManager), typeof(AudioSource));
        pc.anim = model.GetComponent<Animator>();
        pc.anim.runtimeAnimatorController = pc.emptyHand;
        var props = model.GetComponent<playerAnimPropsManager>();
        props.player = pc;
        props.fakeMagInHand = make("fakeMagInHand", model).at(0.2f, 1.2f, 0.3f).hidden();
        make("fakeMagMesh", props.fakeMagInHand).sized(0.05f, 0.2f, 0.1f);
        props.magOut = clip("magOut");
        props.magIn = clip("magIn");
        model.GetComponent<characterAudioManager>().footSteps = pc.footsteps;
        void hitBox(string name, hitbox.hitBoxType type, float x, float y, float w, float h)
        {
            var b = make(name, player, typeof(Collider), typeof(hitbox)).at(x, y, 0).sized(w, h, 0.3f);
            // Every hitbox is a child of the player on layer 9 with depth 0.3; only the left arm,
            // forearm and the right leg pieces are built, at the x offsets given.
            b.layer = 9;
            b.GetComponent<hitbox>().type = type;
        }
        hitBox("head", hitbox.hitBoxType.Head, 0, 1.7f, 0.3f, 0.3f);
        hitBox("body", hitbox.hitBoxType.Body, 0, 1.2f, 0.5f, 0.7f);
        hitBox("arm", hitbox.hitBoxType.Arm, -0.35f, 1.3f, 0.15f, 0.4f);
        hitBox("forearm", hitbox.hitBoxType.Forearm, -0.35f, 0.95f, 0.15f, 0.3f);
        hitBox("leg", hitbox.hitBoxType.Leg, 0.12f, 0.65f, 0.2f, 0.3f);
        hitBox("foreleg", hitbox.hitBoxType.Foreleg, 0.12f, 0.35f, 0.2f, 0.3f);
        var interactor = make("interactor", player, typeof(Collider), typeof(playerInteractorer)).GetComponent<playerInteractorer>();
        // Layer 2 is outside both weaponMask (513) and the interactor mask (256), so neither shots
        // nor the interactor's own search select this collider.
        interactor.gameObject.layer = 2;
        interactor.player = pc;
        interactor.checkRadius = 1.5f;
        interactor.mask = 1 << 8;
        weapon weaponFor(GunData data, float x)
        {
            // Both weapons sit at the same spot under the player and start hidden.
            var w = make(data.Name, player, typeof(weapon), typeof(AudioSource)).at(0.3f, 1.4f, 0.3f).hidden().GetComponent<weapon>();
            w.gunData = data;
            w.audioSource = w.GetComponent<AudioSource>();
            w.muzzleFlash = make(data.Name + "MuzzleFlash", w.gameObject).at(0, 0, 0.55f);
            w.mag = make(data.Name + "Mag", w.gameObject).at(0, -0.1f, 0.2f);
            w.firingPosition = make(data.Name + "FiringPosition", w.gameObject).at(0, 0, 0.5f).transform;
            w.decal = decal;
            w.blood = blood;
            w.mask = pc.weaponMask;
            w.OnFire = new UnityEngine.Events.UnityEvent();
            // The back holster is a child of the player, not of the weapon, and starts hidden; its
            // x of -0.2 or 0.2 matches weaponSlot1Position or weaponSlot2Position.
            w.weaponInBack = make(data.Name + "InBack", player).at(x, 1.4f, -0.2f).hidden().transform;
            return w;
        }
        // Order matters: index 0 is the rifle (holster at slot 1's x), index 1 the SMG.
        pc.weapons = new[] { weaponFor(rifleData, -0.2f), weaponFor(smgData, 0.2f) };

        // the network and the cameras
        var manager = make("NetworkManager", null, typeof(NetworkManager), typeof(IgnoranceThreaded)).GetComponent<NetworkManager>();
        // The host's join command spawns through this manager's spawnPlayer, so extra players come
        // from the same prefab.
        manager.playerPrefab = player;
        var camera = make("Main Camera", null, typeof(Camera)).at(0.6f, 1.2f, -3);
        camera.tag = "MainCamera";
        var normalCamera = make("playerNormalCamera", null, typeof(CinemachineFreeLook)).GetComponent<CinemachineFreeLook>();
        // The aim camera is created disabled and no reference to it is kept; only the normal
        // camera is passed on, to cameraJoystick.
        make("playerAimCamera", null, typeof(CinemachineFreeLook)).GetComponent<CinemachineFreeLook>().enabled = false;

        // the world: a wall to climb and loot on the ground
        var wall = make("wall", null, typeof(Collider), typeof(MeshRenderer), typeof(MeshFilter), typeof(wall)).at(0, 1, 6).sized(4, 2.5f, 0.5f);
        wall.tag = "Wall";
        // The placed copies get the names rifleLoot and smgLoot, which the host's commands use to
        // find them.
        UnityEngine.Object.Instantiate(rifleData.lootPrefab, new Vector3(-1, 0.1f, 0), Quaternion.identity).name = "rifleLoot";
        UnityEngine.Object.Instantiate(smgData.lootPrefab, new Vector3(3, 0.1f, 0), Quaternion.identity).name = "smgLoot";
        // Each tuple gives name, item, count and z: a 60-round ammo box at z 0.6 and one health
        // kit at z -0.6, both at x -1 beside rifleLoot.
        foreach (var (name, item, count, z) in new[] { ("ammoBox", ammo, 60, 0.6f), ("healthKit", healthKit, 1, -0.6f) })
        {
            var g = make(name, null, typeof(Collider), typeof(MeshRenderer), typeof(MeshFilter), typeof(pickupObject)).at(-1, 0.1f, z).sized(0.3f, 0.2f, 0.3f);
            // Layer 8 again, so the interactor's mask selects these pickups.
            g.layer = 8;
            g.GetComponent<pickupObject>().item = item;
            g.GetComponent<pickupObject>().count = count;
        }

        // the control canvas
        var canvas = new GameObject("ControlCanvas", typeof(RectTransform), typeof(ControlCanvas));
        var cc = canvas.GetComponent<ControlCanvas>();
        // The debug text object is named pingText.
        cc.debugTxt = text(canvas, "pingText");
        cc.healthBar = make("healthBar", canvas, typeof(Image)).GetComponent<Image>();
        cc.lootPanelToggler = button(canvas, "lootPanelToggler", () => { }).gameObject;
        cc.lootPanel = (RectTransform)make("lootPanel", canvas).transform;
        var rows = make("lootRows", cc.lootPanel.gameObject);
        // Five loot rows, lootRow0 to lootRow4, each built by row().
        for (int i = 0; i < 5; i++) row(rows, "lootRow" + i);
        // The weapon slot images are Buttons whose clicks call cc.changeSlot with 1 or 2.
        cc.weapon1Img = button(canvas, "weapon1Img", () => cc.changeSlot(1)).GetComponent<Image>();
        text(cc.weapon1Img.gameObject, "weapon1Txt");
        cc.weapon2Img = button(canvas, "weapon2Img", () => cc.changeSlot(2)).GetComponent<Image>();
        text(cc.weapon2Img.gameObject, "weapon2Txt");
        cc.weaponSlot1Selected = make("weaponSlot1Selected", canvas);
        cc.weaponSlot2Selected = make("weaponSlot2Selected", canvas);
        var shoot = make("shootBtn", canvas, typeof(Image));
        // shootBtn has no Button, so clicking it does nothing; it reacts to pointer down
        // (onShootBtnClicked) and pointer up (onShootBtnUp) through its EventTrigger.
        trigger(shoot).pointerDown = e => cc.onShootBtnClicked();
        trigger(shoot).pointerUp = e => cc.onShootBtnUp();
        // gunControls order is aim, shoot, reload.
        cc.gunControls = new[] { button(canvas, "aimBtn", cc.onAimBtnClicked).gameObject, shoot, button(canvas, "reloadBtn", cc.reload).gameObject };
        button(canvas, "jumpBtn", cc.jump);
        button(canvas, "crouchBtn", cc.crouch);

        var joystick = make("movementJoystick", canvas, typeof(joystick)).GetComponent<joystick>();
        // The joystick base sits at local (200, 200) with a 200 by 200 size, and the knob starts
        // at its centre because make zeroes local positions.
        joystick.joystickObj = make("joystickBase", joystick.gameObject).at(200, 200, 0);
        ((RectTransform)joystick.joystickObj.transform).sizeDelta = new Vector2(200, 200);
        make("joystickKnob", joystick.joystickObj);
        trigger(joystick.gameObject).pointerDown = joystick.onDown;
        trigger(joystick.gameObject).drag = joystick.onDrag;
        trigger(joystick.gameObject).pointerUp = joystick.onUp;
        var cameraJoystick = make("cameraJoystick", canvas, typeof(cameraJoystick)).GetComponent<cameraJoystick>();
        cameraJoystick.cineCam = normalCamera;
        // The camera joystick gets down and drag handlers only; unlike the movement joystick it
        // has no pointerUp.
        trigger(cameraJoystick.gameObject).pointerDown = cameraJoystick.onDown;
        trigger(cameraJoystick.gameObject).drag = cameraJoystick.onDrag;

        var crosshair = make("crosshair", canvas, typeof(crosshair)).GetComponent<crosshair>();
        crosshair.up = (RectTransform)make("crosshairUp", crosshair.gameObject, typeof(Image)).transform;
        crosshair.down = (RectTransform)make("crosshairDown", crosshair.gameObject, typeof(Image)).transform;
        crosshair.left = (RectTransform)make("crosshairLeft", crosshair.gameObject, typeof(Image)).transform;
        crosshair.right = (RectTransform)make("crosshairRight", crosshair.gameObject, typeof(Image)).transform;
        crosshair.center = make("crosshairCenter", crosshair.gameObject, typeof(Image)).GetComponent<Image>();
        // This is the same healthKit PickupItem instance the health kit pickup carries, so
        // Inventory's reference comparison recognises picked-up kits.
        make("healthKitItem", canvas, typeof(healthKitItem)).GetComponent<healthKitItem>().healthKitPickupItem = healthKit;

        // the inventory
        var inventory = make("Inventory", canvas, typeof(Inventory)).GetComponent<Inventory>();
        // The inventory button is built on the canvas, outside the Inventory object.
        button(canvas, "inventoryBtn", inventory.toggle);
        inventory.inventory = inventory.gameObject;
        inventory.canvas = canvas.transform;
        inventory.itemsParent = (RectTransform)make("inventoryItems", inventory.gameObject).transform;
        // Six inventory rows, item0 to item5, under inventoryItems.
        for (int i = 0; i < 6; i++) row(inventory.itemsParent.gameObject, "item" + i);
        inventory.inventory_use_btn = button(inventory.gameObject, "useBtn", () => { });
        inventory.inventory_drop_btn = button(inventory.gameObject, "dropBtn", () => { });
        Transform weaponSlot(int n)
        {
            // The nesting holder, then slot, then icon is what onInventoryPressed relies on: the
            // icon's grandparent equals inventory.weapon1.parent or weapon2.parent.
            var slot = make("weapon" + n, make("weapon" + n + "Holder", inventory.gameObject));
            var icon = make("weapon" + n + "Icon", slot, typeof(Image));
            // The handler casts the event to PointerEventData; the host's click builds one with
            // pointerClick and a left or right button set.
            trigger(icon).pointerClick = e => inventory.onInventoryPressed((PointerEventData)e);
            text(slot, "weapon" + n + "Name");
            button(slot, "weapon" + n + "Drop", () => { });
            return slot.transform;
        }
        inventory.weapon1 = weaponSlot(1);
        inventory.weapon2 = weaponSlot(2);
        // Child 2 is the Drop button because weaponSlot creates Icon, Name and Drop in that order;
        // changing that order breaks these lookups.
        inventory.weapon1_drop_btn = inventory.weapon1.GetChild(2).GetComponent<Button>();
        inventory.weapon2_drop_btn = inventory.weapon2.GetChild(2).GetComponent<Button>();
        inventory.healthScrollViewContents = make("healthList", inventory.gameObject).transform;
        inventory.ammoScrollViewContents = make("ammoList", inventory.gameObject).transform;
        // Seeds the ammo list with one row, since createAndUpdateAmmoUI's default path clones the
        // last row of that list.
        quantityRow(make("ammoRow", inventory.ammoScrollViewContents.gameObject));
        // These three prefabs each end up with an Image and a TextMeshProUGUI child named after
        // them plus Count.
        inventory.healthKitScrollViewPrefab = quantityRow(Engine.prefab("healthKitRow"));
        inventory.armorPlateScrollViewPrefab = quantityRow(Engine.prefab("armorPlateRow"));
        inventory.bulletBox556ScrollViewPrefab = quantityRow(Engine.prefab("bulletBox556Row"));
        cc.inventory = inventory;

        // Only the dedicated server path adds serverOpt, with a playersTimeout of 60.
        if (server)
        {
            var opt = make("serverOpt", null, typeof(serverOpt)).GetComponent<serverOpt>();
            opt.versionInfo = "1.0";
            opt.playersTimeout = 60;
        }
    }
}
