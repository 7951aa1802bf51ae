/*
 * Destroys the whole game object on the first frame after its particle system stops being alive.
 */
using UnityEngine;

public class flareBehavior : MonoBehaviour
{
    private ParticleSystem system;

    // Start is called before the first frame update
    void Start()
    {
        system = GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!system.IsAlive())
            Destroy(this.gameObject);
    }
}
