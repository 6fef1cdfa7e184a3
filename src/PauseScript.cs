/*
 * ResumeGame hides the pause menu, unpauses the background sound through AudioManager and sets
 * time scale back to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class PauseScript : MonoBehaviour
{
    public GameObject pauseMenu;



    public void ResumeGame()
    {
        pauseMenu.SetActive(false);
        FindObjectOfType<AudioManager>().Unpause("BG_Sound");
        Time.timeScale = 1f;

    }
}
