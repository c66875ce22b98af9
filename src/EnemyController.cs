/*
 * Makes an enemy react to the player within detectionRadius: each frame it eases its yaw toward
 * the player and, at most once every fireRate seconds, spawns a bullet pushed toward the player.
 * The player's transform is looked up once in Awake through the PlayerManager singleton.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    private float smoothing = 5f;
    [SerializeField] private float detectionRadius;
    [SerializeField] private float shootingRange;
    [SerializeField] private float fireRate;
    [SerializeField] private float damage;
    [SerializeField] private float bulletSpeed;
    [SerializeField] private float nextShootingTime;
    Transform target;
    
    [SerializeField] private Transform ShootingTransform;

    [SerializeField] private GameObject Bullet;

    private void Awake()
    {
        // Needs PlayerManager.instance and its player set before this runs; otherwise the lookup
        // fails.
        target = PlayerManager.instance.player.transform;
    }
    private void Update()
    {
        float distance = Vector3.Distance(target.position, transform.position);

        if (distance <= detectionRadius)
        {
            // fireRate is the gap in seconds: a shot at time 10 with fireRate 2 blocks the next
            // until time passes 12.
            if(Time.time > nextShootingTime)
            {
                nextShootingTime = Time.time + fireRate;
                Shoot();
            }
            FaceTarget();
        }
    }
    private void FaceTarget()
    {
        Vector3 direction = (target.position - transform.position).normalized;
        // The y part is zeroed so the enemy only turns about its vertical axis and never tilts up
        // or down.
        Quaternion lookRotation = Quaternion.LookRotation(new Vector3(direction.x, 0f, direction.z));
        // Slerp by deltaTime times 5 moves a fraction of the remaining angle each frame, so
        // turning eases out.
        transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * smoothing);
    }
    private void Shoot()
    {
        GameObject bullet = Instantiate(Bullet, ShootingTransform.position, ShootingTransform.rotation);
        Rigidbody bulletRB = bullet.GetComponent<Rigidbody>();
        // Aim is taken from the enemy's centre, not ShootingTransform, and the bullet prefab must
        // have a Rigidbody.
        bulletRB.AddForce((target.position - transform.position).normalized * bulletSpeed);
    }
     void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, detectionRadius);
    }
}
