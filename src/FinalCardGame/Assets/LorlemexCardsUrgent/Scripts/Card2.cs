/*
 * Holds a card's definition and flies the card in a straight line over a set time. SetFlyTarget
 * reparents the card, resets its rotation and start position, and arms the flight. Each Update
 * then advances the card by the frame time until it snaps onto the target.
 */
using UnityEngine;

public class CardDef
{
	public string Text;
	public string Symbol;
	public int Pattern;
	public string Image;
}

public class Card2 : MonoBehaviour
{
	public CardDef Definition;

	private Vector3 flyFrom;
	private Vector3 flyTo;
	private float flyTime;
	private float flyElapsed;
	private bool isFlying;

	public int Value()
	{
		return Buangan.Value(this);
	}

	public void SetFlyTarget(Vector3 from, Vector3 to, float time, GameObject parent, float rotZ)
	{
		transform.SetParent(parent.transform);
		transform.localEulerAngles = new Vector3(0, 0, rotZ);
		transform.position = from;
		flyFrom = from;
		flyTo = to;
		flyTime = time;
		flyElapsed = 0;
		isFlying = true;
	}

	void Update()
	{
		if (!isFlying)
			return;

		flyElapsed += Time.deltaTime;
		if (flyElapsed >= flyTime)
		{
			transform.position = flyTo;
			isFlying = false;
		}
		else
		{
			// The fraction runs from 0 up to just under 1. For example, 0.1 s into a 0.25 s flight
			// puts the card 40% of the way.
			transform.position = Vector3.Lerp(flyFrom, flyTo, flyElapsed / flyTime);
		}
	}
}
