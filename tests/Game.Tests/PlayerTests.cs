/*
 * Checks the local player in the game scene. It must wire itself to the canvas, the Cinemachine
 * cameras and the inventory, while a joined remote player must not. The tests then cover the
 * health bar, walking by joystick and keys, jumping and crouching, climbing a wall, and turning
 * the free look camera.
 */
using Cinemachine;
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The local player in the game scene: setup, HUD, movement, jump and crouch, wall climb, camera drag.
public class PlayerTests
{
    [Fact]
    public void the_local_player_sets_itself_up_and_a_remote_one_does_not()
    {
        var player = play.game();
        var canvas = Object.FindObjectOfType<ControlCanvas>();
        Assert.Same(player, canvas.player);
        Assert.Same(player.normalCamFollow, play.get<CinemachineFreeLook>("playerNormalCamera").Follow);
        Assert.Same(player.aimCamFollow, play.get<CinemachineFreeLook>("playerAimCamera").LookAt);
        Assert.Same(canvas.inventory, player.inventory);
        Assert.Same(player.emptyHand, player.anim.runtimeAnimatorController);
        Assert.Equal(0, player.curSlotNumber);
        Assert.False(play.find("aimBtn").activeSelf);
        Assert.False(player.GetComponent<NetworkAnimator>().enabled);
        // NetworkAnimator stays off until a second player joins. The joined player keeps its
        // playerInteractorer disabled, and the canvas stays on the local player.
        play.run("join 3 0 3", "wait 1");
        Assert.True(player.GetComponent<NetworkAnimator>().enabled);
        Assert.False(play.other.GetComponentInChildren<playerInteractorer>().enabled);
        Assert.True(player.GetComponentInChildren<playerInteractorer>().enabled);
        Assert.Same(player, canvas.player);
    }

    [Theory]
    [InlineData(100, 1, 1, 1)]
    [InlineData(80, 1, 1, 170 / 255f)]
    [InlineData(50, 1, 110 / 255f, 110 / 255f)]
    public void the_health_bar_fills_and_changes_colour(float health, float r, float g, float b)
    {
        // Fill is health / 100, so 80 gives 0.8. Full health is white, 80 lowers only blue to
        // 170/255, and 50 lowers green and blue to 110/255.
        var player = play.game();
        player.health = health;
        play.run("wait 0.1");
        var bar = play.get<Image>("healthBar");
        Assert.Equal(health / 100, bar.fillAmount, 3);
        Assert.Equal(new Color(r, g, b), bar.color);
        Assert.Equal("0 ms", play.get<Text>("pingText").text);
    }

    [Fact]
    public void the_joystick_and_the_keys_walk_the_player_relative_to_the_camera()
    {
        var player = play.game();
        var stick = Object.FindObjectOfType<joystick>();
        // The drag is 300 by 60 pixels from the press, about 306 in length. That is past the
        // knob's 100 radius, so input is clamped to length 1 and the knob sits 100 out.
        play.run("down movementJoystick 200 200", "drag movementJoystick 500 260");
        Assert.Equal(1, stick.input.magnitude, 3);
        Assert.Equal(100, play.find("joystickKnob").transform.localPosition.magnitude, 3);
        // In 1 s at full input the player covers about 6 units along the floor and turns to
        // atan(300 / 60) ≈ 78.7°, inside the 75 to 80 range checked.
        play.run("wait 1");
        Assert.Equal(6, player.transform.position.magnitude, 0);
        Assert.Equal(0, player.transform.position.y);
        Assert.InRange(player.transform.eulerAngles.y, 75, 80);
        Assert.True(Object.FindObjectOfType<crosshair>().curSpace > 40);
        play.run("up movementJoystick 500 260");
        Assert.Equal(Vector2.zero, stick.input);
        Assert.Equal(Vector3.zero, play.find("joystickKnob").transform.localPosition);
        var start = player.transform.position;
        // This drag has no press before it, so only the Vertical key moves the player: 6 units
        // along z with x unchanged.
        play.run("drag movementJoystick 500 200", "hold Vertical 1", "wait 1", "release Vertical");
        Assert.Equal(6, player.transform.position.z - start.z, 0);
        Assert.Equal(start.x, player.transform.position.x, 3);
        // Crouched, the same 1 s on Horizontal covers 3 units, half the standing distance.
        play.run("click crouchBtn", "hold Horizontal 1", "wait 1");
        Assert.Equal(3, player.transform.position.x - start.x, 0);
    }

    [Fact]
    public void jump_leaves_the_floor_and_crouch_lowers_the_camera_targets()
    {
        var player = play.game();
        play.run("click jumpBtn", "wait 0.2");
        Assert.True(player.transform.position.y > 1);
        play.run("wait 3");
        Assert.Equal(0, player.transform.position.y);
        play.run("hold Space", "wait 0.2", "release Space");
        Assert.True(player.transform.position.y > 1);
        // Crouching lowers the normal follow target from 1.6 to 1.1 and the aim target to height
        // 1. A jump while crouched stays on the floor and stands the player back up.
        play.run("wait 3", "click crouchBtn", "wait 0.1");
        Assert.Equal(new Vector3(0, 1.1f, 0), player.normalCamFollow.localPosition);
        Assert.Equal(new Vector3(0.5f, 1, 0), player.aimCamFollow.localPosition);
        play.run("click jumpBtn", "wait 0.2");
        Assert.Equal(0, player.transform.position.y);
        Assert.Equal(new Vector3(0, 1.6f, 0), player.normalCamFollow.localPosition);
    }

    [Fact]
    public void jumping_at_a_wall_climbs_it()
    {
        var player = play.game();
        // Walking forward 0.75 s at about 6 units a second reaches the wall. The jump there starts
        // WallClimb, puts the player at z = 5.55 and hands the camera to the root motion target.
        play.run("hold Vertical 1", "wait 0.75", "release Vertical", "wait 0.2", "click jumpBtn", "wait 0.1");
        Assert.True(player.anim.GetCurrentAnimatorStateInfo(0).IsName("WallClimb"));
        Assert.Equal(new Vector3(0, 0.2f, 5.55f), player.transform.position);
        Assert.Same(player.rootMotionCamFollow, player.cineCam.Follow);
        play.run("wait 0.9");
        Assert.True(player.anim.GetCurrentAnimatorStateInfo(0).IsName("WallClimb"));
        while (player.anim.GetCurrentAnimatorStateInfo(0).IsName("WallClimb")) play.run("wait 0.02");
        Assert.True(player.anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        Assert.InRange(player.transform.position.y, 1.05f, 1.15f);
        Assert.Same(player.normalCamFollow, player.cineCam.Follow);
        // Two seconds later the player must be back at y = 0 on the same spot.
        play.run("wait 2");
        Assert.Equal(new Vector3(0, 0, 5.55f), player.transform.position);
    }

    [Fact]
    public void dragging_the_camera_joystick_turns_the_free_look()
    {
        play.game();
        var freeLook = play.get<CinemachineFreeLook>("playerNormalCamera");
        // A drag of 10 pixels right and 5 lower turns the X axis to 100 and the Y axis to -50,
        // which is ten per pixel on each axis.
        play.run("down cameraJoystick 1000 500", "drag cameraJoystick 1010 495");
        Assert.Equal(100, freeLook.m_XAxis.Value, 3);
        Assert.Equal(-50, freeLook.m_YAxis.Value, 3);
    }
}
