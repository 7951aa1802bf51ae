/*
 * Drives the player's gun each frame. Holding the right mouse button eases the gun toward the aim
 * marker and narrows the camera's field of view; releasing it eases back to the side marker and
 * the default view. The left button fires through PlayerManager whenever the cooldown has run out,
 * then restarts it. The cooldown length is derived from weapon stats fetched from PlayerManager,
 * so setWeaponValues must run again whenever those stats change.
 */
using UnityEngine;

public class gunController : MonoBehaviour
{
    public float gunMoveSpeed = 2f;
    public float camZoomSpeed = 2f;

    [Header("FieldOfView Minimo")]
    public float minFOV = 30f;
    private float resetFOV = 60f;

    private PlayerManager playerManager;
    private Transform gunTransform;
    private Camera mainCam;

    [Header("Tranforms dos marcadores")]
    public Transform sideMarker;
    public Transform aimMarker;

    private bool isAiming;

    [Header("Base charge Time")]
    public float baseChargeTime;

    //Variaveis para controle de tiros
    private int weaponD, weaponR, weaponS;
    private float chargeTime;
    /// <summary>
    /// Seconds left until the next shot; zero means ready.
    /// </summary>
    private float fireReadyIn;

    private void Start()
    {
        mainCam = GetComponentInParent<Camera>();
        gunTransform = GetComponent<Transform>();
        playerManager = gameObject.GetComponentInParent<PlayerManager>();

        // Needs playerManager, so it must come after the lookup above.
        setWeaponValues();
        fireReadyIn = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        gunCommand();
        Adjusts();
    }

    //GunCommands
    private void gunCommand()
    {
        //Mirar
        if (Input.GetMouseButton(1))
            isAiming = true;
        else
            isAiming = false;

        // Set to exactly zero once it runs out, because the fire check below compares with zero
        // exactly.
        if (fireReadyIn > 0) fireReadyIn -= Time.deltaTime;
        else fireReadyIn = 0f;

        if (Input.GetMouseButton(0) && fireReadyIn == 0)
            FireGun();
    

}

    private void FireGun()
    {
        playerManager.playerShoot();
        fireReadyIn = chargeTime;
           
    }

    public bool getIsAiming { get { return isAiming; } }

    private void Adjusts()
    {
        if (!isAiming)
        {
            // Lerp only approaches the target, so within 0.001 units the position is snapped onto
            // it.
            if (Vector3.Distance(gunTransform.position, sideMarker.position) > 0.001f)
            {
                gunTransform.position = Vector3.Lerp(gunTransform.position, sideMarker.position, Time.deltaTime * gunMoveSpeed);
            }
            else
            {
                gunTransform.position = sideMarker.position;
            }

            if (mainCam.fieldOfView < resetFOV)
            {
                mainCam.fieldOfView = Mathf.Lerp(mainCam.fieldOfView, resetFOV, Time.deltaTime * camZoomSpeed);
            }
            else
                mainCam.fieldOfView = resetFOV;
        }
        else
        {
            if(Vector3.Distance(gunTransform.position, aimMarker.position) > 0.001f)
            {
                gunTransform.position = Vector3.Lerp(gunTransform.position, aimMarker.position, Time.deltaTime * gunMoveSpeed);
            }
            else
            {
                gunTransform.position = aimMarker.position;
            }

            if(mainCam.fieldOfView > minFOV)
            {
                mainCam.fieldOfView = Mathf.Lerp(mainCam.fieldOfView, minFOV, Time.deltaTime * camZoomSpeed);
            }
            else
                mainCam.fieldOfView = minFOV;
        }
    }

    private void GetGunFR()
    {
        // Example: base 1, D 2, R 1, S 1 gives 1 + 3 - 2 = 2 seconds. A large S makes it zero or
        // negative, and then a shot can fire on every frame.
        chargeTime = baseChargeTime + (weaponD + weaponR) - (weaponS*2);
    }

    public void setWeaponValues()
    {
        playerManager.getWeaponStatus(ref weaponD, ref weaponR, ref weaponS);
        GetGunFR();
    }
}
