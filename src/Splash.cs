using UnityEngine;

/// <summary>
/// A fading splash mark with a random starting opacity.
/// </summary>
public class Splash : MonoBehaviour
{
    private Color randomAlpha;
    private float currentAlpha;
    // Start is called before the first frame update
    void Start()
    {
        randomAlpha = new Color(1f, 1f, 1f, Random.Range(0.3f, 0.5f));// sets the new color ALpha
        gameObject.GetComponent<Renderer> ().material.color = randomAlpha; // sets The new Color
        // Fading starts after 4 seconds, then ticks every 0.3 seconds. ReduceAlpha is called by
        // name, so renaming it stops the fade.
        InvokeRepeating("ReduceAlpha", 4f, 0.3f);
    }

    void ReduceAlpha ()
     {
         currentAlpha = gameObject.GetComponent<Renderer> ().material.color.a; //gets the material alpha
         // Starting at 0.45, the alpha goes to 0.35, 0.25, 0.15 and 0.05, and the next tick
         // destroys the splash.
         if (gameObject.GetComponent<Renderer> ().material.color.a <= 0.1f){
             Destroy(gameObject);
         }
         else {
             gameObject.GetComponent<Renderer> ().material.color = new Color (1, 1, 1, currentAlpha-0.1f);
         }
     }
 
   
}
