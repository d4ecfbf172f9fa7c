/*
 * Fills a fixed set of card displays for one side from the local player's deck at turn start and
 * applies card effects that touch the hand. GameManager.Instance supplies the deck, the opposing
 * draw limit and the RPC target for deck changes, so the hand only holds its displays. Hidden
 * displays count as empty for counting and random destruction.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class Hand : MonoBehaviourPun
{
    public CardDisplay[] CardDisplays;

    // Start is called before the first frame update
    void Start()
    {
        HideAllCards();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void DrawCards()
    {
        HideAllCards();
        // Draws 5 minus DrawLoweringCreatures on the opponent's side, capped by deck size.
        // Example: one lowering creature and a 3-card deck give min(4, 3) = 3 cards in displays 0
        // to 2.
        int amount = 5 - GameManager.Instance.OpponentCreatureSlots.DrawLoweringCreatures;
        List<Card> cards = GameManager.Instance.MyDeck.GetRandomCards(Mathf.Min(amount, GameManager.Instance.MyDeck.Cards.Count));
        for(int i = 0; i < cards.Count; i++)
        {
            CardDisplay cardDisplay = CardDisplays[i];
            cardDisplay.ChangeCard(cards[i]);
            cardDisplay.Show();
        }
    }
    [PunRPC]
    public void ApplySkillEffect(int id, int index)
    {
        GameManager.Instance.BigCardPanel.DisplayBigCard(id, 1);
        // Id 1003 hides the chosen display and removes a copy of its card from the current
        // player's deck; 1009 adds another copy of that card. Other ids only show the big card.
        switch(id)
        {
            case 1003:
                CardDisplays[index].Hide();
                GameManager.Instance.photonView.RPC("RemoveCardFromCurrentPlayerDeck", RpcTarget.All, CardDisplays[index].Card.ID);
            break;
            case 1009:
                GameManager.Instance.photonView.RPC("AddCardToCurrentPlayerDeck", RpcTarget.All, CardDisplays[index].Card.ID);
                break;
        }
    }
    [PunRPC]
    public void SetCard(int cardid, int displayindex, bool hidden = false)
    {
        CardDisplays[displayindex].ChangeCard(CardDatabase.GetCard(cardid));
        // Hidden loads the card but leaves its display hidden.
        if(!hidden)
        {
            CardDisplays[displayindex].Show();
        }
    }
    public void HideAllCards()
    {
        foreach(CardDisplay cardDisplay in CardDisplays)
        {
            cardDisplay.Hide();
        }
    }
    public List<Card> HandCards
    {
        get
        {
            // Includes the card of every display, hidden or not; NumberOfCardsInHand counts only
            // the visible ones.
            List<Card> cards = new List<Card>();
            foreach(CardDisplay c in CardDisplays)
            {
                cards.Add(c.Card);
            }
            return cards;
        }
    }
    public int NumberOfCardsInHand
    {
        get
        {
            int number = 0;
            foreach(CardDisplay c in CardDisplays)
            {
                if(!c.Hidden)
                {
                    number +=1;
                }
            }
            return number;
        }
    }
    public void DestroyRandomHandCard()
    {
        // Only visible displays can be picked, and the chosen card also leaves the current
        // player's deck on all clients.
        List<CardDisplay> destroyable = new List<CardDisplay>();
        foreach(CardDisplay d in CardDisplays)
        {
            if(!d.Hidden)
            {
                destroyable.Add(d);
            }
        }
        if(destroyable.Count > 0)
        {
            CardDisplay d = destroyable[Random.Range(0, destroyable.Count)];
            d.Hide();
            GameManager.Instance.photonView.RPC("RemoveCardFromCurrentPlayerDeck", RpcTarget.All, d.Card.ID);
        }
        else//If there are no cards, remove 1007
        {
            GameManager.Instance.photonView.RPC("RemoveCardFromCurrentPlayerDeck", RpcTarget.All, 1007);
        }
    }
}
