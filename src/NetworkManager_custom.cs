using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;


/// <summary>
/// 
/// Netowrking Script that contain a method to join a ip, and one to start a host
/// 
/// </summary>
public class NetworkManager_custom : NetworkManager {
    //get the string from the menu interface ip text
    public Text ipText;

    //let consumers set port, if needed.
    public int port=7777;

    /// <summary>
    ///A Host is a Server and a Player simultaneously (on Server)
    ///setport and singleton.start
    /// </summary>
    public void StartupHost()
    {
        setPort();
        NetworkManager.singleton.StartHost();
    }

    /// <summary>
    /// Join a Game
    /// setup the port and set the ipAddress accordentally with the ipText input
    /// </summary>
    public void JoinGame()
    {
        setIpAddress();
        setPort();
        NetworkManager.singleton.StartClient(); 
        
    }

    //Starup a server only
    public void ServerSetUp()
    {
        setPort();
        NetworkManager.singleton.StartServer();
    }

    //Set the port
    void setPort()
    {
        //NetworkManager.singleton allow us to call the singleton of the Networkmanager -> default network manager
        NetworkManager.singleton.networkPort = port;
    }

    //set the ipAdress Accordentally with the ipText string input.
    void setIpAddress()
    {
        NetworkManager.singleton.networkAddress =ipText.text;
    }
}
