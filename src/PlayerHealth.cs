/*
 * Shows the health value in HealthText every frame and, when TakeDamage brings health to zero or
 * below, activates the cam object and destroys this player object.
 */
using TMPro;
using UnityEngine;

public class PlayerHealth : MonoBehaviour
{
    public TMP_Text HealthText;
    public float health;
    public Camera cam;
    public void TakeDamage(float damage)
    {
        health -= damage;
        if (health <= 0f)
        {
            // The camera is switched on before the player is destroyed, so something is still
            // rendering afterwards.
            cam.gameObject.SetActive(true);
            Die();
        }
    }
    private void Die()
    {
        Destroy(gameObject);
    }

    private void Update()
    {
        HealthText.text = health.ToString();
        // Once health drops below 30 the text stays red, since nothing sets another color.
        if(health < 30)
        {
            HealthText.color = Color.red;
        }
    }
}
