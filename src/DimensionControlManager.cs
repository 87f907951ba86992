/*
 * The Tab key switches which of two players gets input: only the chosen PlayerController is
 * enabled and its matching light is brightened. Players are told apart by x position, and the one
 * further left pairs with Light_L.
 */
using UnityEngine;

public class DimensionControlManager : MonoBehaviour
{
    private PlayerController leftPlayer;
    private PlayerController rightPlayer;

    [SerializeField] private float lightOnIntensity = 2f;
    [SerializeField] private float lightOffIntensity = 0.2f;
    private Light leftLight;
    private Light rightLight;

    private bool currPlayerRight = false;

    private void Awake()
    {
        // Needs at least two PlayerControllers in the scene; only the first two found are used.
        PlayerController[] players = FindObjectsOfType<PlayerController>();
        var isLeftFirst = players[0].transform.position.x < players[1].transform.position.x;
        leftPlayer = isLeftFirst ? players[0] : players[1];
        rightPlayer = isLeftFirst ? players[1] : players[0];
        leftLight = GameObject.FindWithTag("light").transform.Find("Light_L").GetComponent<Light>();
        rightLight = GameObject.FindWithTag("light").transform.Find("Light_R").GetComponent<Light>();
        // Applies the starting state, so at load only the left player is active and lit.
        ToggleSelectionEffects();
    }

    private void Update()
    {
        // Ignored while time is frozen, as it is during pause, death, win or instructions.
        if (Time.timeScale != 0 && Input.GetKeyDown("tab"))
        {
            SwapControl();
        }
    }

    private void SwapControl() 
    {
        currPlayerRight = !currPlayerRight;
        AudioManager.Instance.Sfx.Play(AudioManager.Instance.Sfx.switchPlayer);
        ToggleSelectionEffects();
    }

    private void ToggleSelectionEffects()
    {
        leftPlayer.enabled = !currPlayerRight;
        rightPlayer.enabled = currPlayerRight;
        leftLight.intensity = !currPlayerRight ? lightOnIntensity : lightOffIntensity;
        rightLight.intensity = currPlayerRight ? lightOnIntensity : lightOffIntensity;
    }
}
