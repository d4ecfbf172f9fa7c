/*
 * Holds the changing in-game stats of one creature. The Card constructor sets current, max and
 * base values from the card's stats and starts the creature with summoning sickness. Reinforce
 * adds base stats again, and ResetCreature clears every field to zero or false.
 */
using System;
using UnityEngine;

[Serializable]
public class Creature
{
    //card attributes
    public int ID;
    public int CurrentHealth;
    public int MaxHealth;
    public int BaseHealth;
    public int CurrentDamage;
    public int BaseDamage;
    public int Reinforcements;
    public bool SummoningSickness;
    public bool Disabled;

    //constructors

    public Creature(Creature clonecreature)
    {
        ID = clonecreature.ID;
        CurrentHealth = clonecreature.CurrentHealth;
        MaxHealth = clonecreature.MaxHealth;
        BaseHealth = clonecreature.BaseHealth;
        CurrentDamage = clonecreature.CurrentDamage;
        BaseDamage = clonecreature.BaseDamage;
        SummoningSickness = clonecreature.SummoningSickness;
        Disabled = clonecreature.Disabled;
        Reinforcements = clonecreature.Reinforcements;
    }

    /// <summary>
    /// Reinforcements is not assigned here and starts at 0.
    /// </summary>
    public Creature(Card card)
    {
        ID = card.ID;
        CurrentHealth = card.Health;
        MaxHealth = card.Health;
        BaseHealth = card.Health;
        CurrentDamage = card.Damage;
        BaseDamage = card.Damage;
        SummoningSickness = true;
        Disabled = false;
    }

    public void Reinforce()
    {
        int multiplier = 1;

        if (!Disabled)
        {
            // Ids 18, 19 and 20 gain double stats while not disabled.
            if (ID == 18 || ID == 19 || ID == 20)
            {
                multiplier = 2;
            }
        }

        // Base stats never change, so each reinforcement adds the same amount. A creature with
        // base health 3 goes from 3/3 to 6/6, or to 9/9 for id 18. Damage has no separate maximum.
        CurrentHealth += BaseHealth * multiplier;
        CurrentDamage += BaseDamage * multiplier;
        MaxHealth += BaseHealth * multiplier;
        Reinforcements++;
    }

    public void ResetCreature()
    {
        ID = 0;
        CurrentHealth = 0;
        MaxHealth = 0;
        BaseHealth = 0;
        CurrentDamage = 0;
        BaseDamage = 0;
        SummoningSickness = false;
        Disabled = false;
        Reinforcements = 0;
    }
}
