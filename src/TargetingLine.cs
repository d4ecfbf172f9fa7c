/*
 * Draws a networked aiming line from a card in the local player's hand to wherever the mouse is
 * released, then resolves the play. On mouse down, TryStartTargeting raycasts the UI and, if it
 * hits a visible hand card, stores it in TargetingCard and starts the line on every client. On
 * mouse up, CheckValidTarget raycasts again, applies the creature or skill to the hit slot or hand
 * card through GameManager, and sends RPCs so the other client applies the same change.
 * StopDrawing then resets the shared state. While the line is drawn, OnPhotonSerializeView streams
 * its end point to the other client.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The drawing state and TargetingCard are set by TryStartTargeting and read by CheckValidTarget,
/// so a release only resolves a card that was picked up earlier.
/// </summary>
public class TargetingLine : MonoBehaviourPun, IPunObservable
{
    public LineRenderer LineRenderer;
    public bool Drawing;
    public Card TargetingCard;
    public GraphicRaycaster GraphicRaycaster;
    public EventSystem EventSystem;
    public PointerEventData PointerEventData;

    void Start()
    {
        Drawing = false;
        LineRenderer.enabled = false;
    }

    void Update()
    {
        // Aiming can start only on this client's own turn during the PlayerTurn phase, but
        // releasing is checked by view ownership and Drawing alone.
        if (Input.GetMouseButtonDown(0) && GameManager.Instance.MyTurn && GameManager.Instance.GameState == GameState.PlayerTurn)
        {         
            TryStartTargeting();
        }
        else if (Input.GetMouseButtonUp(0) && photonView.IsMine && Drawing)
        {
            CheckValidTarget();
            photonView.RPC("StopDrawing", RpcTarget.All);
        }

        // Only the owner follows the mouse directly; other clients get the end point through
        // OnPhotonSerializeView.
        if (Drawing && photonView.IsMine)
        {
            LineRenderer.SetPosition(1, (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition));
        }
    }

    public void TryStartTargeting()
    {
        PointerEventData = new PointerEventData(EventSystem);
        PointerEventData.position = Input.mousePosition;
        List<RaycastResult> results = new List<RaycastResult>();
        GraphicRaycaster.Raycast(PointerEventData, results);
        Card card;
        bool foundHandCard = false;
        foreach (var result in results)
        {
            // The first CardDisplay that is hidden ends the whole search, even if a visible hand
            // card lies under it in the raycast results.
            if (result.gameObject.GetComponent<CardDisplay>())
            {
                if (result.gameObject.GetComponent<CardDisplay>().Hidden)
                {
                    return;
                }
                card = result.gameObject.GetComponent<CardDisplay>().Card;
                if (GameManager.Instance.LowerHand.HandCards.Contains(card))
                {
                    foundHandCard = true;
                    TargetingCard = card;
                    break;
                }               
            }
        }
        if (foundHandCard)
        {
            // Asking for ownership lets the IsMine checks in Update and the writer side of
            // OnPhotonSerializeView work on this client.
            photonView.RequestOwnership();
            Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            StartDrawing(mousePos.x, mousePos.y);
            // The local line starts at the real point, while the other client gets y negated,
            // matching the negation in OnPhotonSerializeView, so the opponent sees the line
            // mirrored vertically.
            photonView.RPC("StartDrawing", RpcTarget.Others, mousePos.x, -mousePos.y);
        }
    }

    public void CheckValidTarget()
    {
        // Skills without a target resolve as soon as the mouse is released, wherever that is, and
        // no raycast is made for them.
        if (TargetingCard.CardType == CardType.Skill && TargetingCard.Target == Target.None)
        {
            // For these IDs the play is cancelled without using the card, so it stays in hand and
            // StopDrawing still runs from Update.
            if (TargetingCard.ID == 1013 && GameManager.Instance.CurrentPlayerDeck.NumberOfRarity(Rarity.Common) == 0)
            {
                return;
            }

            if (TargetingCard.ID == 1016 || TargetingCard.ID == 1017)
            {
                if (GameManager.Instance.CurrentPlayerCreatureSlots.ResurrectableCreatureSlots.Count == 0)
                {
                    return;
                }
            }

            UseTargetingCard();
            // UseTargetingCard runs first, so the card is hidden and the action is used before
            // SkillEffect is sent to all clients.
            GameManager.Instance.photonView.RPC("SkillEffect", RpcTarget.All, TargetingCard.ID);
            return;
        }

        PointerEventData = new PointerEventData(EventSystem);
        PointerEventData.position = Input.mousePosition;
        List<RaycastResult> results = new List<RaycastResult>();
        GraphicRaycaster.Raycast(PointerEventData, results);
        CardDisplay hitdisplay;

        // A single release can resolve against more than one result in the list, because the skill
        // branches continue to the next result instead of stopping.
        foreach(var result in results)
        {
            if (result.gameObject.GetComponent<CardDisplay>())
            {
                hitdisplay = result.gameObject.GetComponent<CardDisplay>();

                if (TargetingCard.CardType == CardType.Creature && GameManager.Instance.LowerCreatureSlots.CreatureCardDisplays.Contains(hitdisplay))
                {
                    if (TargetingCard.ID == 35 && hitdisplay.Card.ID == 0)
                    {
                        return;
                    }

                    // The slot index comes from the position of the hit display in the local slot
                    // array. The other client gets the same index through the upper slots, which
                    // show this player's creatures from the opposite side.
                    GameManager.Instance.LowerCreatureSlots.ApplyCreature(TargetingCard.ID, System.Array.IndexOf(GameManager.Instance.LowerCreatureSlots.CreatureCardDisplays, hitdisplay));
                    GameManager.Instance.UpperCreatureSlots.photonView.RPC("ApplyCreature", RpcTarget.Others, TargetingCard.ID, System.Array.IndexOf(GameManager.Instance.LowerCreatureSlots.CreatureCardDisplays, hitdisplay));
                    UseTargetingCard();
                }
                else if (TargetingCard.CardType == CardType.Skill)
                {
                    if (TargetingCard.Target == Target.OwnCreatures || TargetingCard.Target == Target.Creatures)
                    {
                        if (GameManager.Instance.LowerCreatureSlots.CreatureCardDisplays.Contains(hitdisplay))
                        {
                            int index = System.Array.IndexOf(GameManager.Instance.LowerCreatureSlots.CreatureCardDisplays, hitdisplay);

                            // The deck-removal RPC is chosen by role, master or other, and it is
                            // sent before the empty-slot check below, so it also fires when that
                            // slot is empty.
                            if (hitdisplay.Card.ID == 8)
                            {
                                if (PhotonNetwork.IsMasterClient)
                                {
                                    GameManager.Instance.photonView.RPC("RemoveCardFromMasterDeck", RpcTarget.All, TargetingCard.ID);
                                }
                                else
                                {
                                    GameManager.Instance.photonView.RPC("RemoveCardFromOtherDeck", RpcTarget.All, TargetingCard.ID);
                                }
                            }

                            // An empty slot has creature ID 0. It is skipped so that no card is
                            // spent on it.
                            if (GameManager.Instance.LowerCreatureSlots.Creatures[index].ID == 0)
                            {
                                continue;
                            }
                            UseTargetingCard();
                            GameManager.Instance.LowerCreatureSlots.ApplySkillEffect(TargetingCard.ID, index);
                            GameManager.Instance.UpperCreatureSlots.photonView.RPC("ApplySkillEffect", RpcTarget.Others, TargetingCard.ID, index);
                            continue;
                        }
                    }
                    if (TargetingCard.Target == Target.EnemyCreatures || TargetingCard.Target == Target.Creatures)
                    {
                        if (GameManager.Instance.UpperCreatureSlots.CreatureCardDisplays.Contains(hitdisplay))
                        {
                            int index = System.Array.IndexOf(GameManager.Instance.UpperCreatureSlots.CreatureCardDisplays, hitdisplay);                            
                            // The index found in the upper slots is used to check the lower slots
                            // at the same position. For example, if enemy slot 2 is hit and the
                            // player's own slot 2 holds a creature, card 1002 is refused.
                            if (TargetingCard.ID == 1002 && GameManager.Instance.LowerCreatureSlots.Creatures[index].ID != 0)
                            {
                                return;
                            }

                            if (hitdisplay.Card.ID == 8)
                            {
                                // Unlike the own-creature branch, this goes through a single RPC
                                // that picks the deck on each client.
                                GameManager.Instance.photonView.RPC("RemoveCardFromCurrentPlayerDeck", RpcTarget.All, TargetingCard.ID);
                            }

                            if (GameManager.Instance.UpperCreatureSlots.Creatures[index].ID == 0)
                            {
                                continue;
                            }
                            UseTargetingCard();
                            GameManager.Instance.UpperCreatureSlots.ApplySkillEffect(TargetingCard.ID, index);
                            // The opponent's creatures are the lower slots on the other client, so
                            // the RPC goes to LowerCreatureSlots there.
                            GameManager.Instance.LowerCreatureSlots.photonView.RPC("ApplySkillEffect", RpcTarget.Others, TargetingCard.ID, index);
                            continue;
                        }
                    }
                    if (TargetingCard.Target == Target.HandCards)
                    {
                        // IndexOf gives -1 when the hit display is not in the hand, and the check
                        // below rejects that. No RPC is sent here, so only the local hand changes.
                        int index = System.Array.IndexOf(GameManager.Instance.LowerHand.CardDisplays, hitdisplay);
                        if (index >= 0 && !GameManager.Instance.LowerHand.CardDisplays[index].Hidden)
                        {
                            UseTargetingCard();
                            GameManager.Instance.LowerHand.ApplySkillEffect(TargetingCard.ID, index);
                        }

                    }
                }
            }
        }
    }

    public void UseTargetingCard()
    {
        // This relies on CardDisplays and HandCards staying in the same order, so a card's list
        // index is also the index of its display.
        GameManager.Instance.LowerHand.CardDisplays[GameManager.Instance.LowerHand.HandCards.IndexOf(TargetingCard)].Hide();
        GameManager.Instance.photonView.RPC("UseAction", RpcTarget.All);
    }

    [PunRPC]
    public void StartDrawing(float x, float y)
    {
        LineRenderer.enabled = true;
        LineRenderer.SetPosition(0, new Vector2(x, y));
        Drawing = true;
    }

    [PunRPC]
    public void StopDrawing()
    {
        LineRenderer.enabled = false;
        Drawing = false;
        // TargetingCard is replaced with an empty Card rather than null, so later reads of its
        // fields do not fail.
        TargetingCard = new Card();
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            stream.SendNext(LineRenderer.GetPosition(1).x);
            // The negation matches the flipped y sent with StartDrawing. The receiver reads x
            // first, and C# evaluates arguments left to right, so the values stay in pairs.
            stream.SendNext(-LineRenderer.GetPosition(1).y);
        }
        else
        {
            LineRenderer.SetPosition(1, new Vector2((float)stream.ReceiveNext(), (float)stream.ReceiveNext()));
        }
    }

    /// <summary>
    /// The parameter hides the TargetingCard field, so this checks only the card passed in. A
    /// creature is valid on its owner's empty slot (ID 0) or on a slot that holds the same creature
    /// ID. Skills are checked against the side their Target allows.
    /// </summary>
    public bool IsValidTarget(Card TargetingCard, CardDisplay hitdisplay)
    {
        if (TargetingCard.CardType == CardType.Creature && GameManager.Instance.LowerCreatureSlots.CreatureCardDisplays.Contains(hitdisplay))
        {
            if (hitdisplay.Card.ID == 0)
            {
                return true;
            }
            else if (hitdisplay.Card.ID == TargetingCard.ID)
            {
                return true;
            }
        }
        else if (TargetingCard.Target == Target.Creatures)
        {
            if (GameManager.Instance.LowerCreatureSlots.CreatureCardDisplays.Contains(hitdisplay) || GameManager.Instance.UpperCreatureSlots.CreatureCardDisplays.Contains(hitdisplay))
            {
                return true;
            }
        }
        else if (TargetingCard.Target == Target.EnemyCreatures && GameManager.Instance.UpperCreatureSlots.CreatureCardDisplays.Contains(hitdisplay))
        {
            return true;
        }
        else if (TargetingCard.Target == Target.OwnCreatures && GameManager.Instance.LowerCreatureSlots.CreatureCardDisplays.Contains(hitdisplay))
        {
            return true;
        }
        else if (TargetingCard.Target == Target.HandCards && GameManager.Instance.LowerHand.CardDisplays.Contains(hitdisplay))
        {
            return true;
        }
        return false;
    }
}
