/*
 * Plays the game through Host.command as a player would and checks the text screen and the saved
 * prefs. The constructor gives every test an empty prefs file and a freshly loaded menu, and play
 * runs a list of commands and returns only the last screen. Cells are named by index 0 to 80 in
 * row order: cell turns an index into a command, and shown and givens read cells back out of the
 * screen text. Most tests use the first easy puzzle and its solution, while the last test checks
 * every puzzle in the data files.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Each test starts on the menu with its own prefs file; one class, so they run one at a time.
public class JobTests {
    public JobTests() {
        // A new GUID names a file that doesn't exist yet, so each test's prefs start empty and its
        // saves reach no other test.
        PlayerPrefs.use(Path.GetTempPath() + Guid.NewGuid());
        // Registering again restores portrait size after the scale test has switched the builders
        // to landscape.
        Host.registerScenes(1080, 1920);
        SceneManager.LoadScene("Menu");
        SceneManager.frame();
    }

    private static string play(params string[] commands) {
        // ToArray runs every command in order before Last picks the final screen.
        return commands.Select(Host.command).ToArray().Last();
    }

    private static string[] puzzles(string difficulty) {
        // Each line holds a puzzle and its solution, separated by ';'.
        return Host.data(difficulty).text.Split('\n');
    }

    // the easy game's first puzzle and solution, and its empty cells
    private static readonly string[] first = puzzles("easy")[0].Split(';');
    /// <summary>
    /// The blank cells are those holding '0', in row order.
    /// </summary>
    private static readonly int[] empty = Enumerable.Range(0, 81).Where(i => first[0][i] == '0').ToArray();

    private static string cell(int index) {
        // For example, index 40 gives "cell 4 4".
        return "cell " + index / 9 + " " + index % 9;
    }

    // a cell as the screen shows it, such as " 5* " for a given or "[4r]" for a selected red 4
    private static string shown(int index) {
        // Each cell takes four characters and a "|" follows every third, so column c starts at c*4
        // + c/3; column 4, for example, starts at 17.
        return Host.screen().Split('\n')[1 + index / 9].Substring(index % 9 * 4 + index % 9 / 3, 4);
    }

    // the board as the data writes it: the bold givens, 0 for a blank cell
    private static string givens() {
        // cell[1] is the digit or ".", and cell[2] its marker; a digit that isn't bold becomes
        // '?', so it can't match the data.
        return string.Concat(Enumerable.Range(0, 81).Select(shown).Select(cell => cell[2] == '*' ? cell[1] : cell[1] == '.' ? '0' : '?'));
    }

    private static string saved(int index) {
        return PlayerPrefs.GetString("lastGame").Substring(index, 1);
    }

    [Fact]
    public void continueIsClickableOnlyWithASavedGame() {
        Assert.Contains("scene Menu\nContinue is not clickable", play("click Continue"));
        // Even entering 0 into a blank cell saves a game.
        Assert.Contains("Continue is clickable", play("click Easy", cell(empty[0]), "click 0", "click Menu"));
    }

    [Theory]
    [InlineData("Easy")]
    [InlineData("Normal")]
    [InlineData("Hard")]
    public void newGameBuildsTheBoardOfItsDifficulty(string difficulty) {
        play("click " + difficulty);
        Assert.Equal(puzzles(difficulty.ToLower())[0].Split(';')[0], givens());
        MeshRenderer[] lines = SceneManager.root.GetComponentsInChildren<MeshRenderer>().ToArray();
        Assert.Equal(20, lines.Length);
        Assert.Equal(8, lines.Count(line => line.gameObject.transform.localScale.x == 2));
    }

    [Fact]
    public void newGamesTakeThePuzzlesInTurnPerDifficulty() {
        string[] easy = puzzles("easy");
        // The bound includes easy.Length, so the last pass wraps to puzzle 0: with three puzzles
        // the games take 0, 1, 2, then 0.
        for (int game = 0; game <= easy.Length; game++) {
            play("click Menu", "click Easy");
            Assert.Equal(easy[game % easy.Length].Split(';')[0], givens());
        }
        play("click Menu", "click Normal");
        Assert.Equal(puzzles("normal")[0].Split(';')[0], givens());
    }

    [Fact]
    public void continueRebuildsTheSavedGame() {
        play("click Easy", cell(empty[0]), "click " + first[1][empty[0]], cell(empty[1]), "click 0", "click Menu", "click Continue");
        // After Continue the right answer shows as a bold given, while the cell set to 0 stays
        // blank.
        Assert.Equal(first[0].Remove(empty[0], 1).Insert(empty[0], first[1].Substring(empty[0], 1)), givens());
    }

    [Fact]
    public void clickingAnEmptyCellSelectsItInsteadOfTheOneBefore() {
        play("click Easy", cell(empty[0]));
        Assert.StartsWith("[", shown(empty[0]));
        // Every character before the first nonzero digit is '0', so IndexOf finds that digit's own
        // position.
        int given = first[0].IndexOf(first[0].First(digit => digit != '0'));
        play(cell(empty[1]), cell(given));
        Assert.Equal(" .  ", shown(empty[0]));
        Assert.StartsWith(" ", shown(given));
        Assert.StartsWith("[", shown(empty[1]));
    }

    [Fact]
    public void numbersShowBlueWhenRightRedWhenWrongAndAreSaved() {
        // right % 9 + '1' never equals right: '1' (code 49) gives '5', and '9' (code 57) gives
        // '4'.
        char right = first[1][empty[0]], wrong = (char)(right % 9 + '1');
        // With no cell selected, a number changes nothing and saves nothing.
        play("click Easy", "click " + right);
        Assert.False(PlayerPrefs.HasKey("lastGame"));
        play(cell(empty[0]), "click " + wrong);
        Assert.Equal("[" + wrong + "r]", shown(empty[0]));
        Assert.Equal("0", saved(empty[0]));
        play("click " + right);
        Assert.Equal("[" + right + "b]", shown(empty[0]));
        Assert.Equal(right.ToString(), saved(empty[0]));
        play("click 0");
        Assert.StartsWith("[.", shown(empty[0]));
        Assert.Equal("0", saved(empty[0]));
    }

    [Fact]
    public void hintFillsTheSolutionInGreenForGood() {
        char right = first[1][empty[0]];
        play("click Easy", "click Hint");
        Assert.False(PlayerPrefs.HasKey("lastGame"));
        // A wrong number after Hint leaves the green solution in place.
        play(cell(empty[0]), "click Hint", "click " + (char)(right % 9 + '1'));
        Assert.Equal("[" + right + "g]", shown(empty[0]));
    }

    [Fact]
    public void solvingEveryCellWinsAndForgetsTheGame() {
        play("click Easy");
        // Only the screen after the last command is checked.
        Assert.Contains("scene WinScreen", play(empty.SelectMany(i => new[] { cell(i), "click " + first[1][i] }).ToArray()));
        Assert.False(PlayerPrefs.HasKey("lastGame"));
    }

    [Fact]
    public void clickOnTheWinScreenGoesToTheMenu() {
        SceneManager.LoadScene("WinScreen");
        Assert.Contains("scene Menu", play("click WinImage"));
    }

    [Fact]
    public void menuButtonInAGameGoesToTheMenu() {
        Assert.Contains("scene Menu", play("click Hard", "click Menu"));
    }

    [Fact]
    public void logoOpensTheStudioPage() {
        // The stub's OpenURL writes to Console.Out, so output is captured there and the console is
        // restored afterwards.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        play("click Logo");
        Console.SetOut(console);
        Assert.Contains("https://studio.example", output.ToString());
    }

    [Fact]
    public void boardScalesByHeightInLandscapeAndByWidthInPortrait() {
        Assert.Contains("scale 0.675", play("click Easy"));
        // The new builders apply from the next load, which is why the game is left through Menu
        // first.
        Host.registerScenes(1920, 1080);
        Assert.Contains("scale 0.475", play("click Menu", "click Easy"));
    }

    [Fact]
    public void everyPuzzleHasAValidSolutionThatKeepsItsGivens() {
        foreach (string[] pair in new[] { "easy", "normal", "hard" }.SelectMany(puzzles).Select(line => line.Split(';'))) {
            Assert.Equal(81, pair[0].Length);
            // Each given must be 0 or the solution's digit at the same place.
            Assert.All(Enumerable.Range(0, 81), i => Assert.Contains(pair[0][i], "0" + pair[1][i]));
            // The three groups are row i/9, column i%9 and box i/27*3 + i%9/3; index 40 lies in
            // row 4, column 4 and box 4.
            foreach (Func<int, int> group in new Func<int, int>[] { i => i / 9, i => i % 9, i => i / 27 * 3 + i % 9 / 3 }) {
                for (int n = 0; n < 9; n++) {
                    // Sorted, each group's nine solution digits must read 1 to 9.
                    Assert.Equal("123456789", string.Concat(Enumerable.Range(0, 81).Where(i => group(i) == n).Select(i => pair[1][i]).OrderBy(digit => digit)));
                }
            }
        }
    }
}
