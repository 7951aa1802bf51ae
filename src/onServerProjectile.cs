using UnityEngine;

/// <summary>
/// Script that detects whats does the server deal with, in this case is the collider that hits a object with some tag 
/// </summary>
public class onServerProjectile : MonoBehaviour
{
    //Check if the script can trigger the colliders == Server
    public bool isServer;

    private baseProjectileBehavior mainProjectileBehavior;
    //Check if a hits was detected
    private bool hasCollided;

    //Guar a referencia do objecto que o projectil colidiu
    private GameObject objCollided;

    void Start()
    {
        //Guard Main Behaviour component
        mainProjectileBehavior = GetComponentInParent<baseProjectileBehavior>();

        //confirmation
        isServer = mainProjectileBehavior.GetServerConfirmation;

        //Destroy if dont was created in the server
        if (!isServer)
            Destroy(gameObject);

        //Reset on the projectile creation
        hasCollided = false;

    }

    void Update()
    {
        //if a hits was detected, calls the public void method from the main Behavior class to turn the course of the projectil,
        //default and temporally
        if (hasCollided)
            mainProjectileBehavior.collisionDetected();

    }

    //detect collision
    void OnTriggerEnter(Collider other)
    {

        //ignores if you tag is player (projectil cant damage the player, for the moment!)        
        if (other.tag == "Player")
            return;
        //Target hurts are in sense of order, for future improvements
        hasCollided = true;

        //if we hit a specie tagged object
        if (other.tag == "specie" || other.tag == "giant")
        {
            //Get the reference to the transform of the object
            objCollided = other.GetComponent<Transform>().gameObject;
            //then «hurt» it!
            objCollided.GetComponent<MobController>().TakeDamage(mainProjectileBehavior.GetProjectileDmg);
        }
    }
}
