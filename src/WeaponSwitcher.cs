/*
 * Keeps the child of this transform whose index matches selectedWeapon active and deactivates all
 * the others. Mouse-wheel scrolling moves the index, wrapping at both ends, and the children are
 * updated only when the index changes.
 */
using UnityEngine;

public class WeaponSwitcher : MonoBehaviour
{
    public int selectedWeapon = 0;

    private void Start()
    {
        SelectWeapon();
    }

    private void Update()
    {
        int previousSelectedWeapon = selectedWeapon;

        if (Input.GetAxis("Mouse ScrollWheel") > 0f)
        {
            // Scrolling up from the last child wraps to the first, so with three children index 2
            // becomes 0.
            if (selectedWeapon >= transform.childCount - 1)
            {
                selectedWeapon = 0;
            }
            else
            {
                selectedWeapon++;
            }
        }

        if (Input.GetAxis("Mouse ScrollWheel") < 0f)
        {
            if (selectedWeapon <= 0)
            {
                // Scrolling down from the first child wraps to the last, so index 0 becomes 2 with
                // three children.
                selectedWeapon = transform.childCount - 1;
            }
            else
            {
                selectedWeapon--;
            }
        }

        if (previousSelectedWeapon != selectedWeapon)
        {
            SelectWeapon();
        }
    }

    void SelectWeapon()
    {
        int i = 0;
        // Children are visited in hierarchy order. An index outside the child range leaves every
        // child inactive, and deactivating a weapon runs its OnDisable.
        foreach (Transform weapon in transform)
        {
            if (i == selectedWeapon)
            {
                weapon.gameObject.SetActive(true);
            }
            else
            {
                weapon.gameObject.SetActive(false);
            }
            i++;
        }
    }
}
