/*
 * Shows a badge with the number of available tadpoles, and hides it when there are none. It
 * refreshes whenever TitleSceneManager raises OnGUIUpdate.
 */
using UnityEngine;
using UnityEngine.UI;

public class TadpolesButton : MonoBehaviour
{
    public GameObject Notification;
	// Use this for initialization
	void Awake ()
    {
        // The delegate is static, so OnDestroy must remove this handler or later updates would
        // reach a destroyed button.
        TitleSceneManager.OnGUIUpdate += CheckAvaliableTadpoles;
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void CheckAvaliableTadpoles()
    {
        int numberAvaliable = TadpolesManager.Instance.NumberOfAvaliableTadpole();
        if (numberAvaliable > 0)
        {
            // Prefixing string.Empty turns the count into its decimal text.
            Notification.GetComponentInChildren<Text>().text = string.Empty + numberAvaliable;
            Notification.SetActive(true);
        }
        else
        {
            Notification.SetActive(false);
        }
    }

    void OnDestroy()
    {
        TitleSceneManager.OnGUIUpdate -= CheckAvaliableTadpoles;
    }
}
