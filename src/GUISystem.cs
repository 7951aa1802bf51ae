/*
 * Refreshes the display each frame with the player's current health, plus the name and health of
 * whatever the current gun barrel points at within 100 units. Only targets tagged as mobs are
 * read; any other hit blanks the three target fields with dashes.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUISystem : MonoBehaviour
{
    public PlayerManager playerManager;

    [Header("textos da arma")]
    public Text playerHpText;
    public Text targetNameText;
    public Text targetCurrentHp;
    public Text targetMaxHp;

    RaycastHit raycastHit;

    // Update is called once per frame
    void Update()
    {
        //HP e info do jogador
        playerHpText.text = playerManager.getCurrentHP.ToString();

        //Raycast no objeto target da arma
        // If the ray hits nothing, the target fields keep whatever values they last showed.
        if (Physics.Raycast(playerManager.GetCurrentGunBarrel().position, playerManager.GetCurrentGunBarrel().forward, out raycastHit, 100))
        {
            if (raycastHit.transform.tag == "specie" || raycastHit.transform.tag == "giant")
            {
                // Assumes every object with these tags carries a MobController.
                targetNameText.text = raycastHit.transform.GetComponent<MobController>().GetMobName;
                targetCurrentHp.text = raycastHit.transform.GetComponent<MobController>().getMobHp.ToString();
                targetMaxHp.text = raycastHit.transform.GetComponent<MobController>().getMobMaxHp.ToString();
            }
            else
            {
                targetNameText.text = "-----";
                targetCurrentHp.text = "-----";
                targetMaxHp.text = "-----";
            }
        }
    }
}
