/*
 * Launched upward like a fruit. Slicing it with the Blade ends the game through
 * UIController.GameOver, and it destroys itself once the game-over flag is set.
 */
using UnityEngine;

public class bomb : MonoBehaviour
{
    private Rigidbody2D rb;
    public float startForce = 15f;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        rb.AddForce(transform.up * startForce, ForceMode2D.Impulse);
    }

    // Update is called once per frame
    void Update()
    {
        if (UIController.instance._isGameover) {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D col) {
        if (col.tag == "Blade") {
            // Vibration runs only while _isVibrate is false, so the toggle's on state suppresses
            // it.
            if (!UIController.instance._isVibrate) {
                Handheld.Vibrate();
                Debug.Log("gameover with vibration");    
            }

            UIController.instance.GameOver();
        }
    }
}
