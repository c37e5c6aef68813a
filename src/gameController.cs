using UnityEngine;

/// <summary>
/// Holds the selected play mode. UIController's mode buttons overwrite the inspector value.
/// </summary>
public class gameController : MonoBehaviour
{
    public static gameController instance;

    [Header("____GameMode Selection_____")]
    public GamePlayMode Mode;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void Awake() {
        // The first instance to wake keeps the static slot.
        if (instance == null) {
            instance = this;
        }    
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
