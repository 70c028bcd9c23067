/*
 * A pin slides to StartPoint and waits there. After Fire it flies toward a point 1.5 units below
 * the circle centre, snaps to that point, becomes a child of the circle so it turns with it, and
 * reports the hit to GameManager.
 */
using UnityEngine;

public class Pin : MonoBehaviour
{
    public float speed = 20;
    int score;
    public int getScore()
    {

        return score;
    }
    public void setScore(int s)
    {
        score = s;
    }

    private GameManager gameManager;
    private bool isStart;
    private bool isReach;
    private Transform startPoint;
    private Transform CircleMain;

    Vector3 targetPos;
    void Start()
    {
        startPoint = GameObject.Find("StartPoint").transform;
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        CircleMain = GameObject.Find("CircleMain").transform;
        // The target is computed once, from where the circle sits when the pin starts.
        targetPos = CircleMain.position;
        targetPos.y -= 1.5f;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isStart)
        {
            if (!isReach)
            {
                transform.position = Vector3.MoveTowards(transform.position, startPoint.position, 15f * Time.deltaTime);
                if (Vector3.Distance(transform.position, startPoint.position) < 0.03f)
                {
                    isReach = true;
                }
            }
        }
        else
        {
            transform.position = Vector3.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);
            if (Vector3.Distance(transform.position, targetPos) < 0.05f)
            {
                transform.position = targetPos;
                // Once parented, the pin rotates with the circle.
                transform.parent = CircleMain;
                gameManager.scoreChange();
                // isReach stays true, so Update does nothing further for this pin.
                isStart = false;
            }
        }
    }

    public void Fire()
    {
        isStart = true;
        // Setting isReach as well means a pin fired before reaching StartPoint never goes back to
        // approaching it.
        isReach = true;
    }



}
