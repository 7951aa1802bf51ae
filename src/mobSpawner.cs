using UnityEngine;
using UnityEngine.Networking;

public class mobSpawner : NetworkBehaviour
{
    //Array de prefabs de mobs
    public GameObject[] _object;
    //opbejcto a spawnar
    private GameObject objToSpawn;
    //contador do numero de objectos criados
    private int mobCount;
    //Check se a criacao do mob foi confirmado
    private bool didSpawnMob;
    //Temporizador para a proxima criacao de um mob
    private float timeForNextMob;
    //Intervalo de criacao de mobs
    public float spawInterval = 1;
    //Indece que aponta para o prefab a criar no array _object.
    private int currentMobIndex;


    /// <summary>
    /// Target mobSpawn (object to spawn) atraves do indece no array _object.,
    /// Instanciar e dizer ao servidor para criar o objecto, incrementar o indece do prefab a spawnar.
    /// incrementar o contador
    /// </summary>
    /// <param name="roundNumber">"Ronda maxima"</param>
    /// <returns>valor to ser usado pelo script que manda este server a spawnar mobs</returns>
    public bool SpawnMobs(int roundNumber)
    {
        //ate chegar ah ronda master, % de 1 para n spawnar o mm numero de mobs em ciclos diferentes.
        if (mobCount < ((_object.Length / 1)  * roundNumber)) 
        {
            //verificar se ja spawno um mob
            if (!didSpawnMob)
            {
                //ok, spawned
                didSpawnMob = true;
                //instancia o mob prefab deste indece do array de prefabs, na pos deste objecto, no mundo, e sem rotation (identity)
                objToSpawn = Instantiate(_object[currentMobIndex], transform.position, Quaternion.identity);
                //cria o objecto no server, visivel para todos os clientes.
                NetworkServer.Spawn(objToSpawn);
                //vai aumentando o indece a cada iteraccao do object a spawnar
                currentMobIndex++;
                //se ja tiver spawnado todos os elementos do array entao reset do indece
                if (currentMobIndex == _object.Length)
                {
                    currentMobIndex = 0;
                }
            }
            else if (timeForNextMob>=spawInterval) //checka se meteu tempo suficiente para spawnar o proximo mob.
            {
                //apenas um metodo para verificar, e para dar tempo para o mobController aceder a array mobs, por causa da latencia (networking)
                mobCount++;
                //reset ao timeForNextMob
                timeForNextMob = 0;
                //pode spawnar mobs de novo.
                didSpawnMob = false;

            }
            else
            {
                //temporizador que conta o tempo para spawnar um mob
                timeForNextMob += Time.deltaTime;
            }

            return false;
        }
        else
        {
            //reset do contador de mobs
            mobCount = 0;
            return true;
        }
    }
}
