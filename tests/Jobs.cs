using Xunit;

public class Jobs
{
    [Fact]
    public void Draft()
    {
        using var server = new Server();
        var (mover, waiter) = Play.Started();
        Assert.Equal(5, (int)mover.Manager.MasterDeck.Cards.Count);
        Assert.Equal(5, (int)waiter.Manager.OtherDeck.Cards.Count);
    }
}
