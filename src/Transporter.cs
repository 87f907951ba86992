/*
 * Teleports boxes resting in this trigger to a "Destination" transform.
 */
using UnityEngine;

public class Transporter : MonoBehaviour {
    private Transform destination;

    void Awake() {
        // Looks for a "Destination" child first, then for one beside this object under the same
        // parent.
        destination = transform.Find("Destination");
        if(destination == null) {
            destination = transform.parent.Find("Destination");
        }
    }

    void OnTriggerEnter(Collider collider) {
    }

    void OnTriggerStay(Collider collider) {
        // Nothing is transported while any box or player in the scene is moving, and a box that is
        // already moving or transporting is skipped.
        if(Util.AnythingMoving()) return;
        
        BoxController box = collider.gameObject.GetComponentInParent<BoxController>();
        if (box != null && !box.IsMoving && !box.IsTransporting) {
            box.StartTransport(destination.position);
        }

        PlayerController player = collider.gameObject.GetComponentInParent<PlayerController>();
        if (player != null) {
            if (player.IsMoving) {
            }
        }
    }
}
