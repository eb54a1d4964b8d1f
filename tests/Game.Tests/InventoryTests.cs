/*
 * Drives the game scene through play.run's click, wait and hold commands and checks the inventory
 * panel: the item rows, the health and ammo rows that follow the carried counts, and the weapon
 * slots that draw, holster or drop a gun.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The inventory panel: the item list, the health and ammo rows, the weapon slots.
public class InventoryTests
{
    static string text(string name) => play.get<Text>(name).text;

    [Fact]
    public void the_item_list_shows_what_the_player_carries()
    {
        play.game();
        var inventory = play.find("Inventory");
        Assert.False(inventory.activeSelf);
        // Collecting the ammo in lootRow1 moves the health kit up into that row, so the second
        // click on lootRow1 collects the health kit.
        play.run("click inventoryBtn", "click lootRow1", "wait 0.6", "click lootRow1", "wait 0.1");
        Assert.True(inventory.activeSelf);
        Assert.Equal(new[] { "5.56 Ammo", "60", "Health Kit", "1" }, new[] { text("item0Name"), text("item0Count"), text("item1Name"), text("item1Count") });
        Assert.False(play.find("item2").activeSelf);
        Assert.Equal(280, ((RectTransform)play.find("inventoryItems").transform).sizeDelta.y);
        Assert.True(play.get<Button>("dropBtn").interactable);
        // Selecting an item tints it to green 0.7 while the other item stays at 1. Use is enabled
        // for the health kit and disabled for the ammo.
        play.run("click item1");
        Assert.Equal(new[] { 1, 0.7f }, new[] { play.get<Image>("item0").color.g, play.get<Image>("item1").color.g });
        Assert.True(play.get<Button>("useBtn").interactable);
        play.run("click item0");
        Assert.False(play.get<Button>("useBtn").interactable);
        play.run("click inventoryBtn");
        Assert.False(inventory.activeSelf);
    }

    [Fact]
    public void health_and_ammo_get_a_row_each_that_follows_their_count()
    {
        play.armed();
        var ammoList = play.find("ammoList").transform;
        Assert.Equal(2, ammoList.childCount);
        Assert.Equal("30", ammoList.GetChild(1).GetComponentInChildren<TextMeshProUGUI>(true).text);
        play.run("click lootRow0", "wait 0.6");
        Assert.Equal("/x1", play.find("healthList").GetComponentInChildren<TextMeshProUGUI>(true).text);
        Assert.Equal("healthKitRow(Clone)", play.find("healthList").transform.GetChild(0).name);
        // Dropping the rifle hands back its 30 loaded rounds, so the ammo row reads 60. The row is
        // updated in place, since the list still has two children.
        play.run("click inventoryBtn", "click weapon1Drop", "wait 0.1");
        Assert.Equal(2, ammoList.childCount);
        Assert.Equal("60", ammoList.GetChild(1).GetComponentInChildren<TextMeshProUGUI>(true).text);
    }

    [Fact]
    public void a_weapon_slot_shows_its_gun_and_a_click_changes_to_it_or_drops_it()
    {
        var player = play.game();
        play.run("click lootRow0", "wait 0.1", "click inventoryBtn");
        Assert.Equal(new[] { "RifleInventory", "Rifle" }, new[] { play.get<Image>("weapon1Icon").sprite.name, text("weapon1Name") });
        Assert.True(play.get<Image>("weapon1Icon").enabled && play.get<Button>("weapon1Drop").interactable);
        Assert.False(play.get<Image>("weapon2Icon").enabled || play.get<Button>("weapon2Drop").interactable);
        // lootRow0 picks up the rifle and draws it. The first click on its icon then holsters it
        // (slot 0), the second draws it again (slot 1), and a right click drops it.
        play.run("click weapon1Icon", "wait 1");
        Assert.Equal(0, player.curSlotNumber);
        play.run("click weapon1Icon", "wait 1");
        Assert.Equal(1, player.curSlotNumber);
        play.run("click weapon1Icon right", "wait 0.1");
        Assert.Null(player.slot1);
        Assert.False(play.get<Button>("weapon1Drop").interactable);
    }
}
