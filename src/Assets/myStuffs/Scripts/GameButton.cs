/*
 * Clicking sends Message to the parent's SceneManager.OnButton.
 */
using UnityEngine;

public class GameButton : MonoBehaviour {
	
	public string Message;
	
	private void OnMouseDown()
	{		
		transform.parent.gameObject.GetComponent<SceneManager>().OnButton(Message);
	}
}
