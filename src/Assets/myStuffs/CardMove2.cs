/*
 * Lets the human player handle a hand card in two modes, chosen by the active player's state. When
 * IsNormal is set, the card is dragged sideways. On release it either goes to
 * Manager2.Instance.buangan, if dropped within 3 units of the pile top during HumanState.second,
 * or moves within m_Cards by how far it was dragged, after which UpdateCardPos lays out the hand.
 * Otherwise a click raises or lowers the card and adds it to or removes it from
 * humanComponent.listBeforeGaruk, as far as CheckLegalMove allows. Sending a card to the pile
 * swaps this component for CardMoveBuangan2 and passes the turn.
 */
using UnityEngine;
using System.Collections;

public class CardMove2 : MonoBehaviour {
	private float dist;
	/// <summary>
	/// Taken in OnMouseDown and added back on every drag so the card keeps its place relative to
	/// the cursor; its z is zeroed during drags so depth comes only from distTemp.
	/// </summary>
	private Vector3 v3Offset; // secara default Vector3 itu posisi di x,y,z = 0,0,0
	/// <summary>
	/// Camera-facing plane through the card's position at mouse-down; OnMouseDrag raycasts the
	/// cursor onto it.
	/// </summary>
	private Plane plane;
	/// <summary>
	/// Check if Object is under cursor so that object follows the cursor
	/// </summary>
	private bool ObjectMouseDown;
	public GameObject linkedObject;
	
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
	/// <summary>
	/// Card position at mouse-down; drag depth and the new hand index are both measured from its x
	/// and z.
	/// </summary>
	private Vector3 onMouseDownPos;
	private int indexTemp;
	
	/// <summary>
	/// Start x minus the card's current x, so it is positive when the card is dragged toward lower
	/// x; it keeps the latest drag's value for OnMouseUp to read.
	/// </summary>
	private float distTemp;

	/// <summary>
	/// True while the card is raised by 1.5 and held in listBeforeGaruk.
	/// </summary>
	private bool isUp;


	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	private void OnMouseDown()
	{
		// IsNormal picks between setting up a drag and toggling the card's selection.
		if(Manager2.Instance.players[Manager2.Instance.activeId].IsNormal)
		{
			plane.SetNormalAndPosition(Camera.main.transform.forward, transform.position);
			Ray cameraRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			float planeDist = 0;
			onMouseDownPos = gameObject.transform.position;
			// GetPoint(0) is the ray's origin, so this offset is measured from the camera end of
			// the ray, not from a point on the plane.
			v3Offset = transform.position - cameraRay.GetPoint(planeDist);
		}else
		{

			// Legality is tested before the card is added, so the card is compared only with cards
			// already chosen.
			CheckLegalMove();
			if(!isUp)
			{
				if(isLegalMove)
				{
					Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.AddListBeforeGaruk(GetComponent<Card2>());
					// Translate works in the card's local axes, and the lowering step below undoes
					// the same 1.5.
					transform.Translate(0,1.5f,0);
					isUp = true;
					
					if(Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk.Count >= 2)
					{
						if(Manager2.Instance.players[Manager2.Instance.activeId].IsNoSeri)
						{
							// With IsNoSeri the list is kept in ascending Value order, so index 0
							// and the last entry are the low and high ends that CheckLegalMove
							// extends.
							Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk.Sort((a,b) => a.Value().CompareTo(b.Value()));
						}
					}
				}
				
			}else if(isUp)
			{
				transform.Translate(0,-1.5f,0);
				isUp = false;
				// The Contains check keeps a card that was never added from being removed.
				if(Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk.Contains(GetComponent<Card2>()))
				{
					Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.RemoveListBeforeGaruk(GetComponent<Card2>());
				}
			}
		}
	}

	private void OnMouseDrag()
	{

		// Only a card in the active player's own m_Cards can be dragged, and only while IsNormal
		// holds.
		if(Manager2.Instance.players[Manager2.Instance.activeId].m_Cards.Contains(GetComponent<Card2>()) && Manager2.Instance.players[Manager2.Instance.activeId].IsNormal)
		{
			Ray cameraRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			float planeDist;
			plane.Raycast(cameraRay, out planeDist);
			Vector3 v3Pos = cameraRay.GetPoint(planeDist);

			distTemp = (onMouseDownPos.x - (v3Pos.x + v3Offset.x));
			if(distTemp <= (-0.6f))
			{
				// Past 0.6 either way, depth shifts 0.1 per 0.6 step plus 0.05. A distTemp of 1.3
				// gives Floor(2.17)=2, so z is start+0.25; a distTemp of -1.3 gives
				// Floor(-2.17)=-3, so z is start-0.25.
				v3Pos.z = onMouseDownPos.z + Mathf.Floor(distTemp/0.6f) * 0.1f + 0.05f;
			}else if(distTemp >= 0.6f)
			{
				v3Pos.z = onMouseDownPos.z + Mathf.Floor(distTemp/0.6f) * 0.1f + 0.05f;
			}else
			{
				// Within 0.6 of the start the card keeps its starting depth.
				v3Pos.z = onMouseDownPos.z;
			}


			// cara baru drag (di lock di sumbu X saja)
			v3Offset.z = 0;
			transform.position = (v3Pos + v3Offset);
			
			cursorDistanceY = transform.position.y - onMouseDownPos.y;

		}
	}
	
	
	private void OnMouseUp()
	{
		if(Manager2.Instance.players[Manager2.Instance.activeId].IsNormal)
		{
			float dist = 0f;
			// Vector2.Distance drops z, so only the x/y gap to the top pile card, or to the empty
			// pile itself, counts.
			if(Manager2.Instance.buangan.m_Cards.Count>0)
			{
				dist = Vector2.Distance(Manager2.Instance.buangan.m_Cards[Manager2.Instance.buangan.m_Cards.Count - 1].transform.position, gameObject.transform.position);

			}else
			{
				dist = Vector2.Distance(Manager2.Instance.buangan.transform.position, gameObject.transform.position);
				
			}



			int originalIndex = 0;
			int newIndex = 0;
			// If the card is not found in the hand, originalIndex stays 0.
			for (int i = 0; i < Manager2.Instance.players[Manager2.Instance.activeId].m_Cards.Count; i++)
			{
				if(GetComponent<Card2>() == Manager2.Instance.players[Manager2.Instance.activeId].m_Cards[i])
				{
					originalIndex = i;
				}
			}

			// A drop within 3 units throws the card only in HumanState.second; otherwise the hand
			// order is left unchanged before UpdateCardPos.
			if(dist < 3)
			{
				if(Manager2.Instance.players[Manager2.Instance.activeId].humanState == PlayerHand.HumanState.second)
				{
					BuangKartu(GetComponent<Card2>());
				}
				
			}else if(distTemp <= (-0.6f))
			{
				// A distTemp of -1.3 gives -Floor(-2.17)-1 = 2, so the card moves two places
				// toward the end, clamped to the last index.
				newIndex = (int)(-Mathf.Floor(distTemp/0.6f) - 1);
				newIndex += originalIndex;
				if(newIndex > (Manager2.Instance.players[Manager2.Instance.activeId].m_Cards.Count - 1))
				{
					newIndex = (Manager2.Instance.players[Manager2.Instance.activeId].m_Cards.Count - 1);
				}
				
				// RemoveAt runs first, so an Insert at the old last index appends to the shortened
				// list.
				Manager2.Instance.players[Manager2.Instance.activeId].m_Cards.RemoveAt(originalIndex);
				Manager2.Instance.players[Manager2.Instance.activeId].m_Cards.Insert(newIndex, GetComponent<Card2>());
				
			}else if(distTemp >= 0.6f)
			{
				// A distTemp of 1.3 gives -2, so the card moves two places toward index 0, clamped
				// at 0.
				newIndex = (int)(-Mathf.Floor(distTemp/0.6f));
				newIndex += originalIndex;
				if(newIndex < 0)
				{
					newIndex = 0;
				}
				Manager2.Instance.players[Manager2.Instance.activeId].m_Cards.RemoveAt(originalIndex);
				Manager2.Instance.players[Manager2.Instance.activeId].m_Cards.Insert(newIndex, GetComponent<Card2>());
				
			}else
			{
				newIndex = 0;
			}

			Manager2.Instance.players[Manager2.Instance.activeId].UpdateCardPos();


			cursorDistanceY = 0;
		}

	}
	
	private void BuangKartu(Card2 c)
	{
		StartCoroutine(CoroBuangKartu(c));
	}
	/// <summary>
	/// GetTarget is read before AddCards because it depends on the pile's current count. Destroying
	/// this component only takes effect at the end of the frame, so the lines after it in the same
	/// step still run.
	/// </summary>
	private IEnumerator CoroBuangKartu(Card2 c)
	{
		c.gameObject.transform.SetParent(Manager2.Instance.buangan.gameObject.transform);
		Vector3 target = Manager2.Instance.buangan.GetTarget();
		GameObject parent = Manager2.Instance.buangan.gameObject;
		c.SetFlyTarget(transform.position, target,Manager2.Instance.flyTime,parent,90);
		
		Manager2.Instance.players[Manager2.Instance.activeId].RemoveCards(c);
		Manager2.Instance.buangan.AddCards(c);
		yield return new WaitForSeconds(1);
		// The one-second wait comes before the state goes back to beginning and the turn passes.
		Manager2.Instance.players[Manager2.Instance.activeId].ChangeHumanState(PlayerHand.HumanState.beginning);
		
		if(GetComponent<CardMove2>() != null)
		{
			Destroy(GetComponent<CardMove2>());
		}

		c.gameObject.AddComponent<CardMoveBuangan2>();
		Manager2.Instance.SetNextPlayer();
		
	}
	/// <summary>
	/// Any card is allowed into an empty list. A later card must extend a run: one below index 0 or
	/// one above the last entry, with index 0's symbol. In pararelGarukMode it must instead share
	/// index 0's Value. For example, with the 5 and 6 of one symbol chosen, only the 4 or 7 of that
	/// symbol pass.
	/// </summary>
	private void CheckLegalMove()
	{
		isLegalMove = false;
		
		if(Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk.Count == 0)
		{
			isLegalMove = true;
			
		}else if(Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk.Count == 1)
		{
			// With one chosen card and neither IsNoSeri nor IsHaveSeri set, no second card is
			// accepted.
			if(Manager2.Instance.players[Manager2.Instance.activeId].IsNoSeri)
			{
				if(GetComponent<Card2>().Value() == Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk[0].Value()-1 && GetComponent<Card2>().Definition.Symbol == Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk[0].Definition.Symbol)
				{
					isLegalMove = true;
					
				}else if(GetComponent<Card2>().Value() == Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk[Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk.Count-1].Value()+1 && GetComponent<Card2>().Definition.Symbol == Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk[0].Definition.Symbol)
				{
					isLegalMove = true;
				}
			}else if(Manager2.Instance.players[Manager2.Instance.activeId].IsHaveSeri)
			{
				if(GetComponent<Card2>().Value() == Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk[0].Value())
				{
					isLegalMove = true;
					// A value match switches the player to pararelGarukMode, and every later pick
					// is then held to the value rule.
					Manager2.Instance.players[Manager2.Instance.activeId].pararelGarukMode = true;
					
				}else if(GetComponent<Card2>().Value() == Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk[0].Value()-1 && GetComponent<Card2>().Definition.Symbol == Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk[0].Definition.Symbol)
				{
					isLegalMove = true;
					
				}else if(GetComponent<Card2>().Value() == Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk[Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk.Count-1].Value()+1 && GetComponent<Card2>().Definition.Symbol == Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk[0].Definition.Symbol)
				{
					isLegalMove = true;
				}
			}
			
		}else if(Manager2.Instance.players[Manager2.Instance.activeId].pararelGarukMode == false)
		{
			if(GetComponent<Card2>().Value() == Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk[0].Value()-1 && GetComponent<Card2>().Definition.Symbol == Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk[0].Definition.Symbol)
			{
				isLegalMove = true;
				
			}else if(GetComponent<Card2>().Value() == Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk[Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk.Count-1].Value()+1 && GetComponent<Card2>().Definition.Symbol == Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk[0].Definition.Symbol)
			{
				isLegalMove = true;
			}
		}else if(GetComponent<Card2>().Value() == Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk[0].Value())
		{
			isLegalMove = true;
		}
	}

	/// <summary>
	/// Clears only the raised flag; the card's position and the list are not changed here.
	/// </summary>
	public void Reset()
	{
		isUp = false;
	}
}
