// The start: does the engine's part for the game's scripts. It builds the scene, shows its first
// frame, then takes one typed command a line and prints what the screen shows after each run of frames.
using System;
using Object = UnityEngine.Object;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public static class Program
{
    public static void Main()
    {
        Run(Console.In);
    }

    public static void Run(TextReader input)
    {
        var scene = new GameScene();
        // One frame before any command, so Awake and Start run on the scene; NetworkBehaviours
        // wait for the network to be up.
        Engine.Frame(1 / 60f);
        string line;
        // Ends at end of input or once a script calls Application.Quit.
        while (!Application.quitRequested && (line = input.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 2);
            string rest = words.Length > 1 ? words[1] : "";
            // For "axis Mouse X 2.5", rest is "Mouse X 2.5" and the last space splits it into the
            // axis name "Mouse X" and the value 2.5; last > 0 below keeps the name non-empty.
            int last = rest.LastIndexOf(' ');
            if (words[0] == "click" && rest == "Play") scene.menu.onPlayClick();
            else if (words[0] == "click" && rest == "Connect") scene.menu.onConnectClick();
            else if (words[0] == "click" && rest == "StartServer") scene.menu.onStartServerClick();
            else if (words[0] == "click" && rest == "Options") scene.menu.onOptionsClick();
            else if (words[0] == "click" && rest == "Quit") scene.menu.onQuitClick();
            else if (words[0] == "ip") scene.ipText.text = rest;
            else if ((words[0] == "hold" || words[0] == "release") && Enum.TryParse(rest, out KeyCode key)) Input.SetKey(key, words[0] == "hold");
            else if (words[0] == "axis" && last > 0 && float.TryParse(rest.Substring(last + 1), out float value)) Input.SetAxis(rest.Substring(0, last), value);
            else if (words[0] == "frames" && int.TryParse(rest, out int frames))
            {
                // Each frame is 1/60 s, so "frames 60" advances Time.time by one second; the
                // screen is printed once, after the whole run.
                for (int i = 0; i < frames; i++) Engine.Frame(1 / 60f);
                Console.WriteLine(Screen(scene));
            }
            else if (line.Trim() != "") Console.WriteLine("unknown command: " + line);
        }
    }

    // One line of what the screen shows.
    static string Screen(GameScene scene)
    {
        // GUISystem lives on the player prefab, which is out of the scene, so this reads hud off
        // until a player copy exists.
        var hud = Object.FindObjectsOfType<GUISystem>().FirstOrDefault();
        var player = Object.FindObjectsOfType<PlayerManager>().FirstOrDefault(p => p.getLocalConfirmation);
        int mobs = GameObject.FindGameObjectsWithTag("specie").Length + GameObject.FindGameObjectsWithTag("giant").Length;
        var manager = NetworkManager.singleton;
        return (hud == null ? "hud off" : $"hp {hud.playerHpText.text} target {hud.targetNameText.text} {hud.targetCurrentHp.text}/{hud.targetMaxHp.text}")
            + $" | round {scene.gameState.round} mobs {mobs}"
            + (player == null ? " | no player" : $" | at {player.transform.position} facing {player.playerCamera.transform.forward} fov {player.playerCamera.fieldOfView:F1}")
            + $" | options {(scene.optionsInterface.activeSelf ? "shown" : "hidden")}"
            + $" | server {(NetworkServer.active ? "on" : "off")} client {(NetworkClient.active ? "on" : "off")} {manager.networkAddress}:{manager.networkPort}";
    }
}
