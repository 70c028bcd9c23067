/*
 * Runs one round of a pin-shooting game. Each click fires the waiting pin, after a 0.2 second
 * cooldown, and spawns a new one; each pin that lands calls scoreChange. Reaching
 * Global.successPin tints the circle green, then shows the next-level canvas one second later.
 * GameOver sets isGameOver, which stops firing, cancels any pending success steps, darkens the
 * circle, reddens the camera, grows the circle, and shows the restart button after 0.5 seconds.
 * Escape toggles a quit dialog, and while that dialog is shown all game input is ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public GameObject PinPrefab;
    private Transform spawnPoint;
    private Pin currentPin;

    public Text scoreText;
    private int score;

    private bool isGameOver;
    private Rotate circleMainRotate;
    private GameObject circleMain;
    private float fireTime;
    private float backDownTime;
    /// <summary>
    /// Seconds of circle growth after game over; at 0.2 scale units per second, 0.6 seconds adds
    /// about 0.12 to the x and y scale.
    /// </summary>
    private float timer = 0.6f;

    public GameObject fadeCube;
    private Camera mainCamera;

    private Canvas canvas;
    private Canvas canvasRE;
    private GameObject reStart;

    private SpriteRenderer endPin;
    private SpriteRenderer endPinHead;

    public GameObject dialog;
    private GameObject currentDialog;
    private Canvas quitCanvas;
    private Canvas levelUp;
    private Canvas nextLevel;
    private bool isSuccess;

    // Start is called before the first frame update
    void Start()
    {
        // Scene objects are looked up by exact name, so renaming any of them breaks Start with a
        // null reference.
        spawnPoint = GameObject.Find("SpawnPoint").transform;
        circleMain = GameObject.Find("CircleMain");
        circleMainRotate = circleMain.GetComponent<Rotate>();
        canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        canvasRE = GameObject.Find("CanvasRE").GetComponent<Canvas>();
        reStart = GameObject.Find("RestartBtn");
        mainCamera = Camera.main;

        reStart.GetComponent<Button>().onClick.AddListener(() =>
        {
            SceneManager.LoadScene("Main");
        });
        canvasRE.enabled = false;
        SpawnPin();


        
        GameObject currentFade = Instantiate(fadeCube);
        Destroy(currentFade, 1);

        currentDialog = Instantiate(dialog);
        quitCanvas = currentDialog.GetComponent<Canvas>();
        quitCanvas.enabled = false;
        // The handlers depend on the order of the dialog's child buttons: the first one quits, the
        // second one hides the dialog.
        Button[] buttons = currentDialog.GetComponentsInChildren<Button>();
        buttons[0].onClick.AddListener(() =>
        {
            Application.Quit();
        });
        buttons[1].onClick.AddListener(() =>
        {
            quitCanvas.enabled = false;
        });

        levelUp = GameObject.Find("levelUpCanvas").GetComponent<Canvas>();
        nextLevel= GameObject.Find("skipCanvas").GetComponent<Canvas>();
        nextLevel.enabled = false;
        levelUp.GetComponentInChildren<Text>().text = "难度" + Global.level;
      
        nextLevel.GetComponentInChildren<Button>().onClick.AddListener(() =>
        {
            // Below level 5 each level raises the pin target by one; from level 5 upward it rises
            // by half. For example, going from 4 to 5 takes 11 to 12, and going from 5 to 6 takes
            // 12 to 12.5.
            if (Global.level < 5)
            {
                Global.level++;
                Global.successPin++;
            }else
            {
                Global.level++;
                Global.successPin = Global.successPin + 0.5f;
            }
          
            // Rotate.speed is static, so it outlives the scene reload; at level 3 it is 90 + 24 =
            // 114 degrees per second.
            Rotate.speed = 90.0f + Global.level * 8;
            SceneManager.LoadScene("Main");

        });
    }

    void LevelUpClode()
    {
        levelUp.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The toggle is checked before anything else, so the early return below also freezes
            // the game-over growth while the dialog is open.
            quitCanvas.enabled = !quitCanvas.enabled;
        }

        if (quitCanvas.enabled)
        {
            return;
        }


        if (isGameOver & timer > 0)
        {
            timer -= Time.deltaTime;
            circleMain.transform.localScale = circleMain.transform.localScale + new Vector3(Time.deltaTime * 0.2f, Time.deltaTime * 0.2f, 0);
        }


        if (isGameOver)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            // A click within 0.2 seconds of the last shot is ignored.
            if (Time.timeSinceLevelLoad - fireTime < 0.2f)
                return;
            fireTime = Time.timeSinceLevelLoad;
            currentPin.Fire();
            // The fired pin's renderers are kept before the replacement spawns, so GameOver can
            // recolour the pin that crashed.
            endPin = currentPin.GetComponent<SpriteRenderer>();
            endPinHead = currentPin.GetComponentInChildren<PinHead>().GetComponent<SpriteRenderer>();
            SpawnPin();
        }

    }

    void SpawnPin()
    {
        currentPin = Instantiate(PinPrefab, spawnPoint.position, PinPrefab.transform.rotation).GetComponent<Pin>();
    }

    public void GameSuccess()
    {
        if (isGameOver)
        {
            return;
        }

        // Setting this flag keeps later scoreChange calls from starting success again.
        isSuccess = true;

        StartCoroutine(GameSuccessAnim());
        // The name is resolved by reflection, so renaming canvasNextLevel breaks this call
        // silently.
        Invoke("canvasNextLevel", 1);
    }

    IEnumerator GameSuccessAnim()
    {
        Color end = new Color32(127, 184, 14, 255);
        float time = 0.9f;
        while (true)
        {
            if (isGameOver)
            {
                yield break;
            }

            // With a lerp factor of 3 × deltaTime the colour only closes in on green, so after 0.9
            // seconds it may still fall short of it.
            circleMain.GetComponent<SpriteRenderer>().color = Color.Lerp(circleMain.GetComponent<SpriteRenderer>().color, end, 3 * Time.deltaTime);

            time -= Time.deltaTime;
            if (time < 0)
            {
                Debug.Log("协程退出");
                break;
            }
            yield return 0;
        }
    }

    void canvasNextLevel()
    {

        if (isGameOver)
        {
            return;
        }

        nextLevel.enabled = true;

        nextLevel.GetComponentInChildren<Animation>().Play();
    }

    public void GameOver()
    {
        if (isGameOver)
        {
            return;
        }
        isGameOver = true;
        score--;
        scoreText.text = score.ToString();
        circleMainRotate.enabled = false;
        // Moving the canvas under the circle makes it inherit the circle's transform from now on.
        canvas.transform.SetParent(circleMain.transform);
        StartCoroutine(gameOverAnim());
        Invoke("RestartBtnEnable", 0.5f);
        circleMain.GetComponent<SpriteRenderer>().color = Color.black;
        // The pin fired last is the one that crashed.
        endPin.color = Color.white;
        endPinHead.color = Color.white;

    }

    public void scoreChange()
    {
        score++;
        scoreText.text = score.ToString();

        // Score is an int and the target is a float; a target of 10.5 needs a score of 11.
        if (!isSuccess & score >= Global.successPin)
        {
            GameSuccess();
        }
    }

    IEnumerator gameOverAnim()
    {
        float time = 0.9f;
        while (true)
        {
            mainCamera.backgroundColor = Color.Lerp(mainCamera.backgroundColor, Color.red, 3 * Time.deltaTime);

            time -= Time.deltaTime;
            if (time < 0)
            {
                Debug.Log("协程退出");
                break;
            }
            yield return 0;
        }
    }

    public void onRestartBtnClick()
    {
        Debug.Log("0");
        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// Called through Invoke 0.5 seconds after GameOver.
    /// </summary>
    public void RestartBtnEnable()
    {
        canvasRE.enabled = true;
        reStart.GetComponent<Animation>().Play();
    }
}
