/*
 * Collects cards placed on this pile and works out where the next card should land, offset from
 * this object's position by how many cards it already holds.
 */
using UnityEngine;
using System.Collections.Generic;


public class GarukBuangan : MonoBehaviour
{
    public PlayerHand player;
    public List<Card2> listGarukBuangan;

    private void Awake()
    {
        listGarukBuangan = new List<Card2>();

    }

    public void AddCards(Card2 c)
    {
        listGarukBuangan.Add(c);
    }

    public Vector3 GetTarget()
    {
        float _x = gameObject.transform.position.x;
        float _y = gameObject.transform.position.y;
        float _z = gameObject.transform.position.z;



        // Players 1 and 3 stack downward, players 0 and 2 rightward, and any other id gets no
        // offset. With 3 cards, player 1 gets y - 1.2 and z - 0.3.
        if (player._playerId == 1)
        {
            _y = gameObject.transform.position.y + listGarukBuangan.Count * -0.4f;
            _z = gameObject.transform.position.z - listGarukBuangan.Count * 0.1f;
        }
        else if (player._playerId == 2 || player._playerId == 0)
        {
            _x = gameObject.transform.position.x + listGarukBuangan.Count * 0.4f;
            _z = gameObject.transform.position.z - listGarukBuangan.Count * 0.1f;
        }
        else if (player._playerId == 3)
        {
            _y = gameObject.transform.position.y + listGarukBuangan.Count * -0.4f;
            _z = gameObject.transform.position.z - listGarukBuangan.Count * 0.1f;
        }
        



        return new Vector3(_x, _y, _z);
    }

}
