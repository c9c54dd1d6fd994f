using UnityEngine;

/// <summary>
/// New or great record window; back returns to the game over reward view.
/// </summary>
public class highScore : MonoBehaviour {
	public tk2dTextMesh titleText;
	public tk2dTextMesh scoreText;
	public Gameover gameOver;

	public void Show(string title, int score)
	{
		gameObject.SetActive(true);
		titleText.text = title;
		scoreText.text = score.ToString();
	}

	public void back()
	{
		gameObject.SetActive(false);
		gameOver.ShowReward();
	}
}
