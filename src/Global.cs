/*
 * Holds the level and pin target as static values that survive scene reloads, alongside a
 * persistent Global object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Global : MonoBehaviour
{
    public static Global instance;
    public static float successPin = 10;
    public static float level = 1;
    /// <summary>
    /// Runs before the class is first used and creates an object kept across scene loads.
    /// </summary>
    static Global()
    {
        var myGlobal = new GameObject("Global");
        DontDestroyOnLoad(myGlobal);
        instance = myGlobal.AddComponent<Global>();
    }

    public void DoSomeThings()
    {
        Debug.Log("DoSomeThings");
    }

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("Start");
    }
}
