using UnityEngine;

/// <summary>
/// Scales the bar on x by the fraction of HP left.
/// </summary>
public class HealthBar : MonoBehaviour
{
   public float TotalHp;
   public float currentHp;
    // Start is called before the first frame update
    void Start()
    {
        currentHp = TotalHp;
    }

    // Update is called once per frame
    void Update()
    {
        TakeDamge();
    }

    private void TakeDamge() {
        // Drops 5 every frame, down to 0. With TotalHp 100, after 4 frames the scale is 0.8.
        currentHp = Mathf.Max(currentHp - 5, 0);
        transform.localScale = new Vector3(currentHp/TotalHp, 1, 1);
    }
}
