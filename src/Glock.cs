/*
 * Runs a pistol with a fixed-size magazine and no reserve count; it acts only while parented to
 * the Gun transform and not reloading. Each Fire1 press fires one shot through Shoot, spaced at
 * least fireRate apart. Shoot plays the muzzle effect and sound, ejects a shell, and raycasts; it
 * scales damage by a distance falloff curve and pushes any Rigidbody it hits. The Reload coroutine
 * starts automatically on an empty magazine, or on R when the magazine is partly spent, and
 * refills it to AmmoInMag, which matches the "/Inf." ammo text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Glock : MonoBehaviour
{
    [SerializeField] private float range, damage, ReloadingTime, fireRate, BulletEjectionSpeed, DropMaxDistance;

    [SerializeField] private int AmmoInMag = 20, currentBullets;

    private AudioSource audioSource;

    [SerializeField] private bool isReloading;

    [SerializeField] private Transform ShootingPos, BulletEjector, Gun;

    [SerializeField] private GameObject BulletShellPrefab;

    [SerializeField] private AudioClip ShootingClip, ReloadingClip;

    private Animator anim;

    private float nextShootingTime;

    public ParticleSystem MuzzleEffect;

    public AnimationCurve DamageDropOffCurve;

    public TMP_Text AmmoText;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        anim = GetComponent<Animator>();
        currentBullets = AmmoInMag; 
    }

    // Deactivating the object stops its reload coroutine, so the flag is cleared here.
    private void OnDisable()
    {
        isReloading = false;
    }

    private void Update()
    {
        // Input is handled only when the direct parent is Gun, so an unparented or re-parented
        // pistol does nothing.
        if  (transform.parent != Gun)
        {
            return;
        }

        if (isReloading)
        {
            return;
        }

        // StartCoroutine runs Reload up to its first yield at once, so isReloading is already true
        // on the next frame and the early return above stops a second reload from starting.
        if (currentBullets <= 0)
        {
            StartCoroutine(Reload());
            return;
        }
        else 
        if (currentBullets < AmmoInMag)
        {
            if(Input.GetKeyDown(KeyCode.R))
            {
                StartCoroutine(Reload());
                return;
            }
        }
        

           

        // GetButtonDown fires once per press, and a press that comes sooner than fireRate seconds
        // after the last shot is ignored.
        if (Input.GetButtonDown("Fire1") && Time.time > nextShootingTime)
        {
            nextShootingTime = Time.time + fireRate;
            anim.SetTrigger("isShooting");
            anim.ResetTrigger("isIdle");
            Shoot();
        }

        if (Input.GetButtonUp("Fire1"))
        {
            anim.ResetTrigger("isShooting");
            anim.SetTrigger("isIdle");
        }

        // Frames that return early skip this line, so during a reload the text keeps its last
        // value.
        AmmoText.text = currentBullets.ToString() + "/Inf.";
    }

    void Shoot()
    {
        MuzzleEffect.Play();

        audioSource.clip = ShootingClip;
        audioSource.Play();

        currentBullets--;

        // Each shell gets a random pitch between -10 and -45 degrees and the ejector's yaw and
        // roll, flies along the ejector's right axis, and is destroyed after one second.
        GameObject Shell = Instantiate(BulletShellPrefab, BulletEjector.position, Quaternion.Euler(Random.Range(-10f, -45f), BulletEjector.rotation.eulerAngles.y, BulletEjector.rotation.eulerAngles.z));
        Shell.GetComponent<Rigidbody>().velocity = BulletEjector.right * BulletEjectionSpeed;
        Destroy(Shell, 1);
        
        RaycastHit hit;
        if (Physics.Raycast(ShootingPos.position, ShootingPos.forward, out hit, range))
        {
            Target targetScript = hit.transform.GetComponent<Target>();
            Rigidbody rb = hit.transform.GetComponent<Rigidbody>();
            if (targetScript != null)
            {
                // The curve is sampled at distance over DropMaxDistance, so a hit at 25 with
                // DropMaxDistance 50 samples it at 0.5. The result overwrites the damage field,
                // and the push below also uses that field.
                damage = DamageDropOffCurve.Evaluate(hit.distance / DropMaxDistance);
                Debug.Log(damage);
                targetScript.TakeDamage(damage);
            }

            if (rb != null)
            {
                rb.AddForce(-hit.normal * damage * 10);
            }
        }
    }

    IEnumerator Reload()
    {
        isReloading = true;

        audioSource.clip = ReloadingClip;
        audioSource.Play(); 

        anim.SetBool("isReloading", true);
        // The two waits add up to ReloadingTime, and the animation flag is cleared 0.2 seconds
        // before the magazine refills.
        yield return new WaitForSeconds(ReloadingTime - .2f);
        anim.SetBool("isReloading", false);



        yield return new WaitForSeconds(.2f);
        currentBullets = AmmoInMag;
        isReloading = false;
    }
}
