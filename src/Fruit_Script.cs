/*
 * Launches the object upward with an impulse on start; on touching a "Blade" trigger it leaves a
 * sliced copy that lasts 3 seconds and destroys itself, with no score, sound or effects.
 */
using UnityEngine;

public class Fruit_Script : MonoBehaviour
{
    private Rigidbody2D rb;

    public GameObject fruitSlicedPrefab;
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
        
    }

    private void OnTriggerEnter2D(Collider2D col) {
        if(col.tag == "Blade"){
            Vector3 direction = (col.transform.position - transform.position).normalized;
            // The sliced copy's forward axis points along the fruit-to-blade direction.
            Quaternion rotation = Quaternion.LookRotation(direction);
            GameObject slicedFruit =  Instantiate(fruitSlicedPrefab, transform.position, rotation);
            Destroy(slicedFruit, 3f);
            Destroy(gameObject);
        }
    }
}
