/*
 * Runs the draft and card-selection screen over Photon. The master client rolls three cards in
 * GenerateRandomCards and, during the draft, sends their ids to the other clients so every client
 * shows the same offer. A pick is sent to all clients as SelectDraftCard, which stores the card
 * and calls ProgressDraft. ProgressDraft counts picks, requests a new offer every second pick,
 * passes the turn, and after the tenth pick closes the UI and starts turn management. Start must
 * run with GameManager.Instance already set up.
 */
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

public class CardSelectionUI : MonoBehaviourPun
{
    public int DraftProgress;
    public CardDisplay[] CardDisplays;

    public Hand UpperHand;
    public Hand LowerHand;
    
    public GameObject SkipButton;
    void Start()
    {
        GameManager.Instance.GameState = GameState.Draft;
        InitializeUI();
        if (PhotonNetwork.IsMasterClient)
        {
            // Sent to the master client only, so in practice only the master client generates the
            // first creature offer.
            photonView.RPC("GenerateRandomCards", RpcTarget.MasterClient, (int)CardType.Creature, (int)Rarity.Draft);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
    [PunRPC]
    public void GenerateRandomCards(int type, int rarity)
    {
        // Holds one id per display; the loop below writes index i for each entry in CardDisplays
        // and reads randomcards[i], so both rely on there being three displays.
        int[] cardids = new int[3];

        CardType cardtype = (CardType)type;
        Rarity seed = (Rarity)rarity;

        List<Card> randomcards = new List<Card>();

        if (cardtype == CardType.All)
        {
            randomcards = CardDatabase.CompleteCardList.GetRandomSeededCards(3, seed);
        }
        else
        {
            randomcards = CardDatabase.CompleteCardList.GetRandomSeededCards(3, seed, cardtype);
        }
                
        for (int i = 0; i < CardDisplays.Length; i++)
        {
            CardDisplay show = CardDisplays[i];
            show.Card = randomcards[i];
            show.UpdateCard();
            cardids[i] = show.Card.ID;
        }

        // Ids are shared only during the draft. The master client already filled its own displays
        // above, so Others is enough.
        if (GameManager.Instance.GameState == GameState.Draft)
        {
            photonView.RPC("SetChosenCards", RpcTarget.Others, cardids);
        }
    }
    [PunRPC]
    public void SetChosenCards(int[] cardids)
    {
        for (int i = 0; i < CardDisplays.Length; i++)
        {
            CardDisplay show = CardDisplays[i];
            // Ids are resolved against the shared complete card list, so each client shows its own
            // instances of the same cards.
            show.Card = CardDatabase.CompleteCardList.GetCard(cardids[i]);
            show.UpdateCard();
        }
    }

    [PunRPC]
    public void InitializeUI()
    {
        gameObject.SetActive(true);
        ShowAllCards();
        // The skip button is hidden during the draft and shown in other states such as card
        // selection.
        SkipButton.SetActive(GameManager.Instance.GameState != GameState.Draft);
    }
    [PunRPC]
    public void CloseUI()
    {
        gameObject.SetActive(false);
    }

    [PunRPC]
    public void SelectDraftCard(int id)
    {
        // CardDatabase.GetCard returns a fresh copy, so the deck entry does not share an instance
        // with the database.
        Card card = CardDatabase.GetCard(id);
        GameManager.Instance.CurrentPlayerDeck.Cards.Add(card);
        // Runs before ProgressDraft increments, so picks 0 and 1 fill hand slot 0, picks 2 and 3
        // fill slot 1, and pick 5 fills slot 2.
        GameManager.Instance.CurrentPlayerHand.SetCard(card.ID, DraftProgress/2, false);
        ProgressDraft();
    }

    public void ProgressDraft()
    {
        DraftProgress++;
        // Ten picks make five rounds of two. The rounds starting at 2 and 4 offer creatures like the
        // first round; those starting at 6 and 8 offer skills.
        if (DraftProgress == 10)
        {
            // Every client closes its own UI, but only the master client sends
            // StartTurnManagement, so it goes out once. The return skips PassTurn after the last
            // pick.
            CloseUI();
            if (PhotonNetwork.IsMasterClient)
                GameManager.Instance.photonView.RPC("StartTurnManagement", RpcTarget.All);
            return;
        }
        else if (DraftProgress % 2 == 0)
        {
            // The request comes only from the client whose turn it is, so each round rolls one
            // offer. MyTurn is read before PassTurn below.
            if (DraftProgress < 6 && GameManager.Instance.MyTurn)
            {
                photonView.RPC("GenerateRandomCards", RpcTarget.MasterClient, (int)CardType.Creature, (int)Rarity.Draft);
            }
            else if (GameManager.Instance.MyTurn)
            {
                photonView.RPC("GenerateRandomCards", RpcTarget.MasterClient, (int)CardType.Skill, (int)Rarity.Draft);
            }
            // The round label is one more than half the pick count, so after four picks it reads
            // "Draft Round 3".
            GameManager.Instance.ChangeActionTexts("Draft Round " + (DraftProgress/2f + 1));
            // Reveals the cards again, undoing the Hide on the cards picked in the last round.
            ShowAllCards();
        }
        // The turn passes after every pick except the tenth.
        GameManager.Instance.PassTurn();

    }
    [PunRPC]
    public void SkipCardSelection()
    {
        // Both branches close the UI locally, then send a selection RPC to all clients. The RPC
        // name depends on whether this client is the master client.
        if (PhotonNetwork.IsMasterClient)
        {
            CloseUI();
            GameManager.Instance.photonView.RPC("MasterCardSelect", RpcTarget.All, false, 0);
        }
        else
        {
            CloseUI();
            GameManager.Instance.photonView.RPC("OtherCardSelect", RpcTarget.All, false, 0);
        }
    }

    [PunRPC]
    public void ShowAllCards()
    {
        foreach (var cardDisplay in CardDisplays)
        {
            cardDisplay.Show();
        }
    }


}
