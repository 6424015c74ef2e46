using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class WinImage : MonoBehaviour, IPointerClickHandler {
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// A click anywhere on the win image returns to the Menu scene.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData){
        SceneManager.LoadScene("Menu");
    }
}
