/*
 * Animation-event targets for the reload sequence. takeMagToHand hides the active weapon's
 * magazine and shows a hand-held copy, and dropMagInHand spawns a physics copy that falls away.
 * reloadMag swaps back. The active weapon is slot1 when curSlotNumber is 1, otherwise slot2.
 */
using UnityEngine;

public class playerAnimPropsManager : MonoBehaviour
{
    public PlayerController player;
    public GameObject fakeMagInHand;
    public AudioClip magOut;
    public AudioClip magIn;
    public void takeMagToHand()
    {
        Debug.Log("TAKING MAG TO HAND");
        (player.curSlotNumber == 1 ? player.slot1 : player.slot2).mag.SetActive(false);
        fakeMagInHand.SetActive(true);
        AudioSource.PlayClipAtPoint(magOut, transform.position);
    }
    public void dropMagInHand()
    {
        GameObject obj = Instantiate(fakeMagInHand, fakeMagInHand.transform.position, fakeMagInHand.transform.rotation);
        obj.AddComponent<Rigidbody>();
        // The collider goes on the first child and is convex because Unity does not simulate a
        // Rigidbody with a non-convex MeshCollider.
        MeshCollider coll = obj.transform.GetChild(0).gameObject.AddComponent<MeshCollider>();
        coll.convex = true;
        // The dropped copy is removed after 10 seconds.
        Destroy(obj, 10);
    }
    public void reloadMag()
    {
        fakeMagInHand.SetActive(false);
        (player.curSlotNumber == 1 ? player.slot1 : player.slot2).mag.SetActive(true);
        AudioSource.PlayClipAtPoint(magIn, transform.position);

    }
    public void changeWeapon()
    {
        player.changeWeapon();
    }
}
