/*
 * Lets the human player pick cards from Manager2.Instance.buangan into
 * humanComponent.listBeforeGaruk, alongside hand cards chosen with CardMove2. A click on a lowered
 * card checks legality, raises it to local y -1 and adds it to the list. A click on a raised card
 * puts it back at its saved y and removes it. The first pile card picked sets
 * smallestMoveBuanganId to its distance from the pile top, and later pile picks must lie above
 * that card.
 */
using UnityEngine;

public class CardMoveBuangan2 : MonoBehaviour {

	private bool isLegalMove;
	/// <summary>
	/// Local y before the card was raised, restored when it is lowered or by Reset.
	/// </summary>
	private float locPosY;
	private bool isUp;
	/// <summary>
	/// Pile index of this card, found in CheckLegalMove and cleared to 0 on mouse-up.
	/// </summary>
	private int idx;

	private void OnMouseDown()
	{
		if(Manager2.Instance.players[Manager2.Instance.activeId]._isHuman)
		{
			if(!isUp)
			{
				CheckLegalMove();
				if(isLegalMove)
				{
					isUp = true;

					bool isHaveMoveBuangan = false;
					// If any chosen card already carries CardMoveBuangan2, a pile card has been
					// picked before and smallestMoveBuanganId is not overwritten.
					for (int i = 0; i < Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk.Count; i++)
					{
						if(Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk[i].GetComponent<CardMoveBuangan2>() != null)
						{
							isHaveMoveBuangan = true;
							Debug.Log("isHaveMoveBuangan = true");
						}
						
					}

					if(!isHaveMoveBuangan)
					{
						Debug.Log("!isHaveMoveBuangan executed");

						for (int i = 0; i < Manager2.Instance.buangan.m_Cards.Count; i++)
						{
							if(Manager2.Instance.buangan.m_Cards[i] == GetComponent<Card2>())
							{
								// Counted from the top: in an 8-card pile the card at index 5
								// gives 3, and the top card gives 1.
								Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.smallestMoveBuanganId = Manager2.Instance.buangan.m_Cards.Count - i;
								Debug.Log("smallestBuanganId = " + Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.smallestMoveBuanganId);
							}
						}
					}

					locPosY = gameObject.transform.localPosition.y;
					// The card is raised to a fixed local y of -1 rather than by an offset, which
					// is why the old y is saved first.
					gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, (-1), gameObject.transform.localPosition.z);
					Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.AddListBeforeGaruk(GetComponent<Card2>());
					if(Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk.Count >= 2)
					{
						if(Manager2.Instance.players[Manager2.Instance.activeId].IsNoSeri)
						{
							// Kept ascending under IsNoSeri so index 0 and the last entry stay the
							// run's ends for CheckLegalMove.
							Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk.Sort((a,b) => a.Value().CompareTo(b.Value()));
						}
					}
				}
				
			}else
			{
				Debug.Log("card should be down");
				isUp = false;
				// Lowering restores the saved y and takes the card out of the list.
				gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, locPosY, gameObject.transform.localPosition.z);
				Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.RemoveListBeforeGaruk(GetComponent<Card2>());
			}
		}
	}

	private void OnMouseUp()
	{
		idx = 0;
	}

	private void CheckLegalMove()
	{
		isLegalMove = false;

		bool isHaveMove = false;


		// Pile cards are only legal once the game has started and the active player IsBeginning.
		if(GameState.IsStarted && Manager2.Instance.players[Manager2.Instance.activeId].IsBeginning)
		{
			for (int i = 0; i < Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk.Count; i++)
			{
				if(Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk[i].GetComponent<CardMoveBuangan2>() != null)
				{
					isHaveMove = true;
				}
				
			}
			if(!isHaveMove)
			{
				// The first pile card needs at least two cards already chosen. It must extend
				// their run (one below index 0 or one above the last entry, with index 0's symbol)
				// or, in pararelGarukMode, match index 0's Value.
				if(Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk.Count >= 2)
				{
					if(!Manager2.Instance.players[Manager2.Instance.activeId].pararelGarukMode)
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
			}else
			{
				for (int i = 0; i < Manager2.Instance.buangan.m_Cards.Count; i++)
				{
					if(Manager2.Instance.buangan.m_Cards[i] == GetComponent<Card2>())
					{
						idx = i;
					}
				}

				// A later pile card must lie above the first one picked. With 8 cards and
				// smallestMoveBuanganId 3 the bound is 5, so only indices 6 and 7 pass, and then
				// the same run or value rules apply.
				if(idx > Manager2.Instance.buangan.m_Cards.Count - Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.smallestMoveBuanganId)
				{
					if(!Manager2.Instance.players[Manager2.Instance.activeId].pararelGarukMode)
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
			}
		}



	}

	/// <summary>
	/// Sets the card back to its saved local y and zeroes the active human's smallestMoveBuanganId;
	/// isUp and the list are not touched.
	/// </summary>
	public void Reset()
	{
		gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, locPosY, gameObject.transform.localPosition.z);
		Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.smallestMoveBuanganId = 0;
	}
}
