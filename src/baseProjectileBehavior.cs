using UnityEngine;
using UnityEngine.Networking;

public class baseProjectileBehavior : NetworkBehaviour
{
    //Check se esta a correr no servidor
    private bool onServerBool;
    //Check se levou collision, automatico false no inicio, true no SetupMethod / collisionDetected ()
    [SyncVar] private bool isEnable;

    // referencia do transform do este objecto
    private Transform projectileTranform;

    [Header("Dano")]
    public float projectileDamage;

    //velocidade do Projectil
    [Header("velocidade do Projectil")]
    public float baseSpeed = 10f;
    //Velocidade de rotaçao
    [Header("Velocidade de rotaçao")]
    public float angularVelocity = 3f;
    [Header("Distancia maxima")]
    public float maxRange;
    private float traveledDistance;
    //Posicao do projectil no frame anterior
    private Vector3 oldPosition;
    //Guarda informaçao de que jogador disparou o projectil
    private int shooterID;

    //Referencia ao collider do projectil
    public SphereCollider collider;
    void Start()
    {
        //Set onServerBool with current situation (NetworkIdentity),
        onServerBool = isServer;
        //Set bool isEnable to true (projectil enabled to be update);
        isEnable=true;
        //guarda referencia do transform deste objecto
        projectileTranform = transform;
        //reset oldPosition para a posicao atual do projectil;
        oldPosition = projectileTranform.position;
        //Reset da distancia percorrida;
        traveledDistance = 0;

    }

    void Update()
    {
        //Destroi o objecto se colidiu com algo (isEnable=false), o trailrenderer continua a desaparecer o objecto deixa de ser o mesh visivel
        if (!isEnable)
        {
            if (GetComponentInChildren<TrailRenderer>() == null)
            {
                Destroy(this.gameObject);
            }
            else
                return; //Permite ao trailRenderer terminar a animacao

            //Destroi o collider, evitando que o projectil imite hits ao sair da camera do player
            Destroy(collider);
        }

        //aplica a velocanidade e a rotacao ao projectil angularVelocity as degrees/sec.
        projectileTranform.position += projectileTranform.forward * baseSpeed * Time.deltaTime;
        projectileTranform.Rotate(0, 0, angularVelocity, Space.Self);
        //calcular distancia percorrida
        CalculateTraveledDistance();
    }
    /// <summary>
    /// public method to sync direction from he player that shoots it
    /// </summary>
    /// <param name="dir"></param>
    public void SetDirection(Vector3 dir)
    {
        //sync the orientation of the projectile with the orientanion of the shooter
        transform.forward = dir;
    }
    /// <summary>
    /// Calculate the distance that the projectile took in the area, normalized to the units.
    /// </summary>
    private void CalculateTraveledDistance()
    {
        //some a distancia percorrida
        traveledDistance += Vector3.Distance(oldPosition, projectileTranform.position);
        //guard a posicao para comparar no proximo frame.
        oldPosition = projectileTranform.position;
        //se a distancia percorrida for maior que maxRange entao conf envento de destruicao=false;
        if (traveledDistance >= maxRange)
        {
            isEnable = false;
        }
    }


    //Public variaveis get para facilidade de acesso em outro scripts.
    public bool GetServerConfirmation
    {
        get { return onServerBool; }
    }

    public bool GetProjectileEnable
    {
        get { return isEnable; }
    }

    public Vector3 GetCurrentPosition
    {
        get { return projectileTranform.position; }
    }
    public Vector3 GetOldPosition
    {
        get { return oldPosition; }
    }

    public float GetProjectileDmg
    {
        get { return projectileDamage; }
    }


    /// <summary>
    /// Public method, activate by the coll script to set bool = false, and initiate the destruction process.
    /// </summary>
    public void collisionDetected()
    {
        isEnable = false;
    }

    //Acesso a variavel metodos get set para ver qual jogador disparou o projectil.
    public int shootByPlayerID
    {
        get { return shooterID; }
        set { shooterID = value; }
    }
}
