/*
 * Toggles between two messages sent to humanComponent on each click, tinting the renderer green
 * while active and white otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class HumanButton : MonoBehaviour {
    public HumanComponent humanComponent;
	public bool _isActive;
    public string ActiveMessage;
    public string DeactiveMessage;

	void OnMouseDown(){
        
	// The flag flips after sending, so clicks alternate ActiveMessage, DeactiveMessage.
	if(!_isActive)
        {
            humanComponent.OnButton(ActiveMessage);
            _isActive = true;
			GetComponent<Renderer>().material.color = Color.green;          
		}
    else
        {
            humanComponent.OnButton(DeactiveMessage);
            _isActive = false;
            GetComponent<Renderer>().material.color = Color.white;
        }
	}

	void Update(){
				
	}

    /// <summary>
    /// Enabling or disabling resets to inactive white, so the next click sends ActiveMessage.
    /// </summary>
    private void OnDisable()
    {
		GetComponent<Renderer>().material.color = Color.white;
        _isActive = false;
    }

    private void OnEnable()
    {
        GetComponent<Renderer>().material.color = Color.white;
        _isActive = false;
    }

	public void Deactive(){
		
		GetComponent<Renderer> ().material.color = Color.white;
		_isActive = false;
	}
	/// <summary>
	/// Same reset as Deactive, then hides the object, which also runs OnDisable.
	/// </summary>
	public void DeactiveDisable(){
		GetComponent<Renderer> ().material.color = Color.white;
		_isActive = false;
		gameObject.SetActive (false);
	}
}
