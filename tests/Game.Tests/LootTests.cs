/*
 * Checks loot and guns in the game scene: the loot panel listing guns before other loot in reach,
 * collecting loot into stacked counts, filling the two weapon slots, switching between them and
 * dropping the drawn gun. Results are read from UI text and images, from the player's slots and
 * animator, and from the sound lines that play.run returns.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Loot and guns: the loot panel, collecting, changing slots, dropping.
public class LootTests
{
    static string text(string name) => play.get<Text>(name).text;

    /// <summary>
    /// Spawns the loot prefab of the player's gun whose gunData.Name matches, just beside the
    /// player, so a test can pick up a second gun from the loot panel.
    /// </summary>
    static void drop(string loot) =>
        Object.Instantiate(play.player.weapons.First(w => w.gunData.Name == loot).gunData.lootPrefab, new Vector3(-1, 0.1f, 0), Quaternion.identity);

    [Fact]
    public void the_loot_panel_lists_guns_then_loot_near_the_player()
    {
        play.game();
        var panel = play.find("lootPanel");
        Assert.True(play.find("lootPanelToggler").activeSelf);
        // Guns come first with a blank count, then other loot with its count. row3 stays hidden
        // because there are only three entries.
        Assert.Equal(new[] { "Rifle", "", "5.56 Ammo", "60", "Health Kit", "1" }, new[] { text("lootRow0Name"), text("lootRow0Count"), text("lootRow1Name"), text("lootRow1Count"), text("lootRow2Name"), text("lootRow2Count") });
        Assert.Equal("RifleUI", play.get<Image>("lootRow0Icon").sprite.name);
        Assert.False(play.find("lootRow3").activeSelf);
        Assert.Equal(400, ((RectTransform)panel.transform).sizeDelta.y);
        play.run("click lootPanelToggler", "wait 0.1");
        Assert.False(panel.activeSelf);
        play.run("click lootPanelToggler", "wait 0.1");
        Assert.True(panel.activeSelf);
        // Walking right for 1 s takes the player out of reach of the loot, which must hide both
        // the panel and its toggler.
        play.run("hold Horizontal 1", "wait 1");
        Assert.False(panel.activeSelf);
        Assert.False(play.find("lootPanelToggler").activeSelf);
    }

    [Fact]
    public void collecting_loot_adds_its_count_and_removes_it()
    {
        var player = play.game();
        Object.Instantiate(play.find("ammoBox"), new Vector3(-1, 0.1f, 1), Quaternion.identity);
        Assert.Contains("[sound] ammoPickup", play.run("wait 0.1", "click lootRow1"));
        Assert.True(player.anim.GetCurrentAnimatorStateInfo(1).IsName("Pickup"));
        play.run("wait 0.1");
        Assert.False(play.exists("ammoBox"));
        Assert.Equal("5.56 Ammo", text("lootRow2Name"));
        // The second box is collected into the same entry, so 60 + 60 = 120 ends up in a single
        // lootList item.
        play.run("click lootRow2", "wait 0.1");
        Assert.Equal(120, player.lootList.Single().count);
    }

    [Fact]
    public void a_gun_fills_slot_1_then_slot_2_then_takes_the_drawn_ones_place()
    {
        var player = play.game();
        Assert.Contains("[sound] RiflePickup", play.run("click lootRow0", "wait 0.1"));
        // Picking up the rifle draws it into slot 1 with an empty magazine. With no ammo carried
        // yet, its slot text reads 0  /0.
        Assert.Equal(new[] { 1, 0 }, new[] { player.curSlotNumber, player.slot1.roundsInMag });
        Assert.True(play.find("Rifle").activeSelf);
        Assert.Same(player.rifle, player.anim.runtimeAnimatorController);
        Assert.Equal("RifleFlat", play.get<Image>("weapon1Img").sprite.name);
        Assert.Equal(Color.red, play.get<Image>("weapon1Img").color);
        Assert.Equal("0  /0", text("weapon1Txt"));
        Assert.False(play.exists("rifleLoot"));
        drop("SMG");
        play.run("wait 0.1", "click lootRow0", "wait 0.1");
        Assert.Equal("SMG", player.slot2.gunData.Name);
        Assert.True(play.find("SMGInBack").activeSelf);
        Assert.Equal(1, player.curSlotNumber);
        // With both slots full and the rifle drawn, picking up another rifle must replace slot 1.
        // A RifleLoot(Clone) with a netId above 0 must then be in the scene.
        drop("Rifle");
        play.run("wait 0.1", "click lootRow0", "wait 0.1");
        Assert.Equal("Rifle", player.slot1.gunData.Name);
        Assert.True(play.find("RifleLoot(Clone)").GetComponent<Mirror.NetworkIdentity>().netId > 0);
    }

    [Fact]
    public void a_slot_button_draws_its_gun_and_holsters_the_one_in_hand()
    {
        var player = play.game();
        // Picks up the rifle, then walks right 0.5 s to reach the SMG loot and picks that up into
        // slot 2 while the rifle stays drawn.
        play.run("click lootRow0", "hold Horizontal 1", "wait 0.5", "release Horizontal", "wait 0.1", "click lootRow0", "wait 0.1");
        Assert.False(play.exists("smgLoot"));
        Assert.True(play.find("SMGInBack").activeSelf);
        // Drawing slot 2 must holster the rifle at the local position of weaponSlot1Position and
        // move the selected marker to slot 2.
        Assert.Contains("[sound] drawGun", play.run("click weapon2Img", "wait 1"));
        Assert.Equal(2, player.curSlotNumber);
        Assert.True(play.find("Rifle").activeSelf == false && play.find("SMG").activeSelf);
        Assert.True(play.find("RifleInBack").activeSelf);
        Assert.Equal(player.weaponSlot1Position.localPosition, play.find("RifleInBack").transform.localPosition);
        Assert.True(play.find("weaponSlot2Selected").activeSelf && !play.find("weaponSlot1Selected").activeSelf);
        play.run("click inventoryBtn", "click weapon1Drop", "wait 0.1");
        Assert.False(play.find("RifleInBack").activeSelf);
        // With slot 1 emptied, clicking the drawn slot 2 holsters the SMG and leaves the empty
        // hand, so the aim button hides.
        play.run("click weapon2Img", "wait 1");
        Assert.Equal(0, player.curSlotNumber);
        Assert.Same(player.emptyHand, player.anim.runtimeAnimatorController);
        Assert.False(play.find("aimBtn").activeSelf || play.find("weaponSlot2Selected").activeSelf);
    }

    [Fact]
    public void dropping_the_drawn_gun_gives_its_rounds_back_and_spawns_it()
    {
        var player = play.armed();
        // The armed player holds 30 rounds in the magazine and carries 30 more. Dropping the rifle
        // gives 30 + 30 = 60 and spawns its loot at the player's position.
        Assert.Equal("30  /30", text("weapon1Txt"));
        play.run("click inventoryBtn", "click weapon1Drop", "wait 0.1");
        Assert.Equal(60, player.lootList[0].count);
        Assert.Null(player.slot1);
        Assert.Equal(0, player.curSlotNumber);
        Assert.Same(player.emptyHand, player.anim.runtimeAnimatorController);
        Assert.Equal(player.transform.position, play.find("RifleLoot(Clone)").transform.position);
        Assert.True(play.find("RifleLoot(Clone)").GetComponent<Mirror.NetworkIdentity>().netId > 0);
    }
}
