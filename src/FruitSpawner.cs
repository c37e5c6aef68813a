/*
 * Spawns random fruit prefabs at random spawn points, with a random pause before each one, while
 * isSpawnFruit is true. UIController sets the flag and runs SpawnFruits as a coroutine on itself;
 * clearing the flag ends the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FruitSpawner : MonoBehaviour
{
    public static FruitSpawner instance;
    public GameObject[] fruitPrefab;
    public Transform[] spawnPoints;
    public bool isSpawnFruit=false;
    

    public float minDelay = 0.1f;
    public float maxDelay = 1f;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }


    void Start()
    {
       
    }
   
    public  IEnumerator  SpawnFruits() { 
        Debug.Log("SpawnFruits");
        // The flag is tested only before each wait, so clearing it during a wait still lets one
        // more fruit spawn.
        while (isSpawnFruit) {
            // The float overload includes both ends, so with the defaults the pause is between 0.1
            // and 1 second.
            float delay = Random.Range(minDelay, maxDelay);
            
            yield  return new WaitForSeconds(delay);
            
            // The int overload excludes the upper bound; an empty array still yields 0 and the
            // indexing throws.
            int spawnIndex = Random.Range(0, spawnPoints.Length);
            Transform spawnPoint = spawnPoints[spawnIndex];
            
            int index = Random.Range(0, fruitPrefab.Length);
            GameObject currentGameobject =  fruitPrefab[index];
           
            GameObject spawnedFruit = Instantiate(currentGameobject, spawnPoint.position, spawnPoint.rotation);
           
            // Every spawned object is destroyed after 5 seconds, whether sliced or not.
            Destroy(spawnedFruit, 5f);     
           }

    }
}
