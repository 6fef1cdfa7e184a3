/*
 * Each menu button calls TriggerMenuScript with an integer code. Codes 1 to 6 and any unknown code
 * remove the ad banner and then load a scene by build index or quit. Code 7 only opens an external
 * link. Start shows the saved high score.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using Debug = UnityEngine.Debug;

public class MenuScript : MonoBehaviour
{
	public Text highScore;
	public AddMob ads;
	
	// Start is called before the first frame update
	void Start()
	{
		// GetInt returns 0 when nothing was ever saved under this key, so a first run shows 0.
		highScore.text = PlayerPrefs.GetInt("heighscore").ToString();
	}

	public void TriggerMenuScript(int i)
	{
		switch (i)
		{
			case 1:
			// Codes outside 1 to 7 share this branch with code 1 and load scene 1.
			default:
				ads.DestroyBanner();
				SceneManager.LoadScene(1);
				break;
			case 2:
				ads.DestroyBanner();
				Application.Quit();
				break;
			case 3:
				ads.DestroyBanner();
				SceneManager.LoadScene(0);
				break;
			case 4:
				ads.DestroyBanner();
				SceneManager.LoadScene(6);
				break;
			case 5:
				ads.DestroyBanner();
				SceneManager.LoadScene(3);
				break;
			case 6:
				ads.DestroyBanner();
				SceneManager.LoadScene(4);
				break;
			case 7:
				Application.OpenURL("https://play.google.com/store/apps/developer?id=Tornelio");
				break;
		
		}
	}
}
