using UnityEngine;
using UnityEngine.Networking;

public class gameStateManager : NetworkBehaviour
{

    public mobSpawner spawner;
    public float timeTONextRound = 2f;
    [SyncVar] public int round;
    [SyncVar] public bool startRound;
    [SyncVar] public bool roundReady;
    [SyncVar] public bool roundEnded;
    private float timer;



    // Use this for initialization
    void Start()
    {
        if (!isServer)
            return;
       
        round = 1;
        startRound = true;
        roundReady = false;
        roundEnded = false;
        //a pausa antes da ronda 2 tambem dura timeTONextRound segundos
        timer = timeTONextRound;
       
    }

    // Update is called once per frame
    void Update()
    {
        if (!isServer)
            return;
        //check se a ronda comecou mas nao acabou
        if(startRound && !roundEnded)
        {
            //Se o numero de mobs a spawnar nao foi alcancado
            if (!roundReady)
            {
                //Spawn dos mobs
                roundReady = spawner.SpawnMobs(round);
            }
            else
            {
                //Se o numero de mobs a spawnar foi alcancado, check se existem mobs no mapa
                if (GameObject.FindGameObjectsWithTag("specie").Length == 0 && GameObject.FindGameObjectsWithTag("giant").Length == 0)
                {
                    roundEnded = true; //Ronda acabou pois nao existem alienos
                    startRound = false; //Ronda nao comecou
                    roundReady = false;
                }
            }
        }
        else //spawn pause durante timeTONextRound segndos.
        {
            if (timer >= 0)
                //Diminui o timer by deltatimer
                timer -= Time.deltaTime;
            else
            {
                //reset do timer para a proxima vez
                timer = timeTONextRound;
                //aumenta o numero de mobs a spwanar
                startRound = true;
                roundEnded = false;
                //increment a round actual
                round = round + 1;
            }
        }

    }
   
}
