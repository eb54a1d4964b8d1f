/*
 * Firing cadence and effects for one gun. Update advances a cooldown timer against
 * gunData.fireRate and sets readyToFire. FireFx, called once per shot, resets that timer, plays
 * the sound and muzzle flash, and kicks every FreeLook camera for recoil. It then spawns a decal
 * or blood at the hit and spends a round. Hit results come in as arguments; this class only
 * presents them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Cinemachine;

public class weapon : MonoBehaviour
{
    public int localId;
    public GunData gunData;
    public GameObject muzzleFlash;
    public GameObject mag;
    public Transform firingPosition;
    public AudioSource audioSource;
    public GameObject decal;
    public GameObject blood;
    public bool readyToFire;


    private float fireBreakTimer;
    private IEnumerator muzzleFlashRoutine;
    [Header("Shooter Properties")]

    public LayerMask mask;
    public int roundsInMag;

    public UnityEvent OnFire;
    public Transform weaponInBack;

    // Start is called before the first frame update
    void Start()
    {
        muzzleFlash.SetActive(false);
    }

    void Update()
    {
        // readyToFire turns true once fireRate seconds have passed since the last FireFx, so
        // fireRate works as seconds between shots.
        if (fireBreakTimer < gunData.fireRate)
        {
            fireBreakTimer += Time.deltaTime;
            readyToFire = false;

        }
        else
            readyToFire = true;

    }

    public void FireFx(bool trueHit, bool playerHit, Vector3 hitPoint, Vector3 hitNormal)
    {
        audioSource.PlayOneShot(gunData.fireSFX);
        fireBreakTimer = 0;
        // Stopping the previous flash coroutine keeps an earlier shot's timer from cutting short
        // the flash of a quick follow-up shot.
        if (muzzleFlashRoutine != null) StopCoroutine(muzzleFlashRoutine);
        muzzleFlashRoutine = FireMuzzleFlash();
        StartCoroutine(muzzleFlashRoutine);
        foreach (CinemachineFreeLook cineCam in FindObjectsOfType<CinemachineFreeLook>())
        {
            // Vertical kick is random up to verticalRecoil and always in one direction; for
            // horizontal, Random.Range(0, 100) yields 0 to 99, so 49 of 100 draws add and the rest
            // subtract.
            cineCam.m_YAxis.Value -= Random.Range(0, gunData.verticalRecoil);
            if (Random.Range(0, 100) > 50)
                cineCam.m_XAxis.Value += Random.Range(0, gunData.horizontalRecoil);
            else
                cineCam.m_XAxis.Value -= Random.Range(0, gunData.horizontalRecoil);
        }

        if (trueHit)
        {
            if (!playerHit)
            {
                // Aligns the decal's up axis with the surface normal.
                Instantiate(decal, hitPoint, Quaternion.FromToRotation(Vector3.up, hitNormal));
            }
            else
            {
                Vector3 dir = transform.position - hitPoint;
                GameObject hit = Instantiate(blood, hitPoint, Quaternion.LookRotation(dir));
                // Beyond 1 unit from the main camera, blood is scaled by distance divided by 2.5,
                // so it doubles at 5 units and shrinks to 0.8 at 2; within 1 unit it keeps its
                // size.
                hit.transform.localScale = hit.transform.localScale * (Vector3.Distance(hitPoint, Camera.main.transform.position) > 1 ? (Vector3.Distance(hitPoint, Camera.main.transform.position) / 2.5f) : 1);
            }
        }

        OnFire.Invoke();
        // roundsInMag has no lower bound in this class.
        roundsInMag--;

    }
    IEnumerator FireMuzzleFlash()
    {
        muzzleFlash.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        muzzleFlash.SetActive(false);
    }
}
