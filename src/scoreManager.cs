/*
 * Keeps the round's countdown, elapsed time and score, writes them to UI texts, and ends the game
 * when the countdown runs out or when another script calls gameOver. Other scripts change time and
 * call updateScore directly. gameOver freezes play through Time.timeScale and stores the best time
 * and best score in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class scoreManager : MonoBehaviour
{
    public float time;
    public  float totalTime;
    public int score;

    public Text timeRemaining;
    public Text scoreCounter;
    public Text textBestTime;
    public Text textHighscore;
    public Text textEndGameReason;

    public GameObject gameOverMenu;
    public GameObject pauseButton;

    private bool gameEnded;

    void Awake()
    {
        // Time.timeScale is global and gameOver sets it to 0, so it is set back to 1 here whenever
        // this component wakes.
        Time.timeScale = 1f;
    }


    void Update()
    {
        time -= 1 * Time.deltaTime;
        timeRemaining.text = "Time Remaining: " + Mathf.Round(time);

        totalTime += 1 * Time.deltaTime;

        // gameEnded stops gameOver from running again on later frames. After it runs, a timeScale
        // of 0 makes deltaTime zero, which freezes both counters.
        if (time <= 0 && !gameEnded)
        {
            gameOver("time");
        }
    }

    public void updateScore(int addScore)
    {
        score += addScore;
        scoreCounter.text = "Score: " + score;
    }

    public void gameOver(string END_GAME_REASON)
    {
        gameEnded = true;
        // Rounds to whole seconds: 37.6 becomes 38.
        totalTime = Mathf.Round(totalTime);
        Time.timeScale = 0f;

        // PlayerPrefs.GetFloat returns 0 for a missing key, so the first finished game sets both
        // records whenever its values are positive.
        float timePrevious = PlayerPrefs.GetFloat("bestTime");
        float scorePrevious = PlayerPrefs.GetFloat("bestScore");

        pauseButton.SetActive(false);
        gameOverMenu.gameObject.SetActive(true);

        // The comparison is strict, so a tie keeps the stored record.
        if (totalTime > timePrevious)
        {
            textBestTime.text = "Best time: " + totalTime + "s";
            PlayerPrefs.SetFloat("bestTime", totalTime);
        }
        else
        {
            textBestTime.text = "Best time: " + timePrevious;
        }

        if (score > scorePrevious)
        {
            textHighscore.text = "Highscore: " + score;
            PlayerPrefs.SetFloat("bestScore", score);
        }
        else
        {
            textHighscore.text = "Highscore: " + scorePrevious;
        }

        // Any reason other than time, car or bird leaves the reason text as it was.
        if(END_GAME_REASON == "time")
        {
            textEndGameReason.text = "Game over. No time left.";
        } else if (END_GAME_REASON == "car")
        {
            string[] texts = { "Cars are stronger than birds! Game over.", "This bird did not actually get hurt..." };
            int ranText = Random.Range(0, texts.Length);
            textEndGameReason.text = texts[ranText];
        } else if (END_GAME_REASON == "bird")
        {
            string[] texts = { "Wow, that uhm, had to hurt.", "Birds are a part of animal kingdom, and they fight..." };
            int ranText = Random.Range(0, texts.Length);
            textEndGameReason.text = texts[ranText];
        }
    }
}
