/*
 * Builds the whole game scene in code and wires every script field, then gives the driver three
 * ways to act on it: wait, hit and world. Engine.NewScene empties the object list first. Every
 * GameObject constructor then registers itself, so creation order fixes the order of frame calls,
 * of hit's target search and of the printout. UI objects hang under canvas, the managers and spawn
 * points under managers, and the bird, camera, pooled movers, shots and popups are roots. The
 * manager objects other than startGameControler, and every pooled object, are created inactive.
 * Their scripts are therefore not woken until something activates them, after all fields below
 * have been assigned.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The town scene as the editor would hold it, built in code on a new scene of the stand-in: its
/// objects, their components and the field values that the scene sets. UI and the managers sit under
/// two containers; everything else is the world.
/// </summary>
public class townScene
{
    /// <summary>
    /// The length in seconds of every frame this scene runs; it equals the 0.02 s over which
    /// Rigidbody2D.AddForce applies a force.
    /// </summary>
    public const float step = 0.02f;

    public GameObject canvas, managers, mainMenu, controlsHowToContainer, gameplayUI, gameOverMenu, bird, cameraObject;
    public Button startButton, shootButton, shootSpecialButton;
    public scoreManager scoreManager;
    public spawnPlace spawnPlace;
    public spawnController spawnController;
    public shootControler shootControler;

    public townScene()
    {
        // This must run first: it clears Engine.objects, and each new GameObject below adds itself
        // to that list.
        Engine.NewScene();
        canvas = make("canvas", null, 0, 0);
        managers = make("managers", null, 0, 0);

        mainMenu = make("mainMenu", canvas, 0, 0);
        startButton = make("startButton", mainMenu, 0, 0).AddComponent<Button>();
        controlsHowToContainer = make("controlsHowToContainer", mainMenu, 0, -2);
        GameObject menuEndPoint = make("menuEndPoint", canvas, -20, 0);

        // gameplayUI starts inactive, so its buttons report not clickable and Button.Click ignores
        // them until it is activated.
        gameplayUI = make("gameplayUI", canvas, 0, 0, false);
        Text timeRemaining = text("timeRemaining", gameplayUI, "Time Remaining: 30");
        Text scoreCounter = text("scoreCounter", gameplayUI, "Score: 0");
        GameObject pauseButton = make("pauseButton", gameplayUI, 8, 4);
        pauseButton.AddComponent<Button>();
        shootButton = make("shootButton", gameplayUI, 7, -4).AddComponent<Button>();
        GameObject specialButton = make("shootSpecialButton", gameplayUI, 5, -4);
        shootSpecialButton = specialButton.AddComponent<Button>();
        // Gives the special button the colour whose alpha show prints; it starts at 1.
        specialButton.AddComponent<SpriteRenderer>();

        gameOverMenu = make("gameOverMenu", canvas, 0, 0, false);
        Text textEndGameReason = text("textEndGameReason", gameOverMenu, "");
        Text textBestTime = text("textBestTime", gameOverMenu, "");
        Text textHighscore = text("textHighscore", gameOverMenu, "");

        bird = make("bird", null, -5, 3, false);
        // make places an object before parenting it, and the parent setter keeps world position,
        // so (-5, 2.5) is a world point, 0.5 below the bird at (-5, 3).
        GameObject spawnPointAmmo = make("spawn_point_ammo", bird, -5, 2.5f);
        cameraObject = make("camera", null, 0, 0);
        cameraObject.transform.position = new Vector3(0, 0, -10);
        // The camera is active, so cameraFollow is woken inside AddComponent: its Awake and
        // OnEnable run before player is assigned.
        cameraObject.AddComponent<cameraFollow>().player = bird;

        // Pools hand out inactive entries, so every pooled object starts inactive.
        GameObject city = make("city", null, 0, 0, false);
        // Five top and five bottom cars, all tagged "car", each with a random-speed cap of 10 and
        // a yield_deactivate of 6.
        GameObject[] carsTop = Enumerable.Range(1, 5).Select(i => mover("car_" + i + "_top", "car", 10, 6)).ToArray();
        GameObject[] carsBottom = Enumerable.Range(1, 5).Select(i => mover("car_" + i + "_bottom", "car", 10, 6)).ToArray();
        string[] people = { "npc_woman", "npc_man", "npc_jogger", "npc_woman_with_baby", "npc_bystander" };
        // Each person's tag equals its name, and these tags are what "hit TAG" searches for.
        GameObject[] persons = people.Select(tag => mover(tag, tag, 6, 7)).ToArray();
        // The three air obstacles share one tag, so "hit air_obstacle" reaches whichever of them
        // was created first and is active.
        GameObject[] airObstacles = new[] { "balloon", "kite", "bird" }.Select(kind => mover("air_obstacle_" + kind, "air_obstacle", 6, 10)).ToArray();

        // These four objects are inactive under an active container, so the AddComponent calls
        // below do not trigger Awake or OnEnable.
        GameObject scoreObject = make("scoreManager", managers, 0, 0, false);
        GameObject spawnPlaceObject = make("spawnPlace", managers, 0, 0, false);
        GameObject spawnControllerObject = make("spawnController", managers, 0, 0, false);
        GameObject shootObject = make("shootControler", managers, 0, 0, false);

        scoreManager = scoreObject.AddComponent<scoreManager>();
        // The scene's time value is 30 seconds, matching the "Time Remaining: 30" text set on
        // timeRemaining above.
        scoreManager.time = 30;
        scoreManager.timeRemaining = timeRemaining;
        scoreManager.scoreCounter = scoreCounter;
        scoreManager.textBestTime = textBestTime;
        scoreManager.textHighscore = textHighscore;
        scoreManager.textEndGameReason = textEndGameReason;
        scoreManager.gameOverMenu = gameOverMenu;
        scoreManager.pauseButton = pauseButton;

        spawnPlace = spawnPlaceObject.AddComponent<spawnPlace>();

        GameObject ammo = make("ammo", null, 0, 0, false);
        ammo.AddComponent<Rigidbody2D>();
        ammo.AddComponent<Collider2D>();
        // Added while ammo is inactive, so pooControl is not woken until the ammo object is
        // activated.
        pooControl poo = ammo.AddComponent<pooControl>();
        poo.scoreManager = scoreManager;
        poo.spawnPlace = spawnPlace;
        poo.force = 3;
        poo.yield_deactivate = 1.5f;
        poo.addedTime = 2;
        poo.scoreUpdateCarHit = -5;
        poo.scoreUpdateWomanHit = 10;
        poo.scoreUpdateManHit = 10;
        poo.scoreUpdateJoggerHit = 15;
        poo.scoreUpdateWomanWithBabyHit = 20;
        poo.scoreUpdateBystanderHit = 5;
        poo.rotation = 5;
        // make creates pooSprite active, but it is inactive in hierarchy while its parent ammo is.
        poo.pooSprite = make("pooSprite", ammo, 0, 0);

        GameObject ammoSpecial = make("ammoSpecial", null, 0, 0, false);
        ammoSpecial.AddComponent<Rigidbody2D>();
        ammoSpecial.AddComponent<Collider2D>();
        pooSpecialControl special = ammoSpecial.AddComponent<pooSpecialControl>();
        special.scoreManager = scoreManager;
        special.spawnPlace = spawnPlace;
        special.force = 4;
        special.yield_deactivate = 2;
        // The special shot copies the normal shot's per-target scores; it differs in force 4,
        // yield_deactivate 2, rotation 10 and scoreMultiplier 2.
        special.scoreUpdateCarHit = poo.scoreUpdateCarHit;
        special.scoreUpdateWomanHit = poo.scoreUpdateWomanHit;
        special.scoreUpdateManHit = poo.scoreUpdateManHit;
        special.scoreUpdateJoggerHit = poo.scoreUpdateJoggerHit;
        special.scoreUpdateWomanWithBabyHit = poo.scoreUpdateWomanWithBabyHit;
        special.scoreUpdateBystanderHit = poo.scoreUpdateBystanderHit;
        special.rotation = 10;
        special.scoreMultiplier = 2;
        special.pooSprite = make("pooSprite", ammoSpecial, 0, 0);

        spawnPlace.city = city;
        spawnPlace.car_1_top = carsTop[0];
        spawnPlace.car_2_top = carsTop[1];
        spawnPlace.car_3_top = carsTop[2];
        spawnPlace.car_4_top = carsTop[3];
        spawnPlace.car_5_top = carsTop[4];
        spawnPlace.car_1_bottom = carsBottom[0];
        spawnPlace.car_2_bottom = carsBottom[1];
        spawnPlace.car_3_bottom = carsBottom[2];
        spawnPlace.car_4_bottom = carsBottom[3];
        spawnPlace.car_5_bottom = carsBottom[4];
        spawnPlace.person_1 = persons[0];
        spawnPlace.person_2 = persons[1];
        spawnPlace.person_3 = persons[2];
        spawnPlace.person_4 = persons[3];
        spawnPlace.person_5 = persons[4];
        spawnPlace.ammo = ammo;
        spawnPlace.ammoSpecial = ammoSpecial;
        spawnPlace.smiley_face = popup("smiley_face", "");
        spawnPlace.angry_face = popup("angry_face", "");
        spawnPlace.plus_score = popup("plus_score", "");
        // Only minus_score gets a label: "" + -5 gives the text "-5", while the other popups start
        // with an empty label.
        spawnPlace.minus_score = popup("minus_score", "" + poo.scoreUpdateCarHit);
        spawnPlace.air_obstacle_ballon = airObstacles[0];
        spawnPlace.air_obstacle_kite = airObstacles[1];
        spawnPlace.air_obstacle_bird = airObstacles[2];

        spawnController = spawnControllerObject.AddComponent<spawnController>();
        spawnController.spawnPlace = spawnPlace;
        spawnController.yield_carTop_random_max = 3;
        spawnController.yield_carBottom_random_max = 3;
        spawnController.yield_person_random_max = 3;
        spawnController.yield_air_obstacle_random_max = 15;
        // Each spawn point is a child of the active managers container at the given world
        // position, so these points are active from the start.
        spawnController.spawn_point_cars_top_x = point("spawn_point_cars_top_x", 12, 0);
        spawnController.spawn_point_cars_top_y = point("spawn_point_cars_top_y", 0, -2);
        spawnController.spawn_point_cars_bottom_x = point("spawn_point_cars_bottom_x", 12, 0);
        spawnController.spawn_point_cars_bottom_y = point("spawn_point_cars_bottom_y", 0, -4);
        spawnController.spawn_point_person_x = point("spawn_point_person_x", 12, 0);
        spawnController.spawn_point_person_y = point("spawn_point_person_y", 0, -0.5f);
        spawnController.spawn_point_air_obstacle_x_1 = point("spawn_point_air_obstacle_x_1", 12, 0);
        spawnController.spawn_point_air_obstacle_x_2 = point("spawn_point_air_obstacle_x_2", 16, 0);
        spawnController.spawn_point_air_obstacle_y_1 = point("spawn_point_air_obstacle_y_1", 0, 2);
        spawnController.spawn_point_air_obstacle_y_2 = point("spawn_point_air_obstacle_y_2", 0, 4);

        shootControler = shootObject.AddComponent<shootControler>();
        shootControler.spawnPlace = spawnPlace;
        shootControler.shootSpecialButton = shootSpecialButton;
        shootControler.poo = ammo;
        shootControler.shootSpecialButtonSprite = specialButton;
        shootControler.spawn_point_ammo = spawnPointAmmo.transform;
        shootControler.enabledFire = true;
        shootControler.yield_deactivate = 0.5f;
        shootControler.yield_deactivate_special = 5;
        // A click on the shoot button calls createShot directly; the button only delivers it while
        // gameplayUI is active.
        shootButton.onClick.AddListener(shootControler.createShot);

        // startGameControler sits on an active object, so AddComponent wakes it before the fields
        // below are set; Start comes on the first Engine.Frame.
        startGameControler startGameControler = make("startGameControler", managers, 0, 0).AddComponent<startGameControler>();
        startGameControler.buttonControls = startButton;
        startGameControler.menuEndPoint = menuEndPoint.transform;
        startGameControler.mainMenu = mainMenu;
        startGameControler.gameplayCanvas = canvas;
        startGameControler.spawnControler = spawnControllerObject;
        startGameControler.spawnPlace = spawnPlaceObject;
        startGameControler.bird = bird;
        startGameControler.controlsHowToContainer = controlsHowToContainer;
        startGameControler.shootControler = shootObject;
        startGameControler.gameplayUI = gameplayUI;
        startGameControler.scoreManager = scoreObject;
        startGameControler.speed = 20;
    }

    /// <summary>
    /// Activity is set before any scripts exist, so it has no side effects. The position is set
    /// before parenting, so x and y are world coordinates whatever the parent's position.
    /// </summary>
    static GameObject make(string name, GameObject parent, float x, float y, bool active = true)
    {
        var o = new GameObject(name);
        o.SetActive(active);
        o.transform.position = new Vector2(x, y);
        if (parent != null) o.transform.parent = parent.transform;
        return o;
    }

    static Text text(string name, GameObject parent, string value)
    {
        Text t = make(name, parent, 0, 0).AddComponent<Text>();
        t.text = value;
        return t;
    }

    /// <summary>
    /// This is an instance method because the points hang under this scene's managers object.
    /// </summary>
    Transform point(string name, float x, float y) => make(name, managers, x, y).transform;

    /// <summary>
    /// Creates the object inactive and then adds carMove, so carMove's Awake and OnEnable wait
    /// until a pool activates the object.
    /// </summary>
    static GameObject mover(string name, string tag, int maxRndSpeed, float yield_deactivate)
    {
        GameObject o = make(name, null, 0, 0, false);
        o.tag = tag;
        o.AddComponent<Rigidbody2D>();
        o.AddComponent<Collider2D>();
        carMove move = o.AddComponent<carMove>();
        move.maxRndSpeed = maxRndSpeed;
        move.yield_deactivate = yield_deactivate;
        return o;
    }

    /// <summary>
    /// The TextMeshPro child sits 0.5 above the popup and is its first child, which is where show
    /// reads the quoted label from.
    /// </summary>
    static GameObject popup(string name, string label)
    {
        GameObject o = make(name, null, 0, 0, false);
        propScoreControler prop = o.AddComponent<propScoreControler>();
        prop.yield_deactivate = 1;
        prop.velocity_speed = 2;
        make("text", o, 0, 0.5f).AddComponent<TextMeshPro>().text = label;
        return o;
    }

    /// <summary>Runs the given seconds in frames of step; no frame runs once the game-over menu shows.</summary>
    public void wait(float seconds)
    {
        // The frame count is rounded to whole steps: "wait 1" runs 50 frames, and "wait 0.01"
        // gives exactly 0.5, which Math.Round takes to the even value 0, so no frame runs. The
        // game-over check is repeated before every frame.
        for (int i = 0; i < Mathf.Round(seconds / step) && !gameOverMenu.activeSelf; i++) Engine.Frame(step);
    }

    /// <summary>
    /// The physics engine's part: the normal (or special) shot in flight touches the first active
    /// object with the tag. Returns what is missing, or null.
    /// </summary>
    public string hit(string tag, bool special)
    {
        // A special hit draws only from the special pool and a normal hit only from the normal
        // pool; the first active entry in list order is used.
        List<GameObject> shots = special ? spawnPlace.ammoSpecialList : spawnPlace.ammoList;
        GameObject shot = shots.FirstOrDefault(o => o.activeInHierarchy);
        // This searches every scene object in creation order, so a tag carried by many objects
        // picks the earliest one; "Untagged" finds the canvas.
        GameObject target = Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.tag == tag);
        // A missing shot is reported before a missing target.
        if (shot == null) return "no " + (special ? "special " : "") + "shot in flight";
        if (target == null) return "nothing tagged " + tag + " on screen";
        // This calls OnTriggerEnter2D on every script of the shot, passing the target's
        // Collider2D, or null when the target has none.
        shot.SendMessage("OnTriggerEnter2D", target.GetComponent<Collider2D>());
        return null;
    }

    /// <summary>The world's active objects: roots outside the canvas and the managers.</summary>
    public IEnumerable<GameObject> world() => Engine.objects.Where(o => o.activeInHierarchy && o.transform.parent == null && o != canvas && o != managers);
}
