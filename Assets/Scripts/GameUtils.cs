using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#region Map Config Related

/// <summary>
/// This class represents the victory type and loss type of a map.
/// Whether or not a map configuration is sufficient won't be tested by this class.
/// The attributes herein are set by default when a MapWrapper is initialized,
/// or in the case of the game editor they are set by the ParameterPanelManager.
/// </summary>
public class MapConfiguration
{
    public VictoryType victoryType;
    public LossType lossType;

    public MapConfiguration() : this("default") { }

    /// <summary>
    /// Constructs a default Map Configuration with the given name.
    /// Currently, we support only the "default" name; anything else will construct a Map Configuration
    /// with null victory and loss types.
    /// </summary>
    /// <param name="name"></param>
    public MapConfiguration(string name)
    {
        if(name == "default")
        {
            SetDefaultVictoryAndLossType();
        }
    }

    public void SetDefaultVictoryAndLossType()
    {
        this.victoryType = VictoryType.ALL_SINKS_ARE_ACTIVATED;
        this.lossType = LossType.A_FAULTY_COMPONENT_IS_ACTIVATED;
    }

    /// <summary>
    /// Returns the status of the game. Only used by GameManager to check during the Simulation state
    /// whether the game has been ended.
    /// </summary>
    /// <returns></returns>
    public GameOverStatus GetGameOverStatus()
    {
        if(this.lossType == LossType.A_FAULTY_COMPONENT_IS_ACTIVATED &&
            WorldScript.instance.tetraManager.AnyOfCertainEffectAreActivated(typeof(Mine)))
        {
            return GameOverStatus.GAME_LOSS;
        }

        if(this.victoryType == VictoryType.ALL_SINKS_ARE_ACTIVATED &&
            WorldScript.instance.tetraManager.HasAnyOfCertainEffect(typeof(Sink)) &&
            WorldScript.instance.tetraManager.AllOfCertainEffectAreActivated(typeof(Sink)))
        {
            return GameOverStatus.GAME_WIN;
        }

        return GameOverStatus.NOT_OVER;
    }
}

#endregion Map Config Related

#region PC NETWORK STUFF
public class NetworkCommandManager
{
    private int port;
    private System.Net.IPAddress localIPAddress;
    private System.Net.Sockets.TcpListener server;
    private System.Threading.Thread serverThread;
    private bool endServerThread;
    
    private bool serializationToClientRequested;
    private bool requestSerializedMapFromEditor;
    private List<byte[]> receivedMessages = new List<byte[]>();
    private string receivedJson = string.Empty;
    private string outputJson = string.Empty;

    public NetworkCommandManager(int port, System.Net.IPAddress ipAddress)
    {
        this.port = port;
        this.localIPAddress = ipAddress;
        this.server = new System.Net.Sockets.TcpListener(this.localIPAddress, this.port);

        GameEvents.EnteredGameState += HandleEnteredGameState;
        GameEvents.GridSerialized += HandleGridSerialized;
    }

    private void StartServer()
    {
        this.server.Start();
        this.serverThread = new System.Threading.Thread(this.ServerThread);
        this.serverThread.Start();
        Debug.Log("Started server thread");
    }

    private void StopServer()
    {
        this.server.Stop();
        this.endServerThread = true;
        Debug.Log("Ended server thread");
    }

    private void ServerThread()
    {
        this.endServerThread = false;
        while (!this.endServerThread)
        {
            Debug.Log("Listening to TCP client...");
            System.Net.Sockets.TcpClient client;
            try
            {
                client = this.server.AcceptTcpClient();
            }
            catch (System.Net.Sockets.SocketException)
            {
                // StopServer ends a waiting accept this way, and with it this thread.
                return;
            }
            System.Threading.Thread thread = new System.Threading.Thread( () => SingleConnectionThread(client));
            thread.Start();
        }
    }

    private void SingleConnectionThread(System.Net.Sockets.TcpClient client)
    {
        Debug.Log("SingleConnectionThread start");
        // Each connection has its own stream, closed (with the client's socket) however the thread ends.
        using System.Net.Sockets.NetworkStream networkStream = client.GetStream();

        byte[] receivedBytes = new byte[16384];
        // Only the bytes read are kept, for the log and the decoded text.
        Array.Resize(ref receivedBytes, networkStream.Read(receivedBytes, 0, receivedBytes.Length));
        lock (this.receivedMessages)
        {
            receivedMessages.Add(receivedBytes);
        }
        string decodedString = System.Text.Encoding.ASCII.GetString(receivedBytes);

        if (decodedString.StartsWith("LOAD"))
        {
            Debug.Log("LOAD received");
            this.receivedJson = decodedString.TrimStart("LOAD".ToCharArray());
        }
        if (decodedString.StartsWith("GET"))
        {
            Debug.Log("GET received");
            this.outputJson = string.Empty;
            this.requestSerializedMapFromEditor = true;

            while (this.outputJson == string.Empty) { }

            byte[] bytesToSend = System.Text.Encoding.ASCII.GetBytes(outputJson);
            networkStream.Write(bytesToSend, 0, bytesToSend.Length);
            this.outputJson = string.Empty;
        }
        Debug.Log("Sent response.");

        // close stream & client
        Debug.Log("Closing client");
        networkStream.Close();
        client.Close();

        Debug.Log("SingleConnectionThread end");
    }

    private void HandleEnteredGameState(GameState oldState, GameState newState)
    {
        if (newState == GameState.GAME_EDITOR)
        {
            StartServer();
            return;
        }

        if (oldState == GameState.GAME_EDITOR)
        {
            StopServer();
            return;
        }
    }


    private void HandleGridSerialized(string json)
    {
        this.outputJson = json;
    }

    public void Update()
    {
        lock (this.receivedMessages)
        {
            foreach(byte[] strBytes in this.receivedMessages)
            {
                Debug.Log("Received bytes: " + System.Text.Encoding.ASCII.GetString(strBytes));
            }
            this.receivedMessages.Clear();
        }

        if(this.receivedJson != string.Empty)
        {
            Debug.Log("Issuing command to deserialize JSON");
            GameEvents.SignalNetworkCommandDeserialize(this.receivedJson);
            this.receivedJson = string.Empty;
        }

        if (this.requestSerializedMapFromEditor)
        {
            this.requestSerializedMapFromEditor = false;
            if(GameStateManager.currentState == GameState.GAME_EDITOR)
            {
                GameEvents.SignalNetworkCommandSerialize();
            }
            else
            {
                this.outputJson = "__not_in_editor__";
            }
        }
    }
    
}
#endregion PC NETWORK STUFF
