// The example host, doing the engine's part for the scripts in src/: the scenes "Menu", "Game" and "WinScreen"
// built in code as the scene files would be, frames, typed commands as the player's clicks, the screen as text.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host {
    public static void Main(string[] args) {
        // the window's width and height, portrait by default
        registerScenes(args.Length == 2 ? float.Parse(args[0]) : 1080, args.Length == 2 ? float.Parse(args[1]) : 1920);
        // Loading builds the menu's object tree, and the frame then runs each script's Start so
        // the first screen shows the menu's starting state.
        SceneManager.LoadScene("Menu");
        SceneManager.frame();
        Console.WriteLine(screen());
        // Reads until the end of input and answers each line with what command returns, either an
        // "unknown" line or the new screen.
        for (string line; (line = Console.ReadLine()) != null;) {
            Console.WriteLine(command(line));
        }
    }

    public static void registerScenes(float width, float height) {
        // Each scene is a builder that runs anew on every LoadScene and captures width and height,
        // so a later call to registerScenes replaces the builders for every later load.
        SceneManager.scenes["Menu"] = () => {
            GameObject menu = new GameObject("Menu", typeof(MenuAction));
            MenuAction action = menu.GetComponent<MenuAction>();
            foreach (string game in new[] { "Easy", "Normal", "Hard" }) {
                // The foreach variable is fresh on each pass, so each button passes its own
                // lowered name, such as "normal" for Normal.
                button(menu, game, () => action.setGameAndRun(game.ToLower()));
            }
            // button returns the Continue button's Button, which is also stored in MenuAction's
            // private field continueButton.
            serialize(action, "continueButton", button(menu, "Continue", () => action.setGameAndRun("continue")));
            child(menu, "Logo", typeof(MenuLogo));
            return menu;
        };
        SceneManager.scenes["Game"] = () => {
            // The prefab is never parented into the window's tree, so frame, find and screen don't
            // reach it; its image is transparent, and screen brackets a cell only when the alpha
            // is above 0.
            GameObject cellPrefab = new GameObject("Cell", typeof(Image), typeof(Button), typeof(Cell));
            cellPrefab.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            child(cellPrefab, "Text", typeof(TextMeshProUGUI));
            GameObject window = new GameObject("Game", typeof(Controls));
            window.transform.rect = new Rect { width = width, height = height };
            GameObject board = child(window, "Board");
            GameObject buttonPanel = child(window, "ButtonPanel");
            buttonPanel.transform.rect.height = 320;
            Controls controls = window.GetComponent<Controls>();
            for (int n = 0; n <= 9; n++) {
                // The copy is needed because the loop's n is one variable, so closures over it
                // would all see 10 once the loop ends.
                int value = n;
                button(buttonPanel, n.ToString(), () => controls.updateSelectedCell(value));
            }
            button(buttonPanel, "Hint", controls.hintSelectedCell);
            button(buttonPanel, "Menu", controls.goToMenu);
            // Names and values alternate, and each name must match a non-public instance field of
            // Controls.
            serialize(controls, "board", board, "cellPrefab", cellPrefab, "cellWrapper", child(board, "CellWrapper"),
                "gridlinePrefab", new GameObject("Gridline", typeof(MeshRenderer)), "buttonPanel", buttonPanel,
                "sudokuDataEasy", data("easy"), "sudokuDataNormal", data("normal"), "sudokuDataHard", data("hard"));
            return window;
        };
        SceneManager.scenes["WinScreen"] = () => {
            GameObject win = new GameObject("WinScreen");
            child(win, "WinImage", typeof(WinImage));
            return win;
        };
    }

    private static GameObject child(GameObject parent, string name, params Type[] types) {
        GameObject made = new GameObject(name, types);
        made.transform.SetParent(parent.transform);
        return made;
    }

    private static Button button(GameObject parent, string name, Action onClick) {
        Button made = child(parent, name, typeof(Button)).GetComponent<Button>();
        made.onClick.AddListener(onClick);
        return made;
    }

    // fills a script's [SerializeField] fields by name, as the engine's scene loader does
    private static void serialize(MonoBehaviour script, params object[] fields) {
        // Pairs are read two at a time; a name with no such field makes GetField return null and
        // SetValue throw, and an odd count runs past the end of the array.
        for (int i = 0; i < fields.Length; i += 2) {
            script.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, fields[i + 1]);
        }
    }

    public static TextAsset data(string name) {
        // The path is resolved against the output directory, so the data files must sit beside the
        // build; tests split the text on newlines, one puzzle per line.
        return new TextAsset { text = File.ReadAllText(AppContext.BaseDirectory + "src/Assets/Data/" + name + ".txt") };
    }

    private static GameObject find(string name) {
        // The search runs depth first from the root, with the root included, and takes the first
        // match by name or null; in the Menu scene "Menu" names the root itself.
        return SceneManager.root.GetComponentsInChildren<Transform>().Select(found => found.gameObject).FirstOrDefault(found => found.name == name);
    }

    // "click NAME" or "cell ROW COL": the click, a frame, then the screen
    public static string command(string line) {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A cell is matched by comparing "row column" strings, so "cell 3 4" finds row 3, column
        // 4; any other form gives null.
        GameObject target = words.Length == 2 && words[0] == "click" ? find(words[1])
            : words.Length == 3 && words[0] == "cell" ? SceneManager.root.GetComponentsInChildren<Cell>().FirstOrDefault(cell => cell.row + " " + cell.column == words[1] + " " + words[2])?.gameObject
            : null;
        if (target == null) {
            return "unknown: " + line;
        }
        // Every click handler on the target gets the click, and a stub Button that isn't
        // interactable ignores it.
        foreach (IPointerClickHandler handler in target.components.OfType<IPointerClickHandler>()) {
            handler.OnPointerClick(new PointerEventData());
        }
        // The frame runs Start on anything the click created, such as a newly loaded scene, and
        // then each Update, before the screen is read.
        SceneManager.frame();
        return screen();
    }

    public static string screen() {
        string name = SceneManager.root.name, text = "scene " + name + "\n";
        if (name == "Menu") {
            text += "Continue is " + (find("Continue").GetComponent<Button>().interactable ? "" : "not ") + "clickable\n";
        }
        foreach (Cell cell in SceneManager.root.GetComponentsInChildren<Cell>()) {
            TextMeshProUGUI number = cell.GetComponentInChildren<TextMeshProUGUI>();
            // Each cell gives two characters: its digit or ".", then "*" for bold, otherwise b, r
            // or g by which colour channel is exactly 1, tried in that order; the default black
            // text gives a space.
            string shown = (number.text == "" ? "." : number.text) + (number.fontStyle == FontStyles.Bold ? "*" : number.color.b == 1 ? "b" : number.color.r == 1 ? "r" : number.color.g == 1 ? "g" : " ");
            // Brackets mark a visible image, so each cell takes four characters, with "|" after
            // columns 2 and 5 and a line break after column 8; rows follow the cells' order in the
            // tree.
            text += (cell.GetComponent<Image>().color.a > 0 ? "[" + shown + "]" : " " + shown + " ") + (cell.column == 8 ? "\n" : cell.column % 3 == 2 ? "|" : "");
        }
        if (name == "Game") {
            // Only the x scale is shown, to three decimals, for example "scale 0.675".
            text += "scale " + find("CellWrapper").transform.localScale.x.ToString("0.000") + "\n";
        }
        return text;
    }
}
