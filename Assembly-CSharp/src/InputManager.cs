/*
 * Quits the application while Escape is held, but only on frames when isReading is true, by
 * calling GameManager.main.ExitApplication from Update. The singleton is assigned in Start and
 * kept across scene loads, and Init is empty.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    #region VARIABLES
    [Header("Singleton")]
    public static InputManager main;


    [Header("Core")]
    public bool isReading;


    [Header("DEBUG")]
    [SerializeField] int debugID;
    #endregion



    #region UNITY
    private void Start()
    {
        InitSingleton();
        Init();
    }

    private void Update()
    {
        ReadForInput();
    }
    #endregion



    #region FIRESIM METHODS
    public void Init()
    {

    }
    #endregion



    #region HELPER METHODS
    void InitSingleton()
    {
        if (main != null)
        {
            Destroy(this);
        }
        else
        {
            main = this;
        }
        DontDestroyOnLoad(this);
    }

    void ReadForInput()
    {
        if (isReading)
        {
            ReadForQuit();
        }
    }

    public void ReadForQuit()
    {
        // GetKey is true on every frame the key is held, not just the first.
        if (Input.GetKey(KeyCode.Escape))
        {
            GameManager.main.ExitApplication();
        }
    }
    #endregion
}
