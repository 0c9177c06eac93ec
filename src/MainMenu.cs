/*
 * Drives the garage menu. It loads the saved car index and spawns that car's prefab, then shows
 * the coin total, the car price and the per-car upgrade levels, all kept in PlayerPrefs. Buying
 * and upgrading check TotalCoins and deduct from it, raise the per-car counters, and refresh the
 * texts through LoadUpgrade. NextCar and PrevCar replace the Player-tagged display car with a new
 * instance, so carList and carPrices must line up index for index. Ad, exit and more-games calls
 * are routed through Will_ToAndroid.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Added to TotalCoins only in the first-run branch of Start.
    /// </summary>
    public int startingScore = 100;

    [Header("Upgrade Progress Bars")]
    public Slider healthProgress;
    public Slider speedProgress;
    public Slider boostProgress;

    [Header("Display")]
    public Text totalCoins;
    public Text vehiclePrice;

    [Header("Upgrade Items Prices")]
    public int[] healthPrice;
    public int[] speedPrice;
    public int[] boostPrice;

    public Text healthPriceText;
    public Text speedPriceText;
    public Text boostPriceText;

    [Header("Car Select System")]
    public Transform spawnPoint;
    public GameObject[] carList;
    /// <summary>
    /// Indexed with the same carID as carList, so it needs at least as many entries.
    /// </summary>
    public int[] carPrices;

    [Header("Windows and Icons")]
    public GameObject lockIcon;
    public GameObject shopOfferWindow;
    public GameObject nextMenu;
    public GameObject currentMenu;
    public GameObject settingMenu;
    /// <summary>
    /// Indexes carList and carPrices, and is appended to the upgrade keys, so every car keeps its
    /// own upgrade levels.
    /// </summary>
    private int carID;
    public GameObject gift;

    // Use this for initialization
    void Start()

    {
        // A missing key reads as 0, so a fresh install starts on the first car.
        carID = PlayerPrefs.GetInt("CarID");

        // Removes a music object left over from a level scene, found by its instantiated clone
        // name.
        if (GameObject.Find("LevelMusic(Clone)"))
        {
            Destroy(GameObject.Find("LevelMusic(Clone)"));
        }
        // The native size is stored once, before SetResolution changes Screen.width and height.
        // For example, a stored 2340x1080 keeps the aspect at about 2.17 even while rendering at
        // 1280x720.
        if (PlayerPrefs.GetFloat("NativeWidth") == 0 || PlayerPrefs.GetFloat("NativeHeight") == 0)
        {
            PlayerPrefs.SetFloat("NativeWidth", Screen.width);
            PlayerPrefs.SetFloat("NativeHeight", Screen.height);
        }

        Screen.SetResolution(1280, 720, true);

        Camera.main.aspect = PlayerPrefs.GetFloat("NativeWidth") / PlayerPrefs.GetFloat("NativeHeight");

        // Any FirstRun value other than 3 writes the defaults once. The coins are added to the
        // existing total, so after a wipe the player starts with 100.
        if (PlayerPrefs.GetInt("FirstRun") != 3)
        {
            PlayerPrefs.SetInt("Car0", 3);
            PlayerPrefs.SetInt("FirstRun", 3);
            PlayerPrefs.SetInt("Difficulty", 1);
            PlayerPrefs.SetFloat("MaxSteer", 14f);
            PlayerPrefs.SetInt("Aspect", 0);
            //set Music
            PlayerPrefs.SetInt("Music", 3);
            PlayerPrefs.SetFloat("MusicVolume", 1);
            PlayerPrefs.SetFloat("TimeScale", 2f);
            //set coins
            PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") + startingScore);
        }
        totalCoins.text = PlayerPrefs.GetInt("TotalCoins").ToString();
        LoadUpgrade();
        // A car counts as owned only when Car<id> equals 3, which is the value BuyCar writes. Car0
        // gets it on first run.
        if (PlayerPrefs.GetInt("Car" + carID.ToString()) == 3)
        {
            lockIcon.SetActive(false);
        }
        else
        {
            lockIcon.SetActive(true);
        }

        // Removes any existing Player-tagged object first, so NextCar and PrevCar can find and
        // replace the single display car by its tag.
        Destroy(GameObject.FindGameObjectWithTag("Player"));
        Instantiate(carList[carID], spawnPoint.position, spawnPoint.rotation);
        vehiclePrice.text = carPrices[carID].ToString() + "金币";
    }
    /// <summary>
    /// H wipes every key, so the next Start reruns the first-run defaults. E adds 10000 to the
    /// stored total but does not update the coin text.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.H))
        {
            PlayerPrefs.DeleteAll();
            Debug.Log("PlayerPrefs.DeleteAll");
        }
        if (Input.GetKeyDown(KeyCode.E))
        {
            PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") + 10000);
        }
    }
    public void WatchVideo()
    {
        print("WatchVideo");
        Will_ToAndroid.ShowVideoAD();
    }

    /// <summary>
    /// Adds 500 coins and refreshes the displayed total right away.
    /// </summary>
    public void Reward()
    {
        PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") + 500);
        totalCoins.text = PlayerPrefs.GetInt("TotalCoins").ToString();
    }
    public void SetTrue(GameObject target)
    {
        target.SetActive(true);

    }
    public void SetFalse(GameObject target)
    {
        target.SetActive(false);

    }

    public void gotoMainMenu()
    {
        Will_ToAndroid.ShowAd();
        currentMenu.SetActive(true);
        nextMenu.SetActive(false);
        settingMenu.SetActive(false);
    }

    public void gotoLevelSelect()
    {
        nextMenu.SetActive(true);
        currentMenu.SetActive(false);
        settingMenu.SetActive(false);
        Will_ToAndroid.ShowAd();
    }
    public void ToggleObject(GameObject target)
    {
        Will_ToAndroid.ShowAd();
        target.SetActive(!target.activeSelf);
    }
    public void Exit()
    {
        Will_ToAndroid.ExitGame();
    }
    public void ShowAD()
    {
        Will_ToAndroid.ShowAd();
    }
    public void LoadLevel(string name)
    {
        SceneManager.LoadScene(name);
    }
    /// <summary>
    /// Sets each slider to the stored level. Each price text shows the price at that level, or
    /// "Completed" once the level reaches the array length. With healthPrice {100, 200, 400}, level
    /// 1 shows 200 and level 3 shows Completed.
    /// </summary>
    public void LoadUpgrade()
    {
        healthProgress.value = PlayerPrefs.GetInt("HealthUpgrade" + carID);
        speedProgress.value = PlayerPrefs.GetInt("SpeedUpgrade" + carID);
        boostProgress.value = PlayerPrefs.GetInt("BoostUpgrade" + carID);
        if (PlayerPrefs.GetInt("HealthUpgrade" + carID) < healthPrice.Length)
        {
            healthPriceText.text = healthPrice[PlayerPrefs.GetInt("HealthUpgrade" + carID)].ToString() + " 金币";
        }
        else
        {
            healthPriceText.text = "Completed";
        }
        if (PlayerPrefs.GetInt("SpeedUpgrade" + carID) < speedPrice.Length)
        {
            speedPriceText.text = speedPrice[PlayerPrefs.GetInt("SpeedUpgrade" + carID)].ToString() + " 金币";
        }
        else
        {
            speedPriceText.text = "Completed";
        }
        if (PlayerPrefs.GetInt("BoostUpgrade" + carID) < boostPrice.Length)
        {
            boostPriceText.text = boostPrice[PlayerPrefs.GetInt("BoostUpgrade" + carID)].ToString() + " 金币";
        }
        else
        {
            boostPriceText.text = "Completed";
        }
    }
    /// <summary>
    /// Works only for an owned car whose level is below the maximum. The price is read at the
    /// current level before the counter is raised, and reversing that order would charge the next
    /// level's price. Example: with 250 coins and a level-1 price of 200, the player ends with 50
    /// coins at level 2. If coins are short, the shop offer window opens instead.
    /// </summary>
    public void UpgradeHealth()
    {
        if (PlayerPrefs.GetInt("Car" + carID.ToString()) == 3)
        {
            if (PlayerPrefs.GetInt("HealthUpgrade" + carID) < healthPrice.Length)
            {


                if (PlayerPrefs.GetInt("TotalCoins") >= healthPrice[PlayerPrefs.GetInt("HealthUpgrade" + carID)])
                {
                    // Can Afford
                    PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") - healthPrice[PlayerPrefs.GetInt("HealthUpgrade" + carID)]);

                    PlayerPrefs.SetInt("HealthUpgrade" + carID, PlayerPrefs.GetInt("HealthUpgrade" + carID) + 1);

                    GetComponent<AudioSource>().Play();

                    totalCoins.text = PlayerPrefs.GetInt("TotalCoins").ToString();
                    if (PlayerPrefs.GetInt("HealthUpgrade" + carID) < healthPrice.Length)
                    {
                        healthPriceText.text = healthPrice[PlayerPrefs.GetInt("HealthUpgrade" + carID)].ToString() + " 金币";
                    }
                    else
                    {
                        healthPriceText.text = "Completed";
                    }
                    LoadUpgrade();
                }
                else
                {
                    //Can't Afford
                    shopOfferWindow.SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// Same flow as UpgradeHealth, using the SpeedUpgrade key and speedPrice.
    /// </summary>
    public void UpgradeSpeed()
    {
        if (PlayerPrefs.GetInt("Car" + carID.ToString()) == 3)
        {
            if (PlayerPrefs.GetInt("SpeedUpgrade" + carID) < speedPrice.Length)
            {

                if (PlayerPrefs.GetInt("TotalCoins") >= speedPrice[PlayerPrefs.GetInt("SpeedUpgrade" + carID)])
                {
                    // Can Afford

                    PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") - speedPrice[PlayerPrefs.GetInt("SpeedUpgrade" + carID)]);

                    PlayerPrefs.SetInt("SpeedUpgrade" + carID, PlayerPrefs.GetInt("SpeedUpgrade" + carID) + 1);

                    GetComponent<AudioSource>().Play();

                    totalCoins.text = PlayerPrefs.GetInt("TotalCoins").ToString();
                    if (PlayerPrefs.GetInt("SpeedUpgrade" + carID) < speedPrice.Length)
                    {
                        speedPriceText.text = speedPrice[PlayerPrefs.GetInt("SpeedUpgrade" + carID)].ToString() + " 金币";
                    }
                    else
                    {
                        speedPriceText.text = "Completed";
                    }
                    LoadUpgrade();
                }
                else
                {
                    //Can't Afford
                    shopOfferWindow.SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// Same flow as UpgradeHealth, using the BoostUpgrade key and boostPrice.
    /// </summary>
    public void UpgradeBoost()
    {
        if (PlayerPrefs.GetInt("Car" + carID.ToString()) == 3)
        {
            if (PlayerPrefs.GetInt("BoostUpgrade" + carID) < boostPrice.Length)
            {

                if (PlayerPrefs.GetInt("TotalCoins") >= boostPrice[PlayerPrefs.GetInt("BoostUpgrade" + carID)])
                {
                    // Can Afford

                    PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") - boostPrice[PlayerPrefs.GetInt("BoostUpgrade" + carID)]);

                    PlayerPrefs.SetInt("BoostUpgrade" + carID, PlayerPrefs.GetInt("BoostUpgrade" + carID) + 1);

                    GetComponent<AudioSource>().Play();

                    totalCoins.text = PlayerPrefs.GetInt("TotalCoins").ToString();
                    if (PlayerPrefs.GetInt("BoostUpgrade" + carID) < boostPrice.Length)
                    {
                        boostPriceText.text = boostPrice[PlayerPrefs.GetInt("BoostUpgrade" + carID)].ToString() + " 金币";
                    }
                    else
                    {
                        boostPriceText.text = "Completed";
                    }
                    LoadUpgrade();
                }
                else
                {
                    //Can't Afford
                    shopOfferWindow.SetActive(true);
                }
            }
        }
    }
    public void NextCar()
    {
        Will_ToAndroid.ShowAd();
        // Stops at the last index without wrapping, so pressing Next on the last car respawns that
        // same car.
        if (carID < carList.Length - 1)
        {
            carID += 1;
        }
        // The browsed index is saved immediately, so the next Start shows this car even if
        // SelectCar is never called.
        PlayerPrefs.SetInt("CarID", carID);
        Destroy(GameObject.FindGameObjectWithTag("Player"));
        carID = PlayerPrefs.GetInt("CarID");
        Instantiate(carList[carID], spawnPoint.position, spawnPoint.rotation);
        if (PlayerPrefs.GetInt("Car" + carID.ToString()) == 3)
        {
            lockIcon.SetActive(false);
        }
        else
        {
            lockIcon.SetActive(true);
        }
        vehiclePrice.text = carPrices[carID].ToString() + " 金币";
    }
    public void PrevCar()
    {
        Will_ToAndroid.ShowAd();
        // Stops at index 0 without wrapping around.
        if (carID > 0)
        {
            carID -= 1;
        }
        PlayerPrefs.SetInt("CarID", carID);
        Destroy(GameObject.FindGameObjectWithTag("Player"));
        carID = PlayerPrefs.GetInt("CarID");
        Instantiate(carList[carID], spawnPoint.position, spawnPoint.rotation);
        if (PlayerPrefs.GetInt("Car" + carID.ToString()) == 3)
        {
            lockIcon.SetActive(false);
        }
        else
        {
            lockIcon.SetActive(true);
        }
        vehiclePrice.text = carPrices[carID].ToString() + " 金币";
    }
    /// <summary>
    /// Ignores cars that are not owned. Otherwise it saves the choice and switches from the current
    /// panel to the next one.
    /// </summary>
    public void SelectCar()
    {
        if (PlayerPrefs.GetInt("Car" + carID.ToString()) == 3)
        {
            PlayerPrefs.SetInt("CarID", carID);
            currentMenu.SetActive(false);
            nextMenu.SetActive(true);
        }
    }
    /// <summary>
    /// A price equal to the coin total is allowed, so 500 coins buys a 500-coin car and leaves 0.
    /// On success the car is marked with 3 and the lock icon is hidden.
    /// </summary>
    public void BuyCar()
    {
        if (carPrices[carID] <= PlayerPrefs.GetInt("TotalCoins"))
        {
            //Can Buy

            PlayerPrefs.SetInt("Car" + carID.ToString(), 3);
            PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") - carPrices[carID]);
            lockIcon.SetActive(false);
            totalCoins.text = PlayerPrefs.GetInt("TotalCoins").ToString();
        }
        else
        {
            //Can't Buy
            shopOfferWindow.SetActive(true);
        }
    }

    public void MoreGame()
    {
        Will_ToAndroid.MoreGame();
    }
}
