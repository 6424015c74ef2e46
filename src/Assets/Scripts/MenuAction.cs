/*
 * The continue button is enabled only while a saved game exists, and each menu button stores its
 * mode under "game" before opening the game scene, which reads that key.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuAction : MonoBehaviour {

    [SerializeField]
    private Button continueButton;
	// Use this for initialization
	void Start () {
        if (PlayerPrefs.HasKey("lastGame") == true){
            continueButton.interactable = true;
        } else {
            continueButton.interactable = false;

        }
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    
    public void setGameAndRun(string gameType){
        PlayerPrefs.SetString("game", gameType);
        PlayerPrefs.Save();
        SceneManager.LoadScene("Game");
    }
}
