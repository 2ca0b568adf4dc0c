using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEditor;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job through the scene and the engine loop, played on Map1 after the loading bars.
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own controller, and Play
    /// resets the shared time and play state.
    /// </summary>
    readonly TextController game = Program.Scene();

    public GameTests() {
        Engine.Play(game);
        Engine.Wait(3);
    }

    string[] View => Regex.Replace(game.textField.text, "</?color[^>]*>", "").TrimEnd('\n').Split('\n');

    /// <summary>
    /// One ArrayItem fills every cell of its block, so Distinct leaves each figure once; null cells
    /// and single-key cells are dropped.
    /// </summary>
    List<ArrayItem> Figures() =>
        game.array.Cast<ArrayItem>().Where(i => i != null && !MapParser.singleKeys.Contains(i.key)).Distinct().ToList();

    /// <summary>
    /// Single throws unless exactly one figure's full name matches the wanted field.
    /// </summary>
    ArrayItem Wanted() => Figures().Single(f => f.GetFull() == game.wantedField.text);

    // Pans until the map cell is in the view, then clicks the pixel that the click code maps to it.
    void Click(int x, int y) {
        while (x >= game.xmin + 36) Engine.Frame(KeyCode.D);
        while (y >= game.ymin + 36) Engine.Frame(KeyCode.S);
        while (x < game.xmin) Engine.Frame(KeyCode.A);
        while (y < game.ymin) Engine.Frame(KeyCode.W);
        // The game area spans 610 by 515 pixels over 36 cells, the 0.5 aims at the cell's centre,
        // and y is flipped because screen y grows upward: the view's top-left cell is clicked at
        // about (353.5, 542.8).
        Input.mousePosition = new Vector3(345 + (x - game.xmin + 0.5f) * 610 / 36, 550 - (y - game.ymin + 0.5f) * 515 / 36, 0);
        Engine.Frame(KeyCode.Mouse0);
    }

    /// <summary>
    /// Offsets 3 and 5 pick the middle cell of a figure 7 wide and 11 high.
    /// </summary>
    void Click(ArrayItem figure) => Click(figure.xmin + 3, figure.ymin + 5);

    [Fact]
    public void StartShowsTheMapTheWantedFigureBoxesLivesAndBestTime() {
        var view = View;
        Assert.Equal(36, view.Length);
        Assert.All(view, row => Assert.Equal(36, row.Length));
        Assert.Equal(new string(' ', 36), view[0]);
        Assert.Equal('&', view[15][10]);
        // The map array is indexed [y, x]; this figure is drawn at view rows 2 to 12, columns 2 to
        // 8.
        var figure = game.array[2, 2];
        for (int y = 0; y < 11; y++)
            Assert.Equal(string.Concat(Enumerable.Range(0, 7).Select(x => figure.array[y, x])), view[2 + y].Substring(2, 7));
        Assert.Equal("[ ] [ ] [ ] [ ]", game.counterField.text);
        Assert.Equal("[X] [X] [X] [X]", game.counterLivesField.text);
        Assert.NotNull(Wanted());
        Assert.Matches(@"^\d\d:\d\d$", game.highscoreField.text);
    }

    [Fact]
    public void PanMovesTheViewOneCellAndStopsAtTheEdge() {
        var before = View;
        Engine.Frame(KeyCode.A);
        // The view starts at the left edge, so A changes nothing.
        Assert.Equal(before, View);
        Engine.Frame(KeyCode.D);
        Assert.Equal(before[2].Substring(1), View[2].Substring(0, 35));
        Engine.Frame(KeyCode.S);
        // After D and then S, the view sits one cell right and one down, so old row 3 from column
        // 1 is the new row 2.
        Assert.Equal(before[3].Substring(1), View[2].Substring(0, 35));
    }

    [Fact]
    public void ClickMarksTheWantedTakesALifeForAnotherFigureAndNeitherForGround() {
        Click(0, 1);
        Assert.Equal("[ ] [ ] [ ] [ ]", game.counterField.text);
        Assert.Equal("[X] [X] [X] [X]", game.counterLivesField.text);
        var wanted = Wanted();
        // Any cell of the block counts; ymin + 10 is the figure's bottom row.
        Click(wanted.xmin, wanted.ymin + 10);
        Assert.Equal("[X] [ ] [ ] [ ]", game.counterField.text);
        Assert.Equal(wanted.GetFull(), game.selectedField.text);
        Assert.Equal(wanted.name + "\n\"" + wanted.title + "\"\n" + wanted.middleName + " " + wanted.surname, game.targetInfoName.text);
        Assert.Equal(wanted.occupation, game.targetInfoJob.text);
        Engine.Wait(3);
        Click(Figures().First(f => f != Wanted()));
        Assert.Equal("[X] [ ] [ ] [ ]", game.counterField.text);
        Assert.Equal("[X] [X] [X] [ ]", game.counterLivesField.text);
    }

    [Fact]
    public void FindingAllFourWinsAndKeepsTheTimeAsBest() {
        for (int i = 0; i < 4; i++) {
            Click(Wanted());
            Engine.Wait(3);
        }
        Assert.Contains("YOU WIN", game.winText.text);
        var time = game.timerText.text;
        Engine.Frame(KeyCode.R);
        Assert.Equal("", game.winText.text);
        Assert.Equal(time, game.highscoreField.text);
    }

    [Fact]
    public void FourWrongFiguresLose() {
        // Take(4) clicks four different wrong figures, one life each.
        foreach (var figure in Figures().Where(f => f != Wanted()).Take(4))
            Click(figure);
        Engine.Wait(0.5f);
        Assert.Contains("YOU LOSE", game.winText.text);
        Assert.Equal("[ ] [ ] [ ] [ ]", game.counterLivesField.text);
    }

    [Fact]
    public void RaveColoursTheLabelsAndPlaysItsThemeUntilPressedAgain() {
        // AudioSource.Play writes to standard output, so output is captured here to see which
        // clips played.
        var stdout = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        var label = game.raveFields[0];
        var original = label.text;
        Engine.Frame(KeyCode.P);
        Engine.Wait(0.5f);
        Assert.Matches("^<color=#[0-9A-F]{6}>" + Regex.Escape(original) + "</color>$", label.text);
        Engine.Frame(KeyCode.P);
        Assert.Equal(original, label.text);
        Console.SetOut(stdout);
        // Clips print their field names, so the rave theme must play before the main theme
        // returns.
        Assert.Matches("play RaveTheme\n(.*\n)*play MainTheme\n", output.ToString());
    }

    [Fact]
    public void QuitEndsPlay() {
        Engine.Frame(KeyCode.Q);
        Assert.False(EditorApplication.isPlaying);
    }
}

// The rules that the jobs rest on.
public class RuleTests
{
    static ArrayItem[,] Parse(params string[] rows) {
        // The first argument is the newline that joins the rest, e.g. ("\n", "ab", "cd") writes
        // "ab\ncd"; the map is then parsed by its name without .txt.
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "RuleTest.txt"), string.Join(rows[0], rows.Skip(1)));
        return MapParser.ParseMap("RuleTest");
    }

    /// <summary>
    /// Every cell of the block must be the very object at its top-left, which must record that
    /// corner as xmin and ymin; the array is indexed [row, column].
    /// </summary>
    static void AssertFigure(ArrayItem[,] items, int x, int y, int width, int height) {
        for (int row = y; row < y + height; row++)
            for (int column = x; column < x + width; column++)
                Assert.Same(items[y, x], items[row, column]);
        Assert.Equal((x, y), (items[y, x].xmin, items[y, x].ymin));
    }

    [Fact]
    public void ParseMapMakesEachLetterBlockOneFigureAtItsTopLeftWithCrlfOrLf() {
        foreach (var newline in new[] { "\r\n", "\n" }) {
            var items = Parse(newline, "0aabb", "&aabb", "0cc00", "0cc00");
            Assert.Equal((4, 5), (items.GetLength(0), items.GetLength(1)));
            AssertFigure(items, 1, 0, 2, 2);
            AssertFigure(items, 3, 0, 2, 2);
            AssertFigure(items, 1, 2, 2, 2);
            Assert.NotSame(items[1, 1], items[0, 3]);
            Assert.NotSame(items[1, 1], items[2, 1]);
            Assert.Equal(("0", "&", "0"), (items[0, 0].key, items[1, 0].key, items[2, 0].key));
            // Neighbouring single-key cells stay separate items, unlike letter blocks.
            Assert.NotSame(items[2, 3], items[2, 4]);
            Assert.NotSame(items[2, 3], items[3, 3]);
        }
    }

    [Fact]
    public void ArrayItemMakesUniqueSevenByElevenFiguresAndNoUnknownCells() {
        ArrayItem.SetupGenerated();
        var men = Enumerable.Range(0, 50).Select(i => ArrayItem.GenerateMan(i.ToString())).ToList();
        foreach (var man in men) {
            Assert.Equal((7, 11), (man.rowLen, man.columnLen));
            Assert.All(new[] { man.name, man.middleName, man.surname, man.title, man.occupation }, Assert.NotNull);
        }
        // All 50 figures differ in at least one of the five names.
        Assert.Equal(50, men.Select(m => (m.name, m.middleName, m.surname, m.title, m.occupation)).Distinct().Count());
        Assert.Null(ArrayItem.Create("x"));
    }
}
