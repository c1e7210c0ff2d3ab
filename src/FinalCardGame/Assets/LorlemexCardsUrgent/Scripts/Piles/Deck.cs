/*
 * Builds 52 cards on Awake, four symbols by thirteen texts, each a child GameObject with a
 * BoxCollider and a Card2, then shuffles m_Cards in place.
 */
using UnityEngine;

public class Deck : Hand
{
	void Awake()
	{
		string[] texts = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };
		string[] symbols = { "Heart", "Diamond", "Club", "Spade" };

		foreach (string symbol in symbols)
		{
			foreach (string text in texts)
			{
				GameObject go = new GameObject(text + symbol[0]);
				go.transform.SetParent(transform);
				go.transform.localPosition = Vector3.zero;
				go.AddComponent<BoxCollider>();
				Card2 c = go.AddComponent<Card2>();
				int pattern;
				// TryParse leaves pattern at 0 for A, J, Q and K, so only number cards carry their
				// number. For example, "10" gives 10.
				int.TryParse(text, out pattern);
				// For Heart and "10" the object is named "10H" and Image is "H_10".
				c.Definition = new CardDef { Text = text, Symbol = symbol, Pattern = pattern, Image = symbol[0] + "_" + text };
				m_Cards.Add(c);
			}
		}

		for (int i = m_Cards.Count - 1; i > 0; i--)
		{
			// Range excludes its max, so j falls in 0..i inclusive and every ordering is equally
			// likely.
			int j = Random.Range(0, i + 1);
			Card2 c = m_Cards[i];
			m_Cards[i] = m_Cards[j];
			m_Cards[j] = c;
		}
	}

	public int GetDeckCount()
	{
		return m_Cards.Count;
	}
}
