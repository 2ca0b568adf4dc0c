/*
 * Builds character-grid art for map objects and maps map cells to cells of that art. Fixed
 * one-cell items come from VariantItemDict through Create and SetArray. GenerateMan draws one
 * entry from each of five part dictionaries, stacks their grids into a figure, and copies the part
 * keys into the figure's five name fields. It records each figure in the static Generated list, so
 * later draws avoid reusing the same five names. SetupGenerated empties that list; until it runs,
 * earlier figures stay in it and still count as taken. Get uses xmin and ymin, which callers set
 * after creation, to turn map coordinates into grid indices.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class ArrayItem
{
    /// <summary>
    /// Width of the grid, its second dimension; Get and GetFull use it as the x range.
    /// </summary>
    public int rowLen {
        get {
            return array.GetLength(1);
        }
    }
    /// <summary>
    /// Height of the grid, its first dimension, so a grid indexed [y, x] has columnLen rows.
    /// </summary>
    public int columnLen {
        get {
            return array.GetLength(0);
        }
    }
    /// <summary>
    /// A new item starts with this 5-by-5 grid until SetArray or GenerateMan replaces it with a
    /// reference to another array.
    /// </summary>
    public string[,] array = {
        {"M","M","M","M","M"},
        {"|","o"," ","o","|"},
        {"|","_","-","_","|"},
        {" ","_","|","_"," "},
        {"|"," ","|"," ","|"}
    };

    /// <summary>
    /// For figures this holds the map character that produced them; for fixed items it holds the
    /// VariantItemDict key.
    /// </summary>
    public string key;
    public int xmin;
    public int xmax;
    public int ymin;
    public int ymax;
    /// <summary>
    /// Only GenerateMan sets name through occupation, each from the key of a drawn part; items made
    /// by Create leave them null.
    /// </summary>
    public string name;
    public string middleName;
    public string surname;
    public string title;
    public string occupation;

    /// <summary>
    /// Fixed art by key. "&amp;" and "0" each hold a single color-tagged cell, and MapParser sends
    /// only those two keys here; the other entries are 10 or 11 rows tall.
    /// </summary>
    public static Dictionary<string, string[,]> VariantItemDict = new Dictionary<string, string[,]>(){
        {"&", new string[,] {
                    {"<color=#FF0000>&</color>"},
                } },
        {"0", new string[,] {
                    {"<color=#505050> </color>"},
                } },
        {"1", new string[,] {
                    {"M","M","M","M","M"},
                    {"|","o"," ","o","|"},
                    {"|","_","-","_","|"},
                    {" ","_","|","_"," "},
                    {"|"," ","|"," ","|"},
                    {"m"," ","|"," ","m"},
                    {" ","_","|","_"," "},
                    {" ","|"," ","|"," "},
                    {" ","|"," ","|"," "},
                    {" ","d"," ","d"," "}
                } },
        {"2", new string[,] {
                    {"M","M","M","M","M"},
                    {"|","o"," ","o","|"},
                    {"|","_","w","_","|"},
                    {" ","_","|","_"," "},
                    {"|"," ","|"," ","|"},
                    {"m"," ","|"," ","m"},
                    {" ","_","|","_"," "},
                    {" ","|"," ","|"," "},
                    {" ","|"," ","|"," "},
                    {" ","d"," ","d"," "}
                } },
        {"3", new string[,] {
                    {"_","_","_","_"," "},
                    {"|","o"," ","o","|"},
                    {"|","_","\"","_","|"},
                    {" ","_","|","_"," "},
                    {"|"," ","|"," ","|"},
                    {"m"," ","|"," ","m"},
                    {" ","_","|","_"," "},
                    {" ","|"," ","|"," "},
                    {" ","|"," ","|"," "},
                    {" ","d"," ","d"," "}
                } },
        {"4", new string[,] {
                    {" "," "," ","?"," "," "," "},
                    {" ","_","_","_","_"," "," "},
                    {"?","|","o"," ","o","|","?"},
                    {" ","|","_",">","_","|"," "},
                    {" "," ","_","|","_"," "," "},
                    {" ","|"," ","|"," ","L","c"},
                    {" ","n"," ","|"," "," "," "},
                    {" "," ","_","|","_"," "," "},
                    {" "," ","|"," ","|"," "," "},
                    {" "," ","|"," ","|"," "," "},
                    {" "," ","d"," ","d"," "," "}
                } },
    };
    
    /// <summary>
    /// Every figure GenerateMan has returned, in creation order; it is static, so all callers share
    /// it until SetupGenerated replaces it.
    /// </summary>
    public static List<ArrayItem> Generated = new List<ArrayItem>();
    /// <summary>
    /// Every entry in the five part dictionaries is 7 cells wide, and GenerateMan relies on this
    /// when it copies each part across the hair's width. Heights are 2 rows for hair, 1 for eyes
    /// and jaws, 3 for torsos and 4 for legs.
    /// </summary>
    public static Dictionary<string, string[,]> Hairs = new Dictionary<string, string[,]>(){
        {"Bob", new string[,] {
                {" "," "," "," "," "," "," "},
                {" ","M","M","M","M","M"," "},
                 } },
        {"Roger", new string[,] {
                {" "," "," "," "," "," "," "},
                {" ","_","_","_","_","_"," "},
                 } },
        {"Roger-Brown", new string[,] {
                {" "," "," ","?"," "," "," "},
                {" ","_","_","_","_","_"," "},
                 } },
        {"Marge", new string[,] {
                {" ","m","m","m","m","m"," "},
                {" ","w","w","w","w","w"," "},
                 } },
        {"Tony", new string[,] {
                {" ","A","A","A","A"," "," "},
                {" ","=","=","=","=","=","="},
                 } },
        {"Bowler", new string[,] {
                {" ","A","A","A","A","A"," "},
                {"=","=","=","=","=","=","="},
                 } }
    };
    public static Dictionary<string, string[,]> Eyes = new Dictionary<string, string[,]>(){
        { "Ross", new string[,] {
                { " ", "|", "o", " ", "o", "|", " "}
        } },
        { "Walter", new string[,] {
                { "?", "|", "o", " ", "o", "|", "?"}
        } },
        { "Senku", new string[,] {
                { " ", "|", "*", " ", "*", "|", " "}
        } },
        { "Leia", new string[,] {
                { "@", "|", "^", " ", "^", "|", "@"}
        } },
        { "Haug", new string[,] {
                { " ", "|", ".", " ", ".", "|", " "}
        } }
    };
    public static Dictionary<string, string[,]> Jaws = new Dictionary<string, string[,]>(){
        { "The Schemer", new string[,] {
                { " ", "|", "_", "w", "_", "|", " "}
        } },
        { "The Nosy", new string[,] {
                { "?", "|", "_", ">", "_", "|", "?"}
        } },
        { "The Happy", new string[,] {
                { " ", "|", "_", "u", "_", "|", " "}
        } },
        { "The Meh", new string[,] {
                { " ", "|", "_", "-", "_", "|", " "}
        } },
        { "The Woke", new string[,] {
                { " ", "|", "_", "o", "_", "|", " "}
        } }
    };
    public static Dictionary<string, string[,]> Torsos = new Dictionary<string, string[,]>(){
        { "Rogerson", new string[,] {
                { " "," ","_","|","_"," "," "},
                { " ","|"," ","|"," ","|"," "},
                { " ","m"," ","|"," ","m"," "}
        } },
        { "Smith", new string[,] {
                { " "," ","_","|","_"," "," "},
                { " ","|"," ","|"," ","L","c"},
                { " ","m"," ","|"," "," "," "}
        } },
        { "Thorsdottir", new string[,] {
                { " "," ","_","|","_"," "," "},
                { " ","|"," ","|"," ","|"," "},
                { " ","n"," ","|"," ","n"," "}
        } },
        { "Sandstorm", new string[,] {
                { " ","_","_","|","_","_","c"},
                { " ","n"," ","|"," "," "," "},
                { " "," "," ","|"," "," "," "}
        } },
        { "Psy", new string[,] {
                { " "," ","_","|","_"," "," "},
                { " ","|","_","|","_","|"," "},
                { " "," "," ","|"," "," "," "}
        } },
    };
    public static Dictionary<string, string[,]> Legs = new Dictionary<string, string[,]>(){
        { "Lumberjack", new string[,] {
                { " "," ","_","|","_"," "," "},
                { " ","|"," "," "," ","|"," "},
                { " ","|"," "," "," ","|"," "},
                { " ","d"," "," "," ","d"," "}
        } },
        { "Graphic Designer", new string[,] {
                { " "," ","_","|","_"," "," "},
                { " ","|"," "," "," ","|"," "},
                { " ","|"," "," "," ","|"," "},
                { " ","q"," "," "," ","q"," "}
        } },
        { "Game Developer", new string[,] {
                { " "," ","_","|","_"," "," "},
                { " ","|"," "," "," ","|"," "},
                { "|"," "," "," "," "," ","|"},
                { "o"," "," "," "," "," ","o" }
        } },
        { "Hikikomori", new string[,] {
                { " "," ","_","|","_"," "," "},
                { " ","|"," "," "," ","|"," "},
                { "L","|"," "," "," ","|"," "},
                { " "," "," "," "," ","d"," "}
        } },
        { "Dwarf", new string[,] {
                { " "," ","_","|","_"," "," "},
                { " "," ","d"," ","d"," "," "},
                { " "," "," "," "," "," "," "},
                { " "," "," "," "," "," "," "}
        } },
        { "Daydreamer", new string[,] {
                { " "," ","_","|","_"," "," "},
                { " ","|"," "," "," ","|"," "},
                { " ","L","_"," "," ","L","_"},
                { " "," "," "," "," "," "," "}
        } },
    };

    public static void SetupGenerated() {
        Generated = new List<ArrayItem>();
    }

    /// <summary>
    /// Returns the first figure with this key in creation order, or null when none has it.
    /// </summary>
    public static ArrayItem GetGenerated(string key) {
        return Generated.Where(g => g.key == key).FirstOrDefault();
    }
    /// <summary>
    /// Returns true when no figure in Generated has the same five name fields, so true means the
    /// combination is still free. A null item or one with no name gives false, which makes
    /// GenerateMan's loop run at least once for its fresh item.
    /// </summary>
    public static bool CheckComboTaken(ArrayItem item) {
        if (item == null || string.IsNullOrEmpty(item.name)) return false;
        return Generated.Where(g => g.name == item.name && g.middleName == item.middleName && g.surname == item.surname && g.title == item.title && g.occupation == item.occupation).FirstOrDefault() == null;
    }
    public static ArrayItem GenerateMan(string key) {
        string[,] hair = null, eyes = null, jaw = null, torso = null, legs = null;
        ArrayItem item = new ArrayItem();
        // Counts attempts, and also widens the random ranges below.
        int iter = 0;
        while (!CheckComboTaken(item)) {
            System.Random r = new System.Random();
            // The range of Next(0, Count + iter) grows with each attempt, and the modulo folds it
            // back into range. With 6 hairs at iter 3, Next(0, 9) gives 0 to 8; 6, 7 and 8 fold to
            // 0, 1 and 2, so those indices become twice as likely.
            int h = r.Next(0, Hairs.Count + iter) % Hairs.Count;
            int e = r.Next(0, Eyes.Count + iter) % Eyes.Count;
            int j = r.Next(0, Jaws.Count + iter) % Jaws.Count;
            int t = r.Next(0, Torsos.Count + iter) % Torsos.Count;
            int l = r.Next(0, Legs.Count + iter) % Legs.Count;
            // Dictionary enumeration order is used as a stable index here. The same order must
            // hold for every DictToList call so that h, e, j, t and l pick matching pairs.
            var Hair = DictToList(Hairs)[h];
            hair = Hair.Value;
            var name = Hair.Key;
            var Eye = DictToList(Eyes)[e];
            eyes = Eye.Value;
            var middleName = Eye.Key;
            var Jaw = DictToList(Jaws)[j];
            jaw = Jaw.Value;
            var title = Jaw.Key;
            var Torso = DictToList(Torsos)[t];
            torso = Torso.Value;
            var surname = Torso.Key;
            var Leg = DictToList(Legs)[l];
            legs = Leg.Value;
            var occupation = Leg.Key;
            // Each attempt overwrites the same item, so only the last draw survives the loop.
            item.key = key;
            item.name = name;
            item.middleName = middleName;
            item.surname = surname;
            item.title = title;
            item.occupation = occupation;
            iter++;
            // There are 6 × 5 × 5 × 5 × 6 = 4500 combinations. After 257 attempts the loop stops
            // and keeps the last draw, even if its names match an existing figure.
            if (iter > 256) {
                //IDK, don't give me any if there are no free
                TextController.Print("No available combos!");
                break;
            }
        }
        // Output width comes from the hair grid, and every copy loop below reads x from 0 up to
        // this width in its part.
        int xzoom = hair.GetLength(1);
        // Parts stack top to bottom as hair, eyes, jaw, torso and legs; with the shown heights
        // that gives 2 + 1 + 1 + 3 + 4 = 11 rows by 7 columns.
        int yzoom = hair.GetLength(0) + eyes.GetLength(0) + jaw.GetLength(0) + torso.GetLength(0) + legs.GetLength(0);
        string[,] array = new string[yzoom, xzoom];
        // startIndex is the output row where the next part begins. Hair fills rows 0–1, eyes row
        // 2, jaw row 3, torso rows 4–6 and legs rows 7–10.
        int startIndex = 0;
        for (int y = 0; y < hair.GetLength(0); y++) {
            for (int x = 0; x < xzoom; x++) {
                array[y + startIndex,x] = hair[y,x];
            }
        }
        startIndex += hair.GetLength(0);
        for (int y = 0; y < eyes.GetLength(0); y++) {
            for (int x = 0; x < xzoom; x++) {
                array[y + startIndex,x] = eyes[y,x];
            }
        }
        startIndex += eyes.GetLength(0);
        for (int y = 0; y < jaw.GetLength(0); y++) {
            for (int x = 0; x < xzoom; x++) {
                array[y + startIndex,x] = jaw[y,x];
            }
        }
        startIndex += jaw.GetLength(0);
        for (int y = 0; y < torso.GetLength(0); y++) {
            for (int x = 0; x < xzoom; x++) {
                array[y + startIndex,x] = torso[y,x];
            }
        }
        startIndex += torso.GetLength(0);
        for (int y = 0; y < legs.GetLength(0); y++) {
            for (int x = 0; x < xzoom; x++) {
                array[y + startIndex,x] = legs[y,x];
            }
        }
        startIndex += legs.GetLength(0);
        item.array = array;
        // Adding the item to Generated makes later CheckComboTaken calls treat these five names as
        // taken. xmin and ymin are still 0 here; the caller sets them.
        Generated.Add(item);
        return item;
    }
    /// <summary>
    /// Copies the pairs into a new list on each call, so GenerateMan can index them by position.
    /// </summary>
    public static List<KeyValuePair<T, Y>> DictToList<T, Y>(Dictionary<T, Y> dict) {
        var list = new List<KeyValuePair<T, Y>>();
        foreach (var pair in dict) {
            list.Add(pair);
        }
        return list;
    }

    /// <summary>
    /// An unknown key leaves array and key untouched and returns false.
    /// </summary>
    public bool SetArray(string key) {
        string[,] array;
        if (VariantItemDict.TryGetValue(key, out array)) {
            // This assigns the dictionary's array by reference, so every item with this key shares
            // one grid.
            this.array = array;

            this.key = key;
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Prints a message and returns null when the key is not in VariantItemDict; MapParser only
    /// passes keys that are present there.
    /// </summary>
    public static ArrayItem Create(string key) {
        ArrayItem item = new ArrayItem();
        if (item.SetArray(key)) {
            return item;
        } else {
            TextController.Print("key=" + key + " not found!");
            return null;
        }
    }
    /// <summary>
    /// Joins the cells of each row and ends every row, the last one included, with a newline; a
    /// one-cell "&amp;" item yields its tagged string plus "\n".
    /// </summary>
    public string GetFull() {
        string full = "";
        for (int y = 0; y < columnLen; y++) {
            for (int x = 0; x < rowLen; x++) {
                full += array[y, x];
            }
            full += "\n";
        }
        return full;
    }
    /// <summary>
    /// x and y are map coordinates, and xmin and ymin are where the item's top-left corner sits on
    /// the map. An offset past the item's size gives null; the catch handles negative offsets.
    /// </summary>
    public string Get(int x, int y) {
        // With xmin 3 on a 7-wide grid, x = 9 reads column 6, while x = 10 returns null before the
        // array is touched.
        if (y - ymin >= columnLen) return null;
        if (x - xmin >= rowLen) return null;
        try {
            return array[y - ymin, x - xmin];
        } catch (Exception e) {
            // Logs the map and item coordinates and returns null, so an out-of-range lookup shows
            // up in the console instead of throwing.
            TextController.Print(string.Format("Indice out of bounds! key={0}, (x,y)=({1},{2}), (xmin,ymin)=({3},{4}), rowlen={5}, cloumnlen={6}", key, x, y, xmin, ymin, rowLen, columnLen));
            return null;
        }
    }

}
