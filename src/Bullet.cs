/*
 * Push spawns a copy of the rb_bullet Rigidbody at this object's pose, sends it forward at speed
 * and sets its angular velocity from this object's x position plus speed scaled by frame time.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [SerializeField]
    private float speed;

    [SerializeField]
    private Rigidbody rb_bullet;

    [SerializeField]
    private Transform player;

    private void Awake()
    {

    }
    public void Push()
    {
        Rigidbody Rigidbody_bullet = Instantiate(rb_bullet, transform.position, transform.rotation);
        Rigidbody_bullet.velocity = transform.forward * speed;
        Rigidbody_bullet.angularVelocity = new Vector3(transform.position.x, 0, 0) + Vector3.right * speed * Time.deltaTime;
    }
}
