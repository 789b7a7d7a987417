/*
 * Calls Loader.LoaderCallback on its first Update only; the flag keeps later frames from loading
 * again.
 */
using UnityEngine;

public class LoaderCallback : MonoBehaviour
{
    private bool isFirstUpdate = true;
    private void Update()
    {
        if (isFirstUpdate)
        {
            isFirstUpdate = false;

            Loader.LoaderCallback();
        }
    }
}
