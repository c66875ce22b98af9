/*
 * Runs a rifle's trigger and magazine each frame, but only while the object has a parent and is
 * active. Holding Fire1 fires raycast shots at a fixed cadence through Shoot, which spends a round
 * and damages the first Target within range. An empty magazine or the R key starts StartReloading,
 * which waits and then calls Reload to move rounds from the AllBullets reserve into the magazine.
 * The isShooting and isReloading flags keep a reload from starting while the trigger is held or
 * while another reload is still running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class AK74_Shooting : MonoBehaviour
{
    [SerializeField] private float fireRate = 0.2f, range, damage;
    private Animator anim;

    public Transform ShootingPos;
    public ParticleSystem MuzzleEffect;

    float nextShootingTime;

    bool isShooting, isReloading;

    [SerializeField] private int AmmoInMag, currentBullets, AllBullets, ReloadnigTime;

    private void Awake()
    {
        
        anim = GetComponent<Animator>();
        // The magazine starts full, and AllBullets keeps its serialized value as the reserve.
        currentBullets = AmmoInMag;
        // Because isShooting starts true, no reload can begin until Fire1 has been released once
        // and the release check in Update clears it.
        isShooting = true;
    }

    // Deactivating the object stops its reload coroutine, so the flag is cleared here.
    private void OnDisable()
    {
        isReloading = false;
    }

    private void Update()
    {
       
        if (transform.parent != null)
        {
            if (gameObject.activeSelf)
            {
                if (currentBullets == 0)
                {
                    anim.SetBool("isShooting", false);
                    // An automatic reload needs the trigger released, no reload already running,
                    // and a reserve of at least one full magazine; with a smaller reserve the
                    // player must press R instead.
                    if (!isShooting && !isReloading)
                    {
                        if (AllBullets >= AmmoInMag)
                        {
                            StartCoroutine(StartReloading());
                            return;
                        }
                    }
                }

                if (currentBullets < AmmoInMag)
                {
                    if (Input.GetKeyDown(KeyCode.R))
                    {
                        if (AllBullets > 0)
                        {
                            if (!isShooting && !isReloading)
                            {
                                StartCoroutine(StartReloading());
                                return;
                            }
                        }
                    }
                }
        
                // Holding Fire1 fires at most once per fireRate seconds, so 0.2 gives five shots
                // per second.
                if (Input.GetButton("Fire1") && Time.time > nextShootingTime)
                {
                    
                    if (currentBullets > 0)
                    {
                        anim.SetBool("isShooting", true);

                        nextShootingTime = Time.time + fireRate;
                        Shoot();
                    }
                }

                if (Input.GetButtonUp("Fire1"))
                {
                    isShooting = false;
                    anim.SetBool("isShooting", false);
                }

            }
        }
    }

    void Shoot()
    {
        currentBullets--;
        MuzzleEffect.Play();

        isShooting = true;
        RaycastHit hit;
        if (Physics.Raycast(ShootingPos.position, ShootingPos.forward, out hit, range))
        {
            Target targetScript = hit.transform.GetComponent<Target>();
            if (targetScript != null)
            {
                targetScript.TakeDamage(damage);
            }
        }
    }

    void Reload()
    {

        // hold is the number of missing rounds. With AmmoInMag 30, currentBullets 12 and
        // AllBullets 40, hold is 18, the magazine fills to 30 and 22 stay in reserve; with
        // AllBullets 10 instead, the magazine reaches 22 and the reserve drops to 0.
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

        if(currentBullets == 0)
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
        Debug.Log("Reloading");
        // The int ReloadnigTime counts whole seconds, and the magazine changes only after this
        // wait.
        yield return new WaitForSeconds(ReloadnigTime);
        Reload();
        isReloading = false;
    }
}
