// The scene and prefabs that the editor would hold, built in code with the game's own scripts.
// Art is left out: a renderer or a mesh is a blank placeholder.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class GameScene
{
    public menuButtonsActions menu;
    public Text ipText;
    public GameObject optionsInterface, spectateCamera, playerPrefab, bulletPrefab, flarePrefab;
    public Transform[] startPositions;
    public MeshFilter sky;
    public mobSpawner spawner;
    public gameStateManager gameState;

    public GameScene()
    {
        // Clears the engine's static scene, input and network state so a second GameScene does not
        // run beside the objects of the first.
        Engine.Reset();
        // Awake and Start wait for the first Engine.Frame, so every field set below is in place
        // before any script here reads it.
        var networkManager = Make("NetworkManager").AddComponent<NetworkManager_custom>();
        ipText = Make("ipField").AddComponent<Text>();
        ipText.text = "localhost";
        networkManager.ipText = ipText;
        optionsInterface = Make("optionsInterface");
        menu = Make("menu").AddComponent<menuButtonsActions>();
        spectateCamera = Make("spectateCamera");
        spectateCamera.AddComponent<Camera>();
        // Two spawn points, at the origin and at x = 5; the stub's StartHost takes them in turn,
        // so the first local player appears at the origin.
        startPositions = new[] { Vector3.zero, new Vector3(5, 0, 0) }.Select(p => Make("startPosition", p).AddComponent<NetworkStartPosition>().transform).ToArray();
        // A sphere with no script and no trigger flag: it only gets OnTriggerEnter when a trigger
        // sphere overlaps it, such as a bullet within 1.2 units of its centre.
        Make("rock", new Vector3(10, 1.3f, 10)).AddComponent<SphereCollider>().radius = 1;

        var skyObject = Make("sky", new Vector3(0, 50, 0));
        sky = skyObject.AddComponent<MeshFilter>();
        // A flat 5 by 5 grid that matches gridSize: vertex i is at x = i / 5 * 10 and z = i % 5 *
        // 10 with integer division, so i = 7 gives (10, 0, 20).
        sky.mesh = new Mesh { vertices = Enumerable.Range(0, 25).Select(i => new Vector3(i / 5 * 10, 0, i % 5 * 10)).ToArray() };
        var skyScript = skyObject.AddComponent<generateSky>();
        skyScript.gridSize = 5;
        skyScript.secToGenerate = 1;

        var spawnerObject = Make("mobSpawner", new Vector3(0, 1.5f, 20));
        spawner = spawnerObject.AddComponent<mobSpawner>();
        spawner._object = new[] { Mob("specie", 50, 1), Mob("giant", 200, 2) };
        gameState = spawnerObject.AddComponent<gameStateManager>();
        gameState.spawner = spawner;

        flarePrefab = Make("flare");
        flarePrefab.AddComponent<ParticleSystem>().duration = 0.1f;
        flarePrefab.AddComponent<flareBehavior>();
        Engine.Prefab(flarePrefab);

        bulletPrefab = Make("bullet");
        var bullet = bulletPrefab.AddComponent<baseProjectileBehavior>();
        bullet.projectileDamage = 25;
        bullet.maxRange = 50;
        // The trigger collider sits on a child object, so the stub's trigger messages go to
        // onServerProjectile on that child, not to baseProjectileBehavior on the bullet root.
        var bulletCollider = Make("bulletCollider", Vector3.zero, bulletPrefab.transform);
        bullet.collider = bulletCollider.AddComponent<SphereCollider>();
        bullet.collider.isTrigger = true;
        bullet.collider.radius = 0.2f;
        bulletCollider.AddComponent<onServerProjectile>();
        Engine.Prefab(bulletPrefab);

        // Built last because the player prefab takes bulletPrefab and flarePrefab into its arrays;
        // made earlier, those arrays would hold null.
        networkManager.playerPrefab = playerPrefab = Player();
    }

    GameObject Player()
    {
        var player = Make("player");
        player.tag = "Player";
        var manager = player.AddComponent<PlayerManager>();
        player.AddComponent<CharacterController>();
        var move = player.AddComponent<playerMove>();
        move.horizontalInputName = "Horizontal";
        move.verticalInputName = "Vertical";
        move.moveSpeed = 6;
        move.jumpKey = KeyCode.Space;
        move.jumpMultiplier = 10;
        move.jumpFallOff = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 0));
        // playerM is not public, so reflection fills it as the editor would; if the field is
        // renamed, GetField gives null and this line throws.
        typeof(playerMove).GetField("playerM", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(move, manager);
        manager.playerBody = player.AddComponent<MeshRenderer>();

        var camera = Make("playerCamera", new Vector3(0, 1.6f, 0), player.transform);
        manager.playerCamera = camera.AddComponent<Camera>();
        camera.AddComponent<playerLook>().playerBody = player.transform;
        // Positions are world positions, equal to offsets from the player only because the prefab
        // stands at the origin.
        var gun = Make("gun", new Vector3(0.3f, 1.3f, 0.5f), camera.transform).AddComponent<gunController>();
        gun.baseChargeTime = 0.5f;
        manager.gunBarrelsTransform = new[] { Make("gunBarrel", new Vector3(0.3f, 1.3f, 1), gun.transform).transform };
        gun.sideMarker = Make("sideMarker", new Vector3(0.3f, 1.3f, 0.5f), camera.transform).transform;
        gun.aimMarker = Make("aimMarker", new Vector3(0, 1.4f, 0.5f), camera.transform).transform;

        var uiCamera = Make("playerUICamera", new Vector3(0, 1.6f, 0), player.transform);
        manager.playerUICamera = uiCamera.AddComponent<Camera>();
        var fov = uiCamera.AddComponent<simpleFOVonUICam>();
        fov.mainCam = manager.playerCamera;
        fov.uiCam = manager.playerUICamera;

        // Four Text components on one object; Program reads them back through GUISystem for the hp
        // and target parts of its screen line.
        manager.clientGUI = Make("clientGUI", Vector3.zero, player.transform);
        var hud = manager.clientGUI.AddComponent<GUISystem>();
        hud.playerManager = manager;
        hud.playerHpText = manager.clientGUI.AddComponent<Text>();
        hud.targetNameText = manager.clientGUI.AddComponent<Text>();
        hud.targetCurrentHp = manager.clientGUI.AddComponent<Text>();
        hud.targetMaxHp = manager.clientGUI.AddComponent<Text>();
        manager.onWeaponGUI = Make("onWeaponGUI", Vector3.zero, player.transform);
        manager.projectilesPrefabs = new[] { bulletPrefab };
        manager.gunFireEffects = new[] { flarePrefab };
        // The player leaves the scene as a prefab, so no player script runs until a copy is
        // instantiated, as the stub's StartHost does.
        Engine.Prefab(player);
        return player;
    }

    static GameObject Mob(string name, float maxHP, float radius)
    {
        var mob = Make(name);
        // The tag is the mob name, which Program's screen line counts for specie and giant.
        mob.tag = name;
        var controller = mob.AddComponent<MobController>();
        controller.mobName = name;
        controller.maxHP = maxHP;
        mob.AddComponent<SphereCollider>().radius = radius;
        Engine.Prefab(mob);
        return mob;
    }

    static GameObject Make(string name, Vector3 position = default, Transform parent = null)
    {
        var obj = new GameObject(name);
        obj.transform.parent = parent;
        obj.transform.position = position;
        return obj;
    }
}
