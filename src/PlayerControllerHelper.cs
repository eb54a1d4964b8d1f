/*
 * Checks which side of a wall's box a player is on, using the wall's position and localScale as
 * the box, and either returns a rotation facing that side or snaps the position onto that face.
 * Both methods test the sides in the same order: +x, -x, -z, +z. A point past a corner is
 * therefore matched by its x side first. A point inside the box logs its inputs and returns
 * Vector3.zero.
 */
using UnityEngine;
public static class PlayerControllerHelper
{
    public static Vector3 getWallRotation(Transform wall, Vector3 playerPos)
    {
        // Example: a wall at x 0 with scale x 4 has its +x face at 2, so a player at x 3 gets the
        // wall's euler angles plus 270 degrees of yaw.
        if (playerPos.x > wall.position.x + (wall.localScale.x / 2)) return wall.eulerAngles + new Vector3(0, 270, 0);
        if (playerPos.x < wall.position.x - (wall.localScale.x / 2)) return wall.eulerAngles + new Vector3(0, 90, 0);
        if (playerPos.z < wall.position.z - (wall.localScale.z / 2)) return wall.eulerAngles + Vector3.zero;
        if (playerPos.z > wall.position.z + (wall.localScale.z / 2)) return wall.eulerAngles + new Vector3(0, 180, 0);
        Debug.Log("No results found");
        Debug.Log(playerPos);
        Debug.Log(wall.position);
        Debug.Log(wall.localScale);
        // Vector3.zero here is also a valid rotation, so callers cannot tell this case apart from
        // a match on the -z side.
        return Vector3.zero;
    }
    public static Vector3 playerPositionNearWall(Transform wall, Vector3 playerPos, float offset)
    {
        // The offset pushes the result outward from the matched face: with the face at 2 and
        // offset 0.5, x becomes 2.5 while y and z are kept.
        if (playerPos.x > wall.position.x + (wall.localScale.x / 2)) return new Vector3(wall.position.x + (wall.localScale.x / 2) + offset, playerPos.y, playerPos.z);
        if (playerPos.x < wall.position.x - (wall.localScale.x / 2)) return new Vector3(wall.position.x - (wall.localScale.x / 2) - offset, playerPos.y, playerPos.z);
        if (playerPos.z < wall.position.z - (wall.localScale.z / 2)) return new Vector3(playerPos.x, playerPos.y, wall.position.z - (wall.localScale.z / 2) - offset);
        if (playerPos.z > wall.position.z + (wall.localScale.z / 2)) return new Vector3(playerPos.x, playerPos.y, wall.position.z + (wall.localScale.z / 2) + offset);
        Debug.Log("No results found");
        Debug.Log(playerPos);
        Debug.Log(wall.position);
        Debug.Log(wall.localScale);
        return Vector3.zero;
    }
}
