/*
 * Sets up and runs one level of a shooter from the level number stored in PlayerPrefs under
 * "LevelId" (default 1). Awake places the player and picks one of two environment objects, Start
 * activates that level's enemies and schedules a sound, and Update then checks the GameUI text
 * every frame to decide the outcome. The success and fail checks run as delayed coroutines that
 * share the ms and mf flags, so only the first outcome to arrive shows its panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Moved in Awake to the spawn point for the current level.
    /// </summary>
    public Transform player;   
    public SmoothMouseLook smoothMouseLook;
    public Transform playerPoints;
    public Transform compPoints;
    public Material[] soldierMaterials;

    void Awake() 
    {
        int levelId= PlayerPrefs.GetInt("LevelId", 1);
        SetPlayerPosition(levelId);
        _SetEnviroment(levelId);
    }
    public GameObject[] _enivroment;
    /// <summary>
    /// Levels 2, 5, 6, 9, 11, 13 and 15 show the second environment object and levels 1 to 16
    /// otherwise show the first. Any other value changes neither, so both keep their scene state.
    /// </summary>
    private void _SetEnviroment(int val)
    {
        switch (val)
        {
            case 1:
                {
                    _enivroment[0].SetActive(true);
                    _enivroment[1].SetActive(false);
                }
                break;
            case 2:
                {
                    _enivroment[0].SetActive(false);
                    _enivroment[1].SetActive(true);
                }
                break;
            case 3:
                {
                    _enivroment[0].SetActive(true);
                    _enivroment[1].SetActive(false);
                }
                break;
            case 4:
                {
                    _enivroment[0].SetActive(true);
                    _enivroment[1].SetActive(false);
                }
                break;
            case 5:
                {
                    _enivroment[0].SetActive(false);
                    _enivroment[1].SetActive(true);
                }
                break;
            case 6:
                {
                    _enivroment[0].SetActive(false);
                    _enivroment[1].SetActive(true);
                }
                break;
            case 7:
                {
                    _enivroment[0].SetActive(true);
                    _enivroment[1].SetActive(false);
                }
                break;
            case 8:
                {
                    _enivroment[0].SetActive(true);
                    _enivroment[1].SetActive(false);
                }
                break;
            case 9:
                {
                    _enivroment[0].SetActive(false);
                    _enivroment[1].SetActive(true);
                }
                break;
            case 10:
                {
                    _enivroment[0].SetActive(true);
                    _enivroment[1].SetActive(false);
                }
                break;
            case 11:
                {
                    _enivroment[0].SetActive(false);
                    _enivroment[1].SetActive(true);
                }
                break;
            case 12:
                {
                    _enivroment[0].SetActive(true);
                    _enivroment[1].SetActive(false);
                }
                break;
            case 13:
                {
                    _enivroment[0].SetActive(false);
                    _enivroment[1].SetActive(true);
                }
                break;
            case 14:
                {
                    _enivroment[0].SetActive(true);
                    _enivroment[1].SetActive(false);
                }
                break;
            case 15:
                {
                    _enivroment[0].SetActive(false);
                    _enivroment[1].SetActive(true);
                }
                break;
            case 16:
                {
                    _enivroment[0].SetActive(true);
                    _enivroment[1].SetActive(false);
                }
                break;
        }
    }
    void Start()
    {
        Debug.Log("Current Level is=="+PlayerPrefs.GetInt("LevelId"));
        SpawnEnemies(PlayerPrefs.GetInt("LevelId", 1));
        StartCoroutine(StartMission());
        headshotsCounter = 0;
    }
    /// <summary>
    /// Static, so the value is shared by every instance and kept between scene loads; Start sets it
    /// back to zero for each level.
    /// </summary>
    public static int headshotsCounter =0;
    void Update()
    {
        // Runs every frame because the outcome is read from UI text rather than raised by events.
        CheckMissionCompleteFlags(PlayerPrefs.GetInt("LevelId", 1));
        CheckMissionFailFlags();
    }

    void SetPlayerPosition(int _levelId)
    {
        // Level numbers start at 1 and children at 0, so level 3 uses child 2. The level must be
        // within 1 to the child count, or GetChild throws.
        Transform _emptyObj = playerPoints.GetChild(_levelId-1);//empty obj w.r.t leveld
        player.position = _emptyObj.position;
        // Turns the look script's base rotation rather than the player transform, so the camera
        // faces the way the spawn point does.
        smoothMouseLook.originalRotation.eulerAngles = _emptyObj.eulerAngles;
    }
    void SpawnEnemies(int _levelId)
    {
        EnableEnemies(_levelId);
    }
    void EnableEnemies(int _levelId)
    {
        // Each level's enemies are the children of this object's child for that level, so level 4
        // activates every child under child 3.
        for (int i = 0; i < transform.GetChild(_levelId-1).childCount; i++)
        {
            transform.GetChild(_levelId-1).GetChild(i).gameObject.SetActive(true);
        }
    }

    //LevelMissions

    IEnumerator StartMission()
    {
        yield return new WaitForSeconds(1.5f);
        // Sound defaults to "On" when the setting was never saved, and this object must carry an
        // AudioSource.
        if (PlayerPrefs.GetString("Sound", "On").Equals("On"))
        {
            gameObject.GetComponent<AudioSource>().Play();
        }
    }
    void CheckMissionCompleteFlags(int _levelId)
    {
        // Reads the targets text as "done/total", for example "5/5", where both sides parse to 5
        // and the level is won. This stays true on later frames, so a new coroutine starts every
        // frame. The text needs a '/' with whole numbers on both sides, or int.Parse throws.
        if (int.Parse(gameUI.targets.text.Substring( gameUI.targets.text.IndexOf('/') +1)).Equals(int.Parse(gameUI.targets.text.Substring(0, gameUI.targets.text.IndexOf('/'))))) 
        {
            StartCoroutine(EnableSuccessPanel());
        }
    }

    IEnumerator EnableSuccessPanel()
    {
        yield return new WaitForSeconds(1.2f);
        // The ms flag makes the success panel and unlock run once, even though many coroutines
        // reach this point; a mission that has already failed stays failed.
        if (!ms && !mf)
        {
            ms = true;
            missionSuccess.SetActive(true);
            // Only finishing the highest unlocked level unlocks the next one. With LevelId 3 and
            // UnlockedLevels 3 the value becomes 4, while replaying level 2 changes nothing.
            if (PlayerPrefs.GetInt("LevelId", 1) == PlayerPrefs.GetInt("UnlockedLevels", 1))
            {
                PlayerPrefs.SetInt("UnlockedLevels", PlayerPrefs.GetInt("UnlockedLevels", 1) + 1);
            }
        }
    }
    public GameUI gameUI;
    bool ms, mf;
    public GameObject missionSuccess,missionFail;
    void CheckMissionFailFlags()
    {
        // A timeout fails at once with no delay, unlike the health check below.
        if (gameUI.time.text.Equals("0:00") && !mf && !ms)
        {
            mf = true;
            missionFail.SetActive(true);

            AdsNetwork.ShowNonIncentiveAd("unity");
        }
        // Takes the number before '%', so "0%" gives 0 and starts the delayed fail. This repeats
        // every frame while health stays below 1.
        if (int.Parse(gameUI.healthText.text.Substring(0, gameUI.healthText.text.IndexOf('%')))<1)
        {
            StartCoroutine(EnableFailPanel());
        }
    }

    IEnumerator EnableFailPanel()
    {
        yield return new WaitForSeconds(1.2f);
        // The shared mf flag means a timeout and a health loss together show the fail panel and
        // the ad only once; none shows after a success.
        if (!mf && !ms)
        {
            mf = true;
            missionFail.SetActive(true);
            AdsNetwork.ShowNonIncentiveAd("unity");
        }
    }
}
