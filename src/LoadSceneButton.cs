using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Put on a navigation button. A click goes to the target scene through the loading screen.
/// </summary>
public class LoadSceneButton : MonoBehaviour
{
    [SerializeField]
    private Button button;
    [SerializeField]
    private Loader.Scene target;

    private void Awake()
    {
        button.onClick.AddListener(() =>
        {
            Loader.Load(target);
        });
    }
}
