/*
 * Persistent object whose RateIt stores the "app_is_rated" flag that G5Lib checks.
 */
using UnityEngine;

public class G5LibCallback : MonoBehaviourEx
{
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    void RateIt()
    {
        Debug.Log("G5LibCallback.RateIt");
        AppState.Set("app_is_rated", true);
    }
}
