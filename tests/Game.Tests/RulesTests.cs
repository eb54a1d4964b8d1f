/*
 * Checks two fixed rules with no running match: the damage each hit box type deals, and how a
 * player standing beside a box-shaped wall is turned toward it and set down next to it.
 */
using UnityEngine;
using Xunit;

// The rules that shooting and climbing rest on.
public class RulesTests
{
    /// <summary>
    /// The head deals the most damage, the body a little over a third of that, and the lower limbs
    /// the least.
    /// </summary>
    [Theory]
    [InlineData(hitbox.hitBoxType.Head, 80)]
    [InlineData(hitbox.hitBoxType.Body, 30)]
    [InlineData(hitbox.hitBoxType.Arm, 20)]
    [InlineData(hitbox.hitBoxType.Forearm, 15)]
    [InlineData(hitbox.hitBoxType.Leg, 20)]
    [InlineData(hitbox.hitBoxType.Foreleg, 15)]
    public void each_hit_box_type_has_its_damage(hitbox.hitBoxType type, int damage)
    {
        Assert.Equal(damage, hitbox.getDamage(type));
    }

    [Theory]
    [InlineData(5, 0, 270, 2.7f, 0)]
    [InlineData(-5, 0, 90, -2.7f, 0)]
    [InlineData(0, -5, 0, 0, -1.7f)]
    [InlineData(0, 5, 180, 0, 1.7f)]
    public void a_player_beside_a_wall_faces_it_from_its_side(float x, float z, float yaw, float nearX, float nearZ)
    {
        // The wall spans 4 on x and 2 on z around the origin, so its half-extents are 2 and 1.
        // With the 0.7 gap, a player at x 5 lands at 2 + 0.7 = 2.7 and faces yaw 270, toward -x. A
        // player at z -5 lands at -(1 + 0.7) = -1.7 and faces yaw 0.
        var wall = new GameObject("wall").transform;
        wall.position = new Vector3(0, 1, 0);
        wall.localScale = new Vector3(4, 2, 2);
        var player = new Vector3(x, 0, z);
        Assert.Equal(new Vector3(0, yaw, 0), PlayerControllerHelper.getWallRotation(wall, player));
        var near = PlayerControllerHelper.playerPositionNearWall(wall, player, 0.7f);
        // Compared to 3 decimal places, since float sums are not exact.
        Assert.Equal(nearX, near.x, 3);
        Assert.Equal(nearZ, near.z, 3);
    }
}
