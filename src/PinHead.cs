using UnityEngine;

public class PinHead : MonoBehaviour
{
    // Two pin heads touching mean a pin hit another one, which ends the round.
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "PinHead")
        {
            GameObject.Find("GameManager").GetComponent<GameManager>().GameOver();
        }
    }
}
