/*
 * Drives a full client scene through typed lines and asserts on the player, the other player, the
 * UI and the printed sound lines. Most tests start from the armed player, whose drawn rifle faces
 * another player three units ahead. Timing is set with "wait" lines, so every assertion rests on
 * how long each step takes. Sounds are checked by the "[sound]" text the program prints while the
 * lines run.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Aiming, shooting another player, reloading, and the sounds that animations trigger.
public class ShootTests
{
    [Fact]
    public void the_aim_button_switches_to_the_aim_camera_and_raises_the_arms()
    {
        var player = play.armed();
        player.cineCam.m_XAxis.Value = 40;
        play.run("click aimBtn", "wait 1");
        Assert.True(player.aiming && player.aimCam.enabled && !player.cineCam.enabled);
        Assert.True(player.anim.GetBool("aiming"));
        // The aim camera takes the orbit camera's horizontal angle of 40, so the view does not
        // jump when aiming starts.
        Assert.Equal(40, player.aimCam.m_XAxis.Value);
        // Animator layer 1 must be fully weighted in after a second of aiming.
        Assert.Equal(1, player.anim.GetLayerWeight(1));
        play.run("click aimBtn", "wait 0.1");
        Assert.True(!player.aiming && player.cineCam.enabled);
    }

    [Fact]
    public void a_shot_at_another_players_body_takes_its_damage()
    {
        var player = play.armed();
        float yAxis = player.cineCam.m_YAxis.Value;
        // The other player starts at 100 health, and one body hit (30 in RulesTests) leaves 70.
        // Holding the button for 0.02 s still spends two rounds, taking the mag to 28.
        string output = play.run("click aimBtn", "wait 1", "down shootBtn 0 0", "wait 0.02", "up shootBtn 0 0");
        Assert.Equal(70, play.other.health);
        Assert.Contains("[sound] RifleFire", output);
        Assert.Equal(28, player.slot1.roundsInMag);
        Assert.True(play.exists("blood(Clone)") && play.find("RifleMuzzleFlash").activeSelf);
        Assert.Equal(new Color(1, 0, 0, 1), play.get<Image>("crosshairCenter").color);
        // Firing must lower the orbit camera's vertical axis value.
        Assert.True(player.cineCam.m_YAxis.Value < yAxis);
        // The muzzle flash is only shown briefly and is off again within 0.12 s.
        play.run("wait 0.12");
        Assert.False(play.find("RifleMuzzleFlash").activeSelf);
    }

    [Theory]
    [InlineData("click reloadBtn")]
    [InlineData("click weapon2Img")]
    [InlineData("click lootRow0")]
    [InlineData("empty")]
    public void no_shot_while_reloading_changing_gun_picking_up_or_with_an_empty_mag(string action)
    {
        var player = play.armed();
        play.run("click aimBtn", "wait 1");
        // Emptying the loot ammo as well as the mag leaves nothing to reload from.
        if (action == "empty") player.slot1.roundsInMag = player.lootList[0].count = 0;
        else play.run(action);
        // The 0.2 s wait lets each blocking action begin before the trigger is held.
        play.run("wait 0.2", "down shootBtn 0 0", "wait 0.06", "up shootBtn 0 0");
        Assert.Equal(100, play.other.health);
    }

    [Fact]
    public void something_closer_than_the_muzzle_hides_the_crosshair_and_stops_aiming()
    {
        var player = play.armed();
        // The crate's collider sits just in front of the player, nearer than the muzzle.
        new GameObject("crate", typeof(Collider)).transform.position = new Vector3(0.6f, 1.2f, 0.2f);
        play.run("click aimBtn", "wait 0.1");
        Assert.False(player.aiming);
        Assert.False(Object.FindObjectOfType<crosshair>().active);
    }

    [Fact]
    public void reload_moves_the_mag_through_the_hand_and_fills_it_from_the_ammo()
    {
        // Starts unarmed, and drops the SMG's loot item one unit to the player's side so it
        // appears in the loot list.
        var player = play.game();
        Object.Instantiate(player.weapons[1].gunData.lootPrefab, new Vector3(-1, 0.1f, 0), Quaternion.identity);
        play.run("wait 0.1", "click lootRow1", "wait 0.6", "click lootRow1", "wait 0.6");
        Assert.Equal("SMG", player.slot1.gunData.Name);
        Assert.Contains("[sound] magOut", play.run("click reloadBtn", "wait 0.5"));
        Assert.True(player.anim.GetCurrentAnimatorStateInfo(1).IsName("Reloading"));
        Assert.False(play.find("SMGMag").activeSelf);
        Assert.True(play.find("RifleMag").activeSelf && play.find("fakeMagInHand").activeSelf);
        play.run("wait 0.5");
        // The dropped mag copy falls below 1.2 and is removed within 10 s.
        Assert.True(play.find("fakeMagInHand(Clone)").transform.position.y < 1.2f);
        Assert.Contains("[sound] magIn", play.run("wait 0.7"));
        Assert.True(play.find("SMGMag").activeSelf && !play.find("fakeMagInHand").activeSelf);
        Assert.Equal(new[] { 25, 35 }, new[] { player.slot1.roundsInMag, player.lootList[0].count });
        Assert.False(player.reloading);
        play.run("wait 10");
        Assert.False(play.exists("fakeMagInHand(Clone)"));
    }

    [Fact]
    public void footsteps_and_state_sounds_play()
    {
        play.game();
        // Holding horizontal input for a second walks the player long enough to step.
        Assert.Contains("[sound] footstep", play.run("hold Horizontal 1", "wait 1"));
        Assert.Contains("[sound] drawGun", play.run("release Horizontal", "click weapon1Img", "wait 0.1"));
    }
}
