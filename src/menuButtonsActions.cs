using UnityEngine;
using UnityEngine.Networking;
public class menuButtonsActions : MonoBehaviour {
    
    
    private GameObject optionTab;
    private bool optionsOpened;
    private NetworkManager_custom nM;

    private void Awake()
    {
        //Find the Network Manager
        nM = GameObject.Find("NetworkManager").GetComponent<NetworkManager_custom>();
        //Esconder o menu
        optionTab = GameObject.Find("optionsInterface");
        optionsOpened = false;
        //permitir mouseMovement
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

    }

    private void Update()
    {
        //Caso queiramos abrir o menu
        optionTab.SetActive(optionsOpened);
    }

    public void onPlayClick()
    {
       //starta como host; (player + server)
        nM.StartupHost();

       
    }

    public void onConnectClick()
    {
        //Join em um Ip existente
        nM.JoinGame();
        
    }

  

    public void onOptionsClick()
    {
        //Check se as opcoes estao abertas;
        if (optionsOpened)
        {
            //Fecha as opcoes
            optionsOpened = false;
        }
        else
        {
            //Opcoes estao abertas
            optionsOpened = true;
        }
    }

    public void onStartServerClick()
    {
        //server only, sem player
        nM.ServerSetUp();
    }
    public void onQuitClick()
    {
        //Fecha o jogo
        Debug.Log("Aplicaçao terminada!");
        Application.Quit();
    }
   
}
