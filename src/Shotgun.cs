/*
 * Runs a shotgun whose magazine is filled from the public AllBullets reserve; Update acts only
 * while parented to Gun and not reloading. An empty magazine with reserve left starts
 * StartReloadingTwo on its own, and R also starts it, but only when exactly one shell is left.
 * Each Fire1 press fires one raycast through Shoot, which applies curve-based falloff damage and a
 * push scaled by 4. StartReloadingTwo plays the reload animation and then calls Reload to move
 * shells from the reserve. currentBullets is a public property, so other code can read or set the
 * magazine count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Shotgun : MonoBehaviour
{
    [SerializeField] private float range, damage, ShootingRate, ReloadingTime, MaxDistance;

    [SerializeField] private int AmmoInMag;

    public int AllBullets;

    [SerializeField] private bool isReloading;

    public Transform ShootingPos, Gun;

    private Animator anim;

    private float nextShootingTime;

    public ParticleSystem MuzzleEffect;

    public AnimationCurve DamageDropOffCurve;

    public TMP_Text AmmoText;

    public int currentBullets { get; set; }

    private void Awake()
    {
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
        if (transform.parent != Gun)
        {
            return;
        }

        if (isReloading)
        {
            return;
        }

        // With an empty magazine and an empty reserve this is skipped, nothing can fire, and the
        // text goes on showing 0/0.
        if (currentBullets == 0 && AllBullets > 0)
        {
            StartCoroutine(StartReloadingTwo());
            return;
        }
        else
        if (currentBullets == 1)
        {
            if (Input.GetKeyDown(KeyCode.R))
            {
                if (AllBullets > 0)
                {
                    StartCoroutine(StartReloadingTwo());
                    return;
                }
            }
        }

        // The currentBullets check stops a shot on an empty magazine whose reserve is also empty.
        if (Input.GetButtonDown("Fire1") && currentBullets > 0 && Time.time > nextShootingTime)
        {
            nextShootingTime = Time.time + ShootingRate;
            anim.SetTrigger("isShooting");
            anim.ResetTrigger("isIdle");
            Shoot();
        }

        if (Input.GetButtonUp("Fire1"))
        {
            anim.ResetTrigger("isShooting");
            anim.SetTrigger("isIdle");
        }

        AmmoText.text = currentBullets.ToString() + "/" + AllBullets.ToString();
    }

    void Shoot()
    {
        currentBullets--;
        MuzzleEffect.Play();
        RaycastHit hit;
        if (Physics.Raycast(ShootingPos.position, ShootingPos.forward, out hit, range))
        {
            Target targetScript = hit.transform.GetComponent<Target>();
            Rigidbody rb = hit.transform.GetComponent<Rigidbody>();
            if (targetScript != null)
            {
                // The curve is sampled at distance over MaxDistance. The result is stored in
                // damage, which the force below reuses.
                damage = DamageDropOffCurve.Evaluate(hit.distance / MaxDistance);
                Debug.Log(damage);
                targetScript.TakeDamage(damage);
            }

            if (rb != null)
            {
                // The force pushes into the hit surface, against its normal, with four times the
                // last computed damage.
                rb.AddForce(-hit.normal * damage * 4); 
            }
        }
    }

    void Reload()
    {

        // With AmmoInMag 2, currentBullets 1 and AllBullets 5, hold is 1, the magazine fills to 2
        // and 4 shells stay in reserve.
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

    IEnumerator StartReloadingTwo()
    {
        isReloading = true;
        anim.SetBool("isReloadingTwo", true);
        yield return new WaitForSeconds(ReloadingTime - .2f);
        anim.SetBool("isReloadingTwo", false);



        yield return new WaitForSeconds(.2f);
        Reload();
        isReloading = false;
    }

    
}
