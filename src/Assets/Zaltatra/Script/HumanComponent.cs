/*
 * Handles a human player's garuk selection. Picked cards gather in listBeforeGaruk, and GarukNowGo
 * shows once three or more are held. The now button calls Manager2.MinumBuangan
 * smallestMoveBuanganId times, then moves the gathered cards onto garukBuangan one by one.
 * Releasing the garuk button or finishing the move clears the selection and returns the card state
 * to normal. Most steps read the active player from Manager2.Instance, so they assume this
 * component belongs to that player.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;


public class HumanComponent : MonoBehaviour
{
    public List<Card2> listBeforeGaruk;
    public GameObject GarukNowGo;
    /// <summary>
    /// Number of MinumBuangan calls the now button makes; zeroed here once the selection drops
    /// below three.
    /// </summary>
    public int smallestMoveBuanganId;
    public GarukBuangan garukBuangan;
    public HumanButton garukButton;
    public HumanButton garukNowButton;
    


    void Start()
    {
        // Start runs after Awake, so this replaces the list and drops any card added in between.
        listBeforeGaruk = new List<Card2>();
       
    }

    private void Awake()
    {
        listBeforeGaruk = new List<Card2>();

    }

    void Update()
    {

    }

    private void OnDisable()
    {
        // Keeps the garuk button's script enabled state in step with this component's.
        garukButton.enabled = false;
    }

    private void OnEnable()
    {
        garukButton.enabled = true;

    }

    public void OnButton(string msg)
    {
        // Unknown messages are ignored.
        switch (msg)
        {
            case "GarukNowButtonPressed":
                GarukNowButtonPressed();
                break;

            case "GarukButtonPressed":
                GarukButtonPressed();
                break;

            case "GarukButtonReleased":
                GarukButtonReleased();
                break;
        }

    }

    void GarukNowButtonPressed()
    {
        Debug.Log("smallestId = "+Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.smallestMoveBuanganId);
        StartCoroutine(CoroGarukNow());
    }

    IEnumerator CoroGarukNow()
    {
        // Each call is followed by a 0.25 s pause, so a count of 3 takes 0.75 s before the cards
        // start moving.
        for (int i = 0; i < Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.smallestMoveBuanganId; i++)
        {
            
            Manager2.Instance.MinumBuangan();
            yield return new WaitForSeconds(.25f);
        }
        // The count is cleared before BuangGaruks starts its own coroutine, which this one does
        // not wait for.
        Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.smallestMoveBuanganId = 0;
        BuangGaruks(listBeforeGaruk);

        // Moves the active player to haveSeri unless IsHaveSeri already reports it.
        if (Manager2.Instance.players[Manager2.Instance.activeId].IsHaveSeri == false)
            Manager2.Instance.players[Manager2.Instance.activeId].ChangeState(PlayerHand.PlayState.haveSeri);

        garukNowButton.DeactiveDisable();
    }

    void BuangGaruks(List<Card2> cards)
    {
        StartCoroutine(CoroBuangGaruks(cards));
    }

    IEnumerator CoroBuangGaruks(List<Card2> cards)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            // Each card waits globalTime * 0.2 seconds first, so globalTime 1 gives 0.2 s per
            // card.
            yield return new WaitForSeconds(Manager2.Instance.globalTime * .2f);

            cards[i].gameObject.transform.SetParent(garukBuangan.gameObject.transform);
            // GetTarget is read before AddCards, so it counts the cards already on the pile and
            // each new card lands one step further along.
            Vector3 target = garukBuangan.GetTarget();
            GameObject parent = garukBuangan.gameObject;
            cards[i].SetFlyTarget(transform.position, target, Manager2.Instance.flyTime, parent, 0);
            garukBuangan.AddCards(cards[i]);

            // Only cards still in the active player's hand are removed from it.
            if (Manager2.Instance.players[Manager2.Instance.activeId].m_Cards.Contains(cards[i]))
                Manager2.Instance.players[Manager2.Instance.activeId].RemoveCards(cards[i]);

            cards[i].transform.localScale = Vector3.one;
            cards[i].transform.localPosition = Vector3.zero;


            // Removing CardMove2 and the BoxCollider leaves the card on the pile without its move
            // handler or click collider.
            if (cards[i].GetComponent<CardMove2>() != null)
                Destroy(cards[i].GetComponent<CardMove2>());

            if (cards[i].GetComponent<BoxCollider>() != null)
            {

                Destroy(cards[i].GetComponent<BoxCollider>());
            }
        }

        // Clearing first means GarukButtonReleased finds an empty list on the active player's
        // component and only resets the card state.
        listBeforeGaruk.Clear();
        GarukButtonReleased();
        garukButton.Deactive();
        Manager2.Instance.players[Manager2.Instance.activeId].ChangeHumanState(PlayerHand.HumanState.second);
    }

    void GarukButtonPressed()
    {
        //start garukan


        if (Manager2.Instance.players[Manager2.Instance.activeId]._isHuman)
            Manager2.Instance.players[Manager2.Instance.activeId].ChangeCardState(PlayerHand.CardState.garuk);

    }

    void GarukButtonReleased()
    {
        //melepas dan membuang garukan


        if (Manager2.Instance.players[Manager2.Instance.activeId]._isHuman)
        {
            
            
                Manager2.Instance.players[Manager2.Instance.activeId].ChangeCardState(PlayerHand.CardState.normal);

            
            // Each selected card is put back: a card with CardMoveBuangan2 uses that Reset, and
            // any other is moved 1.5 units down in local space, then reset through CardMove2.
            if (Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk.Count > 0)
                for (int i = 0; i < Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk.Count; i++)
                {
                    if (Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk[i].GetComponent<CardMoveBuangan2>() != null)
                        Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk[i].GetComponent<CardMoveBuangan2>().Reset();
                    else
                    {
                        Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk[i].transform.Translate(0, -1.5f, 0);
                        Manager2.Instance.players[Manager2.Instance.activeId].humanComponent.listBeforeGaruk[i].GetComponent<CardMove2>().Reset();
                    }
                }

            // Then empties the selection, hiding GarukNowGo if three or more cards were held.
            ClearAddListBeforeGaruk();
        }
    }

    public void AddListBeforeGaruk(Card2 c)
    {
        listBeforeGaruk.Add(c);

        //over 3
        if (listBeforeGaruk.Count >= 3)
            GarukNowGo.SetActive(true);

        //consecutive 2
        if (listBeforeGaruk.Count == 2)
        {

            // With exactly two cards, values one apart clear pararelGarukMode and any other pair
            // sets it: 5 and 6 give false, while 5 and 5 or 5 and 7 give true.
            if (listBeforeGaruk[0].Value() == listBeforeGaruk[1].Value() + 1 || listBeforeGaruk[0].Value() == listBeforeGaruk[1].Value() - 1)
                Manager2.Instance.players[Manager2.Instance.activeId].pararelGarukMode = false;
            else
                Manager2.Instance.players[Manager2.Instance.activeId].pararelGarukMode = true;
        }
    }

    public void RemoveListBeforeGaruk(Card2 c)
    {
        listBeforeGaruk.Remove(c);
        // Dropping to two or fewer hides GarukNowGo and zeroes the active player's count.
        if (listBeforeGaruk.Count <= 2)
        {
            GarukNowGo.SetActive(false);
			Manager2.Instance.players [Manager2.Instance.activeId].humanComponent.smallestMoveBuanganId = 0;
        }
    }

    public void ClearAddListBeforeGaruk()
    {
        // The size is checked before clearing, so GarukNowGo and the count are reset only when
        // three or more cards were held.
        bool wasReady = listBeforeGaruk.Count >= 3;
        listBeforeGaruk.Clear();
        if (wasReady)
        {
            GarukNowGo.SetActive(false);
			Manager2.Instance.players [Manager2.Instance.activeId].humanComponent.smallestMoveBuanganId = 0;
        }
    }
}
