// The start: does the engine's part of loading the level scene and playing it, one second of HUD per input line.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Writes key=value arguments into PlayerPrefs, builds the scene with LoadScene and sends it Awake
// and Start through Engine.Load, then prints the player pose, both environments and each level's
// active enemy count. Each later console line goes onto the HUD through Play. The preferences are
// written before Engine.Load because, as the tests show, the chosen level is set up during
// loading.
foreach (var setting in args.Select(word => word.Split('=', 2)))
{
    // A numeric value such as LevelId=3 is stored as an int so that GetInt finds it. Any other
    // value, such as Sound=Off, is stored as a string, and GetInt skips a string and returns its
    // default.
    if (int.TryParse(setting[1], out var number)) PlayerPrefs.SetInt(setting[0], number);
    else PlayerPrefs.SetString(setting[0], setting[1]);
}
var level = Program.LoadScene();
Engine.Load(level);
// The level's children are the 16 enemy groups from LoadScene, one per level and in level order.
// The query runs again each time it is enumerated.
var levels = Enumerable.Range(0, level.transform.childCount).Select(i => level.transform.GetChild(i));
Console.WriteLine($"player at {level.player.position}, looking {level.smoothMouseLook.originalRotation.eulerAngles}");
Console.WriteLine($"environments on: {level._enivroment[0].activeSelf} {level._enivroment[1].activeSelf}");
// Every enemy starts inactive, so a nonzero count means loading switched it on. With LevelId=3 the
// tests expect "0 0 4 0 ..." here.
Console.WriteLine("active enemies by level: " + string.Join(" ", levels.Select(l => Enumerable.Range(0, l.childCount).Count(i => l.GetChild(i).gameObject.activeSelf))));
// Loops until input ends, when ReadLine gives null.
for (int second = 1; Console.ReadLine() is string hud; second++)
{
    Program.Play(level, hud, 10);
    Console.WriteLine($"{second} s: sound playing {level.GetComponent<AudioSource>().isPlaying}, success {level.missionSuccess.activeSelf}, " +
        $"fail {level.missionFail.activeSelf}, UnlockedLevels {PlayerPrefs.GetInt("UnlockedLevels", 1)}");
}

public partial class Program
{
    static T Add<T>() where T : Component, new() => new GameObject().AddComponent<T>();

    // The level scene as the engine loads it: each public field wired to its object.
    public static LevelManager LoadScene()
    {
        var level = Add<LevelManager>();
        level.gameObject.AddComponent<AudioSource>();
        level.smoothMouseLook = Add<SmoothMouseLook>();
        // The player is the look object's own transform, so the player pose and originalRotation
        // sit on one object.
        level.player = level.smoothMouseLook.transform;
        level.playerPoints = new GameObject().transform;
        // Level n uses spawn point n−1, placed at (10i, 0, 5i) with yaw 20i. Level 3 therefore
        // stands at (20, 0, 10) facing (0, 40, 0).
        for (int i = 0; i < 16; i++)
        {
            var point = new GameObject().transform;
            point.position = new Vector3(10 * i, 0, 5 * i);
            point.eulerAngles = new Vector3(0, 20 * i, 0);
            point.parent = level.playerPoints;
            var enemies = new GameObject().transform;
            enemies.parent = level.transform;
            // The groups hold 2, 3, 4, 2, 3, 4, ... enemies as i mod 3 cycles.
            for (int e = 0; e < 2 + i % 3; e++)
            {
                var enemy = new GameObject();
                enemy.SetActive(false);
                enemy.transform.parent = enemies;
            }
        }
        level._enivroment = new[] { new GameObject(), new GameObject() };
        level.gameUI = Add<GameUI>();
        level.gameUI.targets = Add<Text>();
        level.gameUI.time = Add<Text>();
        level.gameUI.healthText = Add<Text>();
        level.missionSuccess = new GameObject();
        level.missionSuccess.SetActive(false);
        level.missionFail = new GameObject();
        level.missionFail.SetActive(false);
        return level;
    }

    // One HUD line, "targets time health", held for the given frames of 0.1 s.
    public static void Play(LevelManager level, string hud, int frames)
    {
        // Needs at least three words. For example, "0/3 1:59 100%" gives targets 0/3, time 1:59
        // and health 100%.
        var words = hud.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        level.gameUI.targets.text = words[0];
        level.gameUI.time.text = words[1];
        level.gameUI.healthText.text = words[2];
        for (int i = 0; i < frames; i++) Engine.Frame(level, 0.1f);
    }
}
