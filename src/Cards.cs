/*
 * Holds the card data model, the lazily loaded card database, and the UI component that renders
 * one card. CardDatabase parses a comma-separated text resource into a shared Cardlist.
 * CardDisplay draws a Card into its images and texts and hides or shows it on all clients through
 * RPCs. On a pointer release it sends draft or card-selection RPCs, it enlarges while the mouse is
 * held, and it can animate a move out and back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Photon.Pun;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

[System.Serializable]
public class Card
{
    //constructors
    public Card() { }
    public Card(int id) { ID = id; }
    /// <summary>
    /// A field-by-field copy. Database lookups and random picks use it so callers get instances
    /// separate from the shared list.
    /// </summary>
    public Card(Card clonecard)
    {
        ID = clonecard.ID;
        Title = clonecard.Title;
        Effect = clonecard.Effect;
        CardType = clonecard.CardType;
        Rarity = clonecard.Rarity;
        Health = clonecard.Health;
        Damage = clonecard.Damage;
        Target = clonecard.Target;
    }

    //card attributes
    public int ID;
    public string Title;
    public string Effect;
    public CardType CardType;
    public Rarity Rarity;
    public int Health;
    public int Damage;
    public Target Target;
}

public class CardDatabase
{
    static Cardlist completecardlist;
    public static Card GetCard(int id)
    {
        // An unknown id makes the lookup return null, and copying it throws a
        // NullReferenceException.
        return new Card(CompleteCardList.GetCard(id));
    }
    public static Cardlist CompleteCardList
    {
        get
        {
            // The list is built on first access and cached for later calls.
            if (completecardlist == null) completecardlist = BuildCompleteCardlist();
            return completecardlist;
        }
    }
    static Cardlist BuildCompleteCardlist()
    {
        List<Card> newcards = new List<Card>();
        var databasefile = Resources.Load("CardDatabase") as TextAsset;
        string[] rows = System.Text.RegularExpressions.Regex.Split(databasefile.text, "\n");
        // Starts at row 1, so the first row, the header, is never parsed.
        for (int i = 1; i < rows.Length; i++)
        {
            // Empty rows, such as one after a trailing newline, and rows with an empty first
            // column are skipped.
            if (rows[i].Length > 0 && rows[i][0] != ',')
            {
                newcards.Add(ParseCard(rows[i]));
            }

        }

        return new Cardlist(newcards);
    }
    public static Card ParseCard(string line)
    {
        // Columns are id, title, effect, rarity, type, damage, health and target, split on every
        // comma, so fields must not contain commas themselves.
        string[] values = line.Split(',');
        Card card = new Card(int.Parse(values[0]));
        card.Title = values[1];
        card.Effect = values[2];
        // Enum.Parse and int.Parse throw on names or ids they cannot read, which stops the whole
        // build.
        card.Rarity = (Rarity)Enum.Parse(typeof(Rarity), values[3]);
        card.CardType = (CardType)Enum.Parse(typeof(CardType), values[4]);
        // TryParse leaves 0 when the field is empty or not a number, as for a skill with blank
        // stats.
        int.TryParse(values[5], out card.Damage);
        int.TryParse(values[6], out card.Health);
        card.Target = (Target)Enum.Parse(typeof(Target), values[7]);
        return card;
    }
}

public class CardDisplay : MonoBehaviourPun, IPointerUpHandler, IPointerDownHandler
{
    public Card Card; //displayed card
    public bool Hidden;

    public Image CardImage;
    public Image InnerCardImage;
    public Image CardBorderImage;
    public Image HealthTextBackground;
    public Image DamageTextBackground;
    public Image CardBack;
    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI EffectText;
    public TextMeshProUGUI DamageText;
    public TextMeshProUGUI HealthText;


    // Variables for scaling card on mouse down
    public float MagnifyCounter;
    public float MagnifyTime;
    public float MagnifyFactor;
    public bool Magnifyable;

    private void Start()
    {
        UpdateCard();

        if (Hidden)
        {
            Hide();
        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        // && binds tighter than ||, so this reads as (my turn and draft) or card selection. During
        // card selection it acts whatever the turn.
        if (GameManager.Instance.MyTurn && GameManager.Instance.GameState == GameState.Draft || GameManager.Instance.GameState == GameState.CardSelection)
        {
            if (!Hidden)
            {
                if (GameManager.Instance.GameState == GameState.Draft && GetComponentInParent<CardSelectionUI>())
                {
                    // The picked card is hidden on every client before the pick is sent, and the
                    // pick runs on every client, each of which records it and advances its own
                    // draft count.
                    photonView.RPC("Hide", RpcTarget.All);
                    GetComponentInParent<CardSelectionUI>().photonView.RPC("SelectDraftCard", RpcTarget.All, Card.ID);
                    return;
                }

                if (GameManager.Instance.GameState == GameState.CardSelection && GetComponentInParent<CardSelectionUI>())
                {
                    if (PhotonNetwork.IsMasterClient)
                    {
                        GameManager.Instance.photonView.RPC("AddCardToMasterDeck", RpcTarget.All, Card.ID);
                        // Closing is local, while the deck change and the selection RPC go to all
                        // clients.
                        GetComponentInParent<CardSelectionUI>().CloseUI();
                        GameManager.Instance.photonView.RPC("MasterCardSelect", RpcTarget.All, false, 0);
                    }        
                    else        
                    {
                        GameManager.Instance.photonView.RPC("AddCardToOtherDeck", RpcTarget.All, Card.ID);
                        GetComponentInParent<CardSelectionUI>().CloseUI();
                        GameManager.Instance.photonView.RPC("OtherCardSelect", RpcTarget.All, false, 0);
                    }
                }
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }
    private void Update()
    {
        // GetMouseButton checks the left button anywhere on screen, so every magnifyable card
        // counts while it is held.
        if (Input.GetMouseButton(0) && Magnifyable)
        {
            MagnifyCounter += Time.deltaTime;
            if (MagnifyCounter > MagnifyTime)
            {
                // The card scales only once the hold is longer than MagnifyTime; with MagnifyTime
                // 0.5 it enlarges after half a second.
                transform.localScale = new Vector3(MagnifyFactor, MagnifyFactor, MagnifyFactor);
            }
        }
        else if (Magnifyable)
        {
            // Releasing resets both the scale and the counter, so the next hold starts timing from
            // zero.
            transform.localScale = new Vector3(1, 1, 1);
            MagnifyCounter = 0;
        }
    }

    public void ChangeCard(Card card)
    {
        Card = card;
        UpdateCard();
    }

    public void UpdateCard()
    {
        TitleText.text = Card.Title;
        EffectText.text = Card.Effect;
        // Loads the sprite by id from the CardImages resources folder, so id 7 loads
        // CardImages/CardImage7. A missing sprite leaves the image empty.
        CardImage.sprite = Resources.Load<Sprite>("CardImages/CardImage" + Card.ID);
        if (Card.CardType != CardType.Creature)
        {
            HealthTextBackground.enabled = false;
            HealthText.enabled = false;
            DamageTextBackground.enabled = false;
            DamageText.enabled = false;
        }
        else
        {
            HealthTextBackground.enabled = true;
            HealthText.enabled = true;
            HealthText.text = Card.Health.ToString();
            DamageTextBackground.enabled = true;
            DamageText.enabled = true;
            DamageText.text = Card.Damage.ToString();
        }

        // Types other than Creature and Skill, and rarities other than the three below, such as
        // Draft, leave the previous colors in place.
        switch (Card.CardType)
        {
            case CardType.Creature:
                InnerCardImage.color = new Color(0.35f, 0.18f, 0.1f);
                break;
            case CardType.Skill:
                InnerCardImage.color = new Color(0.05f, 0.05f, 0.6f);
                break;
        }

        switch (Card.Rarity)
        {
            case Rarity.Common:
                CardBorderImage.color = Color.grey;
                break;
            case Rarity.Uncommon:
                CardBorderImage.color = Color.cyan;
                break;
            case Rarity.Rare:
                CardBorderImage.color = Color.yellow;
                break;

        }
    }

    /// <summary>
    /// Marked as RPCs so a call through photonView flips the card back on every client.
    /// </summary>
    [PunRPC]
    public virtual void Show()
    {
        Hidden = false;
        CardBack.enabled = false;
    }

    [PunRPC]
    public virtual void Hide()
    {
        Hidden = true;
        CardBack.enabled = true;
    }

    /// <summary>
    /// Only changes texts and color. Health and damage stay hidden for non-creature cards, because
    /// UpdateCard disabled them.
    /// </summary>
    public void UpdateCreatureStats(Creature creature)
    {
        HealthText.text = creature.CurrentHealth.ToString();
        DamageText.text = creature.CurrentDamage.ToString();
        EffectText.color = creature.Disabled ? Color.grey : Color.black;
    }

    public void MoveToPositionAndReturn(Vector3 goal, float duration)
    {
        StartCoroutine(StartMoveToPositionAndReturn(goal, duration));
    }
    /// <summary>
    /// The card moves from its current position to goal and back. The lerp fraction is timer over
    /// half the duration, so it reaches goal after about duration/2. The timer then counts down to
    /// retrace the path. With a duration of 1 it goes out for 0.5 seconds and back for 0.5 seconds.
    /// </summary>
    public IEnumerator StartMoveToPositionAndReturn(Vector3 goal, float duration)
    {
        float timer = 0;
        // The start point is captured once, so the card returns there even if something else moved
        // it during the animation.
        Vector3 start = transform.position;

        while (transform.position != goal)
        {
            timer += Time.deltaTime;
            if (timer >= duration)
            {
                transform.position = goal;
                break;
            }
            else transform.position = Vector3.Lerp(start, goal, timer / (duration / 2));
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();
        // A hidden card snaps straight back instead of animating the return.
        if (Hidden)
        {
            transform.position = start;
        }
        else
        {
            while (transform.position != start)
            {
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    transform.position = start;
                    break;
                }
                else transform.position = Vector3.Lerp(start, goal, timer / (duration / 2));

                yield return new WaitForEndOfFrame();
            }
        }
    }
}
