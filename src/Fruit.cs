/*
 * Launches a fruit upward when it spawns. When the fruit enters a "Blade" trigger, it scores a
 * point, spawns splash, particle and sliced-fruit objects, plays a clip and destroys itself. In
 * Classic mode, entering a "die" trigger costs one life instead. It works through the UIController
 * and AudioContrroller singletons, so their Awake must have run before any collision.
 */
using UnityEngine;

public class Fruit : MonoBehaviour
{
    
    public GameObject fruitSlicedPrefab;
    public GameObject splashReference;
    public ParticleSystem psEffect;
    private Rigidbody2D rb;
    public float startForce = 15f;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        // Impulse applies all of startForce at once along the object's local up axis, so the spawn
        // point's rotation sets the launch direction.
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
            UIController.instance.SetScore(1);
            UIController.instance._isColideWith += 1;
            Vector3 direction = (col.transform.position - transform.position).normalized;
            // LookRotation points the sliced copy's forward axis from the fruit toward the blade.
            Quaternion rotation = Quaternion.LookRotation(direction);
            Instantiate(splashReference, transform.position, transform.rotation);
            Instantiate(psEffect.gameObject, transform.position, Quaternion.identity);
            GameObject slicedFruit =  Instantiate(fruitSlicedPrefab, transform.position, rotation);
            // The coroutine runs on UIController, so it keeps running after this fruit is
            // destroyed two lines below.
            UIController.instance.StartCoroutine(UIController.instance.ComboPack (1));
            UIController.instance._isColideWith -= 1;
            // The sliced copy is scheduled for removal 3 seconds later, and is not tied to this
            // object's life.
            Destroy(slicedFruit, 3f);
            Destroy(gameObject);
            AudioContrroller.instance.PlayAudioClip(AudioContrroller.instance.audioClip[1]);
        }
        else if (col.tag == "die" && gameController.instance.Mode == GamePlayMode.Classic)
        {
            UIController.instance.SetLife(1);
            // SetLife(1) has already subtracted, so starting from 3 lives the third miss reaches 0
            // here.
            if (UIController.instance.Life==0)
            {
                UIController.instance.GameOver();
            }
            
        }
    }

}
