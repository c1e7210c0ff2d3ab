/*
 * Keeps a card list whose add and remove are virtual, so subclasses can override them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Hand : MonoBehaviour
{
    public List<Card2> m_Cards;

    public virtual void AddCards(Card2 c)
    {
        m_Cards.Add(c);


    }
    public virtual void RemoveCards(Card2 c)
    {
        m_Cards.Remove(c);

    }
}
