/*
 * Wraps a List<Card> with shuffling, sorting, lookups by id, type and rarity, random picks, and
 * counts. The seeded pickers ignore this instance's cards and draw from copies of
 * CardDatabase.CompleteCardList. Each draw uses a rarity rolled by CalculateRarity and removes the
 * drawn copy, so a batch has no repeats. All randomness comes from UnityEngine.Random, so results
 * follow Unity's global random state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class Cardlist
{
    public List<Card> Cards;

    public Cardlist()
    {
        Cards = new List<Card>();
    }

    public Cardlist(List<Card> cardlist)
    {
        // Keeps the caller's list itself rather than a copy, so changes show in both places until
        // SortCards replaces Cards.
        Cards = cardlist;
    }

    public void Shuffle()
    {
        for (int i = 0; i < Cards.Count; i++)
        {
            Card temp = Cards[i];

            // The integer Range excludes its upper bound, so r runs from i to Count-1 and each
            // position can keep its own card. With 3 cards, step 0 swaps with index 0, 1 or 2.
            int r = UnityEngine.Random.Range(i, Cards.Count);

            Cards[i] = Cards[r];
            Cards[r] = temp;
        }
    }

    public void SortCards()
    {
        // Builds a new list ordered by type, then rarity, then id, and replaces Cards with it.
        Cards = Cards.OrderBy(card => card.CardType).ThenBy(card => card.Rarity).ThenBy(card => card.ID).ToList();
    }

    public bool ContainsID(int id)
    {
        foreach (Card item in Cards)
        {
            if (item.ID == id)
                return true;
        }
        return false;

    }

    public Card GetCard(int id)
    {
        // Returns the first card with the id, or null when there is none.
        if (Cards.Find(card => card.ID == id) != null)
            return Cards.Find(card => card.ID == id);
        else
        {
            return null;
        }
    }

    public List<Card> GetCards(CardType cardtype)
    {
        return Cards.FindAll(card => card.CardType == cardtype);
    }
    public List<Card> GetCards(int id)
    {
        return Cards.FindAll(card => card.ID == id);
    }
    public List<Card> GetCards(Rarity rarity)
    {
        return Cards.FindAll(card => card.Rarity == rarity);
    }

    public List<Card> GetCards(CardType cardtype, Rarity rarity)
    {
        return Cards.FindAll(card => card.CardType == cardtype && card.Rarity == rarity);
    }

    public Card GetRandomCard()
    {
        // On an empty list Range(0, 0) gives 0 and the indexer throws. The same holds for the
        // filtered overloads below when nothing matches.
        int random = UnityEngine.Random.Range(0, Cards.Count);

        return Cards[random];
    }

    public Card GetRandomCard(Rarity rarity)
    {
        List<Card> potentialCards = GetCards(rarity);

        int random = UnityEngine.Random.Range(0, potentialCards.Count);

        return potentialCards[random];
    }
    public Card GetRandomCard(int id)
    {
        List<Card> potentialCards = GetCards(id);

        int random = UnityEngine.Random.Range(0, potentialCards.Count);

        return potentialCards[random];
    }
    public Card GetRandomCard(CardType type)
    {
        List<Card> potentialCards = GetCards(type);

        int random = UnityEngine.Random.Range(0, potentialCards.Count);

        return potentialCards[random];
    }
    public Card GetRandomCard(CardType type, Rarity rarity)
    {
        List<Card> potentialCards = GetCards(type, rarity);

        int random = UnityEngine.Random.Range(0, potentialCards.Count);

        return potentialCards[random];
    }
    public Card GetRandomCard(List<Card> potentialcardlist)
    {
        // Unlike the other overloads, an empty candidate list gives null instead of an exception.
        if (potentialcardlist.Count == 0)
            return null;
        int random = UnityEngine.Random.Range(0, potentialcardlist.Count);

        return potentialcardlist[random];
    }

    public List<Card> GetRandomCards(int amount)
    {
        List<Card> randomcards = new List<Card>();

        // Draws from copies, so the returned cards are separate from Cards. Removing each drawn
        // card prevents repeats. An amount larger than Count throws once temp runs empty.
        List<Card> temp = Cards.ConvertAll(card => { return new Card(card); });

        for (int i = 0; i < amount; i++)
        {
            int random = UnityEngine.Random.Range(0, temp.Count);
            randomcards.Add(temp[random]);
            temp.RemoveAt(random);
        }

        return randomcards;
    }
    public List<Card> GetRandomCards(int amount, List<Card> potentialcards)
    {
        List<Card> randomcards = new List<Card>();

        for (int i = 0; i < amount; i++)
        {
            int random = UnityEngine.Random.Range(0, potentialcards.Count);
            randomcards.Add(potentialcards[random]);
            // Removes the drawn cards from the caller's list, so that list shrinks by amount.
            potentialcards.RemoveAt(random);
        }

        return randomcards;
    }
    public List<Card> GetRandomSeededCards(int amount, Rarity seedrarity)
    {
        List<Card> randomcards = new List<Card>();

        Cardlist temp = new Cardlist(CardDatabase.CompleteCardList.Cards.ConvertAll(card => { return new Card(card); }));

        for (int i = 0; i < amount; i++)
        {
            // A rarity is rolled for each card. If no card of that rarity is left in temp,
            // GetRandomCard throws.
            Card card = temp.GetRandomCard(CalculateRarity(seedrarity));
            randomcards.Add(card);
            // Card does not override equality, so Remove takes out exactly the drawn instance.
            temp.Cards.Remove(card);
        }

        return randomcards;
    }
    public List<Card> GetRandomSeededCards(int amount, Rarity seedrarity, CardType cardtype)
    {
        List<Card> randomcards = new List<Card>();

        Cardlist temp = new Cardlist(CardDatabase.CompleteCardList.GetCards(cardtype).ConvertAll(card => { return new Card(card); }));

        for (int i = 0; i < amount; i++)
        {
            Card card = temp.GetRandomCard(CalculateRarity(seedrarity));
            randomcards.Add(card);
            temp.Cards.Remove(card);
        }

        return randomcards;
    }

    public int NumberOfUnique
    {
        get
        {
            int count = 0;
            // Counts runs of equal ids rather than distinct ids, starting from a default Card with
            // id 0. For ids 3, 3, 5, 3 it gives 3, and leading cards with id 0 are not counted.
            Card last = new Card();
            foreach (Card card in Cards)
            {
                if (card.ID != last.ID)
                {
                    count++;
                    last = card;
                }
            }
            return count;
        }
    }
    public int NumberOfCardType(CardType cardtype)
    {
        int count = 0;

        foreach (Card card in Cards)
        {
            if (card.CardType == cardtype)
                count++;
        }

        return count;
    }
    public int NumberOfRarity(Rarity rarity)
    {
        int count = 0;

        foreach (Card card in Cards)
        {
            if (card.Rarity == rarity)
                count++;
        }

        return count;
    }
    public int NumberOfID(int id)
    {
        int count = 0;

        foreach (Card card in Cards)
        {
            if (card.ID == id)
                count++;
        }

        return count;
    }

    /// <summary>
    /// Turns a base rarity into a rolled one. The ratio entries are percent chances for Common,
    /// Uncommon and Rare, compared against a roll from 0 to 99. With Uncommon as the base, a roll
    /// of 30 is not below 25 but is below 75, so it gives Uncommon. Draft always gives Common. Any
    /// other value keeps all zeros and always gives Rare.
    /// </summary>
    public static Rarity CalculateRarity(Rarity baserarity)
    {
        int[] ratio = new int[3];

        switch (baserarity)
        {
            case Rarity.Draft:
                ratio = new int[] { 100, 0, 0 };
                break;
            case Rarity.Common:
                ratio = new int[] { 50, 50, 0 };
                break;
            case Rarity.Uncommon:
                ratio = new int[] { 25, 50, 25 };
                break;
            case Rarity.Rare:
                ratio = new int[] { 0, 50, 50 };
                break;
            default:
                break;
        }

        int random = UnityEngine.Random.Range(0, 100);

        if (random < ratio[0])
        {
            return Rarity.Common;
        }
        else if (random < ratio[0] + ratio[1])
        {
            return Rarity.Uncommon;
        }
        else
        {
            return Rarity.Rare;
        }
    }
}
