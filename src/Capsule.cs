/*
 * A capsule that can be opened once every OpenEveryMinutes minutes, timed with UTC time fetched
 * asynchronously. The last open time is kept in PlayerPrefs as DateTime binary text. Each request
 * queues handlers on callback, TimeGetCallback runs them with the fetched time, and each handler
 * removes itself. Check updates the countdown text or allows opening, and OnClick opens the
 * capsule and records the new time.
 */
using Assets.UTime;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Capsule : MonoBehaviour
{
    public Text TextTimer;
    public static Capsule Instance;

    DateTime lastTime;

    bool isCanBeOpen = false;

    DateTime nowTime;

    public float OpenEveryMinutes = 240f;

    static string timestring = "LASTTIME";

    delegate void action();
    event action callback;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        string value = PlayerPrefs.GetString(timestring);
        // A missing or unparsable stored value throws here. The first fetched time then becomes
        // both the last time and the saved value, so the first opening comes a full period later.
        try
        {
            lastTime = DateTime.FromBinary(Convert.ToInt64(value));
        }
        catch
        {
            callback += GetFirstTime;
            callback += WriteOpenTime;
            UTime.GetUtcTimeAsync(TimeGetCallback);
        }
    }

    public void Check()
    {
        callback += Checking;
        UTime.GetUtcTimeAsync(TimeGetCallback);
    }

    public void OnClick ()
    {
        if (isCanBeOpen)
        {
            SuperManager.Instance.GameController.CapsuleOpen();
            callback += WriteOpenTime;
            UTime.GetUtcTimeAsync(TimeGetCallback);
            isCanBeOpen = false;
            TextTimer.text = TimeSpan.FromMinutes(OpenEveryMinutes).ToString();
        }
    }

    private void TimeGetCallback(bool success,string error, DateTime time)
    {
        if (success)
        {
            // On failure the queued handlers stay subscribed and run with the next successful
            // fetch.
            if (callback!=null)
            {
                nowTime = time;
                callback();
            }
        }
        else
        {
            TextTimer.text = "Error Getting Time";
        }
    }

    private void GetFirstTime()
    {
        lastTime = nowTime;
        callback -= GetFirstTime;
    }

    private void Checking()
    {
        TimeSpan offset = nowTime - lastTime;

        // With the default 240 minutes, 250 elapsed minutes allow opening, while 100 elapsed show
        // 02:20:00 remaining.
        if (offset>TimeSpan.FromMinutes(OpenEveryMinutes))
        {
            isCanBeOpen = true;
            TextTimer.text = "Open!";
        }
        else
        {
            TimeSpan curOffset = TimeSpan.FromMinutes(OpenEveryMinutes) - offset;
            TextTimer.text = curOffset.ToString();
        }
        callback -= Checking;
    }

    private void WriteOpenTime()
    {
        PlayerPrefs.SetString(timestring, nowTime.ToBinary().ToString());
        lastTime = nowTime;
        callback -= WriteOpenTime;
    }
}
