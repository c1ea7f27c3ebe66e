/*
 * Initializes the Facebook SDK on Awake when needed and logs an app activation once it is ready;
 * while the SDK hides the game, the time scale is set to zero.
 */
using Facebook.Unity;
using UnityEngine;

public class FacebookInit : MonoBehaviour
{
    void Awake()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(
                () =>
                {
                    if (FB.IsInitialized)
                    {
                        FB.ActivateApp();
                    }
                    else
                    {
                        Debug.LogError("Facebook couldn't initalized");
                    }
                },
                (isGameShown) => Time.timeScale = isGameShown ? 1 : 0);
        }
        else
        {
            FB.ActivateApp();
        }
    }
}
