// One test for each job of the game, run as its players run it: the server stand-in and two
// players' examples, driven by typed commands and read from their screens.
using System.Reflection;
using Xunit;

public class Jobs
{
    [Fact]
    public void PlayerNameIsSavedAndEmptyNameRefused()
    {
        var first = new Client();
        first.Do("type Name Ann");
        // The condition is already true, so Until only runs frames until the client's queued
        // commands are idle.
        Play.Until(() => true, first);
        var errors = new StringWriter();
        var stderr = Console.Error;
        // The refusal is visible only as a message on standard error, so that stream is captured
        // in a StringWriter while the empty name is typed.
        Console.SetError(errors);
        // No text after the field name submits an empty name.
        first.Do("type Name");
        Play.Until(() => true, first);
        // The real stream is put back before the asserts, so later output no longer goes into the
        // writer.
        Console.SetError(stderr);
        Assert.Contains("Player Name is null or empty", errors.ToString());
        Assert.Equal("Ann", first.Static("Photon.Pun.PhotonNetwork", "NickName"));
        // A fresh Client loads new statics, so "Name: [Ann]" can only come from the saved prefs,
        // which Setup keeps in a temporary folder.
        Assert.Contains("Name: [Ann]", new Client().Screen);
    }

    [Fact]
    public void MatchmakingBringsTwoPlayersTogetherOrTheControlPanelBack()
    {
        // A free port with nothing listening on it, so this first Play cannot connect and the
        // control panel with its [Play] button is expected back.
        Environment.SetEnvironmentVariable("PHOTON_SERVER", Server.FreeAddress());
        var alone = new Client();
        alone.Do("click Play");
        Play.Until(() => alone.Screen.Contains("[Play]"), alone);
        using var server = new Server();
        var (ann, ben) = Play.Match();
        Assert.StartsWith("== GameRoom", ann.Screen);
        Assert.StartsWith("== GameRoom", ben.Screen);
    }

    [Fact]
    public void GameStartShowsNamesFirstTurnAndTheDraft()
    {
        using var server = new Server();
        var (ann, ben) = Play.Match();
        // Who moves first is not fixed; the "(red)" marker on a name shows whose turn it is, and
        // each player sees the other as UpperName.
        bool annFirst = ann.Screen.Contains("LowerName: Ann (red)");
        Assert.Equal(annFirst ? "UpperName: Ann (red)" : "UpperName: Ann", ben.Line("UpperName"));
        Assert.Equal(annFirst ? "UpperName: Ben" : "UpperName: Ben (red)", ann.Line("UpperName"));
        // Ann's LowerActions and Ben's UpperActions are the same side, Ann's, seen from both
        // screens.
        Assert.Equal("LowerActions: Draft Round 1", ann.Line("LowerActions"));
        Assert.Equal("UpperActions: Draft Round 1", ben.Line("UpperActions"));
        // Both players must be shown the same draft offer.
        Assert.Equal(ann.Line("Pick3"), ben.Line("Pick3"));
    }

    [Fact]
    public void DraftPicksTenCardsIntoDecksAndHands()
    {
        using var server = new Server();
        var (ann, ben) = Play.Match();
        for (int pick = 1; pick <= 10; pick++)
        {
            // Pick makes whoever is on turn take Pick2 on odd picks and Pick1 on even ones (pick %
            // 2 + 1).
            var (picker, other, card, title) = Play.Pick(ann, ben, pick);
            // On an odd pick the card goes to hand slot pick / 2 + 1: pick 1 fills slot 1, pick 3
            // slot 2 and pick 9 slot 5. The other player then sees that offer slot face down.
            if (pick % 2 == 1)
            {
                Assert.Equal(card + ": (card back)", other.Line(card));
                Assert.StartsWith("LowerHand" + (pick / 2 + 1) + ": " + title, picker.Line("LowerHand" + (pick / 2 + 1)));
                Assert.StartsWith("UpperHand" + (pick / 2 + 1) + ": " + title, other.Line("UpperHand" + (pick / 2 + 1)));
            }
            else if (pick < 10) Assert.Equal("UpperActions: Draft Round " + (pick / 2 + 1), ben.Line("UpperActions"));
        }
        Play.Until(() => ann.Screen.Contains("Starting Game...") && !ann.Screen.Contains("Pick1"), ann);
        // Ten picks split five and five between the two decks.
        Assert.Equal(5, (int)ben.Manager.MasterDeck.Cards.Count);
        Assert.Equal(5, (int)ben.Manager.OtherDeck.Cards.Count);
        Assert.Equal(3, (int)ann.Manager.OtherDeck.NumberOfCardType(ann.Enum("CardType", "Creature")));
    }

    [Fact]
    public void TurnDrawsTheHandAndSkipPassesIt()
    {
        using var server = new Server();
        // Started returns the player on turn first.
        var (mover, waiter) = Play.Started();
        // The mover sees its five drawn cards face up, and the waiter sees the same five face
        // down.
        Assert.Equal(5, mover.Screen.Split('\n').Count(l => l.StartsWith("LowerHand") && !l.Contains("card back")));
        Assert.Equal(5, waiter.Screen.Split('\n').Count(l => l.StartsWith("UpperHand") && l.Contains("card back")));
        Assert.Equal("UpperActions: Actions: 3/3", waiter.Line("UpperActions"));
        mover.Do("click Skip");
        // The turn has passed once the waiter's own name is red, its [Skip] button is showing and
        // the mover sees the waiter's hand.
        Play.Until(() => waiter.Line("LowerName").EndsWith("(red)") && waiter.Screen.Contains("[Skip]") && mover.Screen.Contains("UpperHand1"), mover, waiter);
        Assert.Equal(5, waiter.Screen.Split('\n').Count(l => l.StartsWith("LowerHand") && !l.Contains("card back")));
        // A hand is drawn only for the player on turn: the mover has no LowerHand lines left.
        Assert.DoesNotContain("LowerHand", mover.Screen);
    }

    [Fact]
    public void CreaturePlayedOntoOwnSlotShowsOnBothScreens()
    {
        using var server = new Server();
        var (mover, waiter) = Play.Started();
        // Deal puts card 4 straight into hand index 0 (LowerHand1) and adds it to every player's
        // deck, so the test does not depend on the draw.
        Play.Deal(mover, 4);
        mover.Do("drag LowerHand1 LowerSlot2");
        // Slot names count from 1: LowerSlot2 is slot index 1. Playing the card costs one of the
        // three actions.
        Play.Until(() => waiter.Screen.Contains("UpperSlot2: Corpser 1/3") && waiter.Screen.Contains("UpperActions: Actions: 2/3"), mover, waiter);
        Assert.StartsWith("LowerSlot2: Corpser 1/3", mover.Line("LowerSlot2"));
        // An emptied hand slot renders as a card back.
        Assert.Equal("LowerHand1: (card back)", mover.Line("LowerHand1"));
    }

    [Fact]
    public void SkillPlayedOnACreatureActsOnBothScreens()
    {
        using var server = new Server();
        var (mover, waiter) = Play.Started();
        // The waiter's creature sits in its own slot 0, which the mover sees as UpperSlot1, the
        // target of the drag below.
        Play.Place(waiter, mover, 4, 0);
        Play.Deal(mover, 1001);
        mover.Do("drag LowerHand1 UpperSlot1");
        // The kill is recorded at index 0 both in the waiter's own row and in the mover's mirror
        // of it.
        Play.Until(() => waiter.Manager.LowerCreatureSlots.KilledCreatureIDs[0] == 4 && mover.Manager.UpperCreatureSlots.KilledCreatureIDs[0] == 4, mover, waiter);
        Assert.Equal("LowerSlot1: (card back)", waiter.Line("LowerSlot1"));
        Assert.Equal("UpperSlot1: (card back)", mover.Line("UpperSlot1"));
    }

    [Fact]
    public void SkillPlayedOnAHandCardChangesTheDeck()
    {
        using var server = new Server();
        var (mover, waiter) = Play.Started();
        Play.Deal(mover, 1009, 0);
        Play.Deal(mover, 11, 1);
        // The counts are read before the skill so that a rise of exactly one card, a copy of 11,
        // can be checked.
        int cards = mover.Manager.CurrentPlayerDeck.Cards.Count, hounds = mover.Manager.CurrentPlayerDeck.NumberOfID(11);
        // Dropping the skill held in hand slot 1 onto hand slot 2 targets the card 11 dealt there.
        mover.Do("drag LowerHand1 LowerHand2");
        // The wait reads the waiter's copy of the deck, because the change has to arrive over the
        // network.
        Play.Until(() => waiter.Manager.CurrentPlayerDeck.Cards.Count == cards + 1, mover, waiter);
        Assert.Equal(hounds + 1, (int)waiter.Manager.CurrentPlayerDeck.NumberOfID(11));
        Assert.Equal(hounds + 1, (int)mover.Manager.CurrentPlayerDeck.NumberOfID(11));
        Assert.Equal("LowerHand1: (card back)", mover.Line("LowerHand1"));
    }

    [Fact]
    public void SkillWithNoTargetResolvesOnRelease()
    {
        using var server = new Server();
        var (mover, waiter) = Play.Started();
        Play.Deal(mover, 1000);
        // Releasing the card over its own slot plays it with no target.
        mover.Do("drag LowerHand1 LowerHand1");
        // The skill is expected to raise the mover's health to 35, seen on both screens, and to
        // cost one action.
        Play.Until(() => waiter.Screen.Contains("UpperHealth: Health: 35"), mover, waiter);
        Assert.Equal("LowerHealth: Health: 35", mover.Line("LowerHealth"));
        Assert.Equal("LowerActions: Actions: 2/3", mover.Line("LowerActions"));
    }

    [Fact]
    public void TargetingLineIsShownMirroredToTheOpponent()
    {
        using var server = new Server();
        var (mover, waiter) = Play.Started();
        mover.Do("drag LowerHand3 LowerSlot1");
        // Only the mover is stepped, for at most 300 frames, so a line that never appears fails
        // the assert instead of hanging the test.
        for (int i = 0; i < 300 && !mover.Screen.Contains("TargetingLine: LowerHand3 -> LowerSlot1"); i++) Play.Step(mover);
        // Still held over the slot: the next frames stream that end point; the waiter then shows it.
        for (int i = 0; i < 3; i++) Play.Step(mover);
        Assert.Contains("TargetingLine: LowerHand3 -> LowerSlot1", mover.Screen);
        // The waiter mirrors the line: its Upper names stand for the mover's Lower ones.
        for (int i = 0; i < 300 && !waiter.Screen.Contains("TargetingLine: UpperHand3 -> UpperSlot1"); i++) Play.Step(waiter);
        Assert.Contains("TargetingLine: UpperHand3 -> UpperSlot1", waiter.Screen);
        // Both are stepped until the drag ends and the waiter's line is gone.
        Play.Until(() => !waiter.Screen.Contains("TargetingLine"), mover, waiter);
    }

    [Fact]
    public void CombatHitsTheOpposingPlayerThenPassesTheTurn()
    {
        using var server = new Server();
        var (mover, waiter) = Play.Started();
        Play.Place(mover, waiter, 11, 1);
        // Skipping with creature 11 on the board starts combat before the turn passes. From the
        // starting health of 30, the waiter is expected to fall to 28.
        mover.Do("click Skip");
        Play.Until(() => waiter.Line("LowerName").EndsWith("(red)") && waiter.Screen.Contains("LowerActions: Actions: 3/3"), mover, waiter);
        Assert.Equal("LowerHealth: Health: 28", waiter.Line("LowerHealth"));
        Play.Until(() => mover.Screen.Contains("UpperHealth: Health: 28"), mover, waiter);
    }

    [Fact]
    public void KillEarnsTheKillerACardAndCombatWaitsForIt()
    {
        using var server = new Server();
        var (mover, waiter) = Play.Started();
        // Creature 13 in the mover's slot 0 faces creature 4 in the waiter's slot 0, so the skip's
        // combat is expected to kill and earn the mover a selection.
        Play.Place(mover, waiter, 13, 0);
        Play.Place(waiter, mover, 4, 0);
        int cards = mover.Manager.MyDeck.Cards.Count;
        mover.Do("click Skip");
        Play.Until(() => mover.Screen.Contains("[SkipSelection]") && waiter.Screen.Contains("UpperActions: Waiting for card selection"), mover, waiter);
        Play.For(1, mover, waiter);
        // A full second later the waiter still waits and sees no offer: only the killer gets the
        // picks, and the turn is held until one is made.
        Assert.Equal("UpperActions: Waiting for card selection", waiter.Line("UpperActions"));
        Assert.DoesNotContain("Pick1", waiter.Screen);
        mover.Do("click Pick2");
        Play.Until(() => waiter.Line("LowerName").EndsWith("(red)") && waiter.Screen.Contains("Actions: 3/3"), mover, waiter);
        // The chosen card joins the mover's deck, seen as MyDeck by the mover and as OpponentDeck
        // by the waiter.
        Assert.Equal(cards + 1, (int)waiter.Manager.OpponentDeck.Cards.Count);
        Assert.Equal(cards + 1, (int)mover.Manager.MyDeck.Cards.Count);
    }

    [Fact]
    public void GameEndsWhenHealthFallsToZero()
    {
        using var server = new Server();
        var (mover, waiter) = Play.Started();
        // The waiter sends -28 to whichever health belongs to the player who is not the mover:
        // ChangeOtherHealth if the mover is the master, otherwise ChangeMasterHealth. 30 - 28
        // leaves the waiter at 2.
        waiter.Manager.photonView.RPC((bool)mover.Static("Photon.Pun.PhotonNetwork", "IsMasterClient") ? "ChangeOtherHealth" : "ChangeMasterHealth", waiter.Enum("Photon.Pun.RpcTarget", "All"), -28);
        Play.Place(mover, waiter, 11, 0);
        // The "\n" makes the match exact, so a health like 25 does not count as 2.
        Play.Until(() => mover.Screen.Contains("UpperHealth: Health: 2\n"), mover, waiter);
        mover.Do("click Skip");
        string winner = mover.Static("Photon.Pun.PhotonNetwork", "NickName") + " Wins!";
        Play.Until(() => waiter.Screen.Contains("UpperActions: " + winner) && mover.Screen.Contains("LowerActions: " + winner), mover, waiter);
        // Once the game is won, the waiter's screen has no hand lines.
        Assert.DoesNotContain("Hand", waiter.Screen);
    }

    [Fact]
    public void LeaverGoesToLauncherAndPlayAgainRejoins()
    {
        using var server = new Server();
        var (ann, ben) = Play.Match();
        ann.Do("click Leave");
        // The leaver goes back to the launcher, and the one who stays waits alone in the
        // SoloGameRoom.
        Play.Until(() => ann.Screen.StartsWith("== Launcher") && ben.Screen.StartsWith("== SoloGameRoom"), ann, ben);
        ann.Do("click Play");
        // Play again joins Ben's room, and a new draft starts at round 1.
        Play.Until(() => ann.Screen.Contains("UpperName: Ben") && ben.Screen.Contains("UpperName: Ann") && ben.Screen.Contains("Draft Round 1"), ann, ben);
    }

    [Fact]
    public void BigCardIsShownOnBothScreensAndTheTurnWaitsForIt()
    {
        using var server = new Server();
        var (mover, waiter) = Play.Started();
        Play.Deal(mover, 1000);
        // Both commands are queued together, so the skip comes right after the skill is released.
        mover.Do("drag LowerHand1 LowerHand1", "click Skip");
        Play.Until(() => mover.Screen.Contains("BigCard: Second Wind"), mover, waiter);
        // While the big card is shown, the game stays in PlayerTurn, so the skip waits for it.
        Assert.Equal("PlayerTurn", mover.Manager.GameState.ToString());
        Play.Until(() => waiter.Screen.Contains("BigCard: Second Wind"), mover, waiter);
        Play.Until(() => !mover.Screen.Contains("BigCard"), mover, waiter);
        Play.For(0.2f, mover, waiter);
        // After the card is gone and 0.2 s more have run, the turn has moved on from PlayerTurn.
        Assert.NotEqual("PlayerTurn", mover.Manager.GameState.ToString());
    }
}

/// <summary>
/// These tests call the game's types directly in the test process, with no server or Client.
/// </summary>
public class OfflineJobs
{
    [Fact]
    public void CardTableLoadsAndHandsOutCopies()
    {
        var ids = CardDatabase.CompleteCardList.Cards.Select(c => c.ID);
        // The IDs must run from 4 to 35 (32 creatures) and then from 1000 to 1024 (25 skills), 57
        // in all.
        Assert.Equal(Enumerable.Range(4, 32).Concat(Enumerable.Range(1000, 25)), ids);
        var copy = CardDatabase.GetCard(13);
        copy.Damage = 99;
        // GetCard hands out a copy: setting its Damage to 99 leaves the next copy of card 13 at 4.
        Assert.Equal(4, CardDatabase.GetCard(13).Damage);
        var card = CardDatabase.ParseCard("7,Imp,Burns.,Rare,Skill,2,x,HandCards");
        // A health field that is not a number, here "x", is expected to parse as 0.
        Assert.Equal((7, "Imp", "Burns.", Rarity.Rare, CardType.Skill, 2, 0, Target.HandCards), (card.ID, card.Title, card.Effect, card.Rarity, card.CardType, card.Damage, card.Health, card.Target));
        // The rarity "Epic" is expected to be rejected with ArgumentException.
        Assert.Throws<ArgumentException>(() => CardDatabase.ParseCard("7,Imp,Burns.,Epic,Skill,2,3,HandCards"));
        var table = Path.Combine(AppContext.BaseDirectory, "Resources", "CardDatabase.csv");
        var text = File.ReadAllText(table);
        File.AppendAllText(table, "\n");
        // With a blank line appended to the table, a rebuild must still give 57 cards. The finally
        // block writes the file back even if the assert fails.
        try { Assert.Equal(57, ((Cardlist)typeof(CardDatabase).GetMethod("BuildCompleteCardlist", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null)).Cards.Count); }
        finally { File.WriteAllText(table, text); }
    }

    [Fact]
    public void CardlistQueriesCountsShufflesAndSorts()
    {
        var list = new Cardlist(new[] { 1001, 35, 4, 1001 }.Select(CardDatabase.GetCard).ToList());
        list.Shuffle();
        // Shuffle only reorders the cards, so the sorted IDs stay the same.
        Assert.Equal(new[] { 4, 35, 1001, 1001 }, list.Cards.Select(c => c.ID).Order());
        list.SortCards();
        Assert.Equal(new[] { 4, 35, 1001, 1001 }, list.Cards.Select(c => c.ID));
        // NumberOfUnique counts 1001 once, which gives 3, and NumberOfID(1001) gives 2.
        Assert.Equal((3, 2, 3, 2), (list.NumberOfUnique, list.NumberOfCardType(CardType.Skill), list.NumberOfRarity(Rarity.Common), list.NumberOfID(1001)));
        // GetCard returns null for an ID the list does not hold.
        Assert.Equal((2, true, null), (list.GetCards(CardType.Creature).Count, list.ContainsID(35), list.GetCard(99)));
        var drawn = list.GetRandomCards(4);
        // Drawing all four leaves the list itself unchanged and sorted.
        Assert.Equal(list.Cards.Select(c => c.ID), drawn.Select(c => c.ID).Order());
        // The drawn entries are not found among the list's own, going by Card's equality.
        Assert.DoesNotContain(drawn[0], list.Cards);
    }

    [Fact]
    public void HeldButtonMagnifiesCardsUntilReleased()
    {
        Board.Load();
        Commands.Add("drag LowerHand1 LowerHand2");
        for (int i = 0; i < 8; i++) Commands.Frame(0.05f);
        // 8 frames of 0.05 s, 0.4 s in all, is too short a hold to magnify a card.
        Assert.DoesNotContain("(large)", Screen.Render());
        for (int i = 0; i < 4; i++) Commands.Frame(0.05f);
        // By 12 frames, 0.6 s, the card under the held drag is enlarged.
        Assert.Contains("LowerHand2: (card back) (large)", Screen.Render());
        // With no seconds given, Run steps until the drag's command is done, and releasing it
        // takes the enlargement away.
        Board.Run();
        Assert.DoesNotContain("(large)", Screen.Render());
    }
}
