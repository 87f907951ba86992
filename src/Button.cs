/*
 * Works as a pressure plate: it stays on while at least one collider overlaps its trigger, plays a
 * sound and animates when that state flips, and reports on or off to the door that registered it
 * through AddDoorCallback, using the index the door gave it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Button : MonoBehaviour
{
    // Stored as instance ids
    HashSet<int> triggers = new HashSet<int>();
    private Door connectedDoor;
    private int doorButtonIdx;

    private bool isOn;
    private GameObject actualButton;

    private void Awake()
    {
        actualButton = GetComponentInChildren<MeshRenderer>(false).gameObject;
    }

    private void OnTriggerEnter(Collider collider)
    {
        // A set keeps one entry per collider, so several objects on the plate keep it pressed
        // until the last one leaves.
        triggers.Add(collider.GetInstanceID());
        CheckIfOn();
    }
    
    private void OnTriggerExit(Collider collider)
    {
        triggers.Remove(collider.GetInstanceID());
        CheckIfOn();
    }

    private void CheckIfOn()
    {
        bool isCurrentlyOn = triggers.Count != 0;
        if (isCurrentlyOn != isOn)
        {
            AudioManager.Instance.Sfx.Play(AudioManager.Instance.Sfx.buttonPress);
            if (isCurrentlyOn)
            {
                StartCoroutine(RepositionButton(0.05f));
            }
            else
            {
                StartCoroutine(RepositionButton(0f));
            }
        }
        isOn = isCurrentlyOn;
        // The door is told on every enter and exit, not only on a change, and it needs
        // AddDoorCallback to have run first.
        if (triggers.Count == 0)
        {
            connectedDoor.ButtonOff(doorButtonIdx);
        }
        else
        {
            connectedDoor.ButtonOn(doorButtonIdx);
        }
    }

    public void AddDoorCallback(Door door, int idx)
    {
        connectedDoor = door;
        doorButtonIdx = idx;
    }

    private IEnumerator RepositionButton(float targetZ)
    {
        float start = Time.time;
        float duration = 0.1f;
        // Moves the plate's world z from where it is now to 0.05 when pressed or 0 when released,
        // over 0.1 s.
        float curr = actualButton.transform.position.z;
        while(Time.time - start < duration)
        {
            float t = (Time.time - start) / duration;
            actualButton.transform.position = new Vector3(actualButton.transform.position.x, actualButton.transform.position.y, Mathf.Lerp(curr, targetZ, t));
            yield return null;
        }
        actualButton.transform.position = new Vector3(actualButton.transform.position.x, actualButton.transform.position.y, targetZ);
    }
}
