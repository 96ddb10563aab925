/*
 * Runs the move from the main menu into play. The controls button starts the menu sliding toward
 * menuEndPoint's x, and once the menu arrives the gameplay objects are enabled one after another
 * and the menu is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class startGameControler : MonoBehaviour
{
    public Button buttonControls;
    public Transform menuEndPoint;

    public GameObject mainMenu;
    public GameObject gameplayCanvas;
    public GameObject spawnControler;
    public GameObject spawnPlace;
    public GameObject bird;
    public GameObject controlsHowToContainer;
    public GameObject shootControler;
    public GameObject gameplayUI;
    public GameObject scoreManager;

    private bool gameStarting = false;
    private float menuEndPointX;
    public float speed;

    void Start()
    {
        buttonControls = buttonControls.GetComponent<Button>();
        buttonControls.onClick.AddListener(startGame);
        menuEndPointX = menuEndPoint.transform.position.x;
    }

    void Update()
    {
        if (gameStarting)
        {
            // MoveTowards returns the target exactly once it is within one step, so the equality
            // check below does become true.
            mainMenu.transform.position = Vector2.MoveTowards(mainMenu.transform.position, new Vector2(menuEndPointX, mainMenu.transform.position.y), speed * Time.deltaTime);

            if(mainMenu.transform.position.x == menuEndPointX)
            {
                gameStarting = false;
                
                StartCoroutine("StartGame");
            }
        }
    }

    void startGame(){
        gameStarting = true;
        controlsHowToContainer.SetActive(false);
        buttonControls.enabled = false;
    }

    /// <summary>
    /// spawnPlace is enabled before spawnController, so its pools, which fill in its Start, exist
    /// when spawnController's Start begins requesting objects; the 0.05 second waits space out
    /// these activations.
    /// </summary>
    IEnumerator StartGame()
    {
        scoreManager.SetActive(true);
        bird.SetActive(true);

        yield return new WaitForSeconds(.05f);
        spawnPlace.SetActive(true);

        yield return new WaitForSeconds(.05f);
        spawnControler.SetActive(true);

        yield return new WaitForSeconds(.05f);
        shootControler.SetActive(true);

        gameplayUI.SetActive(true);

        mainMenu.SetActive(false);
    }

}
