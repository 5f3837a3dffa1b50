/*
 * Grants 5 training energy once per 1440 minutes (24 hours), timed from a lastFreeTrain timestamp
 * saved in PlayerPrefs. On start and on resume it loads the timestamp and grants at once if more
 * than the interval has passed. Resuming also starts a coroutine that waits for the next grant
 * time, grants, and restarts itself. Pausing and quitting save the timestamp and stop that
 * coroutine. Each grant adds to SaveData.TrainingLeft and fires the static TrainingRefresh
 * callback.
 */
using UnityEngine;
using System.Collections;
using System;

public class TrainingRefiller : MonoBehaviour {
    public static TrainingRefiller Instance;
    public static Action TrainingRefresh;       //!< Callback to update every time the training energy is updated

    private DateTime lastFreeTrain;                    //!< This is the last time that the player was given a free training
    private int MINUTES_PER_FIVE_TRAIN = 1440; //60 * 24;  //!< Time interval to give the player a free train
    private Coroutine countdown;
    

	// Use this for initialization
	void Start () {
        Instance = this;
        ProcessTime();
    }

    /// <summary>
    /// The minutes argument is ignored, and elapsed time is recomputed from lastFreeTrain. At most
    /// one grant of 5 happens here however long the gap: 3000 minutes still gives 5.
    /// </summary>
    private void ProcessForTime(int minutes) {

        int totMinutes = (int)(DateTime.Now - lastFreeTrain).TotalMinutes;
        // A saved time that lies in the future counts as zero minutes elapsed.
        if (totMinutes < 0) { totMinutes = 0; }
    
        if (totMinutes > MINUTES_PER_FIVE_TRAIN) {
            AddTrain(5);
            lastFreeTrain = DateTime.Now;
        }

    }

    /// <summary>
    /// Formats the time left as hours:minutes:seconds, padding only the seconds. For example, 25 h
    /// 3 min 7 s left gives "25:3:07".
    /// </summary>
    internal string GetTimeToRefill()
    {
        DateTime nextFreeTrain = lastFreeTrain.AddMinutes( MINUTES_PER_FIVE_TRAIN );
        TimeSpan diff = nextFreeTrain - DateTime.Now; 
            int seconds = diff.Seconds;

            int minutes = diff.Minutes;
            
           
                string value = 
            ((int)diff.TotalHours) + ":" +
            (minutes) + ":" +
            (seconds >= 10 ? string.Empty : "0") + seconds
             ;
        return value;
    }

    

    IEnumerator CountdownToTrain () {
        DateTime nextFreeTrain = lastFreeTrain.AddMinutes( MINUTES_PER_FIVE_TRAIN );
        // Sleeps until 3 seconds before the grant time, then checks every frame so the grant
        // happens on time. If the wait is already negative, it ends at once.
        yield return new WaitForSeconds((int)(nextFreeTrain - DateTime.Now).TotalSeconds - 3);
        while (DateTime.Now < nextFreeTrain) {
            yield return new WaitForEndOfFrame();
        }
        // The interval restarts from now before granting, and the coroutine then restarts itself
        // to schedule the next grant.
        lastFreeTrain = DateTime.Now;
        Debug.Log("ADD TRAINS 1");
        AddTrain(5);
        Debug.Log("START ROUTINE 2");
        countdown = StartCoroutine(CountdownToTrain());
        yield break;
    }
    /***** Lifecycle Methods ******/

    void AddTrain(int amount) {
        SaveData.TrainingLeft += amount;
        if (TrainingRefresh != null) {
            TrainingRefresh();
        }
    }

    void OnApplicationPause(bool pause) {

        if (pause) {
           
            // Saving the timestamp on pause lets time spent in the background count toward the
            // next grant.
            LogClose();
            if (countdown != null) {
                StopCoroutine(countdown);
                countdown = null;
            }
        }
        else {

            // On resume, reload the timestamp and grant anything due, then replace any running
            // countdown so only one countdown runs.
            ProcessTime();
            Debug.Log("START ROUTINE 1");
            if (countdown != null) {
                StopCoroutine(countdown);
            }
            countdown = StartCoroutine(CountdownToTrain());
        }
	}

    void ProcessTime()
    {
        DateTime now = DateTime.Now;
        // Without a saved value, the current time is used, so the first grant comes a full
        // interval later. The string is written and read in the current culture's default format.
        lastFreeTrain = DateTime.Parse(PlayerPrefs.GetString("lastFreeTrain", now.ToString()));
        int minutes = (int)(now - lastFreeTrain).TotalMinutes;
        ProcessForTime(minutes);
        LogClose();
    }

    void OnApplicationQuit() {
    	LogClose();
    	if (countdown != null) {
    	    StopCoroutine(countdown);
    	    countdown = null;
    	}
    }

    /// <summary>
    /// Saves lastFreeTrain under the key read back by ProcessTime.
    /// </summary>
    void LogClose()
    {
        DateTime now = DateTime.Now;
        PlayerPrefs.SetString("lastFreeTrain", lastFreeTrain.ToString());
    }
}
