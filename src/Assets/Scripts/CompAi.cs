/*
 * Drives one computer-controlled turn for the PlayerHand in `player`, starting each time the
 * component is enabled. CheckOwnCard sorts the hand into three lists: same-suit runs (listPrior1),
 * cards that share a value (listPrior2), and the rest (listToBuang). CheckBuangan then looks for a
 * suffix of the buangan pile that, together with the hand, forms same-value groups or same-suit
 * runs. If a suffix passes the size rules, CoroGaruk takes it and CoroBuangGaruks moves the found
 * cards to garukBuangan. Otherwise Minum calls Hit on Manager2. Every path that reaches
 * CoroBuangKartu moves one card onto the buangan pile and calls SetNextPlayer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CompAi : MonoBehaviour {

	/// <summary>
	/// The hand this AI reads and changes; all classification and removal works on its m_Cards
	/// list.
	/// </summary>
	public PlayerHand player;
	private int pick;
	/// <summary>
	/// Hand cards that are in neither listPrior1 nor listPrior2 once CheckOwnCard finishes;
	/// CoroBuangKartu picks from here first.
	/// </summary>
	private List<Card2> listToBuang;
	/// <summary>
	/// Hand cards in same-suit runs of two or more consecutive values, rebuilt by CheckOwnCard;
	/// Routine only tries the buangan pile when this is non-empty.
	/// </summary>
	private List<Card2> listPrior1;
	/// <summary>
	/// Hand cards whose value appears at least twice in the hand, rebuilt by CheckOwnCard; a card
	/// can also be in listPrior1.
	/// </summary>
	private List<Card2> listPrior2;

	private int nextGarukCount;

	/// <summary>
	/// Destination area for the cards collected in buangGaruk.
	/// </summary>
	public GarukBuangan garukBuangan;

	/// <summary>
	/// Cards of the groups and runs found for the current candidate suffix; filled by CheckBuangan,
	/// read by CoroBuangGaruks through the same list reference, and cleared at the end of that
	/// coroutine.
	/// </summary>
	private List<Card2> buangGaruk;
	/// <summary>
	/// Z rotation passed to SetFlyTarget for cards sent to garukBuangan.
	/// </summary>
	private float rotZ;

	/// <summary>
	/// Number of groups and runs found for the current candidate; it is reset to zero only in the
	/// rejection branches of CheckBuangan.
	/// </summary>
	private int n_listGaruk;

	private List<Card2> excludeList;



	/// <summary>
	/// The lists are created here because Unity runs Awake before OnEnable, and OnEnable already
	/// uses them through DoRoutine.
	/// </summary>
	void Awake(){
		listToBuang = new List<Card2> ();
		listPrior1 = new List<Card2> ();
		listPrior2 = new List<Card2> ();
		buangGaruk = new List<Card2> ();
		excludeList = new List<Card2> ();

		n_listGaruk = 0;
	}

	/// <summary>
	/// Each enable of the component starts a new turn.
	/// </summary>
	void OnEnable(){
		DoRoutine ();
	}


	/// <summary>
	/// CheckOwnCard has to run first because Routine decides on listPrior1, and CheckBuangan reads
	/// listPrior1 and listPrior2.
	/// </summary>
	void DoRoutine(){
		CheckOwnCard ();

		if (buangGaruk.Count > 0) {
			buangGaruk.Clear ();
		}

		// With an empty buangan pile there is nothing to take, so the turn goes straight to Minum.
		if (Manager2.Instance.buangan.m_Cards.Count <= 0) {
			Minum ();
		} else {
			Routine ();
		}
	}


	/// <summary>
	/// Without at least one run of two in the hand, the buangan pile is not examined and the turn
	/// falls back to Minum.
	/// </summary>
	void Routine(){
		if (listPrior1.Count > 0) {
			CheckBuangan ();
		} else {
			Minum ();
		}

	}

	/// <summary>
	/// Tries to find a suffix of the buangan pile worth taking, in up to two passes. Both passes
	/// join the suffix (temp) with the hand (allTemp) and collect same-value groups and same-suit
	/// runs into buangGaruk. If the size rules pass, the method sets diambil and starts Garuk. If
	/// neither pass takes anything, Minum runs instead.
	/// </summary>
	void CheckBuangan(){

		// masukLis stays false, so the second pass is skipped only through its own !diambil check
		// when the first pass has already taken.
		bool masukLis = false;

		List<Card2> temp = new List<Card2> ();
		List<Card2> allTemp = new List<Card2> ();
		int buanganStart = 0;
		bool diambil = false;
		List<int> listPrior2Values = new List<int>();

		buanganStart = 0;

		int x = 0;
		int count = 0;
		bool looping = true;

		// The first pass is tried only while the hand is in the IsHaveSeri state, using the values
		// of paired hand cards as anchors.
		if (player.IsHaveSeri) {

			buanganStart = 0;
			// Collects distinct values, so a pair of 7s gives one anchor value of 7.
			for (int y = 0; y < listPrior2.Count; y++) {
				if (!listPrior2Values.Contains (listPrior2 [y].Value ())) {
					listPrior2Values.Add (listPrior2 [y].Value ());
				}
			}

			while(!diambil && x<listPrior2Values.Count) {
				bool masuk = false;
				buangGaruk.Clear ();
				// masuk turns on at the first pile card with the anchor value and stays on, so
				// temp is that card plus everything after it. For example, pile values [2,9,5,9]
				// with anchor 9 give temp [9,5,9].
				for (int i = 0; i < Manager2.Instance.buangan.m_Cards.Count; i++) {
					
					if (Manager2.Instance.buangan.m_Cards [i].Value () == listPrior2Values [x]) {
						masuk = true;
						buanganStart = i;
					}
					if (masuk) {
						temp.Add (Manager2.Instance.buangan.m_Cards [i]);
					}
				}

				if (temp.Count > 0) {

					for (int i = 0; i < temp.Count; i++) {
						allTemp.Add (temp [i]);
					}
					for (int i = 0; i < player.m_Cards.Count; i++) {
						allTemp.Add (player.m_Cards [i]);
					}

					// Any value with three or more cards in the combined set counts as one group;
					// its cards leave allTemp so the suit scan below does not reuse them.
					for (int i = 0; i < allTemp.Count; i++) {
						var cc = allTemp.FindAll (s=>s.Value().Equals(allTemp[i].Value()));
						if(cc.Count >= 3){
							n_listGaruk++;
							for (int j = 0; j < cc.Count; j++) {
								if (!buangGaruk.Contains (cc [j])) {
									buangGaruk.Add (cc [j]);
								}
							}
							for(int j=0; j< cc.Count; j++){
								if (allTemp.Contains (cc [j])) {
									allTemp.Remove (cc [j]);
								}
							}
						}
					}

					List<Card2> hrt = new List<Card2> ();
					List<Card2> dmd = new List<Card2> ();
					List<Card2> cld = new List<Card2> ();
					List<Card2> spd = new List<Card2> ();

					// Cards are split by suit string; a symbol other than these four joins no suit
					// list and cannot form a run.
					for (int i = 0; i < allTemp.Count; i++) {
						if (allTemp [i].Definition.Symbol == "Heart") {
							hrt.Add (allTemp [i]);
						} else if (allTemp [i].Definition.Symbol == "Diamond") {
							dmd.Add (allTemp [i]);
						} else if (allTemp [i].Definition.Symbol == "Club") {
							cld.Add (allTemp [i]);
						} else if (allTemp [i].Definition.Symbol == "Spade") {
							spd.Add (allTemp [i]);
						}
					}

					looping = true;
					// Each round sorts, then counts consecutive values upward from the lowest
					// card. For hearts 4,5,6,9 the count is 3, so 4,5,6 go to buangGaruk and 9 is
					// handled in the next round.
					while (hrt.Count > 0) {
						hrt.Sort (delegate(Card2 c1, Card2 c2) {
							return c1.Value().CompareTo (c2.Value ());
						});

						count = 0;
						looping = true;
						while (looping) {
							Card2 tmp = hrt.Find (item=>
								item.Value ()==hrt [0].Value () + count
							);
							if (tmp != null) {
								count++;
							} else {
								looping = false;
							}
						}

						// A run of three or more is recorded and its cards leave both allTemp and
						// the suit list, so the loop moves on to the remaining cards.
						if (count >= 3) {
							n_listGaruk++;
							count = 0;
							looping = true;
							while (looping) {
								Card2 tmp = hrt.Find (item=>
									item.Value ()==hrt [0].Value () + count
								);
								if (tmp != null) {
									count++;

									buangGaruk.Add (tmp);

								} else {
									looping = false;
								}
							}
								
							for (int i = 0; i < buangGaruk.Count; i++) {
								if (allTemp.Contains (buangGaruk [i])) {
									allTemp.Remove (buangGaruk [i]);
								}
								if (hrt.Contains (buangGaruk [i])) {
									hrt.Remove (buangGaruk [i]);
								}
							}
						}else if (count == 2) {
							// A run of exactly two is dropped. hrt[1] is removed first so that
							// hrt[0] still refers to the lowest card afterwards.
							if (hrt.Contains(hrt [1])) {
								hrt.Remove(hrt [1]);
							}
							if (hrt.Contains(hrt [0])) {
								hrt.Remove(hrt [0]);
							}
						} else {
							// A lone lowest card is dropped; each round removes at least one card,
							// so the loop ends.
							hrt.Remove (hrt [0]);
						}
					}

					// The same run scan is repeated for Diamond, Club and Spade.
					looping = true;
					while (dmd.Count > 0) {
						dmd.Sort (delegate(Card2 c1, Card2 c2) {
							return c1.Value().CompareTo (c2.Value ());
						});

						count = 0;
						looping = true;
						while (looping) {
							Card2 tmp = dmd.Find (item=>
								item.Value ()==dmd [0].Value () + count
							);
							if (tmp != null) {
								count++;
							} else {
								looping = false;
							}
						}

						if (count >= 3) {
							n_listGaruk++;
							count = 0;
							looping = true;
							while (looping) {
								Card2 tmp = dmd.Find (item=>
									item.Value ()==dmd [0].Value () + count
								);
								if (tmp != null) {
									count++;

									buangGaruk.Add (tmp);

								} else {
									looping = false;
								}
							}

							for (int i = 0; i < buangGaruk.Count; i++) {
								if (allTemp.Contains (buangGaruk [i])) {
									allTemp.Remove (buangGaruk [i]);
								}
								if (dmd.Contains (buangGaruk [i])) {
									dmd.Remove (buangGaruk [i]);
								}
							}
						} else if (count == 2) {
							if (dmd.Contains(dmd [1])) {
								dmd.Remove(dmd [1]);
							}
							if (dmd.Contains(dmd [0])) {
								dmd.Remove(dmd [0]);
							}
						} else {
							dmd.Remove (dmd [0]);
						}
					}

					looping = true;
					while (cld.Count > 0) {
						cld.Sort (delegate(Card2 c1, Card2 c2) {
							return c1.Value().CompareTo (c2.Value ());
						});

						count = 0;
						looping = true;
						while (looping) {
							Card2 tmp = cld.Find (item=>
								item.Value ()==cld [0].Value () + count
							);
							if (tmp != null) {
								count++;
							} else {
								looping = false;
							}
						}

						if (count >= 3) {
							n_listGaruk++;
							count = 0;
							looping = true;
							while (looping) {
								Card2 tmp = cld.Find (item=>
									item.Value ()==cld [0].Value () + count
								);
								if (tmp != null) {
									count++;

									buangGaruk.Add (tmp);

								} else {
									looping = false;
								}
							}

							for (int i = 0; i < buangGaruk.Count; i++) {
								if (allTemp.Contains (buangGaruk [i])) {
									allTemp.Remove (buangGaruk [i]);
								}
								if (cld.Contains (buangGaruk [i])) {
									cld.Remove (buangGaruk [i]);
								}
							}
						} else if (count == 2) {
							if (cld.Contains(cld [1])) {
								cld.Remove(cld [1]);
							}
							if (cld.Contains(cld [0])) {
								cld.Remove(cld [0]);
							}
						} else {
							cld.Remove(cld [0]);
						}
					}

					looping = true;
					while (spd.Count > 0) {
						spd.Sort (delegate(Card2 c1, Card2 c2) {
							return c1.Value().CompareTo (c2.Value ());
						});

						count = 0;
						looping = true;
						while (looping) {
							Card2 tmp = spd.Find (item=>
								item.Value ()==spd [0].Value () + count
							);
							if (tmp != null) {
								count++;
							} else {
								looping = false;
							}
						}

						if (count >= 3) {
							n_listGaruk++;
							count = 0;
							looping = true;
							while (looping) {
								Card2 tmp = spd.Find (item=>
									item.Value ()==spd [0].Value () + count
								);
								if (tmp != null) {
									count++;

									buangGaruk.Add (tmp);

								} else {
									looping = false;
								}
							}

							for (int i = 0; i < buangGaruk.Count; i++) {
								if (allTemp.Contains (buangGaruk [i])) {
									allTemp.Remove (buangGaruk [i]);
								}
								if (spd.Contains (buangGaruk [i])) {
									spd.Remove (buangGaruk [i]);
								}
							}
						} else if (count == 2) {
							if (spd.Contains(spd [1])) {
								spd.Remove(spd [1]);
							}
							if (spd.Contains(spd [0])) {
								spd.Remove(spd [0]);
							}
						} else {
							spd.Remove (spd [0]);
						}

					}

					// Removes any leftover group cards from allTemp before the size check.
					if (buangGaruk.Count > 0) {
						for (int i = 0; i < buangGaruk.Count; i++) {
							allTemp.Remove (buangGaruk [i]);

							Debug.Log (buangGaruk[i].Definition.Text + " " + buangGaruk[i].Definition.Symbol);
						}
					}

					// While Deck still holds 12 or more cards, the take has to form exactly one
					// group or run and leave between 4 and 8 cards. With fewer cards left in Deck,
					// any number of groups is allowed and only the upper bound of 8 applies.
					if (Manager2.Instance.Deck.GetDeckCount() >= 12 ) {

						if (n_listGaruk == 1) {

							// The remaining size is hand plus suffix minus laid-down cards; for
							// example, 7 in hand, a 3-card suffix and a 3-card run give 7, which
							// is inside 4..8.
							if (buangGaruk.Count > 0 && player.m_Cards.Count + temp.Count - buangGaruk.Count <= 8 && player.m_Cards.Count + temp.Count - buangGaruk.Count >= 4) {

								for (int i = 0; i < buangGaruk.Count; i++) {
									allTemp.Remove (buangGaruk [i]);

									Debug.Log (buangGaruk[i].Definition.Text + " " + buangGaruk[i].Definition.Symbol);
								}
								// The state is set before Garuk starts, and diambil stops the
								// anchor loop.
								player.ChangeState (PlayerHand.PlayState.haveSeri);
								diambil = true;
								Garuk (temp);


							} else {
								// Rejection resets temp, allTemp and the group counter so the next
								// anchor starts from nothing.
								allTemp.Clear ();
								temp.Clear ();
								n_listGaruk = 0;
							}


						} else {
							allTemp.Clear ();
							temp.Clear ();
							n_listGaruk = 0;
						}


					} else if (buangGaruk.Count > 0 && player.m_Cards.Count + temp.Count - buangGaruk.Count <= 8 ) {
						// This branch is reached only when Deck has fewer than 12 cards; the take
						// goes ahead if at least one group or run was found and at most 8 cards
						// remain.
						for (int i = 0; i < buangGaruk.Count; i++) {
							allTemp.Remove (buangGaruk [i]);

							Debug.Log (buangGaruk[i].Definition.Text + " " + buangGaruk[i].Definition.Symbol);
						}
						player.ChangeState (PlayerHand.PlayState.haveSeri);
						diambil = true;
						Garuk (temp);

					} else {
						// Rejection for either reason resets the candidate state.
						allTemp.Clear ();
						temp.Clear ();
						n_listGaruk = 0;
					}


				} else {
					// No pile card has this anchor value, so nothing is carried to the next
					// anchor.
					temp.Clear ();
					allTemp.Clear ();
					buangGaruk.Clear ();

				}
				x++;
			}
			// The index is reset so the second pass starts at the bottom of the buangan pile.
			x = 0;
		}

		if (!masukLis) {

			buanganStart = 0;
			// Each pile index x is a candidate starting point; the lower indexes are tried first,
			// which gives longer suffixes.
			while (!diambil && x < Manager2.Instance.buangan.m_Cards.Count) {
				buangGaruk.Clear ();
				for (int i = 0; i < listPrior1.Count; i++) {
					// Pile card x qualifies when it has the same suit as a run card in the hand
					// and is one value above or below it. For example, hand run Spade 5,6 and pile
					// card Spade 7 gives a match through the 6.
					if (Manager2.Instance.buangan.m_Cards [x].Definition.Symbol == listPrior1 [i].Definition.Symbol) {
						if (Manager2.Instance.buangan.m_Cards [x].Value () == listPrior1 [i].Value () + 1 || Manager2.Instance.buangan.m_Cards [x].Value () == listPrior1 [i].Value () - 1) {

							bool masuk = false;

							// Because buanganStart is 0 here, temp becomes pile card x plus every
							// card after it.
							for (int j = buanganStart; j < Manager2.Instance.buangan.m_Cards.Count; j++) {
								if (Manager2.Instance.buangan.m_Cards [x] == Manager2.Instance.buangan.m_Cards [j]) {
									masuk = true;
									buanganStart = j;
									Debug.Log ("try. . . ");
								}
								if (masuk) {
									temp.Add (Manager2.Instance.buangan.m_Cards [j]);
								}
							}
							// One matching run card is enough; the break stops the search over
							// listPrior1 for this x.
							break;
						}
					}
				}

				allTemp.Clear ();

				if (temp.Count > 0) {
					for (int i = 0; i < temp.Count; i++) {
						allTemp.Add (temp [i]);
					}
					for (int i = 0; i < player.m_Cards.Count; i++) {
						allTemp.Add (player.m_Cards [i]);
					}

					List<Card2> hrt = new List<Card2> ();
					List<Card2> dmd = new List<Card2> ();
					List<Card2> cld = new List<Card2> ();
					List<Card2> spd = new List<Card2> ();

					for (int i = 0; i < allTemp.Count; i++) {
						if (allTemp [i].Definition.Symbol == "Heart") {
							hrt.Add (allTemp [i]);
						} else if (allTemp [i].Definition.Symbol == "Diamond") {
							dmd.Add (allTemp [i]);
						} else if (allTemp [i].Definition.Symbol == "Club") {
							cld.Add (allTemp [i]);
						} else if (allTemp [i].Definition.Symbol == "Spade") {
							spd.Add (allTemp [i]);
						}
					}

					// The same run scan as the first pass. In this pass only the Club block also
					// removes run cards from allTemp; the removal after the four scans covers the
					// other suits.
					looping = true;
					while (hrt.Count > 0) {
						hrt.Sort (delegate(Card2 c1, Card2 c2) {
							return c1.Value().CompareTo (c2.Value ());
						});

						count = 0;
						looping = true;
						while (looping) {
							Card2 tmp = hrt.Find (item=>
								item.Value ()==hrt [0].Value () + count
							);
							if (tmp != null) {
								count++;
							} else {
								looping = false;
							}
						}

						if (count >= 3) {
							n_listGaruk++;
							count = 0;
							looping = true;
							while (looping) {
								Card2 tmp = hrt.Find (item=>
									item.Value ()==hrt [0].Value () + count
								);
								if (tmp != null) {
									count++;

									buangGaruk.Add (tmp);

								} else {
									looping = false;
								}
							}

							for (int i = 0; i < buangGaruk.Count; i++) {
								if (hrt.Contains (buangGaruk [i])) {
									hrt.Remove (buangGaruk [i]);
								}
							}
						}else if (count == 2) {
							if (hrt.Contains(hrt [1])) {
								hrt.Remove(hrt [1]);
							}
							if (hrt.Contains(hrt [0])) {
								hrt.Remove(hrt [0]);
							}
						} else {
							hrt.Remove (hrt [0]);
						}
					}

					looping = true;
					while (dmd.Count > 0) {
						dmd.Sort (delegate(Card2 c1, Card2 c2) {
							return c1.Value().CompareTo (c2.Value ());
						});

						count = 0;
						looping = true;
						while (looping) {
							Card2 tmp = dmd.Find (item=>
								item.Value ()==dmd [0].Value () + count
							);
							if (tmp != null) {
								count++;
							} else {
								looping = false;
							}
						}

						if (count >= 3) {
							n_listGaruk++;
							count = 0;
							looping = true;
							while (looping) {
								Card2 tmp = dmd.Find (item=>
									item.Value ()==dmd [0].Value () + count
								);
								if (tmp != null) {
									count++;

									buangGaruk.Add (tmp);

								} else {
									looping = false;
								}
							}

							for (int i = 0; i < buangGaruk.Count; i++) {
								if (dmd.Contains (buangGaruk [i])) {
									dmd.Remove (buangGaruk [i]);
								}
							}
						} else if (count == 2) {
							if (dmd.Contains(dmd [1])) {
								dmd.Remove(dmd [1]);
							}
							if (dmd.Contains(dmd [0])) {
								dmd.Remove(dmd [0]);
							}
						} else {
							dmd.Remove (dmd [0]);
						}
					}

					looping = true;
					while (cld.Count > 0) {
						cld.Sort (delegate(Card2 c1, Card2 c2) {
							return c1.Value().CompareTo (c2.Value ());
						});

						count = 0;
						looping = true;
						while (looping) {
							Card2 tmp = cld.Find (item=>
								item.Value ()==cld [0].Value () + count
							);
							if (tmp != null) {
								count++;
							} else {
								looping = false;
							}
						}

						if (count >= 3) {
							n_listGaruk++;
							count = 0;
							looping = true;
							while (looping) {
								Card2 tmp = cld.Find (item=>
									item.Value ()==cld [0].Value () + count
								);
								if (tmp != null) {
									count++;

									buangGaruk.Add (tmp);

								} else {
									looping = false;
								}
							}

							for (int i = 0; i < buangGaruk.Count; i++) {
								if (allTemp.Contains (buangGaruk [i])) {
									allTemp.Remove (buangGaruk [i]);
								}
								if (cld.Contains (buangGaruk [i])) {
									cld.Remove (buangGaruk [i]);
								}
							}
						} else if (count == 2) {
							if (cld.Contains(cld [1])) {
								cld.Remove(cld [1]);
							}
							if (cld.Contains(cld [0])) {
								cld.Remove(cld [0]);
							}
						} else {
							cld.Remove(cld [0]);
						}
					}

					looping = true;
					while (spd.Count > 0) {
						spd.Sort (delegate(Card2 c1, Card2 c2) {
							return c1.Value().CompareTo (c2.Value ());
						});

						count = 0;
						looping = true;
						while (looping) {
							Card2 tmp = spd.Find (item=>
								item.Value ()==spd [0].Value () + count
							);
							if (tmp != null) {
								count++;
							} else {
								looping = false;
							}
						}

						if (count >= 3) {
							n_listGaruk++;
							count = 0;
							looping = true;
							while (looping) {
								Card2 tmp = spd.Find (item=>
									item.Value ()==spd [0].Value () + count
								);
								if (tmp != null) {
									count++;

									buangGaruk.Add (tmp);

								} else {
									looping = false;
								}
							}

							for (int i = 0; i < buangGaruk.Count; i++) {
								if (spd.Contains (buangGaruk [i])) {
									spd.Remove (buangGaruk [i]);
								}
							}
						} else if (count == 2) {
							if (spd.Contains(spd [1])) {
								spd.Remove(spd [1]);
							}
							if (spd.Contains(spd [0])) {
								spd.Remove(spd [0]);
							}
						} else {
							spd.Remove (spd [0]);
						}

					}

					// Run cards leave allTemp before the value check, so a card used in a run is
					// not counted again in a same-value group.
					if (buangGaruk.Count > 0 && allTemp.Count > 0) {

						for (int i = 0; i < buangGaruk.Count; i++) {
							allTemp.Remove (buangGaruk [i]);

						}

					}

					// This pass needs four cards of one value to form a group, against three in
					// the first pass.
					for (int i = 0; i < allTemp.Count; i++) {
						var cc = allTemp.FindAll (s=>s.Value().Equals(allTemp[i].Value()));
						if(cc.Count >= 4){
							n_listGaruk++;
							for (int j = 0; j < cc.Count; j++) {
								if (!buangGaruk.Contains (cc [j])) {
									buangGaruk.Add (cc [j]);
								}
							}
							for(int j=0; j< cc.Count; j++){
								if (allTemp.Contains (cc [j])) {
									allTemp.Remove (cc [j]);
								}
							}
						}

						cc.Clear ();
					}

					// The acceptance rules are the same as in the first pass.
					if (Manager2.Instance.Deck.GetDeckCount() >= 12 ) {

						if (n_listGaruk == 1) {

							if (buangGaruk.Count > 0 && player.m_Cards.Count + temp.Count - buangGaruk.Count <= 8 && player.m_Cards.Count + temp.Count - buangGaruk.Count >= 4) {

								for (int i = 0; i < buangGaruk.Count; i++) {
									allTemp.Remove (buangGaruk [i]);

									Debug.Log (buangGaruk[i].Definition.Text + " " + buangGaruk[i].Definition.Symbol);
								}
								player.ChangeState (PlayerHand.PlayState.haveSeri);
								diambil = true;
								Garuk (temp);


							} else {
								allTemp.Clear ();
								temp.Clear ();
								n_listGaruk = 0;
							}


						} else {
							allTemp.Clear ();
							temp.Clear ();
							n_listGaruk = 0;
						}


					} else if (buangGaruk.Count > 0 && player.m_Cards.Count + temp.Count - buangGaruk.Count <= 8 ) {
						for (int i = 0; i < buangGaruk.Count; i++) {
							allTemp.Remove (buangGaruk [i]);

							Debug.Log (buangGaruk[i].Definition.Text + " " + buangGaruk[i].Definition.Symbol);
						}
						player.ChangeState (PlayerHand.PlayState.haveSeri);
						diambil = true;
						Garuk (temp);
					} else {
						allTemp.Clear ();
						temp.Clear ();
						n_listGaruk = 0;
					}


				} else {
					allTemp.Clear ();
					buangGaruk.Clear ();
					temp.Clear ();

				}		
				// buanganStart is reset so the next x again scans the pile from the bottom.
				buanganStart = 0;
				x++;
			}
			// No suffix was accepted in either pass, so the turn goes to Minum.
			if (!diambil) {
				Minum ();
				temp.Clear ();
			}
			x = 0;
		}

		// allTemp is a local list, so clearing it only affects this call.
		allTemp.Clear ();

	}

	/// <summary>
	/// Starts the take as a coroutine, so CheckBuangan returns before any card moves.
	/// </summary>
	void Garuk(List<Card2> cards){
		StartCoroutine (CoroGaruk (cards));
	}

	/// <summary>
	/// Calls Manager2.MinumBuangan once for each card in the suffix, 0.2 seconds apart, then lays
	/// down the collected groups.
	/// </summary>
	IEnumerator CoroGaruk(List<Card2> cards){
		for (int i = 0; i < cards.Count; i++) {
			
			MinumBuangan ();
			yield return new WaitForSeconds (0.2f);
		}
		// Passes the buangGaruk field itself, so the next coroutine reads the cards that
		// CheckBuangan stored.
		BuangGaruks (buangGaruk);
	}

	void BuangGaruks(List<Card2> cards){
		StartCoroutine (CoroBuangGaruks (cards));
	}

	/// <summary>
	/// Moves each collected card to garukBuangan, one every globalTime × 0.2 seconds. Each card is
	/// also removed from the hand and from all three classification lists, so the next CheckOwnCard
	/// and CoroBuangKartu do not see it.
	/// </summary>
	IEnumerator CoroBuangGaruks(List<Card2> cards){
		for(int i=0; i<cards.Count; i++){
			yield return new WaitForSeconds (Manager2.Instance.globalTime * 0.2f);
			cards[i].gameObject.transform.SetParent (garukBuangan.gameObject.transform);
			Vector3 target = garukBuangan.GetTarget ();
			GameObject parent = garukBuangan.gameObject;
			rotZ = 0;
			// Players 0 and 2 get no rotation; all other ids get 90 degrees.
			if (player._playerId == 0 || player._playerId == 2) {
				rotZ = 0f;
			} else {
				rotZ = 90f;
			}

			cards[i].SetFlyTarget (this.transform.position, target, Manager2.Instance.flyTime, parent, rotZ);
			garukBuangan.AddCards (cards[i]);

			if (player.m_Cards.Contains (cards[i])) {
				player.RemoveCards (cards[i]);
			}
			if (listPrior1.Contains (cards[i])) {
				listPrior1.Remove (cards[i]);
			}
			if (listPrior2.Contains (cards[i])) {
				listPrior2.Remove (cards[i]);
			}
			if (listToBuang.Contains (cards[i])) {
				listToBuang.Remove (cards[i]);
			}

			// The scale is reset to one after reparenting.
			cards[i].transform.localScale = Vector3.one;
		}

		// The hand changed, so it is classified again before one card goes onto the buangan pile;
		// an empty hand skips that move.
		CheckOwnCard ();
		if (player.m_Cards.Count > 0)
			BuangKartu ();
		// Clears the shared list only after the loop above has finished reading it.
		buangGaruk.Clear ();
	}


	/// <summary>
	/// Rebuilds listPrior1 and listPrior2 from the current hand, then brings listToBuang up to
	/// date. Runs are found per suit by sorting and counting consecutive values from the lowest
	/// card. Pairs are found by matching values across all suits.
	/// </summary>
	public void CheckOwnCard(){

		listPrior2.Clear ();
		listPrior1.Clear ();

		List<Card2> hrt = new List<Card2> ();
		List<Card2> dmd = new List<Card2> ();
		List<Card2> cld = new List<Card2> ();
		List<Card2> spd = new List<Card2> ();

		for (int i = 0; i < player.m_Cards.Count; i++) {
			if (player.m_Cards [i].Definition.Symbol == "Heart") {
				hrt.Add (player.m_Cards [i]);
			} else if (player.m_Cards [i].Definition.Symbol == "Diamond") {
				dmd.Add (player.m_Cards [i]);
			} else if (player.m_Cards [i].Definition.Symbol == "Club") {
				cld.Add (player.m_Cards [i]);
			} else if (player.m_Cards [i].Definition.Symbol == "Spade") {
				spd.Add (player.m_Cards [i]);
			}
		}

		// These two variables are reused by all four suit loops.
		int count = 0;
		bool looping = true;

		// For example, hearts 3,4,5,9 give a count of 3 from the lowest card, so 3,4,5 are added
		// to listPrior1 and removed; the next round leaves 9 alone and drops it.
		while (hrt.Count > 0) {

			hrt.Sort (delegate(Card2 c1, Card2 c2) {
				return c1.Value().CompareTo (c2.Value ());
			});

			count = 0;
			looping = true;
			while (looping) {
				Card2 tmp = hrt.Find (item=>
					item.Value ()==hrt [0].Value () + count
				);
				if (tmp != null) {
					count++;
				} else {
					looping = false;
				}				
			}

			// Runs of two already count here, unlike the three needed in CheckBuangan.
			if (count >= 2) {
				count = 0;
				looping = true;
				while (looping) {
					Card2 tmp = hrt.Find (item=>
						item.Value ()==hrt [0].Value () + count
					);
					if (tmp != null) {
						count++;

						listPrior1.Add (tmp);

					} else {
						looping = false;
					}				
				}
			
				// Removes every listPrior1 card from this suit list; cards from earlier suits are
				// simply not found.
				for (int i = 0; i < listPrior1.Count; i++) {
					if (hrt.Contains (listPrior1 [i])) {
						hrt.Remove (listPrior1 [i]);
					}
				}

			} else if(count == 1) {
				// The lowest card always matches itself, so the count is at least 1 and this
				// branch drops a card that has no neighbour.
				if (hrt.Contains (hrt [0])) {
					hrt.Remove (hrt [0]);
				}
			}
		}

		// The same scan is repeated for Diamond, Club and Spade.
		while (dmd.Count > 0) {

			dmd.Sort (delegate(Card2 c1, Card2 c2) {
				return c1.Value().CompareTo (c2.Value ());
			});

			count = 0;
			looping = true;
			while (looping) {
				Card2 tmp = dmd.Find (item=>
					item.Value ()==dmd [0].Value () + count
				);
				if (tmp != null) {
					count++;
				} else {
					looping = false;
				}				
			}

			if (count >= 2) {
				count = 0;
				looping = true;
				while (looping) {
					Card2 tmp = dmd.Find (item=>
						item.Value ()==dmd [0].Value () + count
					);
					if (tmp != null) {
						count++;

						listPrior1.Add (tmp);

					} else {
						looping = false;
					}				
				}

				for (int i = 0; i < listPrior1.Count; i++) {
					if (dmd.Contains (listPrior1 [i])) {
						dmd.Remove (listPrior1 [i]);
					}
				}

			} else if(count == 1) {
				if (dmd.Contains (dmd [0])) {
					dmd.Remove (dmd [0]);
				}
			}
		}

		while (cld.Count > 0) {

			cld.Sort (delegate(Card2 c1, Card2 c2) {
				return c1.Value().CompareTo (c2.Value ());
			});

			count = 0;
			looping = true;
			while (looping) {
				Card2 tmp = cld.Find (item=>
					item.Value ()==cld [0].Value () + count
				);
				if (tmp != null) {
					count++;
				} else {
					looping = false;
				}				
			}

			if (count >= 2) {
				count = 0;
				looping = true;
				while (looping) {
					Card2 tmp = cld.Find (item=>
						item.Value ()==cld [0].Value () + count
					);
					if (tmp != null) {
						count++;

						listPrior1.Add (tmp);

					} else {
						looping = false;
					}				
				}

				for (int i = 0; i < listPrior1.Count; i++) {
					if (cld.Contains (listPrior1 [i])) {
						cld.Remove (listPrior1 [i]);
					}
				}

			} else if(count == 1) {
				if (cld.Contains (cld [0])) {
					cld.Remove (cld [0]);
				}
			}
		}

		while (spd.Count > 0) {

			spd.Sort (delegate(Card2 c1, Card2 c2) {
				return c1.Value().CompareTo (c2.Value ());
			});

			count = 0;
			looping = true;
			while (looping) {
				Card2 tmp = spd.Find (item=>
					item.Value ()==spd [0].Value () + count
				);
				if (tmp != null) {
					count++;
				} else {
					looping = false;
				}				
			}

			if (count >= 2) {
				count = 0;
				looping = true;
				while (looping) {
					Card2 tmp = spd.Find (item=>
						item.Value ()==spd [0].Value () + count
					);
					if (tmp != null) {
						count++;

						listPrior1.Add (tmp);

					} else {
						looping = false;
					}				
				}

				for (int i = 0; i < listPrior1.Count; i++) {
					if (spd.Contains (listPrior1 [i])) {
						spd.Remove (listPrior1 [i]);
					}
				}

			} else if(count == 1) {
				if (spd.Contains (spd [0])) {
					spd.Remove (spd [0]);
				}
			}
		}

		// Every card whose value appears at least twice in the hand is added once, whatever its
		// suit.
		for(int i=0; i < player.m_Cards.Count; i++){
			var cc = player.m_Cards.FindAll (s=>s.Value().Equals(player.m_Cards[i].Value()));
			if(cc.Count >= 2){
				for(int j=0; j< cc.Count; j++){
					if (!listPrior2.Contains (cc [j])) {
						listPrior2.Add (cc [j]);
					}
				}
			}
		}


		// listToBuang is not cleared here. Cards are added only if missing, so the list can hold
		// entries from earlier calls until they are removed here, in CoroBuangGaruks or in
		// CoroBuangKartu.
		for (int i = 0; i < player.m_Cards.Count; i++) {
			if (!listToBuang.Contains (player.m_Cards [i])) {
				listToBuang.Add (player.m_Cards [i]);
			}
		}

		// Cards kept for runs or pairs are removed, so the list keeps only unmatched cards.
		if (listPrior1.Count > 0) {
			for (int i = 0; i < listPrior1.Count; i++) {
				if (listToBuang.Contains (listPrior1 [i])) {
					listToBuang.Remove (listPrior1 [i]);	
				}
			}
		}

		if (listPrior2.Count > 0) {
			for (int i = 0; i < listPrior2.Count; i++) {
				if (listToBuang.Contains (listPrior2 [i])) {
					listToBuang.Remove (listPrior2 [i]);	
				}
			}
		}
	}

	void BuangKartu(){
		StartCoroutine (CoroBuangKartu ());
	}

	/// <summary>
	/// Picks one card and moves it from the hand onto the buangan pile, then passes the turn with
	/// SetNextPlayer.
	/// </summary>
	IEnumerator CoroBuangKartu(){
		int rand = 0;

		List<Card2> temp = new List<Card2> ();

		// The order of choice is unmatched cards first, then paired cards, then run cards, and a
		// random hand card if all three lists are empty.
		if (listToBuang.Count > 0) {
			// The integer overload of Random.Range excludes the upper bound, so the index is
			// always inside the list.
			rand = Random.Range (0, listToBuang.Count);
			temp.Add (listToBuang [rand]);
			listToBuang.RemoveAt (rand);
		} else if (listToBuang.Count == 0 && listPrior2.Count > 0) {
			rand = Random.Range (0, listPrior2.Count);
			temp.Add (listPrior2 [rand]);
			listPrior2.RemoveAt (rand);
		} else if (listToBuang.Count == 0 && listPrior2.Count == 0 && listPrior1.Count > 0) {
			rand = Random.Range (0, listPrior1.Count);
			temp.Add (listPrior1 [rand]);
			listPrior1.RemoveAt (rand);
		} else {
			// This fallback does not remove the card from any classification list.
			rand = Random.Range (0, player.m_Cards.Count);
			temp.Add (player.m_Cards [rand]);
		}



		temp[0].gameObject.transform.SetParent (Manager2.Instance.buangan.gameObject.transform);
		Vector3 target = Manager2.Instance.buangan.GetTarget ();
		GameObject parent = Manager2.Instance.buangan.gameObject;
		float rotZ = 0;
		// Both branches give 90 degrees, so every player id gets the same rotation.
		if (player._playerId == 0 || player._playerId == 2) {
			rotZ = 90;
		} else {
			rotZ = 90;
		}
		temp[0].SetFlyTarget (this.transform.position, target, Manager2.Instance.flyTime, parent, rotZ);
		// The card leaves the hand before it is added to the buangan pile.
		player.RemoveCards (temp[0]);
		Manager2.Instance.buangan.AddCards (temp[0]);		

		// The wait lets the fly start before the scale is reset and the turn passes.
		yield return new WaitForSeconds(Manager2.Instance.globalTime * 0.2f);

		temp [0].transform.localScale = Vector3.one;

		Manager2.Instance.SetNextPlayer ();

		// The card gets these components only after the turn has passed.
		temp [0].gameObject.AddComponent<CardMoveBuangan2> ();
		temp [0].gameObject.AddComponent<BoxCollider> ();
	}

	/// <summary>
	/// Same move as BuangKartu for one given card, but without choosing, calling SetNextPlayer or
	/// adding components.
	/// </summary>
	void BuangKartuGaruk(Card2 c){
		StartCoroutine (CoroBuangKartuGaruk (c));
	}

	IEnumerator CoroBuangKartuGaruk(Card2 c){
		
		c.gameObject.transform.SetParent (Manager2.Instance.buangan.gameObject.transform);
		Vector3 target = Manager2.Instance.buangan.GetTarget ();
		GameObject parent = Manager2.Instance.buangan.gameObject;
		float rotZ = 0;
		if (player._playerId == 0 || player._playerId == 2) {
			rotZ = 90;
		} else {
			rotZ = 90;
		}
		c.SetFlyTarget (this.transform.position, target, Manager2.Instance.flyTime, parent, rotZ);
		player.RemoveCards (c);
		Manager2.Instance.buangan.AddCards (c);		

		yield return new WaitForSeconds(Manager2.Instance.globalTime * 0.2f);

		c.transform.localScale = Vector3.one;
	}


	/// <summary>
	/// The empty-pile guard keeps Manager2.MinumBuangan from being called with no cards.
	/// </summary>
	void MinumBuangan(){
		if (Manager2.Instance.buangan.m_Cards.Count > 0) {
			Manager2.Instance.MinumBuangan ();
		}

	}

	/// <summary>
	/// If Deck is null, nothing starts, so this path never reaches BuangKartu or SetNextPlayer.
	/// </summary>
	void Minum(){

		if (Manager2.Instance.Deck != null) {
			StartCoroutine (CoroMinumDeck ());
		}
	}

	/// <summary>
	/// Calls Hit, classifies the hand again so the next choice sees it after that call, then moves
	/// one card onto the buangan pile, with a wait of globalTime × 0.5 before and after.
	/// </summary>
	IEnumerator CoroMinumDeck(){
		yield return new WaitForSeconds(Manager2.Instance.globalTime * 0.5f);

		Manager2.Instance.Hit ();
		CheckOwnCard();

		yield return new WaitForSeconds(Manager2.Instance.globalTime * 0.5f);
		BuangKartu ();
	}


	void Pass(){
		StartCoroutine (CoroPass ());
	}

	/// <summary>
	/// Passes the turn after a wait of globalTime × 0.5, without taking or moving any card.
	/// </summary>
	IEnumerator CoroPass(){
		yield return new WaitForSeconds(Manager2.Instance.globalTime * 0.5f);
		Manager2.Instance.SetNextPlayer ();
	}

}
