/*
 * Keeps a creature's health, synced from server to clients; damage subtracts from it, and only the
 * server destroys the creature once health reaches zero.
 */
using UnityEngine;
using UnityEngine.Networking;

public class MobController : NetworkBehaviour
{
    public string mobName;

    [Header("Vida maxima")]
    public float maxHP;
    [SyncVar]
    private float currentHP;

    void Awake()
    {
        currentHP = maxHP;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isServer) return;
        if (currentHP <= 0)
        {
            Destroy(this.gameObject);
        }
    }

    public float getMobHp { get { return currentHP; } }
    public float getMobMaxHp { get { return maxHP; } }
    public string GetMobName { get { return mobName; } }

    public void TakeDamage(float dmgAmount)
    {
        Debug.Log("damage taked: " + dmgAmount);
        // No floor at zero, so health can go negative; the Update check still catches it.
        currentHP -= dmgAmount;
    }

}
