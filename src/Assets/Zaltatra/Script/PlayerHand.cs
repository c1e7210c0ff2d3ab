/*
 * Keeps one seat's cards laid out in a row and holds three two-valued states for the seat, each
 * set through its own Change method and read through the Is properties. Adding or removing a card
 * goes through the base hand first and then re-lays every card. Removing the last card also ends
 * the game.
 */
using UnityEngine;

public class PlayerHand : Hand
{
	public int _playerId;
	public bool _isHuman;
	public HumanComponent humanComponent;
	public bool pararelGarukMode;

	public PlayState playState;
	public CardState cardState;
	public HumanState humanState;

	public void ChangeState(PlayState stateTo)
	{
		playState = stateTo;
	}

	public void ChangeCardState(CardState stateTo)
	{
		cardState = stateTo;
	}

	public void ChangeHumanState(HumanState stateTo)
	{
		humanState = stateTo;
	}

	public bool IsNoSeri
	{
		get { return playState == PlayState.noSeri; }
	}

	public bool IsHaveSeri
	{
		get { return playState == PlayState.haveSeri; }
	}

	public bool IsNormal
	{
		get { return cardState == CardState.normal; }
	}

	public bool IsBeginning
	{
		get { return humanState == HumanState.beginning; }
	}

	public override void AddCards(Card2 c)
	{
		base.AddCards(c);
		UpdateCardPos();
	}

	public override void RemoveCards(Card2 c)
	{
		base.RemoveCards(c);
		UpdateCardPos();

		// a seat that has no card left has gone out: the round is over
		if (m_Cards.Count <= 0)
			GameState.ChangeState(GameState.States.gameOver);
	}

	/// <summary>
	/// Card i flies over 0.25 s from where it now is to 0.6·i right of the seat and 0.1·i lower in
	/// z, so the fourth card (i = 3) lands at +1.8, 0, -0.3. Every card is re-aimed, which closes
	/// the gap left by a removed card.
	/// </summary>
	public void UpdateCardPos()
	{
		for (int i = 0; i < m_Cards.Count; i++)
		{
			Vector3 target = transform.position + new Vector3(i * 0.6f, 0, i * -0.1f);
			m_Cards[i].SetFlyTarget(m_Cards[i].transform.position, target, 0.25f, gameObject, 0);
		}
	}

	public enum PlayState
	{
		noSeri,
		haveSeri
	};

	public enum CardState
	{
		normal,
		garuk
	};

	public enum HumanState
	{
		beginning,
		second
	};
}
