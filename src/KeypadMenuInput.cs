/*
 * Drives a menu from the keyboard: Up and Down cycle through the SelectableMenuItem children with
 * wrap-around, Return activates the current one, and the selected item's text is tinted.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class KeypadMenuInput : MonoBehaviour
{
    [SerializeField] private int initialSelectionIdx = 0;

    private SelectableMenuItem[] items;
    private int currItemIdx;

    private void OnEnable()
    {
        // Items are gathered on each enable, so the list follows the children present when the
        // menu is shown; initialSelectionIdx must be within that list.
        items = GetComponentsInChildren<SelectableMenuItem>();
        currItemIdx = initialSelectionIdx;
        foreach(var item in items)
        {
            SetSelectedStyle(item.gameObject, false);
        }
        SetSelectedStyle(items[currItemIdx].gameObject, true);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            items[currItemIdx].OnSelect();
            return;
        }
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            ChangeSelection(-1);
            return;
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            ChangeSelection(1);
        }
    }

    private void ChangeSelection(int delta)
    {
        int old = currItemIdx;
        currItemIdx += delta;
        // Wrap example with 3 items: from 0, delta -1 gives -1, plus 3 makes 2, the last item;
        // from 2, delta 1 gives 3, and 3 % 3 is 0.
        if (currItemIdx < 0)
        {
            currItemIdx += items.Length;
        }
        currItemIdx %= items.Length;
        EventSystem.current.SetSelectedGameObject(items[currItemIdx].gameObject);
        SetSelectedStyle(items[old].gameObject, false);
        SetSelectedStyle(items[currItemIdx].gameObject, true);
        AudioManager.Instance.Sfx.Play(AudioManager.Instance.Sfx.changeSelect);
    }

    private void SetSelectedStyle(GameObject obj, bool enable)
    {
        var textItem = obj.GetComponent<TMPro.TextMeshProUGUI>();
        if (textItem != null)
        {
            textItem.color = enable ? new Color(0.7294118f, 0.7294118f, 1f, 1) : Color.white;
        }
    }
}
