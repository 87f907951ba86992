/*
 * Opens a sliding door only while every button in its list is pressed. In Awake it registers
 * itself and an index with each button and keeps one flag per button. ButtonOn and ButtonOff set a
 * flag and reevaluate the door. A change of open state plays a sound and slides the door panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Door : MonoBehaviour
{
    [SerializeField] private List<Button> buttons = new List<Button>();
    List<bool> buttonsEnabled = new List<bool>();

    GameObject theDoor;
    bool currOpen = false;

    float origPositionX;

    private void Awake()
    {
        // The moving panel is the child named Cube, or Left when there is no Cube.
        Transform cube = transform.Find("Cube");
        if (cube != null)
        {
            theDoor = cube.gameObject;
        }
        if (theDoor == null)
        {
            theDoor = transform.Find("Left").gameObject;
        }
        origPositionX = theDoor.transform.localPosition.x;

        // Each index here is both the button's position in the flag list and the id it reports
        // back.
        for (int i = 0; i < buttons.Count; i++)
        {
            Button button = buttons[i];
            buttonsEnabled.Add(false);
            button.AddDoorCallback(this, i);
        }
    }

    public void ButtonOn(int idx)
    {
        buttonsEnabled[idx] = true;
        UpdateOpenState();
    }

    public void ButtonOff(int idx)
    {
        buttonsEnabled[idx] = false;
        UpdateOpenState();
    }

    private void UpdateOpenState()
    {
        bool shouldOpen = true;
        foreach (bool b in buttonsEnabled)
        {
            if (!b)
            {
                shouldOpen = false;
                break;
            }
        }
        // Reports that leave the result unchanged do nothing, which matters because buttons report
        // on every trigger enter and exit.
        if (shouldOpen == currOpen)
        {
            return;
        }
        if (shouldOpen)
        {
            AudioManager.Instance.Sfx.Play(AudioManager.Instance.Sfx.doorOpen);
            // Opening slides the panel one unit toward negative local x from the closed position,
            // and closing returns it to origPositionX.
            StartCoroutine(SlideDoor(origPositionX - 1f));
        }
        else
        {
            AudioManager.Instance.Sfx.Play(AudioManager.Instance.Sfx.doorClose);
            StartCoroutine(SlideDoor(origPositionX));
        }
        currOpen = shouldOpen;
    }

    private IEnumerator SlideDoor(float target)
    {
        float curr = theDoor.transform.localPosition.x;
        float duration = 0.2f;
        float start = Time.time;
        while (Time.time - start < duration)
        {
            float t = (Time.time - start) / duration;
            theDoor.transform.localPosition = new Vector3(Mathf.Lerp(curr, target, t), theDoor.transform.localPosition.y, theDoor.transform.localPosition.z);
            yield return null;
        }
        theDoor.transform.localPosition = new Vector3(target, theDoor.transform.localPosition.y, theDoor.transform.localPosition.z);
    }
}
