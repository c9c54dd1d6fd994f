/*
 * Language list panel: on Start each button receives its array position as its language index, and
 * Escape hides the panel.
 */
using UnityEngine;

public class Option_Language : MonoBehaviour
{
    public Option_LanguageButton[] m_languageBtnList;

    void Start()
    {
        for (int i=0; i<m_languageBtnList.Length; i++)
        {
            m_languageBtnList[i].SetIdx(i);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            clickBack();
        }
    }

    void clickBack()
    {
        gameObject.SetActive(false);
    }
}
