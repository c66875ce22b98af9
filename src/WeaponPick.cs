/*
 * Manages the held weapon, a stowed weapon and grenades for the object this sits on. Update runs
 * the camera raycast, repositions this transform by weapon name, then handles E to pick or
 * exchange a weapon, 1 to swap with the stowed one, 2 to draw a grenade and left click to throw
 * it. Weapons move between this transform (in hand) and GunKeeper (stowed). A thrown grenade is
 * timed by countdown, and Explode fires once when it reaches zero, resetting the flags so another
 * grenade can be drawn.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class WeaponPick : MonoBehaviour
{
    /// <summary>
    /// Starts as this transform's first child; held weapons are children of this transform.
    /// </summary>
    public Transform currentWeapon { get; set; }
    private Transform Weapon;
    private Transform SwitchWeapon;
    /// <summary>
    /// Holds the stowed weapon; its child count decides which E action and whether swapping is
    /// allowed.
    /// </summary>
    [SerializeField] private Transform GunKeeper;

    private float countdown;
    private float nextSwitchTime;

    private bool canPick;
    [SerializeField] private bool canThrowGrenade;
    [SerializeField] private bool hasGrenade;
    [SerializeField] private bool hasExploded;
    [SerializeField] private bool hasThrown;

    [SerializeField] private float distance;
    [SerializeField] private float timeRate;

    [SerializeField] private GameObject Grenade;
    private GameObject grenade;
    private GameObject currentGrenade;
    [SerializeField] private float GrenadeThrowForce;
    [SerializeField] private float GrenadeExplosionForce;
    [SerializeField] private float GrenadeRadius;
    [SerializeField] private float GrenadeDelay;
    [SerializeField] private GameObject explosionEffect;
    [SerializeField] private int numberOfGrenades;
    public TMP_Text AmmoText;


    private void Start()
    {
        currentWeapon = transform.GetChild(0);
        countdown = GrenadeDelay;
    }
    private void Update()
    {
        Check();
        WeaponPositions();
        if (canPick)
        {
            // Holding the Glock with nothing stowed: the Glock is stowed and the aimed weapon
            // taken.
            if (Input.GetKeyDown(KeyCode.E) && currentWeapon.name == "Glock" && GunKeeper.childCount == 0)
            {
                Pick();
            }
            // Holding another gun with one stowed: the held gun is dropped and the aimed one
            // taken, so at most two guns are carried.
            if (Input.GetKeyDown(KeyCode.E) && currentWeapon.name != "Glock" && GunKeeper.childCount != 0)
            {
                ChangeWeapon();
            }
        }

        if (Input.GetKeyDown(KeyCode.Alpha1) && Time.time > nextSwitchTime)
        {
            if (GunKeeper.childCount != 0 && !hasThrown)
            {
                // timeRate seconds must pass between swaps, and swapping is blocked while a
                // grenade is in flight.
                nextSwitchTime = Time.time + timeRate;
                SwitchWeapons();
            }
        }
        if (Input.GetKeyDown(KeyCode.Alpha2) && !hasGrenade)
        {
            TakeGrenade();
            // The count is shown before the throw decrements it: with 3 grenades, drawing shows 3
            // and throwing leaves 2.
            AmmoText.text = numberOfGrenades.ToString();
        }
        if (Input.GetMouseButtonDown(0) && canThrowGrenade)
        {
            ThrowGrenade();
            numberOfGrenades--;
        }
        

        // hasGrenade stays true while the grenade is in flight so key 2 cannot draw another.
        if (hasThrown)
        {
            countdown -= Time.deltaTime;
            hasGrenade = true;
        }
        // hasExploded makes this run once per throw; countdown is refilled for the next grenade.
        if (countdown <= 0f && !hasExploded)
        {
            Explode();
            hasExploded = true;
            hasThrown = false;
            hasGrenade = false;
            countdown = GrenadeDelay;
        }
    }
    private void Check()
    {
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, distance))
        {
            if (hit.transform.tag == "Weapon")
            {
                canPick = true;
                Weapon = hit.transform;
            }
            else
            {
                canPick = false;
            }
        }
        else
        {
            canPick = false;
        }
    }
    private void Pick()
    {
        // The held weapon is stowed under GunKeeper with a fixed rotation before the aimed weapon
        // takes its place.
        currentWeapon.parent = GunKeeper;
        currentWeapon.position = GunKeeper.position;
        currentWeapon.localEulerAngles = new Vector3(-90, 0, 90);

        currentWeapon = Weapon;
        currentWeapon.parent = transform;
        currentWeapon.position = transform.position;
        currentWeapon.localEulerAngles = new Vector3(0, 0, 0);
        currentWeapon.GetComponent<Rigidbody>().isKinematic = true;
        currentWeapon.GetComponent<Animator>().enabled = true;
        canThrowGrenade = false;
    }
    private void ChangeWeapon()
    {
        // The dropped weapon is unparented and returned to physics.
        currentWeapon.transform.parent = null;
        currentWeapon.GetComponent<Rigidbody>().isKinematic = false;
        currentWeapon.GetComponent<Animator>().enabled = false;

        currentWeapon = Weapon;
        currentWeapon.parent = transform;
        currentWeapon.position = transform.position;
        currentWeapon.localEulerAngles = new Vector3(0, 0, 0);
        currentWeapon.GetComponent<Rigidbody>().isKinematic = true;
        currentWeapon.GetComponent<Animator>().enabled = true;
        canThrowGrenade = false;
    }
    private void SwitchWeapons()
    {
        if (GunKeeper.childCount != 0)
        {
            // After this GunKeeper holds two children; the older stowed weapon stays at index 0,
            // so taking child 0 swaps them.
            currentWeapon.parent = GunKeeper;
            currentWeapon.position = GunKeeper.position;
            currentWeapon.localEulerAngles = new Vector3(-90, 0, 90);

            SwitchWeapon = GunKeeper.GetChild(0);
            currentWeapon = SwitchWeapon;
            currentWeapon.parent = transform;
            currentWeapon.position = transform.position;
            currentWeapon.localEulerAngles = new Vector3(0, 0, 0);

            // Swapping cancels any drawn grenade and clears the grenade flags.
            Destroy(currentGrenade);
            hasGrenade = false;
            canThrowGrenade = false;
        }
    }
    private void TakeGrenade()
    {
        // With no grenades left, key 2 does nothing.
        if (numberOfGrenades != 0)
        {
            currentWeapon.parent = GunKeeper;
            currentWeapon.position = GunKeeper.position;
            currentWeapon.localEulerAngles = new Vector3(-90, 0, 90);

            // The grenade is spawned as a child of this transform, which moves to the offset
            // WeaponPositions uses for the Shotgun.
            grenade = Instantiate(Grenade, transform.position, transform.rotation);
            currentGrenade = grenade;
            currentGrenade.transform.parent = transform;
            currentGrenade.transform.position = transform.position;
            transform.localPosition = new Vector3(0.147f, -0.116f, 0.27f);
            canThrowGrenade = true;
            hasGrenade = true;
            hasExploded = false;
        }
    }
    private void ThrowGrenade()
    {
        // Unparenting and enabling physics launches the grenade along this transform's forward,
        // its velocity changed directly regardless of mass.
        currentGrenade.transform.parent = null;
        currentGrenade.GetComponent<Rigidbody>().isKinematic = false;
        currentGrenade.GetComponent<Rigidbody>().useGravity = true;
        currentGrenade.GetComponent<Rigidbody>().AddForce(transform.forward * GrenadeThrowForce, ForceMode.VelocityChange);

        // The weapon returns to hand half a second after the throw.
        StartCoroutine(WaitAfterThrowGrenade());
        hasGrenade = false;
        canThrowGrenade = false;
        hasThrown = true;
    }
    private void Explode()
    {
        // The effect object is removed after one second.
        GameObject effect = Instantiate(explosionEffect, currentGrenade.transform.position, currentGrenade.transform.rotation);
        Destroy(effect, 1f);
        // Every collider within GrenadeRadius is checked; a body with several colliders in range
        // receives the force once per collider.
        Collider[] nearbyColliders = Physics.OverlapSphere(currentGrenade.transform.position, GrenadeRadius);
        foreach (Collider nearbyObject in nearbyColliders)
        {
            Rigidbody rigidbody = nearbyObject.GetComponent<Rigidbody>();
            if (rigidbody != null)
            {
                rigidbody.AddExplosionForce(GrenadeExplosionForce, currentGrenade.transform.position, GrenadeRadius);
            }
        }
        Destroy(currentGrenade);
    }

    /// <summary>
    /// Reparents currentWeapon to this transform, taking it out of GunKeeper after a throw.
    /// </summary>
    private IEnumerator WaitAfterThrowGrenade()
    {
        yield return new WaitForSeconds(0.5f);
        currentWeapon.parent = transform;
        currentWeapon.position = transform.position;
        currentWeapon.localEulerAngles = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Sets this transform's offset by weapon name unless a grenade is ready; other names leave the
    /// offset unchanged.
    /// </summary>
    private void WeaponPositions()
    {
        if (currentWeapon.name == "Glock" && !canThrowGrenade)
        {
            transform.localPosition = new Vector3(0.147f, -0.116f, 0.349f);
        }
        if (currentWeapon.name == "Shotgun" && !canThrowGrenade)
        {
            transform.localPosition = new Vector3(0.147f, -0.116f, 0.27f);
        }
        if (currentWeapon.name == "mac10" && !canThrowGrenade)
        {
            transform.localPosition = new Vector3(0.147f, -0.116f, 0.2f);
        }
    }
}
