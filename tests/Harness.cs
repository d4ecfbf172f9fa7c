// Runs the game as its players do: the server stand-in as its own process, and each player's
// example in an assembly context of its own (its own engine, network and game statics), fed
// the same typed commands and read from the same printed screen.
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Setup
{
    // Player prefs go to a folder of the tests' own, not the user's.
    [ModuleInitializer]
    internal static void Init() => Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory().FullName);
}

sealed class Server : IDisposable
{
    readonly Process process;

    /// <summary>Starts the server stand-in on a free port and points PHOTON_SERVER at it.</summary>
    public Server()
    {
        Environment.SetEnvironmentVariable("PHOTON_SERVER", FreeAddress());
        process = Process.Start(new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "PhotonServer.dll")) { RedirectStandardOutput = true });
        process.StandardOutput.ReadLine();
    }

    public static string FreeAddress()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var address = probe.LocalEndpoint.ToString();
        probe.Stop();
        return address;
    }

    public void Dispose()
    {
        process.Kill();
        process.WaitForExit();
    }
}

sealed class Client
{
    sealed class Own : AssemblyLoadContext
    {
        protected override Assembly Load(AssemblyName name) =>
            name.Name is "Game" or "Stubs" or "Example" ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
    }

    readonly Own context = new Own();

    public Client()
    {
        context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
        Call("Scenes", "Register");
        Call("UnityEngine.SceneManagement.SceneManager", "LoadScene", 0);
        Frame();
    }

    public Type Type(string name) => context.Assemblies.Select(a => a.GetType(name)).First(t => t != null);

    object Call(string type, string method, params object[] args) =>
        Type(type).GetMethod(method, args.Select(a => a.GetType()).ToArray()).Invoke(null, args);

    public void Do(params string[] commands)
    {
        foreach (var command in commands) Call("Commands", "Add", command);
    }

    public void Frame() => Call("Commands", "Frame", 0.05f);
    public bool Idle => (bool)Type("Commands").GetProperty("Idle").GetValue(null);
    public string Screen => (string)Call("Screen", "Render");
    public string Line(string name) => Screen.Split('\n').FirstOrDefault(l => l.StartsWith(name + ":"));
    public dynamic Manager => Type("GameManager").GetField("Instance").GetValue(null);
    public object Static(string type, string property) => Type(type).GetProperty(property).GetValue(null);
    public dynamic Enum(string type, string value) => System.Enum.Parse(Type(type), value);
}

static class Play
{
    /// <summary>Runs the players' frames until they are idle and the condition holds.</summary>
    public static void Until(Func<bool> done, params Client[] clients)
    {
        var clock = Stopwatch.StartNew();
        while (!(clients.All(c => c.Idle) && done()))
        {
            if (clock.Elapsed.TotalSeconds > 30) throw new TimeoutException(string.Join("\n", clients.Select(c => c.Screen)));
            Step(clients);
        }
    }

    /// <summary>One frame for each player, then a moment for the network.</summary>
    public static void Step(params Client[] clients)
    {
        foreach (var c in clients) c.Frame();
        Thread.Sleep(1);
    }

    /// <summary>Runs the players' frames for that many seconds of game time.</summary>
    public static void For(float seconds, params Client[] clients)
    {
        for (int i = 0; i < seconds / 0.05f; i++) Step(clients);
    }

    /// <summary>Ann plays first and waits alone; Ben's Play brings both to the game room's draft.</summary>
    public static (Client ann, Client ben) Match()
    {
        var ann = new Client();
        var ben = new Client();
        ann.Do("type Name Ann", "click Play");
        Until(() => ann.Screen.Contains("SoloGameRoom"), ann);
        ben.Do("type Name Ben", "click Play");
        Until(() => ann.Screen.Contains("Pick1: ") && ben.Screen.Contains("UpperName: Ann") && !ben.Screen.Contains("(empty)"), ann, ben);
        return (ann, ben);
    }

    /// <summary>Matched, the draft picked through, the first turn begun: the player on turn first.</summary>
    public static (Client mover, Client waiter) Started()
    {
        var (ann, ben) = Match();
        for (int pick = 1; pick <= 10; pick++) Pick(ann, ben, pick);
        Until(() => ann.Screen.Contains("Actions: 3/3") && ben.Screen.Contains("Actions: 3/3"), ann, ben);
        return ann.Manager.MyTurn ? (ann, ben) : (ben, ann);
    }

    /// <summary>
    /// Once both show the same offer, the player on turn clicks a card still face up (the second
    /// of a round takes Pick1, the first Pick2), and both count the pick.
    /// </summary>
    public static (Client picker, Client other, string card, string title) Pick(Client ann, Client ben, int pick)
    {
        var picker = ann.Manager.MyTurn ? ann : ben;
        string card = "Pick" + (pick % 2 + 1);
        Until(() => Enumerable.Range(1, 3).All(i => ann.Line("Pick" + i) == ben.Line("Pick" + i)) && !picker.Line(card).Contains("card back"), ann, ben);
        string title = picker.Line(card).Substring(7).Split(" - ")[0];
        picker.Do("click " + card);
        Until(() => ann.Manager.CardSelectionUI.DraftProgress == pick && ben.Manager.CardSelectionUI.DraftProgress == pick, ann, ben);
        return (picker, picker == ann ? ben : ann, card, title);
    }

    /// <summary>Puts that card into the hand slot of the player on turn, as the draw would.</summary>
    public static void Deal(Client mover, int id, int index = 0)
    {
        mover.Manager.LowerHand.SetCard(id, index);
        mover.Manager.photonView.RPC("AddCardToCurrentPlayerDeck", mover.Enum("Photon.Pun.RpcTarget", "All"), id);
    }

    /// <summary>Places a creature in that player's own row as playing it would, and waits until the other sees it.</summary>
    public static void Place(Client owner, Client other, int id, int slot)
    {
        owner.Manager.LowerCreatureSlots.PlaceCreature(id, slot);
        owner.Manager.UpperCreatureSlots.photonView.RPC("PlaceCreature", owner.Enum("Photon.Pun.RpcTarget", "Others"), id, slot);
        Until(() => other.Manager.UpperCreatureSlots.Creatures[slot].ID == id, owner, other);
    }
}

/// <summary>The game room built in the tests' own process, with no connection: the local player is not the master.</summary>
static class Board
{
    public static GameManager Load()
    {
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene("GameRoom");
        Commands.Frame(0.05f);
        var game = GameManager.Instance;
        game.PlayerTurn = PlayerTurn.OtherTurn;
        game.GameState = GameState.PlayerTurn;
        return game;
    }

    /// <summary>Runs frames for that many seconds of game time, and until the commands are done.</summary>
    public static void Run(float seconds = 0)
    {
        for (int i = 0; i < seconds / 0.05f || !Commands.Idle; i++) Commands.Frame(0.05f);
    }
}
