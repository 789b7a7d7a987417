/*
 * Toggles a selection marker each time the category button is clicked, then raises
 * OnButtonClicked, so subscribers read the marker's new state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CategorySelected : MonoBehaviour
{
    [SerializeField]
    private Button button;
    [SerializeField]
    private GameObject selected;

    private bool isSelected;

    public GameObject Instance { get; private set;}

    public event EventHandler OnButtonClicked;

    private void Start()
    {
        
        // Every category starts unselected, which matches isSelected defaulting to false.
        selected.SetActive(false);

        button.onClick.AddListener(() => {

            if(isSelected == true)
            {
                selected.SetActive(false);
                isSelected = false;

            }
            else
            {
                selected.SetActive(true);
                isSelected = true;
            }

            OnButtonClicked?.Invoke(this, EventArgs.Empty);
        });
    }
}
