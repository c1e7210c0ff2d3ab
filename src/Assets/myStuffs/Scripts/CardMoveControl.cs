/*
 * Handles a card that the player drags upward to throw, through a SceneManager object found by
 * name in Start. A press checks that the card may be played: only playerID 1, and its symbol must
 * match GetBuanganSymbol unless playerBebasBuang is set. The press then lifts the card. Dragging
 * keeps the card at its starting x while y follows the cursor. A release more than 3.5 above the
 * start calls CoroBuangKartu; otherwise the card snaps back. No handler acts unless playerChance
 * is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardMoveControl : MonoBehaviour {

	private float dist;
	private Vector3 v3Offset; // secara default Vector3 itu posisi di x,y,z = 0,0,0
	private Plane plane;

	/// <summary>
	/// Check if Object is under cursor so that object follows the cursor
	/// </summary>
	private bool ObjectMouseDown;

	public GameObject linkedObject;
	private SceneManager SceneManagerRef;

	private bool isBuang;
	private bool isLegalMove;

	public string cardSymbol;
	public int cardValue;
	public int indexM_player;

	/// <summary>
	/// <para>0 if it's bandar</para>
	/// <para>1 if it's human</para>
	/// <para>2,3 if it's bot</para>
	///  </summary>
	public int playerID;
	private float cursorDistanceY;
	private Vector3 onMouseDownPos;
	private int indexTemp;

	// Use this for initialization
	void Start ()
	{
		SceneManagerRef = GameObject.Find("SceneManager").GetComponent<SceneManager>();

	}
	
	// Update is called once per frame
	void Update () {
		
	}


	
	private void OnMouseDown()
	{
		if(SceneManagerRef.playerChance)
		{	
			// Recorded before the lift, so the measured cursorDistanceY includes the lift.
			onMouseDownPos = gameObject.transform.position;
			CheckLegalMove();
			
			if(isLegalMove && SceneManagerRef.noCoroStartYet)
			{
				// The card is lifted 1.5 on local y and shifted -5 on local z before the plane is
				// placed, so the plane passes through the lifted position.
				transform.Translate(0,1.5f,-5f);
				plane.SetNormalAndPosition(Camera.main.transform.forward, transform.position);
				
				Ray cameraRay = Camera.main.ScreenPointToRay(Input.mousePosition);
				float planeDist;
				plane.Raycast(cameraRay, out planeDist);
				v3Offset = transform.position - cameraRay.GetPoint(planeDist);
				
				ObjectMouseDown = true;
			}
		}
	}
	
	private void OnMouseDrag()
	{
		
		if(SceneManagerRef.playerChance && isLegalMove && SceneManagerRef.noCoroStartYet)
		{	
			Ray cameraRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			float planeDist;
			plane.Raycast(cameraRay, out planeDist);
			
			Vector3 v3Pos = cameraRay.GetPoint(planeDist);
			
			v3Pos.z = gameObject.transform.position.z;
			v3Offset.z = 0;
			
			// cara baru drag (di lock di sumbu X saja)
			v3Pos.x = onMouseDownPos.x - v3Offset.x;
			
			transform.position = (v3Pos + v3Offset);
			
			cursorDistanceY = transform.position.y - onMouseDownPos.y;
			
			// The flag keeps its last value until another drag updates it.
			isBuang = cursorDistanceY > 3.5f;

		}
	}
	
	
	private void OnMouseUp()
	{
		if(SceneManagerRef.playerChance)
		{
			if(isLegalMove && SceneManagerRef.noCoroStartYet)
			{
				if(isBuang)
				{
					SceneManagerRef.CoroBuangKartu(indexM_player, transform.position);
				}else
				{
					// A release below the threshold returns the card to where it was before the
					// lift.
					gameObject.transform.position = onMouseDownPos;
				}
			}

		}else if(SceneManagerRef.playerChance && SceneManagerRef.playerBebasBuang && SceneManagerRef.noCoroStartYet)
		{
			if(isBuang)
			{
				SceneManagerRef.CoroBuangKartu(indexM_player, transform.position);
				Debug.Log("yang di buang = " + indexM_player);
			}
		}
		cursorDistanceY = 0;

	}

	private void CheckLegalMove()
	{
		isLegalMove = false;

		// Legality needs GameState.Started; otherwise isLegalMove stays false.
		if(SceneManagerRef.m_state == SceneManager.GameState.Started)
		{
			string tempSymbol = SceneManagerRef.GetBuanganSymbol();
			if(SceneManagerRef.playerBebasBuang == false)
			{
				if(playerID == 1)
				{
					if(tempSymbol == cardSymbol)
					{
						isLegalMove = true;
					}
				}
			}else if(SceneManagerRef.playerBebasBuang == true)
			{
				if(playerID == 1)
				{
					isLegalMove = true;
				}
			}
		}



	}
	
}
