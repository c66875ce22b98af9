/*
 * Static singleton set in Awake, exposing the player GameObject to other scripts.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
   public static PlayerManager instance;
   public GameObject player;
    private void Awake()
    {
        instance = this;
    }
}
