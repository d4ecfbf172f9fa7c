/*
 * Runs a two-player card match over Photon PUN. The master client sets up names, the first turn
 * and the draft UI in Start, and StartTurnManagement then starts the TurnManagement coroutine on
 * each client, which loops turns until either health falls to 0. Each client holds its own copy of
 * health, decks, actions and turn, kept in step by the [PunRPC] methods here or by both clients
 * running the same local steps. Screen sides are per client, with Lower for the local player and
 * Upper for the opponent. Master/Other fields name network roles, and the My, Opponent and
 * CurrentPlayer properties map between the two using IsMasterClient and PlayerTurn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;
using TMPro;
using Photon.Realtime;

public class GameManager : MonoBehaviourPunCallbacks, IPunObservable
{
    /// <summary>
    /// Set in Awake; Hand and other components reach the manager through it rather than holding a
    /// reference.
    /// </summary>
    public static GameManager Instance;

    /// <summary>
    /// Phase gate for the turn loop and SkipTurnButton: set to PlayerTurn, CombatPhase or
    /// CardSelection here, and compared with Draft in PassTurn.
    /// </summary>
    public GameState GameState;

    /// <summary>
    /// Remaining actions of whoever's turn it is; the turn loop's wait ends once UseAction or
    /// SkipTurn brings it to 0 or below.
    /// </summary>
    public int Actions;

    /// <summary>
    /// Whose turn it is by network role; DecideFirstTurn sets it on the master and sends it to the
    /// other client, and each client's PassTurn flips it.
    /// </summary>
    public PlayerTurn PlayerTurn = PlayerTurn.MasterTurn;

    /// <summary>
    /// True while that role is picking a reward card after a kill; the combat loop on each client
    /// blocks until both are false, so clearing them has to reach both clients.
    /// </summary>
    public bool MasterSelectingCards = false;
    public bool OtherSelectingCards = false;

    /// <summary>
    /// Health by role, not by screen side; UpdateHealthTexts maps each value to Lower or Upper for
    /// the client it runs on.
    /// </summary>
    public int MasterHealth = 30;
    public int MasterMaxHealth = 30;
    public int OtherHealth = 30;
    public int OtherMaxHealth = 30;

    /// <summary>
    /// Each client keeps both decks, and the Add/Remove RPCs below pick one by role, by local
    /// perspective, or by whose turn it is.
    /// </summary>
    public Cardlist MasterDeck;
    public Cardlist OtherDeck;

    /// <summary>
    /// Lower is the local player's side and Upper the opponent's, on either client.
    /// </summary>
    public Hand UpperHand;
    public Hand LowerHand;

    public CreatureSlots UpperCreatureSlots;
    public CreatureSlots LowerCreatureSlots;

    public CardSelectionUI CardSelectionUI;

    public GameObject SkipButton;

    public BigCardPanel BigCardPanel;

    public TextMeshProUGUI UpperHealthText;
    public TextMeshProUGUI LowerHealthText;
    public TextMeshProUGUI UpperNameText;
    public TextMeshProUGUI LowerNameText;
    public TextMeshProUGUI UpperActionText;
    public TextMeshProUGUI LowerActionText;

    public Player Master => PhotonNetwork.MasterClient;
    public Player Other
    {
        get
        {
            // On the master this takes the first other player, so it assumes exactly one opponent;
            // on the non-master it is the local player.
            return PhotonNetwork.IsMasterClient ? PhotonNetwork.PlayerListOthers[0] : PhotonNetwork.LocalPlayer;
        }
    }

    /// <summary>
    /// My and Opponent properties depend only on which client runs them, so they return the same
    /// values all match long on that client.
    /// </summary>
    public int MyHealth
    {
        get
        {
            return PhotonNetwork.IsMasterClient ? MasterHealth : OtherHealth;
        }
    }
    public int OpponentHealth
    {
        get
        {
            return PhotonNetwork.IsMasterClient ? OtherHealth : MasterHealth;
        }
    }
    public bool MyTurn
    {
        get
        {
            return (PlayerTurn == PlayerTurn.MasterTurn && PhotonNetwork.IsMasterClient) || (PlayerTurn == PlayerTurn.OtherTurn && !PhotonNetwork.IsMasterClient);
        }
    }
    public Cardlist MyDeck
    {
        get
        {
            return PhotonNetwork.IsMasterClient ? MasterDeck : OtherDeck;
        }
    }
    public Cardlist OpponentDeck
    {
        get
        {
            return PhotonNetwork.IsMasterClient ? OtherDeck : MasterDeck;
        }
    }
    /// <summary>
    /// Chosen by role through PlayerTurn, so both clients get the same logical deck, and an RPC
    /// sent to All that targets it changes that deck everywhere.
    /// </summary>
    public Cardlist CurrentPlayerDeck
    {
        get
        {
            return PlayerTurn == PlayerTurn.MasterTurn ? MasterDeck : OtherDeck;
        }
    }
    public Hand CurrentPlayerHand
    {
        get
        {
            // Unlike CurrentPlayerDeck this resolves to a screen side: Lower when the local client
            // is the current player, so the two clients get different objects for the same player.
            return (PlayerTurn == PlayerTurn.MasterTurn && PhotonNetwork.IsMasterClient) || (PlayerTurn == PlayerTurn.OtherTurn && !PhotonNetwork.IsMasterClient) ? LowerHand : UpperHand;
        }
    }
    public CreatureSlots CurrentPlayerCreatureSlots
    {
        get
        {
            return (PlayerTurn == PlayerTurn.MasterTurn && PhotonNetwork.IsMasterClient) || (PlayerTurn == PlayerTurn.OtherTurn && !PhotonNetwork.IsMasterClient) ? LowerCreatureSlots : UpperCreatureSlots;
        }
    }
    public CreatureSlots OpponentCreatureSlots
    {
        get
        {
            return (PlayerTurn == PlayerTurn.MasterTurn && PhotonNetwork.IsMasterClient) || (PlayerTurn == PlayerTurn.OtherTurn && !PhotonNetwork.IsMasterClient) ? UpperCreatureSlots : LowerCreatureSlots;
        }
    }

   /// <summary>
   /// Banked by SkillEffect and added to Actions when that role's next turn begins in PassTurn,
   /// then reset to 0.
   /// </summary>
   public int MasterBonusActions;
    public int OtherBonusActions;


    public void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Only the master runs setup. Names and the draft text are sent to all clients,
        // DecideFirstTurn pushes the turn to the other client, and the selection UI is started on
        // every client through its own PhotonView.
        if(photonView && PhotonNetwork.IsMasterClient)
        {
            photonView.RPC(nameof(SetPlayerNames), RpcTarget.All, Master.NickName, Other.NickName);
            DecideFirstTurn();
            photonView.RPC(nameof(ChangeActionTexts), RpcTarget.All, "Draft Round 1");
            CardSelectionUI.GetComponent<PhotonView>().RPC("InitializeUI", RpcTarget.All);
        }

    }

    [PunRPC]
    public void SkillEffect(int id)
    {
        // Runs on each client that receives the RPC. Branches guarded by MyTurn run only on the
        // current player's client and pass results on with further RPCs, while the rest apply
        // locally on every client. Example: id 1000 raises the current player's health from 30 to
        // 35 on each client.
        BigCardPanel.DisplayBigCard(id, 1);

        switch(id)
        {
            
            case 1000:
                ChangeCurrentPlayerHealth(5);
                break;
            case 1007:
                if(MyTurn)
                {
                    // LowerHand is the local hand, and the MyTurn guard makes it the current
                    // player's.
                    LowerHand.DestroyRandomHandCard();    
                }
                break;
            case 1013:
                if(MyTurn)
                {
                    for(int i = 0; i < 3; i++)
                    {
                        // The common count is checked again before each of the three removals, so
                        // a deck with fewer commons loses only what it has.
                        if(CurrentPlayerDeck.NumberOfRarity(Rarity.Common) > 0)
                        {
                            photonView.RPC("RemoveCardFromCurrentPlayerDeck", RpcTarget.All, CurrentPlayerDeck.GetRandomCard(Rarity.Common).ID);
                        }
                    }
                }
                break;
            case 1015:
                CurrentPlayerCreatureSlots.DisableAllCreatures();
                break;
            case 1016://Rekindling Bonfire: If it is your turn, Resurrect a random creature.
                if(MyTurn)
                {
                    List<int> cs = CurrentPlayerCreatureSlots.ResurrectableCreatureSlots;

                    // The slot is chosen on the current player's client and sent only to the other
                    // client, where the same creatures sit in the opposing slots, so both
                    // resurrect the same index.
                    int slot = cs[Random.Range(0, cs.Count)];

                    CurrentPlayerCreatureSlots.ResurrectCreature(slot);
                    CurrentPlayerCreatureSlots.OpposingSlots.photonView.RPC("ResurrectCreature", RpcTarget.Others, slot);
                }
                break;
            case 1017://Mass Resurrection: If you have any resurrectable creatures, you may resurrect ALL of them.
                CurrentPlayerCreatureSlots.ResurrectAllCreatures();
                break;
            case 1019:
                if(MyTurn)
                {
                    for(int i = 0; i < 3; i++)
                    {
                        // Runs only on the current player's client, passing each of the three slot
                        // indices on both sides to MorphCreature.
                        UpperCreatureSlots.MorphCreature(i, Rarity.All);
                        LowerCreatureSlots.MorphCreature(i, Rarity.All);
                    }
                }
                break;
            case 1021://Necronomicon: Gain 2 bonus actions at the start of your turn.
                // Stored by role because PassTurn flips the turn first and then adds the bonus for
                // the player whose turn begins.
                if(PlayerTurn == PlayerTurn.MasterTurn)
                {
                    MasterBonusActions += 2;
                }
                else
                {
                    OtherBonusActions += 2;
                }
                break;
            case 1022://Decimate: If an opponent's creature has 10 or more health, destroy that creature.
                OpponentCreatureSlots.Decimate();
                break;
            // These ids only show the big card.
            case 1014:
            case 1018:
            case 1020:
                break;

        }
    }
    [PunRPC]
    public void StartTurnManagement()
    {
        // An RPC, so each client starts its own loop, and the loops stay aligned only while the
        // shared state matches.
        StartCoroutine(TurnManagement());
    }
    public IEnumerator TurnManagement()//Deals with game turns.
    {
        ChangeActionTexts("Starting Game...");
        yield return new WaitForSeconds(2f);
        // The first turn gets a flat 3 actions, while later turns get theirs from PassTurn with
        // boosts and bonuses.
        Actions = 3;
        UpdateActionsTexts();
        while(MasterHealth > 0 && OtherHealth > 0)//Game Loop 
        {
            // On the local player's turn the lower hand is filled and the skip button shown;
            // otherwise the opponent's hand is shown with its cards hidden and the local hand is
            // turned off.
            if(MyTurn)
            {
                LowerHand.gameObject.SetActive(true);
                UpperHand.gameObject.SetActive(false);
                LowerActionText.enabled = true;
                UpperActionText.enabled = false;
                LowerHand.DrawCards();
                SkipButton.SetActive(true);
            }
            else
            {
                UpperHand.gameObject.SetActive(true);
                LowerActionText.enabled = false;
                UpperActionText.enabled = true;
                UpperHand.HideAllCards();
                LowerHand.gameObject.SetActive(false);
            }
            GameState = GameState.PlayerTurn;
            // Waits until actions are spent, GameState is back to PlayerTurn and no big card is
            // shown, so a played effect finishes before combat starts.
            yield return new WaitUntil(() => Actions <= 0 && GameState == GameState.PlayerTurn && BigCardPanel.Displaying == false);
            GameState = GameState.CombatPhase;


            // Attackers belong to the current player: Lower on their own client, Upper on the
            // other.
            CreatureSlots attackingcreatureslots = MyTurn ? LowerCreatureSlots : UpperCreatureSlots;
            CreatureSlots defendingcreatureslots = MyTurn ? UpperCreatureSlots : LowerCreatureSlots;
            if(MyTurn)
            {
                SkipButton.SetActive(false);
            }
            
            // Each slot fights only the slot with the same index. Example on the master's turn: an
            // attacker with 4 damage and 5 health against a defender with 3 damage and 3 health
            // ends at 2 health, the defender drops to -1 and dies, and the master picks a card of
            // the defender's rarity.
            for (int i = 0; i < 3; i++)//Creature Fights
            {
                // Empty slots (ID 0) and creatures with summoning sickness don't attack, but the
                // flag is cleared after every slot, so a new creature attacks the next time its
                // side attacks.
                if(attackingcreatureslots.Creatures[i].ID != 0 && attackingcreatureslots.Creatures[i].SummoningSickness == false)
                {
                    ChangeActionTexts("Creatures fighting!");
                    bool masterkilledcreature = false;
                    bool otherkilledcreature = false;
                    Rarity masterkilledcreaturerarity = Rarity.Common;
                    Rarity otherkilledcreaturerarity = Rarity.Common;

                    attackingcreatureslots.AttackAnimation(i);
                    yield return new WaitForSeconds(0.5f);
                    attackingcreatureslots.OnFightEffects(i);
                    // With no defender, the attacker's full CurrentDamage goes to the opponent of
                    // whoever's turn it is.
                    if(defendingcreatureslots.Creatures[i].ID == 0)//No creature opposing, hit the other players health.
                    {
                        if(PlayerTurn == PlayerTurn.MasterTurn)
                        {
                            ChangeOtherHealth(-attackingcreatureslots.Creatures[i].CurrentDamage);
                        }
                        else
                        {
                            ChangeMasterHealth(-attackingcreatureslots.Creatures[i].CurrentDamage);
                        }
                    }
                    else//Creatures fight each other, deal damage to both
                    {
                        // Both hits land before either death is checked, so the damage is
                        // simultaneous and both creatures can die.
                        attackingcreatureslots.ChangeCreatureHealth(i, -defendingcreatureslots.Creatures[i].CurrentDamage);
                        defendingcreatureslots.ChangeCreatureHealth(i, -attackingcreatureslots.Creatures[i].CurrentDamage);
                        if(attackingcreatureslots.Creatures[i].CurrentHealth <= 0)
                        {
                            if(PlayerTurn == PlayerTurn.MasterTurn)
                            {
                                otherkilledcreature = true;
                                // The killed creature's rarity becomes the rarity of the reward
                                // cards offered to the player who killed it.
                                otherkilledcreaturerarity = attackingcreatureslots.CreatureCardDisplays[i].Card.Rarity;
                            }
                            else
                            {
                                masterkilledcreature = true;
                                masterkilledcreaturerarity = attackingcreatureslots.CreatureCardDisplays[i].Card.Rarity;
                            }
                            attackingcreatureslots.KillCreature(i);
                            attackingcreatureslots.SetRenderOrder(false);
                        }
                        if(defendingcreatureslots.Creatures[i].CurrentHealth <= 0)
                        {
                            if(PlayerTurn == PlayerTurn.MasterTurn)
                            {
                                masterkilledcreature = true;
                                masterkilledcreaturerarity = defendingcreatureslots.CreatureCardDisplays[i].Card.Rarity;
                            }
                            else
                            {
                                otherkilledcreature = true;
                                otherkilledcreaturerarity = defendingcreatureslots.CreatureCardDisplays[i].Card.Rarity;
                            }
                            defendingcreatureslots.KillCreature(i);
                        }

                        yield return new WaitForSeconds(0.5f);
                        // Both clients call these locally, not as RPCs, and only the client
                        // holding that role builds the choice UI.
                        if(masterkilledcreature)
                        {
                            MasterCardSelect(true, (int)masterkilledcreaturerarity);
                            GameState = GameState.CardSelection;

                        }
                        if(otherkilledcreature)
                        {
                            OtherCardSelect(true, (int)otherkilledcreaturerarity);
                            GameState = GameState.CardSelection;
                        }
                        ChangeActionTexts("Waiting for card selection");
                        // Reached after every creature-against-creature fight; when nothing died
                        // both flags are already false and the loop goes on without waiting for a
                        // player.
                        yield return new WaitUntil(() => MasterSelectingCards == false && OtherSelectingCards == false);
                        GameState = GameState.CombatPhase;
                    }
                }
                attackingcreatureslots.Creatures[i].SummoningSickness = false;
            }
            
            ChangeActionTexts("End Turn Effects");
            // End-turn effects apply only to the current player's side.
            if(MyTurn)
            {
                LowerCreatureSlots.OnEndTurnEffects();
            }
            else
            {
                UpperCreatureSlots.OnEndTurnEffects();
            }
            yield return new WaitForSeconds(0.5f);
            
            PassTurn();
            // Yields a frame before the next turn's setup.
            yield return null;
        }
        //Game has ended
        LowerHand.gameObject.SetActive(false);
        UpperHand.gameObject.SetActive(false);
        LowerActionText.enabled = true;
        UpperActionText.enabled = true;
        // MasterHealth is checked first, so if both players reached 0 in the same turn, Other is
        // named the winner.
        if(MasterHealth <= 0)
        {
            ChangeActionTexts(Other.NickName + " Wins!");
        }
        else
        {
            ChangeActionTexts(Master.NickName + " Wins!");
        }
    }
    [PunRPC]
    public void MasterCardSelect(bool value, int rarity)
    {
        MasterSelectingCards = value;
        if(value)
        {
            GameState = GameState.CardSelection;
        }
        ChangeActionTexts("Waiting for card selection");
        if(PhotonNetwork.IsMasterClient && MasterSelectingCards)
        {
            CardSelectionUI.GenerateRandomCards((int)CardType.All, rarity);
            CardSelectionUI.InitializeUI();
        }
    }
    [PunRPC]
    public void OtherCardSelect(bool value, int rarity)
    {
        OtherSelectingCards = value;
        if(value)
        {
            GameState = GameState.CardSelection;
        }
        ChangeActionTexts("Waiting for card selection");
        if(!PhotonNetwork.IsMasterClient && OtherSelectingCards)
        {
            CardSelectionUI.GenerateRandomCards((int)CardType.All, rarity);
            CardSelectionUI.InitializeUI();
        }
    }
    public override void OnLeftRoom()
    {
        // Leaving the room goes back to the first scene in the build list.
        SceneManager.LoadScene(0);
    }
    /// <summary>
    /// Runs only on clients already in the room. The master then reloads by player count, so a
    /// second arrival moves the room to GameRoom, and Launcher's AutomaticallySyncScene brings the
    /// other client along.
    /// </summary>
    public override void OnPlayerEnteredRoom(Player other)
    {
        Debug.LogFormat("OnPlayerEnteredRoom() {0}", other.NickName); // not seen if you're the player connecting

        if (PhotonNetwork.IsMasterClient)
        {
            Debug.LogFormat("OnPlayerEnteredRoom IsMasterClient {0}", PhotonNetwork.IsMasterClient);

            LoadGameRoom();
        }
    }
    [PunRPC]
    public void SetPlayerNames(string mastername, string othername)
    {
        if(PhotonNetwork.IsMasterClient)
        {
            UpperNameText.text = othername;
            LowerNameText.text = mastername;
        }
        else
        {
            UpperNameText.text = mastername;
            LowerNameText.text = othername;
        }
    }
    /// <summary>
    /// After the other player leaves the count is 1 again, so the master goes back to SoloGameRoom.
    /// </summary>
    public override void OnPlayerLeftRoom(Player other)
    {
        Debug.LogFormat("OnPlayerLeftRoom() {0}", other.NickName); // seen when other disconnects

        if (PhotonNetwork.IsMasterClient)
        {
            Debug.LogFormat("OnPlayerLeftRoom IsMasterClient {0}", PhotonNetwork.IsMasterClient);

            LoadGameRoom();
        }
    }
    public void LeaveRoom()
    {
        PhotonNetwork.LeaveRoom();
    }
    /// <summary>
    /// A player count of exactly 1 loads SoloGameRoom; any other count loads GameRoom.
    /// </summary>
    void LoadGameRoom(bool solo = false)
    {
        if (!PhotonNetwork.IsMasterClient)
        {
            Debug.LogError("PhotonNetwork : Trying to Load a level but we are not the master Client");
        }

        if(PhotonNetwork.CurrentRoom.PlayerCount == 1)
        {
            PhotonNetwork.LoadLevel("SoloGameRoom");
            Debug.LogFormat("PhotonNetwork : Loading SoloGameRoom");
        }
        else
        {
            PhotonNetwork.LoadLevel("GameRoom");
            Debug.LogFormat("PhotonNetwork : Loading GameRoom");
        }

    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        
    }

    [PunRPC]
    public void AddCardToMasterDeck(int id)
    {
        // Cards come from CardDatabase by id, and Add appends, so a deck can hold several copies
        // of one card.
        MasterDeck.Cards.Add(CardDatabase.GetCard(id));
    }
    [PunRPC]
    public void AddCardToOtherDeck(int id)
    {
        OtherDeck.Cards.Add(CardDatabase.GetCard(id));
    }
    [PunRPC]
    public void AddCardToCurrentPlayerDeck(int id)
    {
        CurrentPlayerDeck.Cards.Add(CardDatabase.GetCard(id));
    }

    [PunRPC]
    public void RemoveCardFromMasterDeck(int id)
    {
        // Removes one copy of a card with that id; an id not in the deck does nothing.
        if(MasterDeck.NumberOfID(id) > 0)
        {
            MasterDeck.Cards.Remove(MasterDeck.GetCard(id));
        }
    }
    [PunRPC]
    public void RemoveCardFromOtherDeck(int id)
    {
        if(OtherDeck.NumberOfID(id) > 0)
        {
            OtherDeck.Cards.Remove(OtherDeck.GetCard(id));
        }
    }
    [PunRPC]
    public void RemoveCardFromOpposingDeck(int id)
    {
        // MyDeck and OpponentDeck differ between the two clients, so these two name the same
        // logical deck only when one client runs RemoveCardFromMyDeck and the other runs
        // RemoveCardFromOpposingDeck.
        if(OpponentDeck.NumberOfID(id) > 0)
        {
            OpponentDeck.Cards.Remove(OpponentDeck.GetCard(id));
        }
    }
    [PunRPC]
    public void RemoveCardFromMyDeck(int id)
    {
        if(MyDeck.NumberOfID(id) > 0)
        {
            MyDeck.Cards.Remove(MyDeck.GetCard(id));
        }
    }
    [PunRPC]
    public void RemoveCardFromCurrentPlayerDeck(int id)
    {
        if(CurrentPlayerDeck.NumberOfID(id) > 0)
        {
            CurrentPlayerDeck.Cards.Remove(CurrentPlayerDeck.GetCard(id));
        }
    }
    public void PassTurn()
    {
        // Each client's turn loop calls this locally, not as an RPC, so both flip PlayerTurn
        // together.
        if(PlayerTurn == PlayerTurn.MasterTurn)
        {
            PlayerTurn = PlayerTurn.OtherTurn;
        }
        else
        {
            PlayerTurn = PlayerTurn.MasterTurn;
        }
        UpdateTurnTexts();
        if(GameState != GameState.Draft)
        {
            // CurrentPlayerCreatureSlots is read after the flip, so boosts come from the player
            // starting their turn. Example: ActionBoostingCreatures of 1 and 2 banked bonus
            // actions give 3 + 1 + 2 = 6 actions.
            Actions = 3;
            Actions += CurrentPlayerCreatureSlots.ActionBoostingCreatures;
            if(PlayerTurn == PlayerTurn.MasterTurn)
            {
                Actions += MasterBonusActions;
                MasterBonusActions = 0;
            }
            else
            {
                Actions += OtherBonusActions;
                OtherBonusActions = 0;
            }
            UpdateActionsTexts();
        }
    }
    public void DecideFirstTurn()
    {
        // Integer Random.Range excludes its upper bound, so 0 and 1 are the only outcomes, each
        // choosing a side. Only the master rolls, and the others get the result through
        // SetPlayerTurn before UpdateTurnTexts runs on all clients.
        PlayerTurn = (Random.Range(0, 2) == 0) ? PlayerTurn.MasterTurn : PlayerTurn.OtherTurn;
        photonView.RPC("SetPlayerTurn", RpcTarget.Others, (int)PlayerTurn);
        photonView.RPC("UpdateTurnTexts", RpcTarget.All);
    }
    [PunRPC]
    public void SetPlayerTurn(int turn)
    {
        PlayerTurn = (PlayerTurn)turn;
    }

    [PunRPC]
    public void UseAction()
    {
        // Has no floor; the turn loop's <= 0 check also accepts a negative count.
        Actions--;
        UpdateActionsTexts();
    }

    [PunRPC]
    public void ChangeActionTexts(string text)
    {
        LowerActionText.text = text;
        UpperActionText.text = text;
    }

    public void SkipTurnButton()
    {
        // Only the current player can skip, and only during PlayerTurn; the RPC zeroes Actions on
        // both clients, which ends the turn loop's wait.
        if(MyTurn && GameState == GameState.PlayerTurn)
        {
            photonView.RPC("SkipTurn", RpcTarget.All);
        }
    }
    [PunRPC]
    public void SkipTurn()
    {
        Actions = 0;
        if(MyTurn)
        {
            LowerActionText.text = "Actions: " + Actions + "/3";

        }
        else
        {
            UpperActionText.text = "Actions: " + Actions + "/3";
        }
    }
    public void ChangeCurrentPlayerHealth(int amount)
    {
        // Picks the role from PlayerTurn and applies the change only on this client, so callers
        // such as SkillEffect must run on every client to keep health in step.
        if(PlayerTurn == PlayerTurn.MasterTurn)
        {
            ChangeMasterHealth(amount);
        }
        else
        {
            ChangeOtherHealth(amount);
        }
    }
    [PunRPC]
    public void ChangeMasterHealth(int amount)
    {
        // The amount is signed: the combat loop passes -CurrentDamage to deal damage, and
        // SkillEffect passes +5 to heal.
        MasterHealth += amount;
        UpdateHealthTexts();
    }
    [PunRPC]
    public void ChangeOtherHealth(int amount)
    {
        OtherHealth += amount;
        UpdateHealthTexts();
    }
    [PunRPC]
    public void UpdateHealthTexts()
    {
        if(PhotonNetwork.IsMasterClient)
        {
            // Lower always shows the local client's own health, whichever role it holds.
            LowerHealthText.text = "Health: " + MasterHealth;
            UpperHealthText.text = "Health: " + OtherHealth;
        }
        else
        {
            LowerHealthText.text = "Health: " + OtherHealth;
            UpperHealthText.text = "Health: " + MasterHealth;

        }
    }
    [PunRPC]
    public void UpdateActionsTexts()
    {
        // Only the current player's side is rewritten, and the other side keeps its last text.
        if(MyTurn)
        {
            LowerActionText.text = "Actions: " + Actions + "/3";
        }
        else
        {
            UpperActionText.text = "Actions: " + Actions + "/3";
        }
    }
    [PunRPC]
    public void UpdateTurnTexts()
    {
        if(MyTurn)
        {
            // The current player's name is drawn in red on whichever side it is shown.
            LowerNameText.color = Color.red;
            UpperNameText.color = Color.white;
        }
        else
        {
            LowerNameText.color = Color.white;
            UpperNameText.color = Color.red;
        }
    }

}
