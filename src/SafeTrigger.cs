/*
 * Marks a player safe while it rests inside this trigger, and unsafe when it leaves.
 */
using UnityEngine;

public class SafeTrigger : MonoBehaviour
{

    void OnTriggerStay(Collider collider)
    {
        PlayerController player = collider.gameObject.GetComponentInParent<PlayerController>();

        // Because it waits until the step ends, safety is granted only once the player stands in
        // the cell.
        if (player != null && !player.IsMoving)
        {
            player.MarkSafe(true);
        }
    }

    void OnTriggerExit(Collider collider)
    {
        PlayerController player = collider.gameObject.GetComponentInParent<PlayerController>();

        if (player != null)
        {
            player.MarkSafe(false);
        }
    }
}
