/*
 * Hides this object once a click action equal to button_name arrives. On enable it also hides the
 * object when PlayerPrefs holds "button_" plus that name. Awake sets gameControl before the first
 * OnEnable subscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
public class TagChecker : MonoBehaviour
{
    GameControl gameControl;

    public string button_name;
    void Awake()
    {
        gameControl = Camera.main.GetComponent<GameControl>();
    }
    void clickity(string click)
    {
        if (click.Equals(button_name))
        {
            gameObject.SetActive(false);
        }
    }
    void OnDisable()
    {
        gameControl.ClickityActionDelgate -= clickity;
    }

    void OnEnable()
    {
        gameControl.ClickityActionDelgate += clickity;
        gameObject.SetActive(!PlayerPrefs.HasKey("button_" + button_name));
    }
}
