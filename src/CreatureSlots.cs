/*
 * Runs one player's row of creature slots on a networked card board, keeping three arrays that
 * share a slot index: the card display, the live Creature stats, and the ID of the last creature
 * killed there. Cards mostly arrive through ApplyCreature, which places, reinforces or sacrifices
 * into a slot and then fires enter or reinforce effects. Later skill, fight, end-turn and death
 * effects change this row and the facing row, which OpposingSlots looks up on the GameManager by
 * the same slot index. Many methods are Photon RPCs, so each client applies the same change to its
 * own copy, and every stat change refreshes the matching display right away. Deaths are resolved
 * by CheckForDeadCreature coroutines, which wait for the big card panel to close before killing
 * and possibly granting a card-selection reward.
 */
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class CreatureSlots : MonoBehaviourPun
{
    /// <summary>
    /// A display whose Card.ID is 0 counts as an empty slot in ApplyCreature; KillCreature and
    /// MindControlCreature blank it by assigning a new Card and hiding it.
    /// </summary>
    public CardDisplay[] CreatureCardDisplays;

    /// <summary>
    /// An ID of 0 marks an empty slot for FillEmptySlotsWithCreature, ResurrectableCreatureSlots
    /// and ResurrectCreature. Placement and sacrifice store new Creature objects, while a kill
    /// resets the existing object in place.
    /// </summary>
    public Creature[] Creatures;

    /// <summary>
    /// KillCreature writes this, and 0 means nothing to resurrect. ResurrectCreature and Carrion
    /// set it back to 0 once used, so each kill can be consumed only once.
    /// </summary>
    public int[] KilledCreatureIDs;


    /// <summary>
    /// Checks the slot against all three arrays, so an index error can't occur even if their
    /// inspector lengths differ. Methods without this guard expect callers to pass a valid slot.
    /// </summary>
    private bool IsValidSlot(int slot)
    {
        return slot >= 0 && slot < Creatures.Length && slot < CreatureCardDisplays.Length && slot < KilledCreatureIDs.Length;
    }

    /// <summary>
    /// Chooses the route by what the display already holds. An empty display places the card. The
    /// same ID reinforces it, except ID 35. Anything else is sacrificed into the slot, merging
    /// stats. For example, with card 12 in the slot, playing 12 reinforces it and playing 13
    /// sacrifices. Playing 35 onto 35 also goes to SacrificeCreature, so the slot gets a fresh 35
    /// with half the old stats.
    /// </summary>
    [PunRPC]
    public void ApplyCreature(int id, int slot)
    {
        if (!IsValidSlot(slot)) return;
        if (CreatureCardDisplays[slot].Card.ID == 0)
        {
            //empty slot
            PlaceCreature(id, slot);
        }
        else if (CreatureCardDisplays[slot].Card.ID == id && id != 35)
        {
            //New: Added no reinforcement of ghoul logic bc its too clunky
            //same card
            ReinforceCreature(slot);
        }
        else
        {
            //new card
            SacrificeCreature(id, slot);
        }

    }

    /// <summary>
    /// Overwrites the slot with a fresh creature built from the database card. It does not go
    /// through KillCreature, so the previous occupant gets no death effects and no
    /// KilledCreatureIDs entry. MorphCreature relies on this to swap creatures directly.
    /// </summary>
    [PunRPC]
    public void PlaceCreature(int id, int slot)
    {
        if (!IsValidSlot(slot)) return;
        Card card = CardDatabase.GetCard(id);
        CreatureCardDisplays[slot].ChangeCard(card);
        CreatureCardDisplays[slot].Show();

        Creature creature = new Creature(card);
        Creatures[slot] = creature;
        CreatureCardDisplays[slot].UpdateCreatureStats(creature);

        // Enter effects run after the new creature is stored, so cases that touch Creatures[slot],
        // such as 11 to 13 clearing summoning sickness, act on the new creature.
        OnCreatureEnterEffects(id, slot);
    }

    /// <summary>
    /// Shows the skill card first. The CheckForDeadCreature coroutines started here wait until that
    /// panel stops displaying, so any kill happens after the player has seen the card. IDs with
    /// empty cases only show the card.
    /// </summary>
    [PunRPC]
    public void ApplySkillEffect(int id, int slot)
    {
        if (!IsValidSlot(slot)) return;
        GameManager.Instance.BigCardPanel.DisplayBigCard(id);
        switch (id)
        {
            case 1001:
                //decay
                ChangeCreatureHealth(slot, -3);
                StartCoroutine(CheckForDeadCreature(slot, false));
                break;
            case 1002:
                //mind control
                MindControlCreature(slot);
                break;
            case 1003:
                //caustic growth
                break;
            case 1004:
                //enrage
                ChangeCreatureDamage(slot, 3);
                break;
            case 1005:
                //fatal decay
                //becaause killing a summoning demon currently stops its enter effect rewards
                ChangeCreatureHealth(slot, -Creatures[slot].CurrentHealth);
                StartCoroutine(CheckForDeadCreature(slot, false));
                break;
            case 1006:
                //fortify
                ChangeCreatureHealth(slot, 3, true);
                break;
            case 1007:
                //napalm
                break;
            case 1008:
                //resurrect
                if (GameManager.Instance.MyTurn)
                {
                    GameManager.Instance.photonView.RPC("AddCardToCurrentPlayerDeck", RpcTarget.All, Creatures[slot].ID);
                }
                break;
            case 1009:
                //reproduce
                break;
            case 1010:
                //revitalize
                DisableCreature(slot, false);
                ChangeCreatureHealth(slot, 5);
                break;
            case 1011:
                //invert
                InvertCreatureStats(slot);
                // Health after inverting equals the old damage, so a creature with 0 damage drops
                // to 0 and dies here, with the reward allowed.
                StartCoroutine(CheckForDeadCreature(slot));
                break;
            case 1012:
                //multiply
                GameManager.Instance.CurrentPlayerCreatureSlots.FillEmptySlotsWithCreature(Creatures[slot]);
                break;
            case 1013:
                //detonate
                break;
            case 1014:
                //amass
                ReinforceCreature(slot);
                break;
            case 1015:
                //transorder
                break;
            case 1016:
                //tranchaos
                break;
            case 1017:
                //reorder
                break;
            case 1018:
                //morph
                if (GameManager.Instance.MyTurn)
                {
                    MorphCreature(slot, Rarity.Common);
                }
                break;
            case 1019:
                //obelisk 
                break;
            case 1020:
                //pacify
                DisableCreature(slot, true);
                break;
            case 1021:
                //inferno
                break;
            case 1022:
                //draining aura
                break;
            case 1023:
                //carrion
                Carrion(slot);
                break;
            case 1024:
                //re-enable and remove summoning sickness
                DisableCreature(slot, false);
                Creatures[slot].SummoningSickness = false;
                break;
        }
    }

    /// <summary>
    /// Keyed by the card just placed, and it fires even if the creature is disabled, unlike
    /// reinforce effects. Effects on OpposingSlots hit the same slot index, so slot i faces
    /// opposing slot i.
    /// </summary>
    [PunRPC]
    public void OnCreatureEnterEffects(int id, int slot)
    {
        if (!IsValidSlot(slot)) return;
        switch (id)
        {
            //The fundamental problem with all of them is that the client that calls the card enter effect will only disable the
            //creature in its CreatureSlots, which will be mirrored to the other client in CardDisplayParent so the other client
            //will see the creature disabled but will think its fine, bc it could actually have the ability on
            //the issue: need a way to sync this stuff of creatures immediately after a place

            case 6:
                //disabler salmander
                OpposingSlots.DisableCreature(slot, true);
                break;
            case 7:
                //disabler salmander
                for (int i = 0; i < Creatures.Length; i++)
                {
                    OpposingSlots.DisableCreature(i, true);
                }
                break;
            case 11:
            case 12:
            case 13:
                //reset summoning sickness
                Creatures[slot].SummoningSickness = false;
                break;
            case 27:
                //decrease damage for single of other
                OpposingSlots.ChangeCreatureDamage(slot, -1);
                break;
            case 28:
                //decrease damage for all of other
                for (int i = 0; i < Creatures.Length; i++)
                {
                    OpposingSlots.ChangeCreatureDamage(i, -1);
                }
                break;
            case 29:
                // Loops over every slot, empty ones included. ChangeCreatureDamage floors at 0, so
                // facing creatures with 0 damage stay at 0.
                for (int i = 0; i < Creatures.Length; i++)
                {
                    //switch for single slot
                    ChangeCreatureDamage(i, 1);
                    OpposingSlots.ChangeCreatureDamage(i, -1);
                }
                break;
            case 30:
                //resurrect neighbours
                foreach (int s in NeighbouringSlots(slot))
                {
                    ResurrectCreature(s);
                }
                break;

        }
    }

    //The thing to remember with reinforced creatures is that the on place effects always trigger, but the on
    //fight and endturn effects do not trigger when reinforced ie an on place effect that modifies the on fight
    //or endturn value would not be able to
    public void OnCreatureReinforceEffects(int id, int slot)
    {
        if (Creatures[slot].Disabled) return;

        switch (id)
        {

            case 6:
                //disabler salmander
                OpposingSlots.DisableCreature(slot, true);
                break;

            case 7:
                //disabler salmander
                for (int i = 0; i < Creatures.Length; i++)
                {
                    OpposingSlots.DisableCreature(i, true);
                }
                break;
            case 27:
                //decrease damage for single of other
                OpposingSlots.ChangeCreatureDamage(slot, -1);
                break;
            case 28:
                //decrease damage for all of other
                for (int i = 0; i < Creatures.Length; i++)
                {
                    OpposingSlots.ChangeCreatureDamage(i, -1);
                }
                break;
            case 29:
                for (int i = 0; i < Creatures.Length; i++)
                {
                    //switch for single slot
                    ChangeCreatureDamage(i, 1);
                    OpposingSlots.ChangeCreatureDamage(i, -1);
                }
                break;
            case 30:
                //resurrect neighbours
                foreach (int s in NeighbouringSlots(slot))
                {
                    ResurrectCreature(s);
                }
                break;

        }
    }

    /// <summary>
    /// Runs for one facing pair of slots before a fight. It handles this row's creature and then
    /// the facing one, each only if enabled. Empowered IDs 15 to 17 add 1, 2 or 3 damage every
    /// fight, and the gains add up: a 16 with 4 damage goes to 6, then 8.
    /// </summary>
    [PunRPC]
    public void OnFightEffects(int slot)
    {
        if (!IsValidSlot(slot)) return;
        //All this is executed just before fight!
        if (!Creatures[slot].Disabled)
        {
            switch (Creatures[slot].ID)
            {
                case 9:
                    //Duplicator
                    if (GameManager.Instance.PlayerTurn == PlayerTurn.MasterTurn)
                    {
                        GameManager.Instance.RemoveCardFromOtherDeck(OpposingSlots.Creatures[slot].ID);
                    }
                    else
                    {
                        GameManager.Instance.RemoveCardFromMasterDeck(OpposingSlots.Creatures[slot].ID);
                    }
                    break;

                //empowered creatures
                case 15:
                    ChangeCreatureDamage(slot, 1);
                    break;
                case 16:
                    ChangeCreatureDamage(slot, 2);
                    break;
                case 17:
                    ChangeCreatureDamage(slot, 3);
                    break;
            }
        }

        if (!OpposingSlots.Creatures[slot].Disabled)
        {
            switch (OpposingSlots.Creatures[slot].ID)
            {
                case 9:
                    //Duplicator
                    if (GameManager.Instance.PlayerTurn == PlayerTurn.MasterTurn)
                    {
                        GameManager.Instance.RemoveCardFromMasterDeck(Creatures[slot].ID);
                    }
                    else
                    {
                        GameManager.Instance.RemoveCardFromOtherDeck(Creatures[slot].ID);
                    }
                    break;

                //empowered creatures
                case 15:
                    OpposingSlots.ChangeCreatureDamage(slot, 1);
                    break;
                case 16:
                    OpposingSlots.ChangeCreatureDamage(slot, 2);
                    break;
                case 17:
                    OpposingSlots.ChangeCreatureDamage(slot, 3);
                    break;
            }
        }

    }

    /// <summary>
    /// Checks every slot in this row and skips disabled creatures. The health condition is true
    /// exactly when it is the master's turn, seen from either client. So corpser (4) and bloat (5)
    /// heal whichever player's turn it is by 2, not a fixed owner.
    /// </summary>
    [PunRPC]
    public void OnEndTurnEffects()
    {
        for (int slot = 0; slot < Creatures.Length; slot++)
        {
            if (!Creatures[slot].Disabled)
            {
                int id = Creatures[slot].ID;
                switch (id)
                {
                    case 4:
                        //corpser no effect if reinforced
                        if ((PhotonNetwork.IsMasterClient && GameManager.Instance.MyTurn) || (!PhotonNetwork.IsMasterClient && !GameManager.Instance.MyTurn))
                        {
                            GameManager.Instance.ChangeMasterHealth(2);
                        }
                        else
                        {
                            GameManager.Instance.ChangeOtherHealth(2);
                        }
                        break;

                    case 5:
                        //bloat

                        if ((PhotonNetwork.IsMasterClient && GameManager.Instance.MyTurn) || (!PhotonNetwork.IsMasterClient && !GameManager.Instance.MyTurn))
                        {
                            GameManager.Instance.ChangeMasterHealth(2);
                        }
                        else
                        {
                            GameManager.Instance.ChangeOtherHealth(2);
                        }

                        // Bloat also heals every other slot in this row by 2, capped at MaxHealth.
                        // Empty slots are included.
                        for (int i = 0; i < Creatures.Length; i++)
                        {
                            if (i == slot) continue;
                            ChangeCreatureHealth(i, 2);
                        }

                        break;
                }
            }
        }
    }

    /// <summary>
    /// KillCreature calls this only for enabled creatures and passes the ID it captured before the
    /// slot was reset.
    /// </summary>
    [PunRPC]
    public void OnCreatureDeathEffects(int id, int slot)
    {
        if (!IsValidSlot(slot)) return;
        switch (id)
        {
            case 10:
                //Destabilizer
                if (OpposingSlots.Creatures[slot].CurrentHealth > 0)
                {
                    OpposingSlots.ChangeCreatureHealth(slot, -OpposingSlots.Creatures[slot].CurrentHealth);
                    OpposingSlots.StartCoroutine(OpposingSlots.CheckForDeadCreature(slot));
                }
                break;
            case 14:
                //requital stone
                foreach (int ns in NeighbouringSlots(slot))
                {
                    ReinforceCreature(ns);
                }
                break;
            case 26:
                //sacrificial pit
                if (GameManager.Instance.MyTurn)
                {
                    if ((PhotonNetwork.IsMasterClient && this == GameManager.Instance.UpperCreatureSlots) || (!PhotonNetwork.IsMasterClient && this == GameManager.Instance.LowerCreatureSlots))
                    {
                        if (GameManager.Instance.OtherDeck.NumberOfRarity(Rarity.Common) > 0)
                        {
                            GameManager.Instance.photonView.RPC("RemoveCardFromOtherDeck", RpcTarget.All, GameManager.Instance.OtherDeck.GetRandomCard(Rarity.Common).ID);
                        }

                    }
                    else
                    {
                        if (GameManager.Instance.MasterDeck.NumberOfRarity(Rarity.Common) > 0)
                        {
                            GameManager.Instance.photonView.RPC("RemoveCardFromMasterDeck", RpcTarget.All, GameManager.Instance.MasterDeck.GetRandomCard(Rarity.Common).ID);
                        }
                    }
                }

                break;


        }

    }
    /// <summary>
    /// Without ignoremaxhealth, health is clamped to 0..MaxHealth: 4/6 plus 5 gives 6. With it,
    /// only the floor of 0 applies: 4 plus 5 gives 9, and MaxHealth is unchanged. It never kills a
    /// creature; callers start CheckForDeadCreature separately.
    /// </summary>
    [PunRPC]
    public void ChangeCreatureHealth(int slot, int amount, bool ignoremaxhealth = false)
    {
        if (!IsValidSlot(slot)) return;
        if (!ignoremaxhealth)
        {
            Creatures[slot].CurrentHealth = Mathf.Clamp(Creatures[slot].CurrentHealth + amount, 0, Creatures[slot].MaxHealth);
        }
        else
        {
            Creatures[slot].CurrentHealth = Mathf.Max(Creatures[slot].CurrentHealth + amount, 0);
        }
        CreatureCardDisplays[slot].UpdateCreatureStats(Creatures[slot]);
    }

    /// <summary>
    /// Damage is floored at 0 with no upper bound, so 1 minus 2 gives 0.
    /// </summary>
    [PunRPC]
    public void ChangeCreatureDamage(int slot, int amount)
    {
        if (!IsValidSlot(slot)) return;
        Creatures[slot].CurrentDamage = Mathf.Max(Creatures[slot].CurrentDamage + amount, 0);
        CreatureCardDisplays[slot].UpdateCreatureStats(Creatures[slot]);

    }

    /// <summary>
    /// Changes Creatures[slot] in place and reads every value from a copy made first, so no line
    /// sees a half-swapped value. For example, base 2 damage and 3 health, MaxHealth 6, current 2
    /// damage and 5 health become current 5 damage and 2 health, base 3 damage and 2 health,
    /// MaxHealth 2*(6/3)=4. The ratio uses integer division, so MaxHealth 7 over base 3 scales by
    /// 2.
    /// </summary>
    public void InvertCreatureStats(int slot)
    {

        Creature temp = new Creature(Creatures[slot]);
        Creature inverted = Creatures[slot];
        inverted.BaseDamage = temp.BaseHealth;
        inverted.CurrentHealth = temp.CurrentDamage;
        inverted.CurrentDamage = temp.CurrentHealth;
        inverted.MaxHealth = temp.BaseDamage * (temp.MaxHealth / temp.BaseHealth);
        inverted.BaseHealth = temp.BaseDamage;

        CreatureCardDisplays[slot].UpdateCreatureStats(inverted);

    }

    /// <summary>
    /// The ID is read before the display is blanked and the creature reset. Death effects run
    /// before ResetCreature and only for enabled creatures. The recorded ID later lets
    /// ResurrectCreature and Carrion use this slot, and Carrion also relies on the hidden display.
    /// </summary>
    [PunRPC]
    public void KillCreature(int slot)
    {
        if (!IsValidSlot(slot)) return;
        int id = Creatures[slot].ID;
        CreatureCardDisplays[slot].Card = new Card();
        CreatureCardDisplays[slot].Hide();

        if (!Creatures[slot].Disabled)
        {
            OnCreatureDeathEffects(id, slot);
        }

        Creatures[slot].ResetCreature();
        KilledCreatureIDs[slot] = id;
    }

    /// <summary>
    /// An enabled 35 is sacrificed into itself, gaining half its old stats and triggering enter
    /// effects and FeedGhouls. A disabled 35 is reinforced normally, and the reinforce effects then
    /// return early because it is disabled.
    /// </summary>
    public void ReinforceCreature(int slot)
    {
        if (Creatures[slot].ID == 35 && !Creatures[slot].Disabled)
        {
            //reinforce ghoul, turn into a new ghoul instead
            SacrificeCreature(35, slot);
            return;
        }
        Creatures[slot].Reinforce();
        CreatureCardDisplays[slot].UpdateCreatureStats(Creatures[slot]);
        OnCreatureReinforceEffects(Creatures[slot].ID, slot);
    }

    /// <summary>
    /// The new card absorbs the old creature's stats. An enabled 31, 32 or 33 passes on its full
    /// current damage and health. Anything else passes on half, truncated by the int cast. For
    /// example, with old stats 5 damage and 3 health, the new creature gains 2 damage and 1 health,
    /// and MaxHealth rises by that same 1. The old creature gets no death effects and no
    /// KilledCreatureIDs entry.
    /// </summary>
    public void SacrificeCreature(int id, int slot)
    {
        Card card = CardDatabase.GetCard(id);
        CreatureCardDisplays[slot].ChangeCard(card);
        CreatureCardDisplays[slot].Show();
        Creature creature = new Creature(card);

        if (!Creatures[slot].Disabled && (Creatures[slot].ID == 31 || Creatures[slot].ID == 32 || Creatures[slot].ID == 33))
        {
            //creatures that gain full stats, ie gilded gargoyles, ascendant soldiers are a priority to remove
            creature.CurrentDamage += Creatures[slot].CurrentDamage;
            creature.MaxHealth += Creatures[slot].CurrentHealth;
            creature.CurrentHealth += Creatures[slot].CurrentHealth;
        }
        else
        {
            //gain parts (halved)stats of both
            creature.CurrentDamage += (int)(0.5f * Creatures[slot].CurrentDamage);

            //the proper way would be to use current and base healh from Creature, but thats too complicated (x/2x creature)
            creature.MaxHealth += (int)(0.5f * Creatures[slot].CurrentHealth);

            creature.CurrentHealth += (int)(0.5f * Creatures[slot].CurrentHealth);
        }


        Creatures[slot] = creature;
        CreatureCardDisplays[slot].UpdateCreatureStats(creature);
        OnCreatureEnterEffects(id, slot);
        // Every sacrifice feeds enabled ID 34 creatures on both rows.
        FeedGhouls();


    }

    /// <summary>
    /// Disabled creatures skip reinforce, fight, end-turn and death effects, and
    /// ActionBoostingCreatures and DrawLoweringCreatures don't count them.
    /// </summary>
    public void DisableCreature(int slot, bool disable)
    {
        Creatures[slot].Disabled = disable;
        CreatureCardDisplays[slot].UpdateCreatureStats(Creatures[slot]);
    }

    [PunRPC]
    public void AttackAnimation(int slot)
    {
        if (!IsValidSlot(slot)) return;
        // Moves this slot's display to the facing slot's display position and back.
        CreatureCardDisplays[slot].MoveToPositionAndReturn(OpposingSlots.CreatureCardDisplays[slot].transform.position, 1f);
    }

    public void SetRenderOrder(bool renderabove)
    {
        // A later sibling renders above an earlier one. Moving this row to one past the opposing
        // row's index puts it after that row; moving it to the opposing row's index puts it before.
        if (this.transform.GetSiblingIndex() < OpposingSlots.transform.GetSiblingIndex() && renderabove) this.transform.SetSiblingIndex(OpposingSlots.transform.GetSiblingIndex() + 1);
        if (this.transform.GetSiblingIndex() > OpposingSlots.transform.GetSiblingIndex() && !renderabove) this.transform.SetSiblingIndex(OpposingSlots.transform.GetSiblingIndex());
    }

    /// <summary>
    /// Worked out fresh on each access: any instance that is not LowerCreatureSlots is treated as
    /// the upper row.
    /// </summary>
    public CreatureSlots OpposingSlots
    {
        get
        {
            if (this == GameManager.Instance.LowerCreatureSlots)
            {
                return GameManager.Instance.UpperCreatureSlots;
            }
            else
            {
                return GameManager.Instance.LowerCreatureSlots;
            }
        }
    }
    /// <summary>
    /// A creature above 0 health is left alone, so callers can start this without checking first.
    /// The rarity must be read before KillCreature replaces the card with a blank one. With the
    /// reward on, one player's card selection starts by that rarity. Once neither player is
    /// selecting, the game returns to PlayerTurn and the action texts refresh.
    /// </summary>
    public IEnumerator CheckForDeadCreature(int slot, bool allowreward = true)
    {
        yield return new WaitUntil(() => !GameManager.Instance.BigCardPanel.Displaying);
        if (Creatures[slot].CurrentHealth <= 0)
        {
            Rarity rarity = this.CreatureCardDisplays[slot].Card.Rarity;
            KillCreature(slot);
            if (allowreward)
            {
                if ((PhotonNetwork.IsMasterClient && this == GameManager.Instance.UpperCreatureSlots) || (!PhotonNetwork.IsMasterClient && this == GameManager.Instance.LowerCreatureSlots))
                {
                    GameManager.Instance.MasterCardSelect(true, (int)rarity);
                }
                else
                {

                    GameManager.Instance.OtherCardSelect(true, (int)rarity);

                }
                yield return new WaitUntil(() => !GameManager.Instance.MasterSelectingCards && !GameManager.Instance.OtherSelectingCards);
                GameManager.Instance.GameState = GameState.PlayerTurn;
                GameManager.Instance.UpdateActionsTexts();
            }

        }
    }

    /// <summary>
    /// The card and a copy of the creature move to the facing slot with the same index, overwriting
    /// what was there without death effects, and the copy gets summoning sickness. This slot is
    /// cleared like a kill but records no KilledCreatureIDs entry, so it can't be resurrected here.
    /// </summary>
    public void MindControlCreature(int slot)
    {

        //ez, pop from here to other nice and easy

        OpposingSlots.CreatureCardDisplays[slot].ChangeCard(CreatureCardDisplays[slot].Card);
        OpposingSlots.CreatureCardDisplays[slot].Show();
        OpposingSlots.Creatures[slot] = new Creature(Creatures[slot]);
        OpposingSlots.Creatures[slot].SummoningSickness = true;
        OpposingSlots.CreatureCardDisplays[slot].UpdateCreatureStats(OpposingSlots.Creatures[slot]);

        CreatureCardDisplays[slot].Card = new Card();
        CreatureCardDisplays[slot].Hide();
        Creatures[slot].ResetCreature();
    }

    /// <summary>
    /// Every slot with ID 0 gets its own copy, set to disabled with 1 health and 1 MaxHealth. The
    /// display is refreshed again after the health change.
    /// </summary>
    public void FillEmptySlotsWithCreature(Creature creature)
    {
        for (int i = 0; i < Creatures.Length; i++)
        {
            if (Creatures[i].ID == 0)
            {
                Creatures[i] = new Creature(creature);
                DisableCreature(i, true);
                Creatures[i].CurrentHealth = 1;
                Creatures[i].MaxHealth = 1;
                CreatureCardDisplays[i].ChangeCard(CardDatabase.GetCard(creature.ID));
                CreatureCardDisplays[i].UpdateCreatureStats(Creatures[i]);
                CreatureCardDisplays[i].Show();
            }
        }
    }

    /// <summary>
    /// Disables slot i on both rows, using this row's length for the facing row as well.
    /// </summary>
    public void DisableAllCreatures()
    {
        for (int i = 0; i < Creatures.Length; i++)
        {
            DisableCreature(i, true);
            OpposingSlots.DisableCreature(i, true);
        }
    }

    /// <summary>
    /// Passing 0 returns true whenever any slot is empty.
    /// </summary>
    public bool ContainsCreatureWithID(int id)
    {
        foreach (Creature c in Creatures)
        {
            if (c.ID == id) return true;
        }
        return false;
    }

    /// <summary>
    /// A new list is built on each access. Empty slots contribute their blank card, so list index
    /// matches slot index.
    /// </summary>
    public List<Card> CreatureCards
    {
        get
        {
            List<Card> cards = new List<Card>();
            foreach (CardDisplay cardDisplay in CreatureCardDisplays)
            {
                cards.Add(cardDisplay.Card);
            }
            return cards;
        }
    }

    /// <summary>
    /// Counts enabled creatures with ID 21, 22 or 23. For example, two 21s plus a disabled 23 gives
    /// 2.
    /// </summary>
    public int ActionBoostingCreatures
    {
        get
        {

            int RelevantCreatures = 0;
            foreach (Creature creature in Creatures)
            {
                if (!creature.Disabled)
                {
                    if (creature.ID == 21 || creature.ID == 22 || creature.ID == 23)
                    {
                        RelevantCreatures++;
                    }
                }
            }
            return RelevantCreatures;

        }
    }

    /// <summary>
    /// Counts enabled creatures with ID 24 or 25, the same way as ActionBoostingCreatures.
    /// </summary>
    public int DrawLoweringCreatures
    {
        get
        {

            int RelevantCreatures = 0;
            foreach (Creature creature in Creatures)
            {
                if (!creature.Disabled)
                {
                    if (creature.ID == 24 || creature.ID == 25)
                    {
                        RelevantCreatures++;
                    }
                }
            }
            return RelevantCreatures;

        }
    }
    /// <summary>
    /// Returns the indices in this row at distance 1 from slot: in five slots, slot 0 gives [1] and
    /// slot 2 gives [1, 3].
    /// </summary>
    public List<int> NeighbouringSlots(int slot)
    {
        List<int> neighbours = new List<int>();
        for (int i = 0; i < Creatures.Length; i++)
        {
            if (Mathf.Abs(i - slot) == 1) neighbours.Add(i);
        }
        return neighbours;
    }

    /// <summary>
    /// Lists slots that are empty now and have a recorded kill, the same test ResurrectCreature
    /// applies.
    /// </summary>
    public List<int> ResurrectableCreatureSlots
    {
        get
        {
            List<int> slots = new List<int>();
            for (int i = 0; i < Creatures.Length; i++)
            {
                if (Creatures[i].ID == 0 && KilledCreatureIDs[i] != 0)
                {
                    slots.Add(i);
                }
            }
            return slots;
        }
    }

    /// <summary>
    /// Because the slot is empty, ApplyCreature places the recorded ID and runs its enter effects.
    /// The record is then cleared, so a slot can be resurrected only once per kill.
    /// </summary>
    [PunRPC]
    public void ResurrectCreature(int slot)
    {
        if (!IsValidSlot(slot)) return;
        if (Creatures[slot].ID == 0 && KilledCreatureIDs[slot] != 0)
        {
            ApplyCreature(KilledCreatureIDs[slot], slot);
            KilledCreatureIDs[slot] = 0;
        }
    }

    public void ResurrectAllCreatures()
    {
        // Tries each slot in order; slots failing the empty-with-record test are skipped.
        for (int i = 0; i < Creatures.Length; i++)
        {
            ResurrectCreature(i);
        }
    }

    /// <summary>
    /// Empty slots are left alone, and Rarity.All picks from every creature. The ID is chosen once
    /// here and sent through the facing row's PhotonView to the other clients, so they place the
    /// same creature instead of drawing their own.
    /// </summary>
    public void MorphCreature(int slot, Rarity rarity)
    {
        if (Creatures[slot].ID == 0) return;

        int id;
        if (rarity != Rarity.All)
        {
            id = CardDatabase.CompleteCardList.GetRandomCard(CardType.Creature, rarity).ID;
        }
        else
        {
            id = CardDatabase.CompleteCardList.GetRandomCard(CardType.Creature).ID;
        }
        PlaceCreature(id, slot);
        OpposingSlots.photonView.RPC("PlaceCreature", RpcTarget.Others, id, slot);
    }

    /// <summary>
    /// Each enabled ID 34 on either row gains 1 health past MaxHealth and 1 damage per call, and
    /// SacrificeCreature calls this on every sacrifice.
    /// </summary>
    public void FeedGhouls()
    {
        for (int i = 0; i < Creatures.Length; i++)
        {
            if (Creatures[i].ID == 34 && !Creatures[i].Disabled)
            {
                ChangeCreatureHealth(i, 1, true);
                ChangeCreatureDamage(i, 1);
            }
            if (OpposingSlots.Creatures[i].ID == 34 && !OpposingSlots.Creatures[i].Disabled)
            {
                OpposingSlots.ChangeCreatureHealth(i, 1, true);
                OpposingSlots.ChangeCreatureDamage(i, 1);
            }
        }
    }

    /// <summary>
    /// Each slot loses 3 health per reinforcement: 2 reinforcements means minus 6. Slots with none
    /// lose nothing but are still checked for death, without a reward.
    /// </summary>
    public void Decimate()
    {
        for (int i = 0; i < Creatures.Length; i++)
        {
            ChangeCreatureHealth(i, -3 * Creatures[i].Reinforcements);
            StartCoroutine(CheckForDeadCreature(i, false));
        }
    }
    /// <summary>
    /// Every other slot with a recorded kill and a hidden display feeds this slot the killed card's
    /// base damage and base health, allowed past MaxHealth, and the record is then cleared so it
    /// can't be eaten or resurrected again. For example, killed 2/3 and 1/4 creatures add 3 damage
    /// and 7 health.
    /// </summary>
    public void Carrion(int slot)
    {
        for (int i = 0; i < Creatures.Length; i++)
        {
            if (i != slot && this.KilledCreatureIDs[i] != 0 && this.CreatureCardDisplays[i].Hidden) //a hidden creature display means it was killed
            {
                Creature c = new Creature(CardDatabase.GetCard(KilledCreatureIDs[i]));
                ChangeCreatureDamage(slot, c.BaseDamage);
                ChangeCreatureHealth(slot, c.BaseHealth, true);
                KilledCreatureIDs[i] = 0;

            }
        }
    }
}
