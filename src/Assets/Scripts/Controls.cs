/*
 * Runs the game scene: picks a puzzle and its solution from saved progress or a difficulty list,
 * lays out an 81-cell grid with gridlines, and routes number and hint input to the selected cell.
 * Puzzles and solutions are 81-digit strings read row by row, so index row*9+column maps a cell to
 * its digit. After every entry the board is checked and saved; a full correct board clears the
 * save and opens the win scene.
 */
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class Controls : MonoBehaviour {

    [SerializeField]
    private GameObject board;

    [SerializeField]
    private GameObject cellPrefab;

    [SerializeField]
    private GameObject cellWrapper;

    [SerializeField]
    private GameObject gridlinePrefab;

    [SerializeField]
    private GameObject buttonPanel;

    [SerializeField]
    private TextAsset sudokuDataEasy;

    [SerializeField]
    private TextAsset sudokuDataNormal;

    [SerializeField]
    private TextAsset sudokuDataHard;


    private float markerSize = 160f;

    private Cell selectedCell;

    private float xStart;

    private float yStart;

    private string sudokuString;

    private string sudokuSolution;

    /// <summary>
    /// Indexed as [column, row], the reverse of the puzzle strings' row-major order.
    /// </summary>
    private Cell[,] cells = new Cell[9, 9];

	// Use this for initialization
	void Start () {

        // Must run first, since createBoard reads sudokuString.
        loadNextSudoku();
		
        createBoard();


	}

    private void loadNextSudoku()
    {

        int sudokuIndex = 0;
        // The "game" key holds the menu's choice: "continue" or a difficulty name, which also
        // prefixes that difficulty's stored index key.
        if (PlayerPrefs.GetString("game") == "continue")
        {
            if (PlayerPrefs.HasKey("lastGame"))
            {
                // The saved entry is "state;solution", as written by checkIfSolved.
                string[] parts = PlayerPrefs.GetString("lastGame").Split(';');
                sudokuString = parts[0];
                sudokuSolution = parts[1];
                Debug.Log("Loaded from memory to continue game.");
            }
            else
            {
                Debug.Log("Could not find saved game to continue.");
            }
            
        } else {
            
            string indexKey = PlayerPrefs.GetString("game") + "Index";
            string[] sudokus = { "123456789123456789123456789123456789123456789123456789123456789123456789123456789;123456789123456789123456789123456789123456789123456789123456789123456789123456789" };
            if (indexKey.StartsWith("easy"))
            {
                sudokus = sudokuDataEasy.text.Split('\n');
            }
            if (indexKey.StartsWith("normal"))
            {
                sudokus = sudokuDataNormal.text.Split('\n');
            }
            if (indexKey.StartsWith("hard"))
            {
                sudokus = sudokuDataHard.text.Split('\n');
            }


            if (PlayerPrefs.HasKey(indexKey))
            {
                // Moves to the puzzle after the last one played and wraps past the end: with three
                // lines and a stored 2, the index becomes 3 and resets to 0. A difficulty with no
                // stored index starts at 0.
                sudokuIndex = (PlayerPrefs.GetInt(indexKey) + 1);
                if (sudokuIndex == sudokus.Length)
                {
                    sudokuIndex = 0;
                }

            }

            // Saved before loading, so the next new game of this difficulty moves on even if this
            // one is abandoned.
            PlayerPrefs.SetInt(indexKey, sudokuIndex);
            PlayerPrefs.Save();

            Debug.Log("Loading sudoku " + sudokuIndex + " difficulty " + PlayerPrefs.GetString("game"));

            if (sudokus != null)
            {
                string[] parts = sudokus[sudokuIndex].Split(';');
                sudokuString = parts[0];
                sudokuSolution = parts[1];
            }
        }


    }

    private void createBoard(){
        // determine xy
        xStart = 0 - markerSize * 9 / 2 + markerSize/2;
        // With markerSize 160, xStart = -720 + 80 = -640 and yStart = 640, the center of the
        // top-left cell, which keeps the grid centered on the wrapper's origin.
        yStart = 0 + markerSize * 9 / 2 - markerSize/2;


        // create 9x9 board
        for(int x_=0;x_<9;x_++){
            for(int y_=0;y_<9;y_++){
                
                // x_ is the row and y_ the column; row 2, column 3 lands at x = -640 + 480 = -160,
                // y = 640 - 320 = 320.
                float x = xStart + (y_ * markerSize);
                float y = yStart - (x_ * markerSize);

                GameObject instantiatedObj = Instantiate(cellPrefab, new Vector3(0, 0, 0), Quaternion.identity, cellWrapper.transform);
                Cell cell = instantiatedObj.GetComponent<Cell>();
                
                instantiatedObj.transform.localPosition = new Vector3(x,y,0);
                cell.column = y_;
                cell.row = x_;


                TextMeshProUGUI text = instantiatedObj.GetComponentInChildren<TextMeshProUGUI>();
                // A '0' marks an empty square; other digits become bold, unselectable clues,
                // converted by subtracting character code 48 so '7' becomes 7.
                if(sudokuString[(x_*9)+y_]!='0'){
                    cell.isSetAtStart = true;
                    cell.hasValue = true;
                    cell.value = sudokuString[(x_ * 9) + y_]-48;

                    Debug.Log(cell.value);
                    text.text = sudokuString[(x_ * 9) + y_].ToString();
                    text.fontStyle = FontStyles.Bold;
                }
                else {
                    text.text = "";
                }

                cells[y_, x_] = cell;


                // The closure captures this loop's cell. Clicking a non-clue cell highlights it
                // and unhighlights the previous selection; clicking the current selection toggles
                // it twice, so it stays highlighted.
                instantiatedObj.GetComponent<Button>().onClick.AddListener(() => {
                    if(cell.isSetAtStart==false){
                        cell.OnMouseUp();
                        if (selectedCell != null)
                        {
                            selectedCell.OnMouseUp();
                        }
                        
                        selectedCell = cell;
                        

                        
                    }

                    return;
                });
            }
        }

        // create outer grid
        for (int y_ = 0; y_ < 10; y_ ++ ){
            
            float x = xStart + ((markerSize*9) / 2) - (markerSize /2 );
            // Horizontal lines sit between rows, centered at x = 0: y_ = 0 gives y = 720, the top
            // edge, and y_ = 9 gives -720, the bottom edge.
            float y = yStart - ((y_-1) * markerSize) - (markerSize / 2);

            GameObject instantiatedObj = Instantiate(gridlinePrefab, new Vector3(0, 0, 0), Quaternion.AngleAxis(90,new Vector3(0,0,1)), cellWrapper.transform);
            instantiatedObj.transform.localPosition = new Vector3(x, y, 0);


            if(y_==0 || y_%3==0)
            {
                instantiatedObj.transform.localScale = new Vector3(2f ,1f,1f);
            }
        }

        for (int x_ = 0; x_ < 10; x_++)
        {

            // Vertical lines run from x = -720 for x_ = 0 to 720 for x_ = 9, centered at y = 0.
            float x = xStart + (x_ * markerSize) - (markerSize / 2);
            float y = yStart - ((markerSize * 9) / 2) + (markerSize / 2);

            GameObject instantiatedObj = Instantiate(gridlinePrefab, new Vector3(0, 0, 0), Quaternion.identity, cellWrapper.transform);

            instantiatedObj.transform.localPosition = new Vector3(x,y, 0);

            if (x_ == 0 || x_ % 3 == 0)
            {
                instantiatedObj.transform.localScale = new Vector3(2f, 1f, 1f);
            }

        }
    }

    // Update is called once per frame
    void Update () {
        
        float buttonSize = buttonPanel.GetComponent<RectTransform>().rect.height;
        float scaleBy = 1;
        // Scales to whichever side limits after the button panel's height is removed; dividing by
        // ten cells leaves a margin around the nine-cell board. With height 1000 and panel 200,
        // scale is 800 / 1600 = 0.5.
        if(GetComponent<RectTransform>().rect.width > (GetComponent<RectTransform>().rect.height - buttonSize)){
            // landscape
            scaleBy = ((GetComponent<RectTransform>().rect.height - buttonSize) / (markerSize * 10));
            cellWrapper.transform.localScale = new Vector3(scaleBy, scaleBy, scaleBy);
            
        } else {
            // portrait
            scaleBy = (GetComponent<RectTransform>().rect.width) / (markerSize * 10);
            cellWrapper.transform.localScale = new Vector3(scaleBy, scaleBy, scaleBy);
        }

    

	}

    public void updateSelectedCell(int value){
        if (selectedCell == null)
        {
            return;
        }
        
        bool isError = false;
        // Clearing with 0 is never an error; other digits are compared with the solution digit for
        // the cell's row and column.
        if(value == 0){
            isError = false;
        } else if(value != sudokuSolution[(selectedCell.row * 9)+selectedCell.column]-48){
            isError = true;
        } else {
            isError = false;
        }

        selectedCell.updateValue(value,isError);
        checkIfSolved();
    }

    public void hintSelectedCell(){
        if (selectedCell == null)
        {
            return;
        }
        // The hint is the solution digit itself, so it always passes the check in checkIfSolved.
        selectedCell.hintValue(sudokuSolution[(selectedCell.row * 9) + selectedCell.column] - 48);
        checkIfSolved();
    }

    public void checkIfSolved(){
        string lastState = "";
        int countSet = 0;
        int countError = 0;
        // Clue cells count too, since they start with hasValue set. Wrong or empty cells are saved
        // as '0', so a continued game restores only correct digits, which then load as clues.
        for (int x_ = 0; x_ < 9; x_ ++ ){
            for (int y_ = 0; y_ < 9; y_++){
                if(cells[y_,x_].hasValue){
                    countSet++;
                    if (cells[y_, x_].value != sudokuSolution[(x_ * 9) + y_] - 48)
                    {
                        countError ++;
                        lastState += "0";
                    } else {
                        lastState += cells[y_, x_].value;
                    }
                } else {
                    lastState += "0";
                }

            }
        }
        PlayerPrefs.SetString("lastGame", lastState + ";" + sudokuSolution);
        PlayerPrefs.Save();
        Debug.Log("checking " + countSet + " errors " + countError);
        // Winning needs all 81 cells filled with their solution digits; the save is removed so the
        // menu stops offering continue.
        if(countSet >= 81 && countError == 0){
            Debug.Log("Winner");
            if(PlayerPrefs.HasKey("lastGame")==true){
                PlayerPrefs.DeleteKey("lastGame");
                PlayerPrefs.Save();
            }
            SceneManager.LoadScene("WinScreen");
        }

    }


    public void goToMenu(){
        SceneManager.LoadScene("Menu");
    }
}
