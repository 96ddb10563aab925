using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Poo objects are deactivated here, never destroyed, so OnEnable must reset all per-throw state.
/// </summary>
public class pooControl : MonoBehaviour
    {
    /*
     * manages the shooting and hit behaviour of each 
     * poo gameObject
     */ 

    public scoreManager scoreManager;   // to manage the score 
    public spawnPlace spawnPlace;   // to manage the places in which new set of pieces of objects will be spawned and handle the couroutines
    public float force;             // force with which the poo gameObject is thrown is scene
    public float yield_deactivate;  // yield deactivate to make sure the gameObject will always get deactivated to prevent the gameObject pool
    public float addedTime;         // additional time added to the gameplay clock 
    private float curve;            // force added to the pooControl body after a determinate amount of time to simulate a 3d effect
    public int scoreUpdateCarHit;   // score updated when poo hits a car
    public int scoreUpdateWomanHit; // score updated when poo hits a woman
    public int scoreUpdateManHit;   // score updated when poo hits a man
    public int scoreUpdateWomanWithBabyHit;     // score updated when poo hits a woman with baby
    public int scoreUpdateJoggerHit;    // score updated when poo hits a jogger
    public int scoreUpdateBystanderHit; // score updated when poo hits a bystander
    public int rotation;    // force with which poo gameObject is rotated after being thrown
    public GameObject pooSprite;    // poo gameObject

    // anxious npc texts
    private string[] angryTexts = new string[] {
        "Whyyy!",
        "?!#?%$=",
        "X&%)",
        "My car!",
        "?*!*!*!"};

    // happy npc texts - yay, happy - as people walking
    private string[] happyTexts = new string[]{
        "Nice!",
        "Yeeey!",
        "Lucky me :)",
        "Finally!"};

    // body
    private Rigidbody2D body;

    /*
     * starts the deactivation timer, resets the curve, fetches the score and spawn
     * components and throws the poo gameObject downwards
     */ 

    private void OnEnable()
    {
        // Deactivation stopped the previous timer, so each enable starts a fresh one.
        StartCoroutine("ObjectDeactivate");
        curve = 0;
        scoreManager = scoreManager.GetComponent<scoreManager>();
        spawnPlace = spawnPlace.GetComponent<spawnPlace>();
        body = GetComponent<Rigidbody2D>();
        // TransformDirection turns the throw with the object's rotation, and the starting speed
        // equals force.
        body.velocity = transform.TransformDirection(Vector2.down * force);
    }
    
    /*
     * curve the gameObject's flight so its more realistic
     */ 
    void Update()
    {
        if (curve < 4)
        {
            body.AddForce(transform.right * -force);
            curve += Time.deltaTime;
        }
        // Rotate takes degrees and runs once per frame, so rotation 5 turns the sprite 5 degrees
        // every frame.
        pooSprite.gameObject.transform.Rotate(Vector3.forward * rotation);
    }
    
    /*
     * the collider will only be triggered when a collision outside the entire map is detected or when the player
     * hits something - different prediction actoions will occur depending on what the poo hit
     */ 
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Tags are compared exactly, and any other tag leaves the poo flying until the
        // deactivation timer ends.
        if(col.gameObject.tag == "car") // if poo hits a car, the score is updated, text spawns, an angry face spawns and the gameObjects are deactivated
        {
            // A car hit always costs exactly one second, whatever addedTime is set to.
            scoreManager.time -= 1;
            scoreManager.updateScore(scoreUpdateCarHit);

            GameObject spawnAngryFace = spawnPlace.current.newAngryFace();
            // Only x and y are copied, so the face sits at z 0 whatever the car's depth.
            spawnAngryFace.transform.position = new Vector2(col.transform.position.x, col.transform.position.y);
            // The int Random.Range excludes the upper bound, so rand is always a valid index.
            int rand = Random.Range(0, angryTexts.Length);
            spawnAngryFace.gameObject.SetActive(true);
            // Child 0 of the face must carry a TextMeshPro, or this line throws.
            spawnAngryFace.transform.GetChild(0).GetComponent<TextMeshPro>().text = angryTexts[rand];

            GameObject spawnMinusScore = spawnPlace.current.newMinusScore();
            spawnMinusScore.transform.position = new Vector2(col.transform.position.x, col.transform.position.y);
            // Unlike the plus popup, no score text is set here, so it shows whatever text the
            // object already holds.
            spawnMinusScore.gameObject.SetActive(true);

            // Deactivating after the spawns also stops the ObjectDeactivate timer until the next
            // enable.
            this.gameObject.SetActive(false);
        }

        /*
         * if something different than a car is hit, smiley faces is spawned, text spawns, +score will spawn and the gameObjects are deactivated
         */ 
        else if (col.gameObject.tag == "npc_woman")
        {
            // Each NPC branch adds addedTime and differs from the others only in its tag and score
            // field.
            scoreManager.time += addedTime;
            scoreManager.updateScore(scoreUpdateWomanHit);

            GameObject spawnSmileyFace = spawnPlace.current.newSmileyFace();
            spawnSmileyFace.transform.position = new Vector2(col.transform.position.x, col.transform.position.y);
            int rand = Random.Range(0, happyTexts.Length);
                spawnSmileyFace.gameObject.SetActive(true);
            spawnSmileyFace.transform.GetChild(0).GetComponent<TextMeshPro>().text = happyTexts[rand];

            GameObject spawnPlusScore = spawnPlace.current.newPlusScore();
            spawnPlusScore.transform.position = new Vector2(col.transform.position.x, col.transform.position.y);
            // The popup shows the field's value, so scoreUpdateWomanHit 10 gives "+10".
            spawnPlusScore.transform.GetChild(0).GetComponent<TextMeshPro>().text = "+" + scoreUpdateWomanHit;
            spawnPlusScore.gameObject.SetActive(true);

            this.gameObject.SetActive(false);
        }

        else if (col.gameObject.tag == "npc_man")
        {
            scoreManager.time += addedTime;
            scoreManager.updateScore(scoreUpdateManHit);

            GameObject spawnSmileyFace = spawnPlace.current.newSmileyFace();
            spawnSmileyFace.transform.position = new Vector2(col.transform.position.x, col.transform.position.y);
            int rand = Random.Range(0, happyTexts.Length);
            spawnSmileyFace.gameObject.SetActive(true);
            spawnSmileyFace.transform.GetChild(0).GetComponent<TextMeshPro>().text = happyTexts[rand];

            GameObject spawnPlusScore = spawnPlace.current.newPlusScore();
            spawnPlusScore.transform.position = new Vector2(col.transform.position.x, col.transform.position.y);
            spawnPlusScore.transform.GetChild(0).GetComponent<TextMeshPro>().text = "+" + scoreUpdateManHit;
            spawnPlusScore.gameObject.SetActive(true);

            this.gameObject.SetActive(false);
        }

        else if (col.gameObject.tag == "npc_jogger")
        {
            scoreManager.time += addedTime;
            scoreManager.updateScore(scoreUpdateJoggerHit);

            GameObject spawnSmileyFace = spawnPlace.current.newSmileyFace();
            spawnSmileyFace.transform.position = new Vector2(col.transform.position.x, col.transform.position.y);
            int rand = Random.Range(0, happyTexts.Length);
            spawnSmileyFace.gameObject.SetActive(true);
            spawnSmileyFace.transform.GetChild(0).GetComponent<TextMeshPro>().text = happyTexts[rand];

            GameObject spawnPlusScore = spawnPlace.current.newPlusScore();
            spawnPlusScore.transform.position = new Vector2(col.transform.position.x, col.transform.position.y);
            spawnPlusScore.transform.GetChild(0).GetComponent<TextMeshPro>().text = "+" + scoreUpdateJoggerHit;
            spawnPlusScore.gameObject.SetActive(true);

            this.gameObject.SetActive(false);
        }

        else if (col.gameObject.tag == "npc_woman_with_baby")
        {
            scoreManager.time += addedTime;
            scoreManager.updateScore(scoreUpdateWomanWithBabyHit);

            GameObject spawnSmileyFace = spawnPlace.current.newSmileyFace();
            spawnSmileyFace.transform.position = new Vector2(col.transform.position.x, col.transform.position.y);
            int rand = Random.Range(0, happyTexts.Length);
            spawnSmileyFace.gameObject.SetActive(true);
            spawnSmileyFace.transform.GetChild(0).GetComponent<TextMeshPro>().text = happyTexts[rand];

            GameObject spawnPlusScore = spawnPlace.current.newPlusScore();
            spawnPlusScore.transform.position = new Vector2(col.transform.position.x, col.transform.position.y);
            spawnPlusScore.transform.GetChild(0).GetComponent<TextMeshPro>().text = "+" + scoreUpdateWomanWithBabyHit;
            spawnPlusScore.gameObject.SetActive(true);

            this.gameObject.SetActive(false);
        }

        else if (col.gameObject.tag == "npc_bystander")
        {
            scoreManager.time += addedTime;
            scoreManager.updateScore(scoreUpdateBystanderHit);

            GameObject spawnSmileyFace = spawnPlace.current.newSmileyFace();
            spawnSmileyFace.transform.position = new Vector2(col.transform.position.x, col.transform.position.y);
            int rand = Random.Range(0, happyTexts.Length);
            spawnSmileyFace.gameObject.SetActive(true);
            spawnSmileyFace.transform.GetChild(0).GetComponent<TextMeshPro>().text = happyTexts[rand];

            GameObject spawnPlusScore = spawnPlace.current.newPlusScore();
            spawnPlusScore.transform.position = new Vector2(col.transform.position.x, col.transform.position.y);
            spawnPlusScore.transform.GetChild(0).GetComponent<TextMeshPro>().text = "+" + scoreUpdateBystanderHit;
            spawnPlusScore.gameObject.SetActive(true);

            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each wait lasts yield_deactivate seconds, and deactivation ends the coroutine, so the loop
    /// never starts a second wait.
    /// </summary>
    public IEnumerator ObjectDeactivate()   // deactivate after certain amount of seconds to prevent that balls remain in a certain place of the map
                                            // or in a random place where they crashed 
                                            // when all the poops are thrown away
    {
        while (true)
        {
            yield return new WaitForSeconds(yield_deactivate);
            gameObject.SetActive(false);
        }
    }
}
