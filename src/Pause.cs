/*
 * Pause overlay: enabling it freezes time and shows the pause image. A tap or Escape then starts a
 * 3-second countdown, after which time resumes and the overlay disables itself.
 */
using UnityEngine;

public class Pause : MonoBehaviour
{
    public GameObject image;
    public tk2dTextMeshPack textCount;
    public bool pause = false;

    void Start()
    {
    }

    public float m_count = 3.0f;
    void Update()
    {
        if (Input.GetMouseButton(0) || Input.GetKeyDown(KeyCode.Escape))
        {
            if (pause == true)
            {
                pause = false;
                image.SetActive(false);
                textCount.gameObject.SetActive(true);
            }
        }
        if (pause == false)
        {
            if (m_count > 0.0f)
            {
                // Unscaled time is needed because timeScale is 0 here. CeilToInt shows 3, 2, 1;
                // for example, 2.4 seconds left shows 3.
                m_count -= Time.unscaledDeltaTime;
            }
            else
            {
                Time.timeScale = 1.0f;
				gameObject.SetActive(false);
            }
            textCount.SetText("" + Mathf.CeilToInt(m_count));
        }
    }

    void OnEnable()
    {
        Time.timeScale = 0.0f;        
        image.SetActive(true);
		textCount.gameObject.SetActive(false);
		m_count = 3.0f;
		textCount.SetText("" + (int)m_count);
        pause = true;
    }
}
