/*
 * Runs a Remi round across the seats in players. Start deals seven cards to each seat in turn,
 * marks the game started and gives seat 0 the turn. Draws go through Hit: the top of the deck, or
 * the top of the pile once the deck is empty. SetNextPlayer passes the turn by disabling the
 * current seat's component and enabling the next seat's one frame later. Other scripts reach the
 * manager through the static Instance.
 */
using UnityEngine;
using System.Collections;

public class Manager2 : MonoBehaviour
{
	public static Manager2 Instance;

	public Buangan buangan;
	public Deck Deck;
	public PlayerHand[] players;
	public int activeId;
	public float globalTime;
	public float flyTime;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		// With four seats this runs 28 draws, and activeId cycles 0, 1, 2, 3, so seat s gets the
		// draws at i = s, s + 4, s + 8 and so on.
		for (int i = 0; i < 7 * players.Length; i++)
		{
			activeId = i % players.Length;
			Hit();
		}

		GameState.ChangeState(GameState.States.started);
		activeId = 0;
		SetTurn(true);
	}

	public void OnButton(string msg)
	{
		if (msg == "Hit" && players[activeId].IsBeginning)
		{
			Hit();
			players[activeId].ChangeHumanState(PlayerHand.HumanState.second);
		}
	}

	public void Hit()
	{
		if (Deck.GetDeckCount() <= 0)
		{
			MinumBuangan();
			return;
		}

		// The last list element is the top card, so a fresh 52-card deck gives its card at index
		// 51 to seat 0.
		Take(Deck, Deck.m_Cards[Deck.GetDeckCount() - 1]);
		if (Deck.GetDeckCount() <= 0)
			GameState.ChangeState(GameState.States.emptyDeck);
	}

	public void MinumBuangan()
	{
		Take(buangan, buangan.m_Cards[buangan.m_Cards.Count - 1]);
	}

	void Take(Hand from, Card2 c)
	{
		from.RemoveCards(c);
		players[activeId].AddCards(c);

		if (players[activeId]._isHuman)
			c.gameObject.AddComponent<CardMove2>();

		// The card may come off the pile, so it loses the pile's mouse handler.
		if (c.GetComponent<CardMoveBuangan2>() != null)
			Destroy(c.GetComponent<CardMoveBuangan2>());
	}

	public void SetNextPlayer()
	{
		SetTurn(false);
		// On game over the turn never advances, so activeId stays on the seat that ended the
		// round.
		if (GameState.IsGameOver)
			return;

		activeId = (activeId + 1) % players.Length;
		StartCoroutine(CoroNextPlayer());
	}

	IEnumerator CoroNextPlayer()
	{
		// the seat that passed finishes its step (a computer seat still marks its discard) before the next plays
		yield return null;
		SetTurn(true);
	}

	void SetTurn(bool isTurn)
	{
		if (players[activeId]._isHuman)
			players[activeId].humanComponent.enabled = isTurn;
		else
			players[activeId].GetComponent<CompAi>().enabled = isTurn;
	}
}
