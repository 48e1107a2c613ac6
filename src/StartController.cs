using UnityEngine;
using Vuforia;
using UnityEngine.SceneManagement;



public class StartController : MonoBehaviour
{
    /// <summary>
    /// Public, so Unity serializes it and the Inspector can set it.
    /// </summary>
    public string controllName;

    // Use this for initialization
    void Start ()
    {        

    }
	
	// Update is called once per frame
	void Update ()
    {

    }
}
