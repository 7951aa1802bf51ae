/*
 * Keeps one networked player in step across peers: the server sets its ID, health and weapon
 * values as synced variables, and the owning client sends its position, body rotation and camera
 * rotation every frame through commands, which other clients then smooth toward. Start must run
 * before Update and the deaths hook, because it caches whether this copy is the local player and
 * collects the spawn points. Damage lowers health on the peer that calls it, and a client reports
 * the new value through a command that accepts only lower values. When the server sees health at
 * or below zero, it counts a death and restores 100; the deaths hook then moves the owner to a
 * random spawn point.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class PlayerManager : NetworkBehaviour {

    public MeshRenderer playerBody;

    public Camera playerCamera;
    public Camera playerUICamera;
    Camera spectateCamera;

    playerLook playerLookScript;
    gunController gunControllerScript;

    bool localPlayer;

    [SyncVar] public int playerID;
    /// <summary>
    /// These three values are written only by the owner's commands. Their hooks store them on
    /// non-owning copies, and on the server they also move the transform directly.
    /// </summary>
    [SyncVar (hook = "OnPlayerPositionChanger")] Vector3 playerPosition;
    [SyncVar (hook = "OnPlayerRotationChange")] Quaternion playerRotation;
    [SyncVar (hook = "OnPPlayerCameraRotationChange")] Quaternion playerCameraRotation;

    [SyncVar (hook = "OnChangeWeaponD")] [Header ("Valores dos status da arma")] public int weaponD;
    [SyncVar (hook = "OnChangeWeaponR")] public int weaponR;
    [SyncVar (hook = "OnChangeWeaponS")] public int weaponS;
    [SyncVar (hook = "OnChangePlayerHP")] public float playerHp;
    [SyncVar(hook ="OnPlayerKillChange")] [Header("Kills e mortes do jogador")] public int playerKills;
    [SyncVar(hook = "OnPlayerDeathsChange")] public int playerDeaths;

    [Header("GUI do cliente")]
    public GameObject clientGUI;

    public GameObject onWeaponGUI;
  


    [Header("Saida da bala")]
    public Transform[] gunBarrelsTransform;

    [Header ("Prefabs de projecteis")]
    public GameObject[] projectilesPrefabs;

    [Header("Efeito ao disparar")]
    public GameObject[] gunFireEffects;

    NetworkStartPosition[] startPositions;

    void Start ()
    {
        startPositions = FindObjectsOfType<NetworkStartPosition>();

        localPlayer = isLocalPlayer;

        if (isServer)
        {
            // The ID is the server's player count at the moment this object starts, so it depends
            // on join order.
            playerID = NetworkManager.singleton.numPlayers;
	        playerHp = 100f;
	        weaponD = 1;
	        weaponR = 1;
	        weaponS = 1;
        }

        // Runs on every peer. On a client, playerID is whatever value has been synced by this
        // point.
        transform.name = "playerID " + playerID;

        spectateCamera = GameObject.Find("spectateCamera").GetComponent<Camera>();

        playerLookScript = GetComponentInChildren<playerLook>();
        gunControllerScript = GetComponentInChildren<gunController>();

        if (localPlayer)
        {
            playerBody.enabled = false;
        } else if (!localPlayer)
        {
            playerBody.enabled = true;
        }

        // Only the owning copy gets the cameras, look and gun scripts and GUI. Each copy also
        // toggles the one shared spectate camera, so its final state depends on which player
        // object started last.
        playerCamera.enabled = localPlayer;
        playerUICamera.enabled = localPlayer;
        playerLookScript.enabled = localPlayer;
        gunControllerScript.enabled = localPlayer;
        spectateCamera.enabled = !localPlayer;

        clientGUI.SetActive(localPlayer);
        onWeaponGUI.SetActive(localPlayer);
	}

    void Update()
    {
        if (localPlayer)
        {
            CmdUpdaPlayerPosition(transform.position, transform.rotation);
            CmdUpdateCameraRotation(playerCamera.transform.rotation);
        } else if (!isServer)
        {
            // On remote clients, each frame closes part of the gap: at 60 fps the factor is 5/60,
            // about 0.083 of the remaining distance. The rotations are only eased while the
            // position still differs.
            if (playerPosition != transform.position)
            {
                Debug.Log("interpolate");
                transform.position = Vector3.Lerp(transform.position, playerPosition, Time.deltaTime * 5);
                transform.rotation = Quaternion.Lerp(transform.rotation, playerRotation, Time.deltaTime * 5);
                playerCamera.transform.rotation = Quaternion.Lerp(playerCamera.transform.rotation, playerCameraRotation, Time.deltaTime * 5);
            } 
        }

        // The server handles death here. Incrementing deaths syncs to clients and fires the
        // respawn hook, and health is reset in the same frame.
        if (isServer && playerHp <= 0)
        {
            playerDeaths = playerDeaths + 1;
            playerHp = 100f;
        }
    }

    public bool getLocalConfirmation
    {
        get { return localPlayer; }
    }

    public Camera GetPlayerUICamera
    {
        get
        {
            return playerUICamera;
        }
    }

    /// <summary>
    /// Copies the three weapon values out through the ref parameters and returns nothing.
    /// </summary>
    public void getWeaponStatus (ref int d, ref int r, ref int s)
    {
        d = weaponD;
        r = weaponR;
        s = weaponS;
    }

    public int getPlayerID
    {
        get
        {
            return playerID;
        }
    }

    public float getCurrentHP
    {
        get
        {
            return playerHp;
        }
    }

    public Transform GetCurrentGunBarrel()
    {
        // weaponS is 1-based: a value of 1 selects barrel index 0, so it must stay between 1 and
        // the array length.
        return gunBarrelsTransform[(weaponS - 1)];
    }

    /// <summary>
    /// Subtracts the damage locally. A client then asks the server to adopt the new value, while
    /// the server's own change syncs directly.
    /// </summary>
    public void TakeDmg(float dmgAmount)
    {
        playerHp = playerHp - dmgAmount;

        if (!isServer)
        {
            CmdUpdatePlayerHP(playerHp);
        }
    }

    public void playerShoot()
    {
        CmdBulletSpawn();
    }

    #region COMMANDS

    [Command]
    void CmdBulletSpawn()
    {
        // Always uses the first effect and the first projectile prefab. The bullet starts at the
        // effect's transform and carries the shooter's ID.
        GameObject gunFire = Instantiate(gunFireEffects[0], GetCurrentGunBarrel().position, GetCurrentGunBarrel().rotation);
        NetworkServer.Spawn(gunFire);

        GameObject bulletClone = Instantiate(projectilesPrefabs[0], gunFire.transform.position, gunFire.transform.rotation);
        bulletClone.GetComponent<baseProjectileBehavior>().shootByPlayerID = playerID;
        NetworkServer.Spawn(bulletClone);
    }

    [Command]
    void CmdUpdatePlayerHP(float clientHP)
    {
        // Health can only go down this way. For example, if the server has 100 and receives 70, it
        // sets 70, but a value of 120 is ignored.
        if (clientHP < playerHp)
        {
            playerHp = clientHP;
        }
    }

    [Command]
    void CmdUpdaPlayerPosition(Vector3 pPosition, Quaternion pRotation)
    {
        playerPosition = pPosition;
        playerRotation = pRotation;
    }

    [Command]
    void CmdUpdateCameraRotation (Quaternion pCRotation){
        playerCameraRotation = pCRotation;
    }

    #endregion

    #region CLIENTRPC

    [ClientRpc]
    void RpcUpdatePlayerKill(int pkill){
        // Each client adds one to its own copy.
        playerKills = playerKills + 1;
    }


    [ClientRpc]
    void RpcUpdatePlayerDeaths() {
        playerDeaths = playerDeaths + 1;
    }

    #endregion

    #region HOOKS

    void OnChangePlayerHP (float serverPlayerHP)
    {
        playerHp = serverPlayerHP;
        Debug.Log("received from server");
    }

    void OnChangePlayerID(int serverPlayerID)
    {
        playerID = serverPlayerID;
        Debug.Log("received from server");
    }

    void OnChangeWeaponD (int wD)
    {
        weaponD = wD;
        Debug.Log("received from server");
    }

    void OnChangeWeaponR (int wr)
    {
        weaponR = wr;
        Debug.Log("received from server");
    }

    void OnChangeWeaponS (int WS)
    {
        weaponS = WS;
        Debug.Log("received from server");
    }

    /// <summary>
    /// The owner skips this, since it drives its own transform. The server snaps to the value at
    /// once, while other clients keep it as the target for the easing in Update.
    /// </summary>
    void OnPlayerPositionChanger(Vector3 pp)
    {
        if (!localPlayer)
        {
            if (isServer)
            {
                transform.position = pp;
            }
            playerPosition = pp;
        }
    }

    void OnPlayerRotationChange(Quaternion pq)
    {
        if (!localPlayer)
        {
            if (isServer)
            {
                transform.rotation = pq;
            }

            playerRotation = pq;
        }
    }

    void OnPPlayerCameraRotationChange(Quaternion pCR)
    {
        if (!localPlayer)
        {
            if (isServer)
            {
                playerCamera.transform.rotation = pCR;
            }
            playerCameraRotation = pCR;
        }
    }

    void OnPlayerKillChange(int pKills)
    {
        playerKills = pKills;
    }

    void OnPlayerDeathsChange(int pD)
    {
        playerDeaths = pD;
        if (localPlayer)
        {
            // Only the owner moves itself here. Random.Range with integers excludes the upper
            // bound, so any index from 0 to Length-1 can be chosen.
            transform.position = startPositions[Random.Range(0, startPositions.Length)].transform.position;
        }

    }
    #endregion
}
