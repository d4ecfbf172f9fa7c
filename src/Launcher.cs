/*
 * Connects to Photon with the project settings and joins any open room, creating one for up to two
 * players when none is found. The first player in a room loads SoloGameRoom, and
 * AutomaticallySyncScene lets later joiners follow the master's scene loads. IsConnecting makes
 * OnConnectedToMaster join only after a Connect call, not on later returns to the master server.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;

public class Launcher : MonoBehaviourPunCallbacks
{
    [SerializeField]
    private byte MaxPlayersPerRoom = 2;

    private bool IsConnecting;

    string GameVersion = "1";

    public GameObject ProgressLabel;

    public GameObject ControlPanel;

    void Awake()
    {
        // Set before any room is joined, so that LoadLevel on the master moves every client in the
        // room.
        PhotonNetwork.AutomaticallySyncScene = true;
    }

    void Start()
    {
        ProgressLabel.SetActive(false);
        ControlPanel.SetActive(true);
    }

    public void Connect()
    {
        ProgressLabel.SetActive(true);
        ControlPanel.SetActive(false);

        if(PhotonNetwork.IsConnected)
        {
            PhotonNetwork.JoinRandomRoom();
        }
        else
        {
            // The room join waits for OnConnectedToMaster; the flag records whether connecting
            // started.
            IsConnecting = PhotonNetwork.ConnectUsingSettings();
            PhotonNetwork.GameVersion = GameVersion;
        }
    }

    public override void OnConnectedToMaster()
    {
        if(IsConnecting)
        {
            Debug.Log("PUN Basics Tutorial/Launcher: OnConnectedToMaster() was called by PUN");
            PhotonNetwork.JoinRandomRoom();
            IsConnecting = false;
        }
    }
    public override void OnDisconnected(DisconnectCause cause)
    {
        Debug.LogWarningFormat("PUN Basics Tutorial/Launcher: OnDisconnected() was called by PUN with reason {0}", cause);

        ProgressLabel.SetActive(false);
        ControlPanel.SetActive(true);
        IsConnecting = false;
    }
    public override void OnJoinRandomFailed(short returnCode, string message)
    {
        Debug.Log("PUN Basics Tutorial/Launcher:OnJoinRandomFailed() was called by PUN. No random room available, so we create one.\nCalling: PhotonNetwork.CreateRoom");
        // A null name lets Photon assign the room name.
        PhotonNetwork.CreateRoom(null, new RoomOptions { MaxPlayers = MaxPlayersPerRoom });
    }
    public override void OnJoinedRoom()
    {
        Debug.Log("PUN Basics Tutorial/Launcher: OnJoinedRoom() called by PUN. Now this client is in a room.");

        if(PhotonNetwork.CurrentRoom.PlayerCount == 1 )
        {
            Debug.Log("Loading SoloGameRoom");
            PhotonNetwork.LoadLevel("SoloGameRoom");
        }
    }
}
