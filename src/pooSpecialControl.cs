/*
 * Drives a launched projectile. On enable it starts a self-timed shutdown and gives the rigidbody
 * a starting velocity, then pushes it forward for two seconds while spinning its sprite. When its
 * trigger meets a tagged object, it changes the shared timer and score on scoreManager and takes
 * popup objects from the spawnPlace.current pools, placing them at the struck object. A car hit
 * costs one second and adds the unmultiplied car value; a hit on any of the five person tags adds
 * three seconds and the value times scoreMultiplier. The object is reused from a pool, so
 * per-flight state is reset in OnEnable.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class pooSpecialControl : MonoBehaviour {
    public scoreManager scoreManager;
    public spawnPlace spawnPlace;

    public float force;
    public float yield_deactivate;
    /// <summary>
    /// Seconds of thrust applied so far in this flight; it is reset to 0 on each enable, and the
    /// check in Update compares it against 2.
    /// </summary>
    private float curve;

    public int scoreUpdateCarHit;
    public int scoreUpdateWomanHit;
    public int scoreUpdateManHit;
    public int scoreUpdateWomanWithBabyHit;
    public int scoreUpdateJoggerHit;
    public int scoreUpdateBystanderHit;

    public int rotation;
    /// <summary>
    /// Applied to every person hit but not to car hits. Example: scoreUpdateJoggerHit 5 with
    /// scoreMultiplier 3 adds 15 to the score and shows "+15".
    /// </summary>
    public int scoreMultiplier;

    private Rigidbody2D body;
    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so indexes drawn from these
    /// arrays' Length always fall inside them.
    /// </summary>
    private string[] angryTexts = { "Whyyy!", "?!#?%$=", "X&%)", "My car!", "?*!*!*!" };
    private string[] happyTexts = { "Nice!", "Yeeey!", "Lucky me :)", "Finally!" };

    public GameObject pooSprite;

    void OnEnable()
    {
        // The timer coroutine is started again on each activation, and deactivating the GameObject
        // stops it, so every reuse gets a fresh countdown.
        StartCoroutine("ObjectDeactivate");
        curve = 0;
        scoreManager = scoreManager.GetComponent<scoreManager>();
        spawnPlace = spawnPlace.GetComponent<spawnPlace>();
        body = GetComponent<Rigidbody2D>();
        // TransformDirection turns the local right axis into world space, so the shot starts
        // moving the way the object faces, at speed force.
        body.velocity = transform.TransformDirection(Vector2.right * force);
    }

    void Update()
    {
        // Thrust continues until about two seconds of frame time have accumulated; at a deltaTime
        // of 0.02 that is roughly 100 frames of extra force.
        if (curve < 2)
        {    
            body.AddForce(transform.right* force);
            curve += Time.deltaTime;
        }
        // Rotates by rotation degrees per frame, not per second, so the spin speed follows the
        // frame rate.
        pooSprite.gameObject.transform.Rotate(Vector3.forward * rotation);
    }

    void OnTriggerEnter2D(Collider2D col){
        // The tag checks are separate ifs, and a collider has one tag, so at most one branch runs
        // per contact.
        if(col.gameObject.tag == "car"){
            // A car hit subtracts one second even if that takes time to zero or below;
            // scoreManager's Update then ends the game with reason time.
            scoreManager.time = scoreManager.time - 1;
            scoreManager.updateScore(scoreUpdateCarHit);

            // Pool lookups go through the static spawnPlace.current rather than through the
            // spawnPlace field.
            GameObject angryFaceCurrent = spawnPlace.current.newAngryFace();
            angryFaceCurrent.transform.position = new Vector2(col.transform.position.x, col.transform.position.y);
            int ranText = Random.Range(0, angryTexts.Length);
            // Each popup object must keep its TextMeshPro label as its first child.
            angryFaceCurrent.transform.GetChild(0).GetComponent<TextMeshPro>().text = angryTexts[ranText];
            angryFaceCurrent.gameObject.SetActive(true);

            GameObject minusScoreCurrent = spawnPlace.current.newMinusScore();
            minusScoreCurrent.transform.position = new Vector2(col.transform.position.x, col.transform.position.y);
            // The minus popup's text is not set here, so it shows whatever its pooled object
            // already holds.
            minusScoreCurrent.gameObject.SetActive(true);
        }

        if(col.gameObject.tag == "npc_woman")
        {
            // Every person hit grants three extra seconds, whatever the person type.
            scoreManager.time = scoreManager.time + 3;
            scoreManager.updateScore(scoreUpdateWomanHit * scoreMultiplier);

            GameObject smileyFaceCurrent = spawnPlace.current.newSmileyFace();
            smileyFaceCurrent.transform.position = new Vector2(col.transform.position.x, col.transform.position.y);
            int ranText = Random.Range(0, happyTexts.Length);
            smileyFaceCurrent.transform.GetChild(0).GetComponent<TextMeshPro>().text = happyTexts[ranText];
            smileyFaceCurrent.gameObject.SetActive(true);

            GameObject plusScoreCurrent = spawnPlace.current.newPlusScore();
            plusScoreCurrent.transform.position = new Vector2(col.transform.position.x, col.transform.position.y);
            // The popup repeats the multiplied value passed to updateScore, so the number shown
            // matches the score change.
            plusScoreCurrent.transform.GetChild(0).GetComponent<TextMeshPro>().text = "+" + scoreUpdateWomanHit * scoreMultiplier;
            plusScoreCurrent.gameObject.SetActive(true);
        }

        if (col.gameObject.tag == "npc_man")
        {
            scoreManager.time = scoreManager.time + 3;
            scoreManager.updateScore(scoreUpdateManHit * scoreMultiplier);

            GameObject smileyFaceCurrent = spawnPlace.current.newSmileyFace();
            smileyFaceCurrent.transform.position = new Vector2(col.transform.position.x, col.transform.position.y);
            int ranText = Random.Range(0, happyTexts.Length);
            smileyFaceCurrent.transform.GetChild(0).GetComponent<TextMeshPro>().text = happyTexts[ranText];
            smileyFaceCurrent.gameObject.SetActive(true);

            GameObject plusScoreCurrent = spawnPlace.current.newPlusScore();
            plusScoreCurrent.transform.position = new Vector2(col.transform.position.x, col.transform.position.y);
            plusScoreCurrent.transform.GetChild(0).GetComponent<TextMeshPro>().text = "+" + scoreUpdateManHit * scoreMultiplier;
            plusScoreCurrent.gameObject.SetActive(true);
        }

        if (col.gameObject.tag == "npc_jogger")
        {
            scoreManager.time = scoreManager.time + 3;
            scoreManager.updateScore(scoreUpdateJoggerHit * scoreMultiplier);

            GameObject smileyFaceCurrent = spawnPlace.current.newSmileyFace();
            smileyFaceCurrent.transform.position = new Vector2(col.transform.position.x, col.transform.position.y);
            int ranText = Random.Range(0, happyTexts.Length);
            smileyFaceCurrent.transform.GetChild(0).GetComponent<TextMeshPro>().text = happyTexts[ranText];
            smileyFaceCurrent.gameObject.SetActive(true);

            GameObject plusScoreCurrent = spawnPlace.current.newPlusScore();
            plusScoreCurrent.transform.position = new Vector2(col.transform.position.x, col.transform.position.y);
            plusScoreCurrent.transform.GetChild(0).GetComponent<TextMeshPro>().text = "+" + scoreUpdateJoggerHit * scoreMultiplier;
            plusScoreCurrent.gameObject.SetActive(true);
        }

        if (col.gameObject.tag == "npc_woman_with_baby")
        {
            scoreManager.time = scoreManager.time + 3;
            scoreManager.updateScore(scoreUpdateWomanWithBabyHit * scoreMultiplier);

            GameObject smileyFaceCurrent = spawnPlace.current.newSmileyFace();
            smileyFaceCurrent.transform.position = new Vector2(col.transform.position.x, col.transform.position.y);
            int ranText = Random.Range(0, happyTexts.Length);
            smileyFaceCurrent.transform.GetChild(0).GetComponent<TextMeshPro>().text = happyTexts[ranText];
            smileyFaceCurrent.gameObject.SetActive(true);

            GameObject plusScoreCurrent = spawnPlace.current.newPlusScore();
            plusScoreCurrent.transform.position = new Vector2(col.transform.position.x, col.transform.position.y);
            plusScoreCurrent.transform.GetChild(0).GetComponent<TextMeshPro>().text = "+" + scoreUpdateWomanWithBabyHit * scoreMultiplier;
            plusScoreCurrent.gameObject.SetActive(true);
        }

        if (col.gameObject.tag == "npc_bystander")
        {
            scoreManager.time = scoreManager.time + 3;
            scoreManager.updateScore(scoreUpdateBystanderHit * scoreMultiplier);

            GameObject smileyFaceCurrent = spawnPlace.current.newSmileyFace();
            smileyFaceCurrent.transform.position = new Vector2(col.transform.position.x, col.transform.position.y);
            int ranText = Random.Range(0, happyTexts.Length);
            smileyFaceCurrent.transform.GetChild(0).GetComponent<TextMeshPro>().text = happyTexts[ranText];
            smileyFaceCurrent.gameObject.SetActive(true);

            GameObject plusScoreCurrent = spawnPlace.current.newPlusScore();
            plusScoreCurrent.transform.position = new Vector2(col.transform.position.x, col.transform.position.y);
            plusScoreCurrent.transform.GetChild(0).GetComponent<TextMeshPro>().text = "+" + scoreUpdateBystanderHit * scoreMultiplier;
            plusScoreCurrent.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// The body is a loop, but the first SetActive(false) stops this coroutine, so each activation
    /// waits yield_deactivate seconds once.
    /// </summary>
    public IEnumerator ObjectDeactivate()
    {
        while (true)
        {
            yield return new WaitForSeconds(yield_deactivate);
            gameObject.SetActive(false);
        }
    }
}
