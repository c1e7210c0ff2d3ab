/*
 * Passes Message to Manager2.OnButton on click, but only while the active player is human.
 */
using UnityEngine;
using UnityEngine.UI;


public class DeckButton2 : MonoBehaviour
{
    public bool _isActive;
    public BoxCollider boxCollider;
    public string Message;

    private void OnMouseDown()
    {
        if (Manager2.Instance.players[Manager2.Instance.activeId]._isHuman)
        Manager2.Instance.OnButton(Message);
    }
}
