/*
 * Fires an automatic weapon with no ammo count: while the object has a parent and is active,
 * holding Fire1 casts one ray every fireRate seconds, plays the muzzle effect and applies fixed
 * damage to the first Target within range.
 */
using UnityEngine;
using UnityEngine.UI;
public class M249_shooting : MonoBehaviour
{
    [SerializeField] private float fireRate = 0.17f, range = 30f, damage = 10f;
    private Animator anim;

    float nextShootingTime;

    public Transform ShootingPos;
    public ParticleSystem MuzzleEffect;

    private void Awake()
    {
        anim = GetComponent<Animator>();
    }

    private void Update()
    {
        if (transform.parent != null)
        {


            if (gameObject.activeSelf)
            {
                // The check uses >=, so with fireRate 0.17 a held trigger fires about six shots
                // per second.
                if (Input.GetButton("Fire1") && Time.time >= nextShootingTime)
                {
                    anim.SetBool("isShooting", true);
                    nextShootingTime = Time.time + fireRate;
                    Shoot();
                }
                if (Input.GetButtonUp("Fire1"))
                {
                    anim.SetBool("isShooting", false);
                }
            }
        }
    }

    void Shoot()
    {
        MuzzleEffect.Play();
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
}
