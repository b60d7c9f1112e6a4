/*
 * Debug MonoBehaviour that draws a centered column of three buttons. Each button runs an
 * asynchronous Parse test on PlayerInfo records keyed by the inspector's fbId. One test creates
 * two separate objects with the same fbid. Another saves one object twice, changing its score in
 * between. The third queries the first match and adds 1000 to its score. Results reach the log
 * only from task continuations, so log order follows completion rather than click order.
 */
using UnityEngine;

using Parse;
using System;
using System.Threading.Tasks;

public class TestParse : MonoBehaviour
{
    /// <summary>
    /// Size in pixels of the button area, which OnGUI centers on the screen.
    /// </summary>
    public int windowWidth = 400;
    public int windowHeight = 600;
    /// <summary>
    /// Every test button returns early with a log message while this is null or empty.
    /// </summary>
    public string fbId = string.Empty;

	// Use this for initialization
	void Start()
    {

    }

    void OnGUI()
    {
        // Half the leftover space. For example, a screen 1280 wide gives (1280 - 400) * 0.5 = 440
        // for the left edge, and a screen narrower than the window gives a negative offset.
        var left = (Screen.width - windowWidth) * 0.5f;
        var top = (Screen.height - windowHeight) * 0.5f;

        GUILayout.BeginArea(new Rect(left, top, windowWidth, windowHeight));
        GUILayout.BeginVertical();

        // GUILayout.Button returns true only in the frame the button is clicked, so each test runs
        // once per click.
        if (GUILayout.Button("Test duplicate different objects"))
        {
            TestDuplicateDifferentObjects();
        }

        if (GUILayout.Button("Test duplicate same objects"))
        {
            TestDuplicateSameObjects();
        }

        if (GUILayout.Button("Test update score"))
        {
            TestUpdateScore();
        }

        GUILayout.EndVertical();
        GUILayout.EndArea();
    }

    void TestDuplicateDifferentObjects()
    {
        if (string.IsNullOrEmpty(fbId))
        {
            Debug.Log("Assign fbId in inspector.");
            return;
        }

        var score1 = new PlayerInfo();
        score1["fbid"] = fbId;
        score1.Name = "Mr. Player";
        score1.Score = 10000;

        // The second object's save starts without waiting for this one, so both requests can be in
        // flight at once.
        score1.SaveAsync().ContinueWith(s =>
        {
            Debug.LogWarning("First object uploaded.");
        });

        var score2 = new PlayerInfo();
        score2["fbid"] = fbId;
        score2.Name = "Mr. Player";
        score2.Score = 10000;

        score2.SaveAsync().ContinueWith(s =>
        {
            Debug.LogWarning("Second object uploaded.");
        });
    }

    void TestDuplicateSameObjects()
    {
        if (string.IsNullOrEmpty(fbId))
        {
            Debug.Log("Assign fbId in inspector.");
            return;
        }

        var score1 = new PlayerInfo();
        score1["fbid"] = fbId;
        score1.Name = "Mr. Player";
        score1.Score = 10000;

        score1.SaveAsync().ContinueWith(s =>
        {
            Debug.LogWarning("First object uploaded.");
        });


        // Score changes right after the first save starts, not after it completes, so the second
        // save is issued while the first may still be running.
        score1.Score = 20000;

        score1.SaveAsync().ContinueWith(s =>
        {
            Debug.LogWarning("Second object uploaded.");
        });
    }

    void TestUpdateScore()
    {
        if (string.IsNullOrEmpty(fbId))
        {
            Debug.Log("Assign fbId in inspector.");
            return;
        }

        // Matches records whose fbid field equals the inspector value; FirstAsync takes only the
        // first of them.
        var query = new ParseQuery<PlayerInfo>().WhereEqualTo("fbid", fbId);
        
        query.FirstAsync().ContinueWith(t =>
        {
            // A query that matches no row faults, and reaches the error log as a null result does.
            if (!t.IsFaulted && t.Result != null)
            {
                var pInfo = t.Result;
                // The score is read, changed and written back on the client, so 10000 becomes
                // 11000 before the save.
                pInfo.Score += 1000;

                pInfo.SaveAsync().ContinueWith(s =>
                {
                    Debug.LogWarning("Score successfully updated.");
                });
            }
            else
            {
                Debug.LogError("Error updating score. Cannot find player data.");
            }
        });
    }

    /// <summary>
    /// Unwrap makes each stage wait for the previous save. Each stage logs IsDirty after assigning
    /// Score, first a new value, then the same value, then a different one, and saves again. A
    /// failed stage logs its ParseException message, and the chain goes on.
    /// </summary>
    void TestDirtyObject()
    {
        PlayerInfo p = new PlayerInfo();

        p.SaveAsync().ContinueWith(task => 
        {
            Debug.LogError("Created: " + p.IsDirty);
            return p.SaveAsync();
        }).Unwrap()
        .ContinueWith(task =>
        {
            if (task.IsFaulted || task.IsCanceled)
            {
                // Only the first inner exception is logged.
                var e = task.Exception.InnerExceptions[0] as ParseException;

                Debug.LogError(e.Message);
            }
            p.Score = 1000;
            Debug.LogError("First assigned: " + p.IsDirty);
            return p.SaveAsync();
        }).Unwrap()
        .ContinueWith(task =>
        {
            if (task.IsFaulted || task.IsCanceled)
            {
                var e = task.Exception.InnerExceptions[0] as ParseException;

                Debug.LogError(e.Message);
            }
            p.Score = 1000;
            Debug.LogError("Same assigned: " + p.IsDirty);
            return p.SaveAsync();
        }).Unwrap()
        .ContinueWith(task =>
        {
            if (task.IsFaulted || task.IsCanceled)
            {
                var e = task.Exception.InnerExceptions[0] as ParseException;

                Debug.LogError(e.Message);
            }
            p.Score = 2000;
            Debug.LogError("Diff assigned: " + p.IsDirty);
            return p.SaveAsync();
        }).Unwrap()
        .ContinueWith(task =>
        {
            if (task.IsFaulted || task.IsCanceled)
            {
                var e = task.Exception.InnerExceptions[0] as ParseException;

                Debug.LogError(e.Message);
            }
            else
            {
                Debug.Log("Done.");
            }
        });
    }
}
