/*
 * Plays rounds of the town game through a fresh townScene each, driving it only with button
 * clicks, Engine.Frame steps, waits and scene.hit contacts, and then asserting on pools,
 * positions, velocities, timers, label texts and PlayerPrefs records. The static helpers build a
 * scene that is either loaded or already started, poll for conditions, and check when a pooled
 * object goes back to its pool, and every test is built from them. Test parallelization is
 * switched off for the assembly because the tests share Engine state, Time.timeScale and
 * PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays on a new town scene, with clicks, frames and contacts as a round is played.</summary>
public class roundTests
{
    /// <summary>
    /// Every Engine.Frame call in these tests advances the game by this same step, so each expected
    /// distance or time change below is a speed or rate multiplied by step.
    /// </summary>
    const float step = townScene.step;

    /// <summary>
    /// Runs one frame after construction, so a test never looks at a scene that has not yet had a
    /// frame.
    /// </summary>
    static townScene loaded()
    {
        var scene = new townScene();
        Engine.Frame(step);
        return scene;
    }

    /// <summary>
    /// Clicks start and waits 1.3 seconds, so tests built on this begin with the round already
    /// running.
    /// </summary>
    static townScene started()
    {
        townScene scene = loaded();
        scene.startButton.Click();
        scene.wait(1.3f);
        return scene;
    }

    /// <summary>
    /// Polls for up to 500 frames and stops early once done holds, then asserts it, so a condition
    /// that never comes true fails the test instead of looping forever.
    /// </summary>
    static void until(Func<bool> done)
    {
        for (int i = 0; i < 500 && !done(); i++) Engine.Frame(step);
        Assert.True(done());
    }

    /// <summary>
    /// Single throws unless exactly one entry is active, so this also asserts that only one object
    /// of the pool is out.
    /// </summary>
    static GameObject shown(List<GameObject> pool) => pool.Single(o => o.activeSelf);

    /// <summary>
    /// Brackets the deactivation to within 0.1 seconds either side of the given time, measured from
    /// the call: with seconds = 2, the object must be active at 1.9 and inactive at 2.1.
    /// </summary>
    static void backInThePoolAfter(townScene scene, GameObject o, float seconds)
    {
        scene.wait(seconds - 0.1f);
        Assert.True(o.activeSelf);
        scene.wait(0.2f);
        Assert.False(o.activeSelf);
    }

    static string label(GameObject popup) => popup.transform.GetChild(0).GetComponent<TextMeshPro>().text;

    /// <summary>
    /// The ammo object's pooControl, read for force, score values, addedTime and lifetime.
    /// </summary>
    static pooControl poo(townScene scene) => scene.spawnPlace.ammo.GetComponent<pooControl>();

    [Fact]
    public void startSlidesTheMenuAwayAndSwitchesTheGameOnInOrder()
    {
        townScene scene = loaded();
        int clicks = 0;
        // The listener counts invocations, so the second click below checks that it no longer
        // reaches onClick.
        scene.startButton.onClick.AddListener(() => clicks++);
        scene.startButton.Click();
        Assert.False(scene.controlsHowToContainer.activeSelf);
        scene.wait(0.5f);
        // Halfway through the slide the menu sits strictly between its start at 0 and its end at
        // -20.
        Assert.InRange(scene.mainMenu.transform.position.x, -19.9f, -0.1f);
        scene.startButton.Click();
        Assert.Equal(1, clicks);

        // Listed in the order the parts are expected to switch on.
        GameObject[] parts = { scene.scoreManager.gameObject, scene.bird, scene.spawnPlace.gameObject, scene.spawnController.gameObject, scene.shootControler.gameObject, scene.gameplayUI };
        var on = new int[parts.Length];
        int arrived = 0;
        // Records, over 60 frames, the first frame each part is active and the frame the menu
        // reaches exactly -20.
        for (int frame = 1; frame <= 60; frame++)
        {
            Engine.Frame(step);
            if (arrived == 0 && scene.mainMenu.transform.position.x == -20) arrived = frame;
            for (int i = 0; i < parts.Length; i++) if (on[i] == 0 && parts[i].activeSelf) on[i] = frame;
        }
        // The score manager comes on no earlier than the menu's arrival and in the same frame as
        // the bird; spawnPlace, spawnController and shootControler each follow in a later frame,
        // and gameplayUI comes on with shootControler.
        Assert.True(arrived > 0 && on[0] >= arrived);
        Assert.Equal(on[0], on[1]);
        Assert.True(on[1] < on[2] && on[2] < on[3] && on[3] < on[4]);
        Assert.Equal(on[4], on[5]);
        Assert.False(scene.mainMenu.activeSelf);
    }

    [Fact]
    public void poolsHandOutTheFirstInactiveEntryAndNullOnceAllAreOut()
    {
        spawnPlace pools = started().spawnPlace;
        // Pool sizes in the order listed; the ammo pool holds four entries.
        Assert.Equal(new[] { 3, 10, 10, 10, 4, 1, 6, 6, 5, 5, 6 }, new[] { pools.cityList, pools.carTopList, pools.carBottomList, pools.peopleList, pools.ammoList,
            pools.ammoSpecialList, pools.smileyFaceList, pools.angryFaceList, pools.plusScoreList, pools.minusScoreList, pools.airObstacleList }.Select(l => l.Count));
        // newAmmo returns the first inactive entry, so activating each one makes the next call
        // hand out the next index.
        for (int i = 0; i < 4; i++)
        {
            Assert.Same(pools.ammoList[i], pools.newAmmo());
            pools.ammoList[i].SetActive(true);
        }
        // With all four entries active, newAmmo returns null.
        Assert.Null(pools.newAmmo());
        // Freeing a middle entry makes it the one handed out again.
        pools.ammoList[1].SetActive(false);
        Assert.Same(pools.ammoList[1], pools.newAmmo());
    }

    [Fact]
    public void carsPeopleAndAirObstaclesAppearAtTheirSpawnPoints()
    {
        townScene scene = loaded();
        scene.startButton.Click();
        spawnPlace pools = scene.spawnPlace;
        until(() => pools.carTopList.Count > 0 && pools.carTopList[0].activeSelf);
        spawnController c = scene.spawnController;
        // Each spawn point takes x from one transform and y from another, so both transforms are
        // compared.
        Assert.Equal(new Vector2(c.spawn_point_cars_top_x.position.x, c.spawn_point_cars_top_y.position.y), (Vector2)pools.carTopList[0].transform.position);
        Assert.Equal(new Vector2(c.spawn_point_cars_bottom_x.position.x, c.spawn_point_cars_bottom_y.position.y), (Vector2)shown(pools.carBottomList).transform.position);
        Assert.Equal(new Vector2(c.spawn_point_person_x.position.x, c.spawn_point_person_y.position.y), (Vector2)shown(pools.peopleList).transform.position);
        // Exactly two air obstacles are out, one at each of the two spawn point pairs.
        Assert.Equal(2, pools.airObstacleList.Count(o => o.activeSelf));
        Assert.Equal(new Vector2(c.spawn_point_air_obstacle_x_1.position.x, c.spawn_point_air_obstacle_y_1.position.y), (Vector2)pools.airObstacleList[0].transform.position);
        Assert.Equal(new Vector2(c.spawn_point_air_obstacle_x_2.position.x, c.spawn_point_air_obstacle_y_2.position.y), (Vector2)pools.airObstacleList[1].transform.position);
    }

    [Fact]
    public void carsMoveLeftAndGoBackToThePoolAfterTheirTime()
    {
        townScene scene = loaded();
        scene.startButton.Click();
        GameObject car = null;
        // The assignment inside the lambda keeps the car for the test, and FirstOrDefault covers a
        // pool that is still empty.
        until(() => (car = scene.spawnPlace.carTopList.FirstOrDefault()) != null && car.activeSelf);
        scene.spawnController.gameObject.SetActive(false);
        carMove move = car.GetComponent<carMove>();
        float x = car.transform.position.x;
        Engine.Frame(step);
        // Speed is read as negative x velocity, so a positive value means the car moves left.
        float speed = -car.GetComponent<Rigidbody2D>().velocity.x;
        Assert.InRange(speed, 4, move.maxRndSpeed - 1);
        // One frame moves the car by speed times step, compared to four decimals: at speed 5 with
        // a step of 0.02 it would move 0.1 to the left.
        Assert.Equal(x - speed * step, car.transform.position.x, 4);
        backInThePoolAfter(scene, car, move.yield_deactivate);
    }

    [Fact]
    public void aShotFallsFromTheBirdAndASecondInsideTheCooldownFiresNone()
    {
        townScene scene = started();
        List<GameObject> ammo = scene.spawnPlace.ammoList;
        scene.shootButton.Click();
        GameObject shot = shown(ammo);
        Assert.Equal((Vector2)scene.shootControler.spawn_point_ammo.position, (Vector2)shot.transform.position);
        // The shot starts at the bird's ammo spawn point, moving straight down at the ammo force.
        Assert.Equal(new Vector2(0, -poo(scene).force), shot.GetComponent<Rigidbody2D>().velocity);
        Transform sprite = shot.GetComponent<pooControl>().pooSprite.transform;
        // The sprite's facing is recorded to show it rotates within the next frame.
        Vector3 facing = sprite.right;
        scene.shootButton.Click();
        Engine.Frame(step);
        Assert.NotEqual(facing, sprite.right);
        // After one frame the shot gains a sideways velocity of -force times step.
        Assert.Equal(-poo(scene).force * step, shot.GetComponent<Rigidbody2D>().velocity.x, 4);
        // The second click inside the cooldown fired nothing.
        Assert.Single(ammo, o => o.activeSelf);
        scene.wait(scene.shootControler.yield_deactivate);
        scene.shootButton.Click();
        // After the cooldown a click fires again while the first shot is still out, so two are
        // active.
        Assert.Equal(2, ammo.Count(o => o.activeSelf));
    }

    [Fact]
    public void aShotOnACarCostsASecondAndShowsAnAngryFace()
    {
        townScene scene = started();
        scene.shootButton.Click();
        // The car's position is taken before the hit, since the angry face must appear there.
        GameObject car = Engine.objects.First(o => o.activeInHierarchy && o.tag == "car");
        float time = scene.scoreManager.time;
        // hit is called with the tag and false, the same flag the normal-shot tests pass.
        Assert.Null(scene.hit("car", false));
        Assert.Equal(time - 1, scene.scoreManager.time);
        // Score starts at 0, so after one hit the counter shows exactly the car value.
        Assert.Equal("Score: " + poo(scene).scoreUpdateCarHit, scene.scoreManager.scoreCounter.text);
        GameObject face = shown(scene.spawnPlace.angryFaceList);
        Assert.Equal((Vector2)car.transform.position, (Vector2)face.transform.position);
        Assert.NotEmpty(label(face));
        Assert.Equal("" + poo(scene).scoreUpdateCarHit, label(shown(scene.spawnPlace.minusScoreList)));
        // A hit on a car sends the shot back to its pool at once.
        Assert.False(scene.spawnPlace.ammoList[0].activeSelf);
    }

    [Fact]
    public void aShotOnAPedestrianScoresItsValueAndAddsTime()
    {
        townScene scene = started();
        scene.shootButton.Click();
        float time = scene.scoreManager.time;
        Assert.Null(scene.hit("npc_woman", false));
        // A pedestrian adds addedTime to the clock, and the plus label carries a "+" prefix.
        Assert.Equal(time + poo(scene).addedTime, scene.scoreManager.time);
        Assert.Equal(poo(scene).scoreUpdateWomanHit, scene.scoreManager.score);
        Assert.NotEmpty(label(shown(scene.spawnPlace.smileyFaceList)));
        Assert.Equal("+" + poo(scene).scoreUpdateWomanHit, label(shown(scene.spawnPlace.plusScoreList)));
        Assert.False(scene.spawnPlace.ammoList[0].activeSelf);
    }

    [Fact]
    public void aShotOnAnythingElseFliesOnUntilItsTimeEnds()
    {
        townScene scene = started();
        scene.shootButton.Click();
        GameObject shot = shown(scene.spawnPlace.ammoList);
        float time = scene.scoreManager.time;
        // Hitting any other tag changes neither time nor score, and the shot stays out until its
        // own lifetime ends.
        Assert.Null(scene.hit("air_obstacle", false));
        Assert.Equal(time, scene.scoreManager.time);
        Assert.Equal(0, scene.scoreManager.score);
        Assert.True(shot.activeSelf);
        backInThePoolAfter(scene, shot, poo(scene).yield_deactivate);
    }

    [Fact]
    public void theSpecialShotFliesRightScoresTimesTheMultiplierAndCoolsItsButton()
    {
        townScene scene = started();
        pooSpecialControl special = scene.spawnPlace.ammoSpecial.GetComponent<pooSpecialControl>();
        SpriteRenderer sprite = scene.shootSpecialButton.GetComponent<SpriteRenderer>();
        scene.shootSpecialButton.Click();
        Assert.True(special.gameObject.activeSelf);
        // The special shot starts moving right at its force, while its button is disabled and
        // drawn at half alpha.
        Assert.Equal(new Vector2(special.force, 0), special.GetComponent<Rigidbody2D>().velocity);
        Assert.False(scene.shootSpecialButton.interactable);
        Assert.Equal(0.5f, sprite.color.a);
        Engine.Frame(step);
        // One frame raises x velocity by force times step: a force of 10 with a step of 0.02 would
        // give 10.2.
        Assert.Equal(special.force * (1 + step), special.GetComponent<Rigidbody2D>().velocity.x, 4);

        float time = scene.scoreManager.time;
        Assert.Null(scene.hit("npc_woman", true));
        // The special shot's value is the woman value times its multiplier, and it adds a fixed 3
        // seconds of time.
        int value = special.scoreUpdateWomanHit * special.scoreMultiplier;
        Assert.Equal("+" + value, label(shown(scene.spawnPlace.plusScoreList)));
        Assert.Equal(value, scene.scoreManager.score);
        Assert.Equal(time + 3, scene.scoreManager.time);
        // Unlike a normal shot, the special one stays active after the hit.
        Assert.True(special.gameObject.activeSelf);

        // The button comes back, at full alpha, within 0.1 seconds of yield_deactivate_special,
        // counted from after the hit.
        scene.wait(scene.shootControler.yield_deactivate_special - 0.1f);
        Assert.False(scene.shootSpecialButton.interactable);
        scene.wait(0.2f);
        Assert.True(scene.shootSpecialButton.interactable);
        Assert.Equal(1f, sprite.color.a);
    }

    [Fact]
    public void popupsDriftUpAndLeftAndVanishAfterTheirTime()
    {
        townScene scene = started();
        scene.shootButton.Click();
        scene.hit("npc_woman", false);
        GameObject smiley = shown(scene.spawnPlace.smileyFaceList);
        propScoreControler prop = smiley.GetComponent<propScoreControler>();
        Vector3 at = smiley.transform.position;
        Engine.Frame(step);
        // Per frame a popup moves velocity_speed times step both left and up.
        Assert.Equal(at.x - prop.velocity_speed * step, smiley.transform.position.x, 4);
        Assert.Equal(at.y + prop.velocity_speed * step, smiley.transform.position.y, 4);
        backInThePoolAfter(scene, smiley, prop.yield_deactivate);
    }

    [Fact]
    public void theCountdownEndsTheRoundOnceAndStoresTheRecords()
    {
        // Records are cleared so this round's values become the stored best.
        PlayerPrefs.DeleteAll();
        townScene scene = started();
        scoreManager score = scene.scoreManager;
        float time = score.time;
        Engine.Frame(step);
        // The countdown drops by step per frame, and the label shows the rounded value.
        Assert.Equal(time - step, score.time, 4);
        Assert.Equal("Time Remaining: " + Mathf.Round(score.time), score.timeRemaining.text);

        // Forty seconds outlasts the countdown, which ends with the game-over menu shown, the
        // pause button hidden and timeScale at 0.
        scene.wait(40);
        Assert.True(scene.gameOverMenu.activeSelf);
        Assert.False(score.pauseButton.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Game over. No time left.", score.textEndGameReason.text);
        // Ten more frames after the end leave the stored best time at 30.
        for (int i = 0; i < 10; i++) Engine.Frame(step);
        Assert.Equal("Best time: 30s", score.textBestTime.text);
        Assert.Equal(30, PlayerPrefs.GetFloat("bestTime"));
    }

    [Fact]
    public void eachEndReasonSetsItsTextAndAnotherLeavesIt()
    {
        scoreManager score = started().scoreManager;
        score.gameOver("car");
        // Each end reason picks one of its own two texts.
        Assert.Contains(score.textEndGameReason.text, new[] { "Cars are stronger than birds! Game over.", "This bird did not actually get hurt..." });
        score.gameOver("bird");
        string bird = score.textEndGameReason.text;
        Assert.Contains(bird, new[] { "Wow, that uhm, had to hurt.", "Birds are a part of animal kingdom, and they fight..." });
        // "pause" is not an end reason with its own text, so the previous text remains.
        score.gameOver("pause");
        Assert.Equal(bird, score.textEndGameReason.text);
    }

    [Fact]
    public void recordsAreKeptWhenALaterRoundDoesNotBeatThem()
    {
        PlayerPrefs.DeleteAll();
        townScene first = started();
        first.shootButton.Click();
        // One pedestrian hit gives this round a highscore of 10.
        first.hit("npc_woman", false);
        first.wait(5);
        first.scoreManager.gameOver("bird");
        Assert.Equal("Highscore: 10", first.scoreManager.textHighscore.text);
        float best = PlayerPrefs.GetFloat("bestTime");
        Assert.True(best > 0);

        // The second round ends at once with no score, so both records keep the first round's
        // values and the label shows the stored best time.
        scoreManager second = started().scoreManager;
        second.gameOver("car");
        Assert.Equal("Best time: " + best, second.textBestTime.text);
        Assert.Equal("Highscore: 10", second.textHighscore.text);
        Assert.Equal(best, PlayerPrefs.GetFloat("bestTime"));
        Assert.Equal(10, PlayerPrefs.GetFloat("bestScore"));
    }

    [Fact]
    public void theCameraKeepsItsOffsetToTheBird()
    {
        townScene scene = loaded();
        // The offset is measured before start, and after the bird moves the camera restores it
        // within one frame.
        Vector3 offset = scene.cameraObject.transform.position - scene.bird.transform.position;
        scene.startButton.Click();
        scene.wait(1.3f);
        scene.bird.transform.position = new Vector3(2, -1, 0);
        Engine.Frame(step);
        Assert.Equal(offset, scene.cameraObject.transform.position - scene.bird.transform.position);
    }
}
