/*
 * Staff panel that hides itself on Escape or back and opens a mail client from the contact button.
 */
using UnityEngine;

public class Option_Staff : MonoBehaviour
{
    void clickBack()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            clickBack();
        }
    }
    void clickContect()
    {
        Application.OpenURL("mailto:support@studio.example");
    }
    
}
