/*
 * Closing the instructions panel lets the level controller resume time, then removes the panel.
 */
using UnityEngine;

public class Instructions : MonoBehaviour
{
    private LevelController controller;

    private void Awake()
    {
        controller = FindObjectOfType<LevelController>();
    }

    public void OnComplete()
    {
        controller.OnInstructionsComplete();
        Destroy(gameObject);
    }
}
