/*
 * Holds the buangan pile's cards. buanganButton is hidden in Awake, shown each frame while the
 * pile has cards and GameState.IsEmptyDeck holds, and hidden again once a removal empties the
 * pile. GetTarget gives the spot for the next card from the current count, and Value ranks a
 * Card2.
 */
using UnityEngine;

public class Buangan : Hand {

	public GameObject buanganButton;

	private PlayerHand playerTemp;

	void Awake()
	{
		buanganButton.SetActive(false);
	}

	// Update is called once per frame
	void Update ()
	{
		if(m_Cards.Count > 0 && GameState.IsEmptyDeck)
		{
			buanganButton.SetActive(true);
		}
	}

	public override void AddCards (Card2 c)
	{
		base.AddCards (c);
	}

	public override void RemoveCards (Card2 c)
	{
		base.RemoveCards (c);

		if(m_Cards.Count <= 0)
		{
			buanganButton.SetActive(false);
		}
	}

	public  Vector3 GetTarget()
	{


		float x = 0;
		float y = 0; 
		float z = 0; 

		// There are three columns by count. Up to 10, cards step down 0.5 at base x. From 11 to 21
		// they sit one unit left and climb from y -5.0; a count of 11 gives y -5.0, z -2.2. Past
		// 21 they sit two units left, starting again at base y.
		if(m_Cards.Count <= 10)
		{
			x = this.gameObject.transform.position.x;
			y = this.gameObject.transform.position.y + m_Cards.Count * (-0.5f);
			z = this.gameObject.transform.position.z + m_Cards.Count *(-0.1f);
		}else if(m_Cards.Count <= 21 && m_Cards.Count > 10)
		{
			x = this.gameObject.transform.position.x - 1f;
			y = this.gameObject.transform.position.y + (-5.5f) + ((m_Cards.Count - 10) * 0.5f);
			z = this.gameObject.transform.position.z + (-3.3f) + m_Cards.Count *(0.1f);
		}else if(m_Cards.Count > 21)
		{
			x = this.gameObject.transform.position.x - 2f;
			y = this.gameObject.transform.position.y + ((m_Cards.Count - 22) * (-0.5f));
			z = this.gameObject.transform.position.z + (-6.6f) + (m_Cards.Count *(-0.1f));
		}


		return new Vector3 (x, y, z);
	}

	/// <summary>
	/// Number cards return Pattern and an Ace returns 14. Other cards are read from the third
	/// character of Image, and anything not J or Q counts as 13. Null returns 0.
	/// </summary>
	public static int Value(Card2 c)
	{
		if(c != null)
		{
			if (c.Definition.Pattern >= 2 && c.Definition.Pattern <= 10)
			{
				return c.Definition.Pattern;
			}
			else if (c.Definition.Text == "A")
			{
				return 14;
			}
			else
			{
				// Face cards: J = 11, Q = 12, K = 13
				char[] charArray = c.Definition.Image.ToCharArray();
				
				if(charArray[2] == 'J')
					return 11;
				else if(charArray[2] == 'Q')
					return 12;
				else
					return 13;
				
			}
		}
		return 0;
	}

}
