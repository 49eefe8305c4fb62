/*
 * Drives a multiplayer menu and lobby through Unity's legacy Network API. Every menu button calls
 * on_Button_Click with its own name. The switch then turns panels on and off to move from the home
 * body to the server type choice, then to the connect or host screen, and on to the lobby.
 * Connecting and hosting start from here, and Awake shows the user's ID from a UserData component.
 */
using System.Net.Sockets;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClientChat : MonoBehaviour
{	
	/// <summary>
	/// These are the defaults for connecting and hosting. A client connects to this address and
	/// port, and a host accepts up to numberOfPlayers connections without NAT punch-through.
	/// </summary>
	private bool useNAT = false; 
	private string connectToIP = "127.0.0.1";
	private int connectionPort = 26500;
	private int numberOfPlayers = 5;
	private string ipAddress;
	private string port;
	public string user_ID;
	public Text header;
	public string serverName;
	public string serverNameForClient;
	public Text displayID;
	private GameObject ClickedButton; 
	public GameObject sideBarObjects;
	public GameObject bodyObjects;
	public GameObject serverTypeObjects;
	public GameObject hostObjects;
	public GameObject connectObjects;
	public List<GameObject> Avatars;
	public GameObject myAvatar;
	public GameObject userConnectedObjects;
	public GameObject userHostedObjects;
	public GameObject lobbyObjects;
	private GameObject messageAvatar;
	private string messageToSend;
	private Text inputField_Message;
	private string communication;
	private InputField chatInputField;

	public InputField IPField;
	public InputField PortField;



	void Awake()
	{
		// Needs a scene object named UserDataObject with a UserData component; without it, this
		// line throws.
		displayID.text = GameObject.Find("UserDataObject").GetComponent<UserData>().ID;
	}
 

	//These are the button methods that are attached to the buttons.
	public void on_Button_Click(string buttonName) 
	{
		// Buttons respond only while disconnected, except Disconnect. Once connected or hosting,
		// every other case here is ignored.
		if (Network.peerType == NetworkPeerType.Disconnected || buttonName == "DisconnectButton") 
		{
			ClickedButton = GameObject.Find(buttonName);
			switch (buttonName) 
			{
				case "Button_Play_Now":
					break;

				//All connection stuff
				case "Button_Multiplayer":
					header.gameObject.SetActive(true);
					header.enabled = true;
					header.text = "Server Type";
					bodyObjects.SetActive(false);
					serverTypeObjects.SetActive(true);
					break;
				case "Button_Host_BackToHome":
					serverTypeObjects.SetActive(false);
					bodyObjects.SetActive(true);
					header.enabled = false;
					break;		
				case "Button_Connect_To":
					header.text = "Connect To Server";
					serverTypeObjects.SetActive(false);
					connectObjects.SetActive(true);
					break;	
				case "Button_Connect_Connect":
					// The client connects to the default address and port, or to the values last
					// set by Button_Host_Connect; IPField and PortField are not read here. The
					// lobby opens right away without waiting for the connection result.
					Network.Connect(connectToIP, connectionPort);
					header.text = "Multiplayer Lobby";
					connectObjects.SetActive(false);
					lobbyObjects.SetActive(true);
					userConnectedObjects.SetActive(true);
					sideBarObjects.SetActive(false);
					break;
				case "DisconnectButton":
					Network.Disconnect();
					break;
				case "Button_Connect_Back":
					serverTypeObjects.SetActive(true);
					header.text = "Server Type";
					connectObjects.SetActive(false);
					break;
				case "Button_Host_Server":
					header.text = "Host A Server";
					serverTypeObjects.SetActive(false);
					hostObjects.SetActive(true);
					break;
				case "Button_Host_Connect":
					// int.Parse throws a FormatException if the port field is not a whole number,
					// and then no server is started. connectToIP is used only in the log line
					// below; the server is set up from the port alone.
					connectionPort = int.Parse(PortField.text);
					connectToIP = IPField.text;
					Network.InitializeServer(numberOfPlayers, connectionPort, useNAT);
					Debug.Log("Server Initialized.\nServer IP: " + connectToIP +  "\nServer Port: " + connectionPort + "\nMaxPlayers: " + numberOfPlayers);
					header.text = "Multiplayer Lobby";
					hostObjects.SetActive(false);
					userHostedObjects.SetActive(true);
					lobbyObjects.SetActive(true);
					sideBarObjects.SetActive(false);
					break;
				case "Button_Host_Back":
					serverTypeObjects.SetActive(true);
					header.text = "Server Type";
					hostObjects.SetActive(false);
					break;
				// Lobby chat stuff
				case "Button_Send":
					messageToSend = string.Empty;
					Text chatText = GameObject.Find("Text_Chat").GetComponent<Text>();
					string userInput = GameObject.Find("Text_UserInput").GetComponent<Text>().text;
					break;
			}
		}
	}
}
