/*
 * Plays both tables through the same Table.Command strings a person would type, then checks the
 * scene's lists, positions, components and states. The Scene helpers find cards and seats and rig
 * the deck before the deal. Their FirstTurn plays the human's opening draw and discard. Most Remi
 * outcomes rest on a fixed seed and the deal order of Manager2.Start. Each test builds a fresh
 * Table, which resets the shared scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in engine's statics (the scene, Manager2.Instance, GameState) are shared: one collection.
[CollectionDefinition("Scene", DisableParallelization = true)]
public class SceneCollection { }

public static class Scene
{
	public static Card2 Card(string name)
	{
		return GameObject.Find(name).GetComponent<Card2>();
	}

	public static PlayerHand Seat(int i)
	{
		return Manager2.Instance.players[i];
	}

	public static List<string> Names(List<Card2> cards)
	{
		return cards.ConvertAll(c => c.name);
	}

	// Before the first frame: the named cards are the first that the deal gives the seat.
	public static void DealTo(int seat, params string[] names)
	{
		// Only valid before the first frame: the deck must still be whole, and Start must not yet
		// have dealt.
		List<Card2> deck = Manager2.Instance.Deck.m_Cards;
		for (int j = 0; j < names.Length; j++)
		{
			Card2 c = Card(names[j]);
			// Start gives seat s its j-th card from index Count-1-s-4j. With 52 cards, seat 1 gets
			// indices 50, 46, 42 and so on. An eighth name for seat 1 lands at 22, the card that
			// seat draws first after seat 0 draws 23.
			int top = deck.Count - 1 - seat - 4 * j;
			// The card swaps with whatever held the slot. Removing cards from index 0 afterwards
			// shortens the deck from the bottom and leaves the rigged slots in place.
			deck[deck.IndexOf(c)] = deck[top];
			deck[top] = c;
		}
	}

	// The human's first turn: draw from the deck, discard the card onto the empty pile; the computer seats play.
	public static void FirstTurn(Table table, string discard)
	{
		table.Command("show");
		table.Command("click Deck");
		// drag NAME Buangan ends the drag at the pile's position; the Settle inside Command lets
		// the computer seats play until the turn is back or the game ends.
		table.Command("drag " + discard + " Buangan");
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			SceneLoop.Frame(1f / 30);
	}

	public static void Near(Vector3 expected, Vector3 actual)
	{
		// Each axis must be within 0.001.
		Assert.True(Math.Abs(expected.x - actual.x) < 0.001f && Math.Abs(expected.y - actual.y) < 0.001f && Math.Abs(expected.z - actual.z) < 0.001f, "expected " + expected + ", was " + actual);
	}
}

[Collection("Scene")]
public class RemiJobTests
{
	[Fact]
	public void StartDealsSevenToEachSeatAndGivesTheHumanTheTurn()
	{
		// A build with seed 8 gives the order that seed 7 must differ from.
		new Table(true, 8);
		List<string> otherSeed = Scene.Names(Manager2.Instance.Deck.m_Cards);
		Table table = new Table(true, 7);
		List<string> order = Scene.Names(Manager2.Instance.Deck.m_Cards);
		table.Command("show");

		Assert.Equal(52, order.Distinct().Count());
		Assert.NotEqual(otherSeed, order);
		// 52 minus the 28 dealt cards.
		Assert.Equal(24, Manager2.Instance.Deck.GetDeckCount());
		Assert.All(Manager2.Instance.players, p => Assert.Equal(7, p.m_Cards.Count));
		Assert.True(GameState.IsStarted);
		Assert.Equal(0, Manager2.Instance.activeId);
		Assert.True(Scene.Seat(0).IsBeginning && Scene.Seat(0).humanComponent.enabled);
		Assert.All(Scene.Seat(0).m_Cards, c => Assert.NotNull(c.GetComponent<CardMove2>()));

		// Rebuilding with the same seed reproduces the same deck order.
		new Table(true, 7);
		Assert.Equal(order, Scene.Names(Manager2.Instance.Deck.m_Cards));
	}

	[Fact]
	public void ClickingTheDeckDrawsItsTopCardOnce()
	{
		Table table = new Table(true, 1);
		table.Command("show");
		Card2 top = Manager2.Instance.Deck.m_Cards.Last();

		table.Command("click Deck");
		Assert.Equal(top, Scene.Seat(0).m_Cards.Last());
		Assert.NotNull(top.GetComponent<CardMove2>());
		Assert.Equal(PlayerHand.HumanState.second, Scene.Seat(0).humanState);

		// The second click draws nothing: OnButton draws only while the seat IsBeginning, and the
		// first draw moved it to second.
		table.Command("click Deck");
		Assert.Equal(8, Scene.Seat(0).m_Cards.Count);
		Assert.Equal(23, Manager2.Instance.Deck.GetDeckCount());
	}

	[Fact]
	public void DraggingSidewaysReordersTheHand()
	{
		Table table = new Table(true, 1);
		table.Command("show");
		PlayerHand human = Scene.Seat(0);
		Card2 first = human.m_Cards[0];

		// The hand starts at x -4 with a spacing of 0.6, so -2.7 is closest to slot 2 at -2.8,
		// where the dragged card is expected.
		table.Command("drag " + first.name + " -2.7 -9");
		Assert.Equal(2, human.m_Cards.IndexOf(first));
		for (int i = 0; i < human.m_Cards.Count; i++)
			Scene.Near(new Vector3(-4 + i * 0.6f, -9, i * -0.1f), human.m_Cards[i].transform.position);
	}

	[Fact]
	public void ADiscardBeforeDrawingStaysThenOneAfterGoesToThePile()
	{
		Table table = new Table(true, 1);
		table.Command("show");
		Card2 card = Scene.Seat(0).m_Cards[1];

		// Without a draw first, the drop leaves the card in the hand and the pile empty.
		table.Command("drag " + card.name + " Buangan");
		Assert.Contains(card, Scene.Seat(0).m_Cards);
		Assert.Empty(Manager2.Instance.buangan.m_Cards);

		table.Command("click Deck");
		// Mouse is called directly, with no Settle, and single frames then run until the turn
		// leaves seat 0. This way the checks see the moment just after the human passes, before
		// seat 1 plays.
		table.Mouse(new[] { "drag", card.name, "Buangan" });
		for (int i = 0; i < 100 && Manager2.Instance.activeId == 0; i++)
			Scene.Frames(1);
		Assert.Equal(new List<Card2> { card }, Manager2.Instance.buangan.m_Cards);
		Assert.NotNull(card.GetComponent<CardMoveBuangan2>());
		Assert.Null(card.GetComponent<CardMove2>());
		Scene.Near(Manager2.Instance.buangan.transform.position, card.transform.position);
		Assert.Equal(1, Manager2.Instance.activeId);
		Assert.True(Scene.Seat(0).IsBeginning);
	}

	[Fact]
	public void ComputerSeatsPlayTheirTurnsAndGiveTheTurnBack()
	{
		Table table = new Table(true, 1);
		Scene.FirstTurn(table, "KH");

		// seats 1 and 2 draw and discard; seat 3 scoops KH onto its JH QH and discards
		Assert.Equal(0, Manager2.Instance.activeId);
		Assert.True(Scene.Seat(0).humanComponent.enabled);
		Assert.All(Manager2.Instance.players.Skip(1), p => Assert.False(p.GetComponent<CompAi>().enabled));
		// Seats 1 and 2 draw from the deck after seat 0's draw: 24 - 3.
		Assert.Equal(21, Manager2.Instance.Deck.GetDeckCount());
		Assert.Equal(new[] { "2C" }, Scene.Names(Manager2.Instance.buangan.m_Cards));
		Assert.NotNull(Scene.Card("2C").GetComponent<CardMoveBuangan2>());
		Assert.Equal(new[] { "JH", "QH", "KH" }, Scene.Names(GameObject.Find("Garuk3").GetComponent<GarukBuangan>().listGarukBuangan));
		Assert.Equal(new[] { 7, 7, 7, 6 }, Manager2.Instance.players.Select(p => p.m_Cards.Count));
		// a card scooped right after its discard does not keep the pile's mouse handler
		Assert.All(Manager2.Instance.players.SelectMany(p => p.m_Cards), c => Assert.Null(c.GetComponent<CardMoveBuangan2>()));
	}

	[Fact]
	public void ScoopingMeldsTheRunAndTakesThePileAbove()
	{
		Table table = new Table(true, 3);
		Scene.DealTo(0, "5H", "6H", "7H", "8H");
		Scene.FirstTurn(table, "7H");
		int handBefore = Scene.Seat(0).m_Cards.Count;
		int pileBefore = Manager2.Instance.buangan.m_Cards.Count;
		Assert.Equal("7H", Manager2.Instance.buangan.m_Cards[0].name);

		table.Command("click GarukButton");
		Assert.False(Scene.Seat(0).IsNormal);
		table.Command("click 5H");
		table.Command("click 6H");
		table.Command("click 8H");
		Assert.Equal(-9, Scene.Card("8H").transform.position.y, 3);
		Assert.Equal(2, Scene.Seat(0).humanComponent.listBeforeGaruk.Count);
		Assert.Null(GameObject.Find("GarukNowButton"));
		string print = table.Command("click 7H");
		Assert.Contains("GarukButton green | GarukNowButton shown", print);

		print = table.Command("click GarukNowButton");
		GarukBuangan garuk = GameObject.Find("Garuk0").GetComponent<GarukBuangan>();
		Assert.Equal(new[] { "5H", "6H", "7H" }, Scene.Names(garuk.listGarukBuangan));
		Assert.Empty(Manager2.Instance.buangan.m_Cards);
		// The whole pile joins the hand, and the three meld cards leave it.
		Assert.Equal(handBefore + pileBefore - 3, Scene.Seat(0).m_Cards.Count);
		Assert.True(Scene.Seat(0).IsHaveSeri && Scene.Seat(0).IsNormal);
		Assert.Equal(PlayerHand.HumanState.second, Scene.Seat(0).humanState);
		Assert.Contains("GarukButton white | GarukNowButton hidden", print);
	}

	[Fact]
	public void PressingGarukAgainCancelsTheScoop()
	{
		Table table = new Table(true, 1);
		table.Command("show");
		Card2 card = Scene.Seat(0).m_Cards[0];
		table.Command("click GarukButton");
		table.Command("click " + card.name);
		// A selected card rises from the hand's y of -9 to -7.5.
		Assert.Equal(-7.5f, card.transform.position.y, 3);

		string print = table.Command("click GarukButton");
		Assert.Equal(-9, card.transform.position.y, 3);
		Assert.Empty(Scene.Seat(0).humanComponent.listBeforeGaruk);
		Assert.True(Scene.Seat(0).IsNormal);
		Assert.Contains("GarukButton white", print);
	}

	[Fact]
	public void OnceTheDeckIsEmptyDrawingTakesThePilesTop()
	{
		Table table = new Table(true, 2);
		table.Command("show");
		while (Manager2.Instance.Deck.GetDeckCount() > 0 && !GameState.IsGameOver)
		{
			table.Command("click Deck");
			List<Card2> pile = Manager2.Instance.buangan.m_Cards;
			// Each discard is dropped on the pile's top card, or on Buangan while the pile is
			// empty.
			table.Command("drag " + Scene.Seat(0).m_Cards.Last().name + " " + (pile.Count > 0 ? pile.Last().name : "Buangan"));
		}
		Assert.True(GameState.IsEmptyDeck);
		Card2 top = Manager2.Instance.buangan.m_Cards.Last();
		// the computer seats' scoops leave every card in one place only
		List<Card2> everywhere = new List<Card2>(Manager2.Instance.buangan.m_Cards);
		for (int i = 0; i < 4; i++)
			everywhere.AddRange(Scene.Seat(i).m_Cards.Concat(GameObject.Find("Garuk" + i).GetComponent<GarukBuangan>().listGarukBuangan));
		Assert.Equal(52, everywhere.Distinct().Count());
		// 52 distinct cards out of 52 entries means no card sits in two places.
		Assert.Equal(52, everywhere.Count);

		// The show after this click reports the BuanganButton visible, and the click draws the
		// pile's top card.
		Assert.Contains("BuanganButton shown", table.Command("click BuanganButton"));
		Assert.Equal(top, Scene.Seat(0).m_Cards.Last());
		Assert.Null(top.GetComponent<CardMoveBuangan2>());
		Assert.Equal(PlayerHand.HumanState.second, Scene.Seat(0).humanState);
	}

	[Fact]
	public void ASeatThatMeldsItsWholeHandEndsTheRound()
	{
		Table table = new Table(true, 1);
		Scene.DealTo(0, "7H");
		Scene.DealTo(1, "5H", "6H", "2C", "3C", "4C", "5C", "6C");
		// Removing 20 of the 52 cards leaves 32, so only 4 remain after the deal.
		Manager2.Instance.Deck.m_Cards.RemoveRange(0, 20);
		TextWriter console = Console.Error;
		StringWriter errors = new StringWriter();
		// Console.Error is captured so that logged errors fail the test; finally restores it even
		// if the turn throws.
		Console.SetError(errors);
		try
		{
			Scene.FirstTurn(table, "7H");
		}
		finally
		{
			Console.SetError(console);
		}

		Assert.DoesNotContain("Error", errors.ToString());
		Assert.True(GameState.IsGameOver);
		Assert.Empty(Scene.Seat(1).m_Cards);
		Assert.Equal(8, GameObject.Find("Garuk1").GetComponent<GarukBuangan>().listGarukBuangan.Count);
		// Seat 1 ended the round, and SetNextPlayer returns before advancing on game over.
		Assert.Equal(1, Manager2.Instance.activeId);
		Assert.False(Scene.Seat(0).humanComponent.enabled || Scene.Seat(2).GetComponent<CompAi>().enabled);
		Assert.False(SceneLoop.CoroutinesPending);
	}
}

[Collection("Scene")]
public class RemiRuleTests
{
	[Fact]
	public void CardValuesAreTheirNumberFacesElevenToThirteenAndAceFourteen()
	{
		// The Cangkul table is enough here: the checks need only the card objects.
		new Table(false, 1);
		string[] names = { "2H", "10S", "JD", "QC", "KH", "AS" };
		Assert.Equal(new[] { 2, 10, 11, 12, 13, 14 }, names.Select(n => Scene.Card(n).Value()));
	}

	[Fact]
	public void AFlyingCardEndsAtItsTargetUnderItsNewParent()
	{
		new Table(false, 1);
		Card2 card = Scene.Card("5H");
		GameObject pile = GameObject.Find("Pile");
		card.SetFlyTarget(new Vector3(1, 1, 0), new Vector3(4, -2, -1), 0.5f, pile, 90);

		Scene.Frames(1);
		Assert.InRange(card.transform.position.x, 1.01f, 3.99f);
		// 16 frames is about 0.53 s, past the 0.5 s flight.
		Scene.Frames(15);
		Assert.Equal(pile.transform, card.transform.parent);
		Assert.Equal(new Vector3(4, -2, -1), card.transform.position);
		Assert.Equal(90, card.transform.localEulerAngles.z);
	}

	[Fact]
	public void ThePileLaysOutInThreeBands()
	{
		new Table(true, 1);
		Buangan buangan = Manager2.Instance.buangan;
		Scene.Near(new Vector3(0, 3, 0), buangan.GetTarget());
		buangan.m_Cards.AddRange(Manager2.Instance.Deck.m_Cards.Take(11));
		// After 11 cards the target moves from (0, 3, 0) to (-1, -2, -2.2); after 22 it moves to
		// (-2, 3, -8.8).
		Scene.Near(new Vector3(-1, -2, -2.2f), buangan.GetTarget());
		buangan.m_Cards.AddRange(Manager2.Instance.Deck.m_Cards.Skip(11).Take(11));
		Scene.Near(new Vector3(-2, 3, -8.8f), buangan.GetTarget());
	}

	[Fact]
	public void MeldPilesGrowAlongXForSeatsZeroAndTwoAndDownForOneAndThree()
	{
		new Table(true, 1);
		Vector3[] expected = { new Vector3(-3.2f, -6, -0.2f), new Vector3(-17, 5.2f, -0.2f), new Vector3(-3.2f, 7.5f, -0.2f), new Vector3(18, 2.2f, -0.2f) };
		for (int i = 0; i < 4; i++)
		{
			GarukBuangan garuk = GameObject.Find("Garuk" + i).GetComponent<GarukBuangan>();
			garuk.AddCards(Scene.Card("2H"));
			garuk.AddCards(Scene.Card("3H"));
			// With two cards in place, the target has moved 0.8 from the seat's meld position:
			// along x for seats 0 and 2 (-4 to -3.2), down y for seats 1 and 3 (6 to 5.2, 3 to
			// 2.2), and 0.2 toward the camera.
			Scene.Near(expected[i], garuk.GetTarget());
		}
	}

	[Fact]
	public void AScoopTakesARunWhileNoSeriAndASetOnceHaveSeri()
	{
		Table table = new Table(true, 3);
		Scene.DealTo(0, "5H", "6H", "5C", "7H");
		Scene.FirstTurn(table, "7H");
		List<Card2> selected = Scene.Seat(0).humanComponent.listBeforeGaruk;

		table.Command("click GarukButton");
		table.Command("click 5H");
		table.Command("click 7H");
		table.Command("click 5C");
		// Without a seri, 7H and 5C are both refused, while 6H extends 5H.
		Assert.Equal(new[] { "5H" }, Scene.Names(selected));
		table.Command("click 6H");
		Assert.Equal(new[] { "5H", "6H" }, Scene.Names(selected));
		// Pressing GarukButton again cancels the selection before the forced state change.
		table.Command("click GarukButton");

		// haveSeri is set directly, so the set selection is tried without playing for a seri.
		Scene.Seat(0).ChangeState(PlayerHand.PlayState.haveSeri);
		table.Command("click GarukButton");
		table.Command("click 5H");
		table.Command("click 5C");
		Assert.Equal(new[] { "5H", "5C" }, Scene.Names(selected));
		Assert.True(Scene.Seat(0).pararelGarukMode);

		// a second pile card above the first continues the run (seat 1 draws 5C and discards 8H, its one loose card)
		table = new Table(true, 1);
		Scene.DealTo(0, "5H", "6H", "7H");
		// The eighth name, 5C, is seat 1's first draw from the deck (see DealTo).
		Scene.DealTo(1, "2C", "3C", "4C", "9D", "10D", "JD", "8H", "5C");
		Scene.FirstTurn(table, "7H");
		Assert.Equal(new[] { "7H", "8H" }, Scene.Names(Manager2.Instance.buangan.m_Cards.GetRange(0, 2)));
		table.Command("click GarukButton");
		foreach (string name in new[] { "5H", "6H", "7H", "8H" })
			table.Command("click " + name);
		Assert.Equal(new[] { "5H", "6H", "7H", "8H" }, Scene.Names(Scene.Seat(0).humanComponent.listBeforeGaruk));
	}

	[Fact]
	public void AComputerSeatScoopsThePileCardThatCompletesItsRun()
	{
		Table table = new Table(true, 1);
		Scene.DealTo(0, "7H");
		Scene.DealTo(1, "5H", "6H", "2C", "9D", "JS", "KC", "3D");
		Scene.FirstTurn(table, "7H");

		Assert.Equal(new[] { "5H", "6H", "7H" }, Scene.Names(GameObject.Find("Garuk1").GetComponent<GarukBuangan>().listGarukBuangan));
		Assert.True(Scene.Seat(1).IsHaveSeri);
		Assert.Equal(4, Scene.Seat(1).m_Cards.Count);
		Assert.Equal(0, Manager2.Instance.activeId);

		// 6H and 8H both continue 7H: the seat takes 7H once, not the pile card below it too (a short deck lets it keep two cards)
		table = new Table(true, 1);
		Scene.DealTo(0, "7H", "2C");
		Scene.DealTo(1, "5H", "6H", "8H", "9H");
		// 52 - 14 = 38 cards, so 10 remain after the deal.
		Manager2.Instance.Deck.m_Cards.RemoveRange(0, 14);
		Scene.FirstTurn(table, "2C");
		Card2 below = Manager2.Instance.buangan.m_Cards.Last();
		table.Command("click Deck");
		// The human discards 7H onto the pile card below; seat 1 is expected to take only 7H.
		table.Command("drag 7H " + below.name);
		Assert.Equal(new[] { "5H", "6H", "7H", "8H", "9H" }, Scene.Names(GameObject.Find("Garuk1").GetComponent<GarukBuangan>().listGarukBuangan));
		Assert.Contains(below, Manager2.Instance.buangan.m_Cards);
		Assert.Equal(2, Scene.Seat(1).m_Cards.Count);
	}
}

[Collection("Scene")]
public class CangkulJobTests
{
	static SceneManager Manager()
	{
		// GameObject.Find returns only active objects, so this works only after a Cangkul table
		// has been built.
		return GameObject.Find("SceneManager").GetComponent<SceneManager>();
	}

	[Fact]
	public void DealGivesThePlayerSevenPlayableCards()
	{
		Table table = new Table(false, 2);
		table.Command("click DealButton");
		List<Card2> hand = Manager().player.m_Cards;

		Assert.Equal(7, hand.Count);
		for (int i = 0; i < hand.Count; i++)
		{
			CardMoveControl control = hand[i].GetComponent<CardMoveControl>();
			Assert.Equal(hand[i].Definition.Symbol, control.cardSymbol);
			Assert.Equal(hand[i].Value(), control.cardValue);
			Assert.Equal(i, control.indexM_player);
			Assert.Equal(1, control.playerID);
		}
		Assert.Equal(SceneManager.GameState.Started, Manager().m_state);
		Assert.True(Manager().playerChance && Manager().playerBebasBuang);
	}

	[Fact]
	public void AfterTheFirstCardOnlyThePilesSuitCanBePlayed()
	{
		Table table = new Table(false, 2);
		List<Card2> deck = Manager().deck.m_Cards;
		// Moved to the end of the deck list, so the deal puts them in the hand, as the later drags
		// need.
		foreach (string name in new[] { "3D", "10H", "9H" })
		{
			deck.Remove(Scene.Card(name));
			deck.Add(Scene.Card(name));
		}
		table.Command("click DealButton");
		List<Card2> hand = Manager().player.m_Cards;

		table.Command("drag 9H -2 -4");
		Assert.Equal(new[] { "9H" }, Scene.Names(Manager().pile.m_Cards));
		// After 9H is played, the six cards left are renumbered 0 to 5.
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, hand.Select(c => c.GetComponent<CardMoveControl>().indexM_player));
		Assert.False(Manager().playerBebasBuang);

		Vector3 start = Scene.Card("3D").transform.position;
		Input.mousePosition = start;
		// 3D is not a heart, so it is sent the raw messages to check that a drag does not move it.
		Scene.Card("3D").gameObject.SendMessage("OnMouseDown");
		Input.mousePosition = start + new Vector3(0, 5, 0);
		Scene.Card("3D").gameObject.SendMessage("OnMouseDrag");
		Assert.Equal(start, Scene.Card("3D").transform.position);
		Scene.Card("3D").gameObject.SendMessage("OnMouseUp");

		start = Scene.Card("10H").transform.position;
		table.Command("drag 10H -1.4 -7");
		Assert.Equal(start, Scene.Card("10H").transform.position);
		// A drag that ends back at y -7 also leaves 10H in place; only the drop at y -4 plays it.
		table.Command("drag 10H -1.4 -3 -1.4 -7");
		Assert.Equal(start, Scene.Card("10H").transform.position);
		table.Command("drag 10H -1.4 -4");
		Assert.Equal(new[] { "9H", "10H" }, Scene.Names(Manager().pile.m_Cards));
		Assert.Contains(Scene.Card("3D"), hand);
	}
}
