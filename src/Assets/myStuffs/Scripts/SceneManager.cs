/*
 * Deals the player's opening hand and discards the player's chosen card onto the pile.
 * OnButton("Deal") moves seven cards from the end of the deck's list to the player and tags each
 * with a CardMoveControl holding its symbol, value and hand index. CoroBuangKartu then flies one
 * card to the pile and renumbers the rest, keeping noCoroStartYet false for the half-second
 * flight.
 */
using UnityEngine;
using System.Collections;

public class SceneManager : MonoBehaviour
{
	public GameState m_state;
	public bool playerChance;
	public bool noCoroStartYet = true;
	public bool playerBebasBuang;

	public Deck deck;
	public Hand pile;
	public PlayerHand player;

	public void OnButton(string msg)
	{
		if (msg != "Deal")
			return;

		// Each pass takes the last card of deck.m_Cards, so the deck needs at least seven cards or
		// the index goes out of range.
		for (int i = 0; i < 7; i++)
		{
			Card2 c = deck.m_Cards[deck.m_Cards.Count - 1];
			deck.RemoveCards(c);
			player.AddCards(c);

			CardMoveControl control = c.gameObject.AddComponent<CardMoveControl>();
			control.cardSymbol = c.Definition.Symbol;
			control.cardValue = c.Value();
			control.indexM_player = player.m_Cards.Count - 1;
			control.playerID = 1;
		}

		m_state = GameState.Started;
		playerChance = true;
		playerBebasBuang = true;
	}

	public string GetBuanganSymbol()
	{
		if (pile.m_Cards.Count <= 0)
			return "";

		return pile.m_Cards[pile.m_Cards.Count - 1].Definition.Symbol;
	}

	public void CoroBuangKartu(int index, Vector3 pos)
	{
		StartCoroutine(BuangKartu(index, pos));
	}

	IEnumerator BuangKartu(int index, Vector3 pos)
	{
		noCoroStartYet = false;

		Card2 c = player.m_Cards[index];
		Destroy(c.GetComponent<CardMoveControl>());
		player.RemoveCards(c);
		// The z offset is taken before AddCards, so the first card on the pile sits at offset 0,
		// the second at -0.1, and so on.
		c.SetFlyTarget(pos, pile.transform.position + new Vector3(0, 0, pile.m_Cards.Count * -0.1f), 0.5f, pile.gameObject, 0);
		pile.AddCards(c);

		// Removing the card shifts every later card down one place, so each remaining
		// indexM_player is rewritten to match its new position.
		for (int i = 0; i < player.m_Cards.Count; i++)
			player.m_Cards[i].GetComponent<CardMoveControl>().indexM_player = i;

		// after the first card, only the pile's suit may follow
		playerBebasBuang = false;

		yield return new WaitForSeconds(0.5f);
		noCoroStartYet = true;
	}

	public enum GameState
	{
		Invalid,
		Started
	};
}
