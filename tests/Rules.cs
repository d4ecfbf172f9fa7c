// The rules the jobs rest on, on the game room built in the tests' own process: the local player
// is on turn, its row is LowerCreatureSlots and its deck OtherDeck.
using Xunit;

/// <summary>
/// Each test builds either standalone Creature and Cardlist objects or a fresh room through
/// Board.Load, whose scene load replaces the previous test's room.
/// </summary>
public class Rules
{
    /// <summary>
    /// Packs the three stats into one tuple so a single Assert.Equal can check them.
    /// </summary>
    static (int damage, int health, int max) Stats(Creature c) => (c.CurrentDamage, c.CurrentHealth, c.MaxHealth);

    [Fact]
    public void ReinforceAddsBaseStatsDoubledFor18To20UnlessDisabled()
    {
        var corpser = new Creature(CardDatabase.GetCard(4)) { CurrentHealth = 1 };
        corpser.Reinforce();
        // Card 4 is 1/3. With its health set to 1, one Reinforce adds the base once: damage 1 + 1
        // = 2, health 1 + 3 = 4, max 3 + 3 = 6.
        Assert.Equal((2, 4, 6, 1), (corpser.CurrentDamage, corpser.CurrentHealth, corpser.MaxHealth, corpser.Reinforcements));
        var swarmling = new Creature(CardDatabase.GetCard(18));
        swarmling.Reinforce();
        // Card 18 gains twice its base of 1/1: 1 + 2 × 1 = 3 for each stat.
        Assert.Equal((3, 3, 3), Stats(swarmling));
        swarmling.Disabled = true;
        swarmling.Reinforce();
        // Once disabled, it gains its base only once, going from 3 to 4.
        Assert.Equal((4, 4, 4), Stats(swarmling));
    }

    [Fact]
    public void RarityRollsFollowTheSeed()
    {
        // 300 rolls per seed gather the set of rarities that seed can produce.
        HashSet<Rarity> Rolls(Rarity seed) => Enumerable.Range(0, 300).Select(_ => Cardlist.CalculateRarity(seed)).ToHashSet();
        // A Draft seed only ever gives Common, an All seed only Rare, and each seed in between
        // spans its neighbouring rarities.
        Assert.Equal(new[] { Rarity.Common }, Rolls(Rarity.Draft));
        Assert.Equal(new[] { Rarity.Common, Rarity.Uncommon }, Rolls(Rarity.Common).Order());
        Assert.Equal(new[] { Rarity.Common, Rarity.Uncommon, Rarity.Rare }, Rolls(Rarity.Uncommon).Order());
        Assert.Equal(new[] { Rarity.Uncommon, Rarity.Rare }, Rolls(Rarity.Rare).Order());
        Assert.Equal(new[] { Rarity.Rare }, Rolls(Rarity.All));
    }

    [Fact]
    public void DrawsNeverRepeatAndFailPastThePool()
    {
        var skills = new Cardlist(CardDatabase.CompleteCardList.GetCards(CardType.Skill));
        // The pool holds 25 skills, so drawing 26 must throw.
        Assert.Throws<ArgumentOutOfRangeException>(() => skills.GetRandomCards(26));
        var rares = skills.GetCards(Rarity.Rare);
        // Cards are drawn from the rares pool passed in, which loses each drawn card: three rares
        // remain, and picked[0] is no longer among them.
        var picked = skills.GetRandomCards(2, rares);
        Assert.Equal(3, rares.Count);
        Assert.All(picked, c => Assert.Contains(c, skills.Cards));
        Assert.DoesNotContain(picked[0], rares);
        var offer = skills.GetRandomSeededCards(3, Rarity.Draft, CardType.Skill);
        // A Draft seed gives three distinct common skills.
        Assert.Equal(3, offer.Select(c => c.ID).Distinct().Count(c => CardDatabase.GetCard(c).Rarity == Rarity.Common));
        // An empty list throws, while an empty pool passed in gives null instead.
        Assert.Throws<ArgumentOutOfRangeException>(() => new Cardlist().GetRandomCard());
        Assert.Null(skills.GetRandomCard(new List<Card>()));
    }

    [Fact]
    public void ApplyCreaturePlacesReinforcesOrSacrifices()
    {
        var row = Board.Load().LowerCreatureSlots;
        row.ApplyCreature(4, 0);
        // A newly placed creature has summoning sickness.
        Assert.True(row.Creatures[0].SummoningSickness);
        row.ApplyCreature(4, 0);
        // The same ID placed again reinforces it: 1/3 becomes 2/6 with max 6.
        Assert.Equal((2, 6, 6), Stats(row.Creatures[0]));
        row.ApplyCreature(12, 0);
        // A different ID placed on an occupied slot takes the slot as card 12 at 4/5/5, the same
        // result slot 1 gets below over card 31.
        Assert.Equal((12, 4, 5, 5), (row.Creatures[0].ID, row.Creatures[0].CurrentDamage, row.Creatures[0].CurrentHealth, row.Creatures[0].MaxHealth));
        row.ApplyCreature(31, 1);
        row.ApplyCreature(12, 1);
        Assert.Equal((4, 5, 5), Stats(row.Creatures[1]));
        row.ApplyCreature(31, 2);
        row.DisableCreature(2, true);
        row.ApplyCreature(12, 2);
        // Over a disabled creature the result is 3/3/3 instead of 4/5/5, shown on screen as
        // "Raider Scout 3/3".
        Assert.Equal((3, 3, 3), Stats(row.Creatures[2]));
        Assert.Equal("LowerSlot3: Raider Scout 3/3", Screen.Render().Split('\n').First(l => l.StartsWith("LowerSlot3")).Split(" - ")[0]);
    }

    [Fact]
    public void GhoulsAreReplacedNotReinforcedAndFeedOnSacrifices()
    {
        var game = Board.Load();
        var row = game.LowerCreatureSlots;
        row.ApplyCreature(4, 0);
        row.ApplyCreature(35, 0);
        // Card 35 placed on card 4 takes the slot at 3/4/4.
        Assert.Equal((3, 4, 4), Stats(row.Creatures[0]));
        game.UpperCreatureSlots.ApplyCreature(34, 1);
        row.ApplyCreature(35, 0);
        // With card 34 on the opposing row, a second 35 gives 4/5/5 and no reinforcement is
        // counted.
        Assert.Equal((4, 5, 5, 0), (row.Creatures[0].CurrentDamage, row.Creatures[0].CurrentHealth, row.Creatures[0].MaxHealth, row.Creatures[0].Reinforcements));
        row.ReinforceCreature(0);
        // An explicit reinforce then raises only the damage, from 4 to 5.
        Assert.Equal((5, 5, 5), Stats(row.Creatures[0]));
        Assert.Equal((4, 4, 2), Stats(game.UpperCreatureSlots.Creatures[1]));
    }

    [Fact]
    public void EnterAndReinforceEffectsActOnTheRows()
    {
        var game = Board.Load();
        var (row, up) = (game.LowerCreatureSlots, game.UpperCreatureSlots);
        up.ApplyCreature(12, 0);
        up.ApplyCreature(13, 1);
        up.ApplyCreature(17, 2);
        row.ApplyCreature(6, 0);
        // Card 6 entering disables the opposing creature in slot 0 but not the one in slot 1.
        Assert.Equal((true, false), (up.Creatures[0].Disabled, up.Creatures[1].Disabled));
        row.ApplyCreature(27, 1);
        // Card 27 entering sets the opposing creature in slot 1 to 3 damage.
        Assert.Equal(3, up.Creatures[1].CurrentDamage);
        row.ApplyCreature(29, 2);
        row.ApplyCreature(29, 2);
        // After card 29 enters twice, the rows read 4,4,6 damage on the player's side and 1,1,0 on
        // the opponent's.
        Assert.Equal(new[] { 4, 4, 6 }, row.Creatures.Select(c => c.CurrentDamage));
        Assert.Equal(new[] { 1, 1, 0 }, up.Creatures.Select(c => c.CurrentDamage));
        row.DisableCreature(1, true);
        row.ApplyCreature(27, 1);
        // A disabled 27 still gains from its reinforcement, reaching 6 damage, but its effect on
        // the opposing slot does not fire again, which stays at 1.
        Assert.Equal((6, 1), (row.Creatures[1].CurrentDamage, up.Creatures[1].CurrentDamage));

        game = Board.Load();
        (row, up) = (game.LowerCreatureSlots, game.UpperCreatureSlots);
        row.ApplyCreature(11, 0);
        // Card 11 enters without summoning sickness.
        Assert.False(row.Creatures[0].SummoningSickness);
        up.ApplyCreature(4, 1);
        row.ApplyCreature(7, 1);
        Assert.True(up.Creatures[1].Disabled);
        row.ApplyCreature(4, 2);
        row.KillCreature(0);
        row.KillCreature(2);
        row.ApplyCreature(30, 1);
        Assert.Equal(new[] { 11, 30, 4 }, row.Creatures.Select(c => c.ID));
        // Card 30 entering brings the killed creatures 11 and 4 back into their own slots and
        // clears the kill record.
        Assert.Equal(new[] { 0, 0, 0 }, row.KilledCreatureIDs);
    }

    [Fact]
    public void FightEffectsComeBeforeTheFight()
    {
        var game = Board.Load();
        var (row, up) = (game.LowerCreatureSlots, game.UpperCreatureSlots);
        row.ApplyCreature(15, 0);
        up.ApplyCreature(17, 0);
        row.OnFightEffects(0);
        // The fight effect of card 15 facing card 17 leaves 15 at 2 damage and 17 at 5.
        Assert.Equal((2, 5), (row.Creatures[0].CurrentDamage, up.Creatures[0].CurrentDamage));
        row.ApplyCreature(16, 1);
        row.DisableCreature(1, true);
        up.ApplyCreature(9, 1);
        row.ApplyCreature(9, 2);
        up.ApplyCreature(4, 2);
        game.MasterDeck.Cards.Add(CardDatabase.GetCard(4));
        game.OtherDeck.Cards.Add(CardDatabase.GetCard(16));
        row.OnFightEffects(1);
        row.OnFightEffects(2);
        // After the fight effects of slots 1 and 2, the disabled 16 has 1 damage and the card
        // added to each deck is gone.
        Assert.Equal((1, 0, 0), (row.Creatures[1].CurrentDamage, game.MasterDeck.Cards.Count, game.OtherDeck.Cards.Count));
    }

    [Fact]
    public void DeathEffectsAndTheKillersReward()
    {
        var game = Board.Load();
        var (row, up) = (game.LowerCreatureSlots, game.UpperCreatureSlots);
        row.ApplyCreature(4, 0);
        row.ApplyCreature(14, 1);
        row.ApplyCreature(26, 2);
        game.OtherDeck.Cards.AddRange(new[] { CardDatabase.GetCard(4), CardDatabase.GetCard(1002) });
        row.KillCreature(1);
        // When card 14 dies, the 4 in slot 0 grows to 2/6.
        Assert.Equal((2, 6), (row.Creatures[0].CurrentDamage, row.Creatures[0].CurrentHealth));
        row.KillCreature(2);
        // When card 26 dies, the local deck loses its 4 and keeps card 1002.
        Assert.Equal(new[] { 1002 }, game.OtherDeck.Cards.Select(c => c.ID));
        up.ApplyCreature(14, 1);
        up.ApplyCreature(4, 2);
        up.DisableCreature(1, true);
        up.KillCreature(1);
        // A disabled 14 dying gives the 4 beside it no reinforcement.
        Assert.Equal(0, up.Creatures[2].Reinforcements);
        up.ApplyCreature(10, 0);
        up.KillCreature(0);
        // When the upper row's card 10 dies, the local 4 in slot 0 dies as well. The reward goes
        // to the master, who owns the upper row, and puts the game into CardSelection.
        Board.Run(0.1f);
        Assert.Equal((0, 4), (row.Creatures[0].ID, row.KilledCreatureIDs[0]));
        Assert.True(game.MasterSelectingCards);
        Assert.Equal(GameState.CardSelection, game.GameState);
    }

    [Fact]
    public void EndTurnEffectsHealTheOwner()
    {
        var game = Board.Load();
        var row = game.LowerCreatureSlots;
        row.ApplyCreature(4, 0);
        row.ApplyCreature(5, 1);
        row.ApplyCreature(12, 2);
        row.ChangeCreatureHealth(0, -2);
        row.ChangeCreatureHealth(2, -1);
        row.OnEndTurnEffects();
        // The local player, whose health is OtherHealth, is healed from 30 to 34 while the master
        // stays at 30. Slot 0's creature goes back from 1 to 3, and slot 2's ends at 2.
        Assert.Equal((30, 34), (game.MasterHealth, game.OtherHealth));
        Assert.Equal(new[] { 3, 5, 2 }, row.Creatures.Select(c => c.CurrentHealth));
        row.DisableCreature(0, true);
        row.DisableCreature(1, true);
        row.OnEndTurnEffects();
        // With slots 0 and 1 disabled, a second end of turn heals no more: OtherHealth stays 34.
        Assert.Equal(34, game.OtherHealth);
    }

    [Fact]
    public void SkillsChangeTheStatsOfTheirTarget()
    {
        var game = Board.Load();
        var (row, up) = (game.LowerCreatureSlots, game.UpperCreatureSlots);
        row.ApplyCreature(13, 0);
        foreach (var skill in new[] { 1004, 1006, 1001, 1020 }) row.ApplySkillEffect(skill, 0);
        // The four skills leave card 13 at 7/4/4 and disabled.
        Assert.Equal((7, 4, 4, true), (row.Creatures[0].CurrentDamage, row.Creatures[0].CurrentHealth, row.Creatures[0].MaxHealth, row.Creatures[0].Disabled));
        row.ApplySkillEffect(1010, 0);
        row.ApplySkillEffect(1014, 0);
        // Skills 1010 and 1014 lift it to 11/8/8, enable it again and count one reinforcement.
        Assert.Equal((11, 8, 8, false, 1), (row.Creatures[0].CurrentDamage, row.Creatures[0].CurrentHealth, row.Creatures[0].MaxHealth, row.Creatures[0].Disabled, row.Creatures[0].Reinforcements));
        row.ApplyCreature(4, 1);
        row.DisableCreature(1, true);
        row.ApplySkillEffect(1024, 1);
        // Skill 1024 clears both the disabled flag and the summoning sickness.
        Assert.Equal((false, false), (row.Creatures[1].Disabled, row.Creatures[1].SummoningSickness));
        row.ApplySkillEffect(1011, 1);
        // Skill 1011 leaves the creature at 3/1/1.
        Assert.Equal((3, 1, 1), Stats(row.Creatures[1]));
        up.ApplyCreature(12, 2);
        up.ApplySkillEffect(1005, 2);
        Board.Run(0.5f);
        Assert.Equal(12, up.Creatures[2].ID);
        Board.Run(1);
        // Skill 1005 removes the target only after a delay: it is still there at 0.5 s and gone by
        // 1.5 s. The removal starts no card selection for either player.
        Assert.Equal((0, false, false), (up.Creatures[2].ID, game.MasterSelectingCards, game.OtherSelectingCards));
    }

    [Fact]
    public void SkillsMoveCopyAndReplaceCreatures()
    {
        var game = Board.Load();
        var (row, up) = (game.LowerCreatureSlots, game.UpperCreatureSlots);
        up.ApplyCreature(12, 0);
        up.ApplySkillEffect(1002, 0);
        // Skill 1002 moves the opponent's 12 into the local slot 0 with summoning sickness, and
        // empties and hides the opponent's slot.
        Assert.Equal((12, true, 0), (row.Creatures[0].ID, row.Creatures[0].SummoningSickness, up.Creatures[0].ID));
        Assert.True(up.CreatureCardDisplays[0].Hidden);
        row.ApplySkillEffect(1008, 0);
        // Skill 1008 puts a copy of the targeted 12 into the local deck, OtherDeck.
        Assert.True(game.OtherDeck.ContainsID(12));
        row.ApplySkillEffect(1012, 0);
        // Skill 1012 copies the creature into slot 2 as a disabled 3/1.
        Assert.Equal((12, 3, 1, true), (row.Creatures[2].ID, row.Creatures[2].CurrentDamage, row.Creatures[2].CurrentHealth, row.Creatures[2].Disabled));
        row.KillCreature(1);
        row.KillCreature(2);
        row.ApplySkillEffect(1023, 0);
        Assert.Equal((9, 6), (row.Creatures[0].CurrentDamage, row.Creatures[0].CurrentHealth));
        // After slots 1 and 2 are killed, skill 1023 raises slot 0 to 9/6 and leaves nothing to
        // resurrect.
        Assert.Empty(row.ResurrectableCreatureSlots);
        row.ApplySkillEffect(1018, 0);
        // Skill 1018 turns slot 0 into a common creature card.
        Assert.Equal((CardType.Creature, Rarity.Common), (CardDatabase.GetCard(row.Creatures[0].ID).CardType, CardDatabase.GetCard(row.Creatures[0].ID).Rarity));
    }

    [Fact]
    public void SkillsWithNoTargetAndOnHandCards()
    {
        var game = Board.Load();
        var (row, up) = (game.LowerCreatureSlots, game.UpperCreatureSlots);
        game.SkillEffect(1000);
        game.SkillEffect(1021);
        // Skill 1000 raises local health to 35 (30 + 5), and skill 1021 grants 2 bonus actions.
        Assert.Equal((35, 2), (game.OtherHealth, game.OtherBonusActions));
        game.LowerHand.SetCard(4, 0);
        game.LowerHand.SetCard(12, 1);
        game.OtherDeck.Cards.AddRange(new[] { 4, 4, 4, 4, 1007 }.Select(CardDatabase.GetCard));
        game.LowerHand.ApplySkillEffect(1003, 0);
        game.LowerHand.ApplySkillEffect(1009, 1);
        // Skill 1003 hides hand slot 0 and removes one of the four 4s from the deck, leaving 3.
        // Skill 1009 adds the 12 from hand slot 1 to the deck.
        Assert.Equal((true, 3, true), (game.LowerHand.CardDisplays[0].Hidden, game.OtherDeck.NumberOfID(4), game.OtherDeck.ContainsID(12)));
        game.SkillEffect(1007);
        game.SkillEffect(1007);
        // Skill 1007, cast twice, hides hand slot 1 and removes both the 12 and the 1007 from the
        // deck.
        Assert.Equal((true, false, false), (game.LowerHand.CardDisplays[1].Hidden, game.OtherDeck.ContainsID(12), game.OtherDeck.ContainsID(1007)));
        game.SkillEffect(1013);
        // Skill 1013 removes every common card from the deck.
        Assert.Equal(0, game.OtherDeck.NumberOfRarity(Rarity.Common));
        row.ApplyCreature(4, 0);
        row.ApplyCreature(4, 1);
        row.KillCreature(0);
        row.KillCreature(1);
        game.SkillEffect(1016);
        Assert.Single(row.ResurrectableCreatureSlots);
        game.SkillEffect(1017);
        // With both 4s dead, skill 1016 leaves a single resurrectable slot, and skill 1017 then
        // brings back both 4s in slots 0 and 1.
        Assert.Equal(new[] { 4, 4, 0 }, row.Creatures.Select(c => c.ID));
        up.ApplyCreature(4, 0);
        up.ApplyCreature(4, 0);
        up.ApplyCreature(4, 1);
        game.SkillEffect(1022);
        // The upper slot 0 was reinforced to 6 health, and skill 1022 leaves it and slot 1 at 3.
        Assert.Equal((3, 3), (up.Creatures[0].CurrentHealth, up.Creatures[1].CurrentHealth));
        game.SkillEffect(1015);
        // Skill 1015 disables every creature on both rows.
        Assert.All(row.Creatures.Concat(up.Creatures), c => Assert.True(c.Disabled));
        game.SkillEffect(1019);
        // Skill 1019 clears the upper slot 0's reinforcement and leaves upper slot 2 empty.
        Assert.Equal((0, 0), (up.Creatures[0].Reinforcements, up.Creatures[2].ID));
    }

    [Fact]
    public void TargetingLineLeavesCardsInHandWhereTheyWouldDoNothing()
    {
        var game = Board.Load();
        game.Actions = 3;
        // Hand slots 0 to 4 are filled with 35, 1016, 1013, 1002 and 1004.
        foreach (var (id, i) in new[] { 35, 1016, 1013, 1002, 1004 }.Select((id, i) => (id, i))) game.LowerHand.SetCard(id, i);
        game.LowerCreatureSlots.ApplyCreature(4, 0);
        game.UpperCreatureSlots.ApplyCreature(12, 0);
        Commands.Add("drag LowerHand1 LowerSlot2");
        Commands.Add("drag LowerHand2 LowerHand2");
        Commands.Add("drag LowerHand3 LowerHand3");
        Commands.Add("drag LowerHand4 UpperSlot1");
        Commands.Add("drag LowerHand5 LowerSlot3");
        Board.Run();
        Assert.All(game.LowerHand.CardDisplays, d => Assert.False(d.Hidden));
        // None of the five drags had any effect: all hand cards are still shown, no action is
        // spent, lower slot 1 is still empty and the upper 12 is untouched.
        Assert.Equal((3, 0, 12), (game.Actions, game.LowerCreatureSlots.Creatures[1].ID, game.UpperCreatureSlots.Creatures[0].ID));
        Commands.Add("drag LowerHand5 LowerSlot1");
        Board.Run();
        // The same 1004 dropped on the 4 in slot 0 does take effect: it costs an action, hides the
        // card and raises that creature's damage from 1 to 4.
        Assert.Equal((2, true, 4), (game.Actions, game.LowerHand.CardDisplays[4].Hidden, game.LowerCreatureSlots.Creatures[0].CurrentDamage));
    }

    [Fact]
    public void SkillKillRewardWaitsForTheSelectionOrItsSkip()
    {
        var game = Board.Load();
        var up = game.UpperCreatureSlots;
        up.ApplyCreature(4, 0);
        up.ChangeCreatureDamage(0, -1);
        up.ApplySkillEffect(1011, 0);
        Board.Run(1.2f);
        // The local skill's kill gives the reward to the local player, OtherSelectingCards, once
        // 1.2 s have passed for the delayed removal.
        Assert.Equal((0, true, GameState.CardSelection), (up.Creatures[0].ID, game.OtherSelectingCards, game.GameState));
        Assert.Contains("[SkipSelection]", Screen.Render());
        // A real offer is shown together with the skip button, with no empty pick slots.
        Assert.DoesNotContain("Pick1: (empty)", Screen.Render());
        Commands.Add("click SkipSelection");
        Board.Run(0.2f);
        Assert.Equal((false, GameState.PlayerTurn), (game.OtherSelectingCards, game.GameState));
        // Skipping ends the selection and returns the game to PlayerTurn with no offer on screen.
        Assert.DoesNotContain("Pick1", Screen.Render());
    }

    [Fact]
    public void CombatKillsOnBothSidesWaitForBothRewards()
    {
        var game = Board.Load();
        game.LowerCreatureSlots.ApplyCreature(12, 0);
        // The local 12's sickness is cleared so that it fights in combat.
        game.LowerCreatureSlots.Creatures[0].SummoningSickness = false;
        game.UpperCreatureSlots.ApplyCreature(12, 0);
        game.StartTurnManagement();
        Board.Run(2.1f);
        game.SkipTurn();
        Board.Run(1.5f);
        // The two 12s kill each other, so both players are left waiting on a selection.
        Assert.Equal((0, 0, true, true), (game.LowerCreatureSlots.Creatures[0].ID, game.UpperCreatureSlots.Creatures[0].ID, game.MasterSelectingCards, game.OtherSelectingCards));
        // The local side is rendered first on screen.
        Assert.True(Screen.Render().IndexOf("LowerSlot1") < Screen.Render().IndexOf("UpperSlot1"));
        game.MasterCardSelect(false, 0);
        Commands.Add("click Pick1");
        Board.Run(1);
        // The master's pick is made by a direct call and the local player's by clicking. Only
        // after both does the turn pass, and the local deck gains its one card.
        Assert.Equal((PlayerTurn.MasterTurn, 1), (game.PlayerTurn, game.OtherDeck.Cards.Count));
    }

    [Fact]
    public void PassTurnGivesActionsAndDrawsAreLowered()
    {
        var game = Board.Load();
        var row = game.LowerCreatureSlots;
        foreach (var id in new[] { 21, 22, 23 }) row.ApplyCreature(id, id - 21);
        row.DisableCreature(2, true);
        game.OtherBonusActions = 2;
        game.PlayerTurn = PlayerTurn.MasterTurn;
        game.PassTurn();
        // The 7 actions are the base 3 (shown as /3), the 2 bonus actions and 2 more. Passing the
        // turn uses up the bonus, leaving 0.
        Assert.Equal((PlayerTurn.OtherTurn, 7, 0), (game.PlayerTurn, game.Actions, game.OtherBonusActions));
        Assert.Equal("LowerActions: Actions: 7/3", Screen.Render().Split('\n').First(l => l.StartsWith("LowerActions")));
        game.UpperCreatureSlots.ApplyCreature(24, 0);
        game.UpperCreatureSlots.ApplyCreature(25, 1);
        game.OtherDeck.Cards.AddRange(Enumerable.Repeat(4, 6).Select(CardDatabase.GetCard));
        game.LowerHand.DrawCards();
        // With cards 24 and 25 on the opposing row, a draw from six cards puts only 3 into the
        // hand.
        Assert.Equal(3, game.LowerHand.NumberOfCardsInHand);
        game.GameState = GameState.Draft;
        game.PassTurn();
        // In the Draft state, PassTurn leaves the actions at 7.
        Assert.Equal(7, game.Actions);
    }
}
