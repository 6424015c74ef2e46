/*
 * Holds one Sudoku square's state and display: a toggled highlight, a digit shown in blue or red
 * by whether it matches the solution, or a green hint that then blocks further entries.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Cell : MonoBehaviour {

    private GameObject controls;

    private Color selectedColor = new Color(0.85f, 0.85f, 0.85f, 1f);

    private TextMeshProUGUI txtObj;

    private Image imgObj;

    private Button btnObj;

    private bool selected;

    public bool isSetAtStart;

    public bool hasValue;

    public bool hasHintValue;

    public int value;

    public int row;

    public int column;



	// Use this for initialization
	void Start () {
		// Components are cached once here, so the other methods assume the prefab holds a text, an
		// image and a button somewhere in its hierarchy.
		txtObj = GetComponentInChildren<TextMeshProUGUI>();
        imgObj = GetComponentInChildren<Image>();
        btnObj = GetComponentInChildren<Button>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnMouseUp(){
        Debug.Log("Clicking");
        if(!selected){
            selected = true;
            setColors(selectedColor);
        } else {
            selected = false;
            setColors(new Color(1f,1f,1f,0f));
        }
    }

    private void setColors(Color color){
        imgObj.color = color;
        // ColorBlock is a struct, so it is edited as a copy and assigned back; all three states
        // get one color so the highlight stays the same on hover or focus.
        ColorBlock colorBlock = btnObj.colors;
        colorBlock.normalColor = color;
        colorBlock.highlightedColor = color;
        colorBlock.selectedColor = color; 
        btnObj.colors = colorBlock;
    }

    public void updateValue(int value, bool isError){
        // Writes are ignored when the digit is unchanged or the cell holds a hint; a value of 0
        // clears the text and marks the cell empty.
        if(this.value!=value && hasHintValue==false){
            // check if valid number
            if(!isError){
                txtObj.color = Color.blue;
            }else {
                txtObj.color = Color.red;
            }
            

            if(value == 0){
                txtObj.text = "";
                this.value = value;
                hasValue = false;
            } else {
                txtObj.text = value.ToString();
                this.value = value;
                hasValue = true;
            }

        }
    }

    public void hintValue(int value){
        if(this.value != value ){
            txtObj.color = Color.green;
            txtObj.text = value.ToString();
            this.value = value;
            hasValue = true;
            hasHintValue = true;
        }
    }


}
