/*
 * Holds the drone skins in an ordered array, saves the chosen skin index in PlayerPrefs, and picks
 * a random skin reward weighted by each skin's chance for a level. The first instance to wake
 * becomes the static Instance that the dock and item pages use.
 */
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class SkinContainer : MonoBehaviour
{
    [Serializable]
    public struct RewardCell
    {
        public BallObject Ball;
        public int count;
    }

    public static SkinContainer Instance;

    [SerializeField] private BallObject[] balls;

    /// <summary>
    /// PlayerPrefs key for the selected skin index; reads default to index 0.
    /// </summary>
    private static string drone = "DRONE";


    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }


    public int BallsCount()
    {
        return balls.Length;
    }

    /// <summary>
    /// Выбор скина дрона
    /// </summary>
    /// <param name="num">Номер скина</param>
    public void SetDrone(int num)
    {
        // The index is saved before the gun gets the skin, so GetCurrentDroneNum already returns
        // the new choice.
        PlayerPrefs.SetInt(drone, num);
        SuperManager.Instance.Gun.SelectDrone(balls[num]);
    }

    /// <summary>
    /// Получить скин по его номеру
    /// </summary>
    /// <param name="num">Номер скина</param>
    /// <returns>Скин</returns>
    public BallObject GetDrone(int num)
    {
        return balls[num];
    }

    /// <summary>
    /// Получить номер текущего скина
    /// </summary>
    public int GetCurrentDroneNum()
    {
        return PlayerPrefs.GetInt(drone, 0);
    }

    /// <summary>
    /// Получить текущий скин.
    /// </summary>
    public BallObject GetCurrentDrone()
    {
        int id = PlayerPrefs.GetInt(drone, 0);
        return balls[id];
    }

    /// <summary>
    /// Способ определения приза скинов
    /// </summary>
    /// <param name="level">Номер уровня</param>
    /// <returns>Выпавший скин</returns>
    public RewardCell GetBallsReward(int level)
    {
        float sum = 0;
        foreach (BallObject item in balls)
        {
            sum += item.GetCurrentChance(level);
        }

        // Example: chances 1, 3 and 0 give a sum of 4. A draw of 2.5 fails the first skin (2.5 >
        // 1), leaves 1.5, and picks the second (1.5 <= 3).
        float rand = Random.Range(0, sum);
        // If no skin is picked, Ball stays null and count stays 0.
        RewardCell answer = new RewardCell {Ball = null};
        foreach (BallObject item in balls)
        {
            if (rand <= item.GetCurrentChance(level))
            {
                answer = new RewardCell
                {
                    Ball = item,
                    count = 1
                };
                break;
            }

            rand -= item.GetCurrentChance(level);
        }

        return answer;
    }

    public BallObject GetBallByType(BallType.Type ballType)
    {
        // Returns the first skin of that type in array order, or null when none matches.
        return balls.Where(b => b.Type == ballType).ToArray().FirstOrDefault();
    }
}
