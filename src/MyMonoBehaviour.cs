using UnityEngine;

/// <summary>
/// Base of the behaviours that reach the scene's GameManager through gm. gm stays null until
/// SetGameManagerLink is called (each subclass calls it when it initializes).
/// </summary>
public class MyMonoBehaviour : MonoBehaviour
{
    [Header("Managers")]
    public GameManager gm;

    public void SetGameManagerLink()
    {
        gm = GameManager.instance;
    }
}
