/*
 * Destroys its GameObject in Start, so an instance is removed on its first frame.
 */
using UnityEngine;

public class EnemyBullet : MonoBehaviour
{
    private void Start()
    {
        Destroy(gameObject);
    }

}
