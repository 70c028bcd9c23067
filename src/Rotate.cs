using UnityEngine;

public class Rotate : MonoBehaviour
{
    /// <summary>
    /// Static so the value chosen for the next level carries over the scene reload.
    /// </summary>
    public static float speed = 90.0f;
    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        
        // A negative z angle turns the circle clockwise.
        transform.Rotate(new Vector3(0, 0, -speed * Time.deltaTime));
    }
}
