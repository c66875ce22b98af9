/*
 * Runs an automatic gun with a 30-round magazine and a 60-round reserve by default; Update acts
 * only while parented to Gun and not reloading. On an empty magazine it starts StartReloading when
 * reserve remains, or switches the animator to idle when it does not. R reloads a partly spent
 * magazine, but only while the trigger is not being fired. Holding Fire1 fires through Shoot every
 * fireRate seconds; Shoot spends a round, plays the shot sound and muzzle effect, ejects a shell,
 * and raycasts with falloff damage and a push. StartReloading plays the reload animation and then
 * calls Reload, which moves rounds from AllBullets into the magazine. isShooting is set by Shoot
 * and cleared on release or on an empty magazine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class mac10 : MonoBehaviour
{
    private Animator anim;
    private AudioSource audioSource;

    public Transform ShootingPos, Gun;
    [SerializeField] private Transform BulletEjector;
    [SerializeField] private float fireRate = 0.17f, range = 30f, damage = 10f, ReloadnigTime, MaxDistance, BulletEjectionSpeed;

    [SerializeField] private GameObject BulletShellPrefab;
    [SerializeField] private int AmmoInMag = 30;
    public int AllBullets = 60;

    [SerializeField] private AudioClip ShootingClip;

    public int currentBullets { get; set; }

    public ParticleSystem MuzzleEffect;
    public AnimationCurve DamageDropOffCurve;
    public TMP_Text AmmoText;

    private float nextShootingTime;

    private bool isShooting, isReloading;

    private void Awake()
    {
        anim = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
        currentBullets = AmmoInMag;
        isShooting = false;
    }

    // Deactivating the object stops its reload coroutine, so the flag is cleared here.
    private void OnDisable()
    {
        isReloading = false;
    }

    private void Update()
    {
        if(transform.parent != Gun)
        {
            return;
        }

        if (isReloading)
        {
            return;
        }

        // An empty magazine returns before the fire and text code, so the ammo text keeps the
        // value written on the frame that fired the last round.
        if (currentBullets == 0)
        {
            anim.SetBool("isShooting", false);
            isShooting = false;
            // The coroutine sets isReloading before its first wait, so the next frame returns
            // early and only one reload runs.
            if (AllBullets > 0)
            { 
                StartCoroutine(StartReloading());
            }

            if (AllBullets == 0)
            {
                anim.SetBool("isShooting", false);
                anim.SetBool("isIdle", true);
            }
            return;
        }
        
        if (currentBullets < AmmoInMag)
        {
            if (Input.GetKeyDown(KeyCode.R))
            {
                if (AllBullets > 0)
                {
                    // R is ignored while isShooting is set, meaning from the first shot until
                    // Fire1 is released.
                    if (!isShooting)
                    {
                        StartCoroutine(StartReloading());
                        return;
                    }
                }
            }
        }
            

        // With fireRate 0.17 and the >= check, a held trigger fires about six shots per second.
        if (Input.GetButton("Fire1") && Time.time >= nextShootingTime && currentBullets > 0)
        {
            anim.SetBool("isShooting", true);
            anim.SetBool("isIdle", false);
            nextShootingTime = Time.time + fireRate;
            Shoot();
        }

        if (Input.GetButtonUp("Fire1"))
        {
            anim.SetBool("isIdle", true);
            anim.SetBool("isShooting", false);
            isShooting = false;
        }

        AmmoText.text = currentBullets.ToString() + "/" + AllBullets.ToString();
    }

    

    void Shoot()
    {
        currentBullets--;
        MuzzleEffect.Play();
        audioSource.clip = ShootingClip;
        // PlayOneShot lets the sounds of successive shots overlap instead of cutting off the
        // previous one.
        audioSource.PlayOneShot(ShootingClip);
        isShooting = true;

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
                // With MaxDistance 30, a hit at 15 samples the curve at 0.5; the result is stored
                // in damage and drives the push below.
                damage = DamageDropOffCurve.Evaluate(hit.distance / MaxDistance);
                Debug.Log(damage);
                targetScript.TakeDamage(damage);
            }

            if (rb != null)
            {
                rb.AddForce(-hit.normal * damage * 10);
            }
        }
    }
    
    void Reload()
    {

        // With AmmoInMag 30, currentBullets 10 and AllBullets 5, hold is 20 and the reserve falls
        // short, so the magazine becomes 15 and the reserve 0. From empty with 60 in reserve, the
        // magazine fills to 30 and 30 stay in reserve.
        int hold = AmmoInMag - currentBullets;
        if (AllBullets >= AmmoInMag - currentBullets)
        {
            currentBullets = AmmoInMag;
            AllBullets -= hold;
        }

        else
        {
            currentBullets += AllBullets;
            AllBullets = 0;
        }

        if (currentBullets == 0)
        {
            if (AllBullets < AmmoInMag)
            {
                currentBullets = AllBullets;
                AllBullets = 0;
            }
            else
            {
                AllBullets -= hold;


                currentBullets = AmmoInMag;
            }
        }
    }

    IEnumerator StartReloading()
    {
        isReloading = true;
        anim.SetBool("isReloading", true);
        
        // The two waits add up to ReloadnigTime; the animator returns to idle 0.2 seconds before
        // the rounds are moved.
        yield return new WaitForSeconds(ReloadnigTime -.2f);  
        anim.SetBool("isReloading", false);
        anim.SetBool("isIdle", true);

        yield return new WaitForSeconds(.2f);
        Reload();
        isReloading = false;
    }
}
