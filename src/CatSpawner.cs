/*
 * Spawns the player's cat above the current building level, draws a short-lived spawn circle under
 * it, and shows an on-screen indicator with the cat's elevation and a wind-tilted drop arrow.
 * Three spawn paths (immediate, delayed coroutine and tutorial respawn) each rebuild the spawn
 * position from the current level, pick a prefab, instantiate and parent the cat, register it as a
 * pause observer and mark it as at spawn. activeCat is the shared state: SpawnCatSpawnCircle and
 * StartCatIndicator read its transform, and Update follows it while the indicator flag is set.
 * Pause and Unpause only toggle isPaused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CatSpawner : MonoBehaviour, PauseableObserver
{
    /// <summary>
    /// Replaced by every spawn path and set to null by NullifyActiveCat.
    /// </summary>
    public GameObject activeCat;
    public Camera mainCamera;

    public GameObject catSpawnCircle;
    public GameObject catIndicator;
    public GameObject dropArrowPivot;
    /// <summary>
    /// Screen-space position of activeCat, recomputed every frame while the indicator is shown.
    /// </summary>
    public Vector3 catIndicatorPosRef;
    public bool isCatIndicatorActive;
    public Text elevationText;

    public int catElevation;

    public float catSpawnPosY;
    public Vector3 catSpawnPos;

    /// <summary>
    /// Filled from gameController.catPrefabs in Start. InstantiateCat reloads it, while the delayed
    /// and tutorial paths reuse whatever list is current.
    /// </summary>
    List<GameObject> catPrefabs;

    GameController gameController;

    bool isInstantiationStarted = false;
    bool isPaused = false;

    public bool isActiveCatAtSpawn;
    bool isSpawningDisabled = false;

    // Start is called before the first frame update
    void Start()
    {
        gameController = Utils.GetGameController();
        catPrefabs = new List<GameObject>(gameController.catPrefabs);
        catIndicator.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Projects the cat's world position to screen coordinates each frame, so the UI indicator
        // keeps tracking the cat as it moves.
        if (isCatIndicatorActive) {
            catIndicatorPosRef = mainCamera.WorldToScreenPoint(activeCat.transform.position);
            catIndicator.transform.position = catIndicatorPosRef;
        }  
    }

    public void InstantiateCat() {
        Debug.Log("Instantiating cat with InstantiateCat()");
        // Each game takes the crew of the current mode.
        catPrefabs = new List<GameObject>(gameController.LoadCatPrefabs());

        // Spawn height is the level's y plus GameConstants.catSpawnPosYDelta. Its x and z are
        // copied from the level, so the cat appears directly above the level's origin.
        catSpawnPosY = gameController.currentBldgLevels[gameController.currentLvl].transform.position.y + GameConstants.catSpawnPosYDelta;

        catSpawnPos = new Vector3(
            gameController.currentBldgLevels[gameController.currentLvl].transform.position.x, 
            catSpawnPosY, 
            gameController.currentBldgLevels[gameController.currentLvl].transform.position.z); 

        // currentCat indexes the freshly loaded list, so it must be in range for whatever
        // LoadCatPrefabs returned.
        int catPrefabIndex = gameController.currentCat;
        GameObject catPrefab = catPrefabs[catPrefabIndex];

        // Started before the cat exists, but the coroutine reads activeCat only after its 0.3s
        // wait, by which time the new cat has been assigned.
        StartCoroutine(SpawnCatSpawnCircle(0.3f));

        activeCat = Instantiate(catPrefab, catSpawnPos, Quaternion.identity);
        // Parenting to the level makes the cat move with that level's transform.
        activeCat.transform.parent = gameController.currentBldgLevels[gameController.currentLvl].transform;
        
        isActiveCatAtSpawn = true;

        // The index is zero-based and the label is one-based, so prefab 0 is labelled with the
        // padded form of 1.
        activeCat.GetComponent<Cat>().prefabNumber = Utils.PadNumericStringWithZeros(catPrefabIndex + 1);

        gameController.AddPauseableObserver(activeCat.GetComponent<Cat>());

        gameController.UnpauseTimer();
    }

    public IEnumerator InstantiateAfterDelay(bool isGameOver = false) {
        Debug.Log("InstantiateAfterDelay isGameOver=" + isGameOver);
        // On game over the coroutine ends at once and no cat is spawned.
        if (isGameOver) {
            yield break;
        }

        yield return new WaitForSeconds(GameConstants.CatInstantiationDelaySeconds);
        Debug.Log("Instantiating cat with InstantiateAfterDelay()");

        catSpawnPosY = gameController.currentBldgLevels[gameController.currentLvl].transform.position.y + GameConstants.catSpawnPosYDelta;

        catSpawnPos = new Vector3(
            gameController.currentBldgLevels[gameController.currentLvl].transform.position.x, 
            catSpawnPosY, 
            gameController.currentBldgLevels[gameController.currentLvl].transform.position.z); 

        int catPrefabIndex = gameController.currentCat;
        GameObject catPrefab = catPrefabs[catPrefabIndex];

        activeCat = Instantiate(catPrefab, catSpawnPos, Quaternion.identity);
        activeCat.transform.parent = gameController.currentBldgLevels[gameController.currentLvl].transform;
        
        StartCoroutine(SpawnCatSpawnCircle(0.3f));
        
        isActiveCatAtSpawn = true;
        isInstantiationStarted = false;
        activeCat.GetComponent<Cat>().prefabNumber = Utils.PadNumericStringWithZeros(catPrefabIndex + 1);

        gameController.AddPauseableObserver(activeCat.GetComponent<Cat>());

        gameController.UnpauseTimer();

        // The cat registers as an observer after any pause already in effect, so it is paused
        // directly here to match the game state.
        if (gameController.IsPaused()) {
            activeCat.GetComponent<Cat>().Pause();
        }
    }

    public IEnumerator RespawnTutorialCat() {
        yield return new WaitForSeconds(GameConstants.tutorialCatRespawnDelay);

        Debug.Log("RespawnTutorialCat()");

        catSpawnPosY = gameController.currentBldgLevels[gameController.currentLvl].transform.position.y + GameConstants.catSpawnPosYDelta;

        catSpawnPos = new Vector3(
            gameController.currentBldgLevels[gameController.currentLvl].transform.position.x, 
            catSpawnPosY, 
            gameController.currentBldgLevels[gameController.currentLvl].transform.position.z); 

        // The tutorial picks a random prefab instead of currentCat, and parents the cat to
        // gameplayObjects rather than the level.
        int catPrefabIndex = Utils.GetRandomIndex(catPrefabs);
        GameObject catPrefab = catPrefabs[catPrefabIndex];

        activeCat = Instantiate(catPrefab, catSpawnPos, Quaternion.identity);
        activeCat.transform.parent = gameController.gameplayObjects.transform;
        
        StartCoroutine(SpawnCatSpawnCircle(0.3f));
        
        isActiveCatAtSpawn = true;
        isInstantiationStarted = false;
        activeCat.GetComponent<Cat>().prefabNumber = Utils.PadNumericStringWithZeros(catPrefabIndex + 1);

        gameController.AddPauseableObserver(activeCat.GetComponent<Cat>());

        if (gameController.IsPaused()) {
            activeCat.GetComponent<Cat>().Pause();
        }
    }

    public IEnumerator SpawnCatSpawnCircle(float spawnDelay) {
        yield return new WaitForSeconds(spawnDelay);

        // Offsets of 0.01 down and 0.01 back in z place the circle just under the cat, using the
        // cat's position after the delay.
        Vector3 catSpawnCirclePos = new Vector3(
            activeCat.transform.position.x, 
            activeCat.transform.position.y - 0.01f, 
            activeCat.transform.position.z - 0.01f); 

        GameObject catSpawnCircleInstance = Instantiate(catSpawnCircle, catSpawnCirclePos, Quaternion.identity);
        catSpawnCircleInstance.transform.parent = gameController.currentBldgLevels[gameController.currentLvl].transform;

        // Destroy instantiated circle after 0.9s
        Destroy(catSpawnCircleInstance, 0.9f);
    }

    public IEnumerator StartCatIndicator() {
        // Converts height to feet as (y - 0.18) * 13.51, rounded. For example, y = 2.0 gives 1.82
        // * 13.51 = 24.59, shown as 25ft.
        catElevation = Mathf.RoundToInt((activeCat.transform.position.y - 0.18f) * 13.51f);
        elevationText.text = catElevation.ToString() + "ft";

        if (gameController.isWindStarted)
        {
            // Tilts the arrow by windSpeed * 2.2 degrees about z, negated when the wind faces
            // left. For example, a speed of 5 gives 11 degrees. Without wind the previous rotation
            // is kept.
            float rotate = gameController.windSpeed * 2.2f;
            if (gameController.isWindFacingLeft)
            {
                dropArrowPivot.transform.rotation = Quaternion.Euler(0, 0, -rotate);
            }
            else {
                dropArrowPivot.transform.rotation = Quaternion.Euler(0, 0, rotate);
            }
        }

        // The indicator stays up for 1.5s, then fades out, then hides 0.5s later. Clearing the
        // flag at the end stops Update from tracking the cat.
        isCatIndicatorActive = true;
        catIndicator.SetActive(true);

        yield return new WaitForSeconds(1.5f);
        elevationText.GetComponent<Animator>().Play("TextFadeOut");

        yield return new WaitForSeconds(0.5f);
        catIndicator.SetActive(false);

        isCatIndicatorActive = false;
    }

    /// <summary>
    /// Marks that the active cat has moved away from its spawn point, clearing the flag that every
    /// spawn path sets.
    /// </summary>
    public void ActiveCatLeftSpawn() {
        isActiveCatAtSpawn = false;
    }

    public void NullifyActiveCat() {
        activeCat = null;
    }

    public void Pause() {
        isPaused = true;
    }

    public void Unpause() {
        isPaused = false;
    }
}
