using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class playerMove : MonoBehaviour
{
    //Referencia ao player manager que tambm contem referencia ao network identity.
    [SerializeField] private PlayerManager playerM;
    //Inputs de teclas/settings
    public string horizontalInputName;
    public string verticalInputName;
    //Speed base
    public float moveSpeed; public float speedMulti= 1.5f;
    //Variavel para multiplicar o moveSpeed
    private float speedMultiplier;

    //Reference a CharacterController
    private CharacterController charController;

    //Check se esta a saltar
    private bool isJumping;
    //Curva para controlar o salto
    public AnimationCurve jumpFallOff;
    //multiplicador da curva (force)
    public float jumpMultiplier;
    //game key para saltar;
    public KeyCode jumpKey;

    //referencia ao gunController para sabeber se estours a apontar ==> speedMultiplier menor
    private gunController gunController;

    private void Awake()
    {
        //guarda referencia da cada componente.
        charController = GetComponent<CharacterController>();
        gunController=GetComponentInChildren<gunController>();
    }

    private void Update()
    {
        //Comeca a mover se o player estiver ligado ao jogo(server)
        if (!playerM.getLocalConfirmation)
            return;

        playerMovement();
    }

    //Mover o player
    private void playerMovement()
    {
        //verifica se esta ou nao a correr (input: LeftShift esta premido) e verifica se nao esta a apontar.
        if (Input.GetKey(KeyCode.LeftShift) && !gunController.getIsAiming)
            //se correr aumenta o speedMultiplier;
            speedMultiplier = speedMulti;
        else if (gunController.getIsAiming)
            //diminui o speedMultiplier (para 75% do valor inicial);
            speedMultiplier = 0.75f;
        else
            //caso contrario (nao correr, e nao estar a apontar);
            speedMultiplier = 1;

        //calcula a velocidade vertical e a velocidade horizontal do player (por segundo)
        float vert = Input.GetAxis(verticalInputName) * moveSpeed * speedMultiplier;
        float hori = Input.GetAxis(horizontalInputName) * moveSpeed * speedMultiplier;
        //guarda os valores do input num vector
        Vector3 forwardSpeed = transform.forward * vert;
        Vector3 sideMove = transform.right * hori;
        //move o player;
        charController.SimpleMove(forwardSpeed + sideMove);

        //controla o Jump.
        JumpInput();
    }

    //Mecanica de salto
    private void JumpInput()
    {
        //Se o player premir o botao de salto e o isJumping for false, set isJumping to true, e comeca a corotina.
        if (Input.GetKeyDown(jumpKey) && !isJumping)
        {
            isJumping = true;
            StartCoroutine(JumpEvent());
        }
    }


    private IEnumerator JumpEvent()
    {
        //set slopeLimit of CharacterController to 90ยบ, para que nao seja impossivel o player subir paredes e analogos durante o salto;
        charController.slopeLimit = 90;
        //nova variavel para determinar o tempo do movimento.
        float timeInAir = 0.0f;

        do
        {
            //calcular a altura do player, recorrendo ah curva para determinar a altura do salto, durante o salto (do).
            float jumpForce = jumpFallOff.Evaluate(timeInAir);
            //movimentar o player, subindo => forca da curva * multiplicador da curva * tempo em segundos de cada frame. (recalculo por segundo)
            charController.Move(Vector3.up * jumpForce * jumpMultiplier * Time.deltaTime);
            //incrementar o timeInAir com o tempo em segundos que cada frame demora.
            timeInAir += Time.deltaTime;
            //termina o loop quando o player esta no chao durante mais do que um frame, ou quando esta a bater numa parede superior ou a subir pelas arvores. (nem sei ainda);
            yield return null;
        } while (!charController.isGrounded && (charController.collisionFlags & CollisionFlags.Above) == 0);
        //revert back to inicial values;
        charController.slopeLimit = 45;
        isJumping = false;
    }
}
