/*
 * Runs the inspector-assigned UnityEvent when this menu item is chosen; a null event does nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectableMenuItem : MonoBehaviour
{
    [SerializeField]
    private UnityEvent callback;

    public void OnSelect()
    {
        callback?.Invoke();
    }
}
