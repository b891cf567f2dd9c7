// Does the engine's part for the wheel menu: builds its scene, tilts the wand's stick, pulls the
// trigger, steps frames, and prints the games it hovered and the scene that was loaded.
using System;
using System.Linq;
using CustomLorvavioScript;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Uno;

string[] games = { "Quit", "The Drop", "Private Eye", "Space Fling" };

SceneManager.RegisterScene("MainMenu", () =>
{
    GameObject globals = new GameObject("Globals");
    globals.AddComponent<ServiceLocator>();
    globals.AddComponent<InputManager>();
    globals.AddComponent<AudioManager>();
    new GameObject("Fade").AddComponent<FadeManager>().blockingImage = new GameObject("Blocker").AddComponent<Image>();
    new GameObject("Scenes").AddComponent<SceneChanger>();

    GameObject icon = new GameObject("Wheel icon");
    // The icon is kept inactive so it does nothing itself and only serves as the template in
    // wheelIconPrefab; EngineLoop.Clone makes a clone of an inactive root object active.
    icon.SetActive(false);
    icon.AddComponent<WheelIcon>().spriteRenderer = icon.AddComponent<SpriteRenderer>();

    Material wheelMaterial = new Material { name = "Wheel" };
    CircularMenu menu = new GameObject("Menu").AddComponent<CircularMenu>();
    menu.maxSegments = 8;
    menu.rotateSpeed = 0.3f;
    menu.rotationAxis = Vector3.forward;
    menu.inputDeathZone = 0.5f;
    menu.radio = 1f;
    menu.defaultOption = 1;
    menu.wheelIconPrefab = icon;
    menu.wheelTransform = new GameObject("Icons").transform;
    menu.menuRotatorTransform = new GameObject("Rotator").transform;
    menu.menuRotatorRender = menu.menuRotatorTransform.gameObject.AddComponent<MeshRenderer>();
    // The rotator's shared material and targetMaterial are the same Material object, made above.
    menu.menuRotatorRender.sharedMaterial = wheelMaterial;
    menu.targetMaterial = wheelMaterial;
    // Each game's name serves as its title, scene, audio and material name. Only Private Eye has a
    // registered scene, below, so its load is the only one that prints.
    menu.selectables = games.Select(g => new CircularMenuOption { title = g, description = "Play " + g, scene = g, audio = g, material = new Material { name = g } }).ToArray();
    menu.gameDisplayer = new GameObject("Info").AddComponent<GameInfoDisplayer>();
    menu.gameDisplayer.titleComponent = new GameObject("Title").AddComponent<TextMeshPro>();
    menu.gameDisplayer.descriptionComponent = new GameObject("Description").AddComponent<TextMeshPro>();
});
SceneManager.RegisterScene("Private Eye", () => Console.WriteLine("Loaded scene: Private Eye"));

SceneManager.LoadScene("MainMenu");
// Looked up once, straight after the load, and reused by every Run.
TMP_Text title = UnityEngine.Object.FindObjectOfType<GameInfoDisplayer>().titleComponent;
string hovered = null;

void Run(float seconds)
{
    // Steps at 60 frames a second until the given seconds have passed, so 0.5 gives about 30
    // frames.
    for (float t = 0; t < seconds; t += 1f / 60f)
    {
        EngineLoop.Step(1f / 60f);
        // A destroyed text object converts to false, so reading stops once the menu is gone. A
        // title prints only when it differs from the last one printed.
        if (title && title.text != hovered)
            Console.WriteLine("Hovered: " + (hovered = title.text));
    }
}

Run(0.5f);
// A full left tilt, past the menu's 0.5 inputDeathZone, is held for about 6 frames and then set
// back to rest.
TiltFive.Input.SetStickTilt(new Vector2(-1f, 0f));
Run(0.1f);
TiltFive.Input.SetStickTilt(Vector2.zero);
Run(0.5f);
TiltFive.Input.SetTrigger(1f);
Run(0.5f);
