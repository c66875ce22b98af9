/*
 * Lets the player pick up the weapon under the crosshair with E. Each frame Check casts a ray from
 * the main camera up to 3 units; on a hit tagged "Weapon" it shows the prompt and remembers that
 * object. Pressing E then drops any weapon picked up earlier and parents the new one to this
 * transform, hiding the first child if it is active and advancing WeaponSwitcher's selectedWeapon.
 */
using UnityEngine;
using UnityEngine.UI;

public class GunPick : MonoBehaviour
{
    private GameObject currentWeapon;
    private GameObject Weapon;
    private WeaponSwitcher weaponSwitcher;
    private float distance = 3f;
    private bool canPickUp = false;
    public GameObject PressEToPickUp;

    private void Awake()
    {
        weaponSwitcher = GetComponent<WeaponSwitcher>();
    }
    private void Update()
    {
        // Check runs before the key test so canPickUp and Weapon reflect this frame's aim.
        Check();
        if(canPickUp && Input.GetKeyDown(KeyCode.E))
        {
            if (currentWeapon != null)
            {
                // Dropping first keeps at most one picked-up weapon attached at a time.
                Drop();
            }
            PickUp();
        }
    }
    private void Check()
    {
        RaycastHit hit;
        if(Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, distance))
        {
            if(hit.transform.tag == "Weapon")
            {
                PressEToPickUp.SetActive(true);
                Weapon = hit.transform.gameObject;
                canPickUp = true;
            }
            else
            {
                PressEToPickUp.SetActive(false);
                canPickUp = false;
            }
        }
        else
        {
            PressEToPickUp.SetActive(false);
            canPickUp = false;
        }
    }
    private void PickUp()
    {
        currentWeapon = Weapon;
        currentWeapon.transform.position = transform.position;
        currentWeapon.transform.parent = transform;
        currentWeapon.transform.localEulerAngles = new Vector3(0, 0, 0);
        // Kinematic so physics stops moving the weapon and it follows its new parent.
        currentWeapon.GetComponent<Rigidbody>().isKinematic = true;
        currentWeapon.GetComponent<Animator>().enabled = true;
        // Child 0 is checked before the new weapon matters, since the new weapon was added as the
        // last child.
        if (transform.GetChild(0).gameObject.activeSelf)
        {
            transform.GetChild(0).gameObject.SetActive(false);
            weaponSwitcher.selectedWeapon = weaponSwitcher.selectedWeapon + 1;
        }
    }
    private void Drop()
    {
        currentWeapon.transform.parent = null;
        currentWeapon.SetActive(true);
        // Turning kinematic off hands the dropped weapon back to physics so it can fall.
        currentWeapon.GetComponent<Rigidbody>().isKinematic = false;
        currentWeapon.GetComponent<Animator>().enabled = false;
        currentWeapon = null;
    }
}
