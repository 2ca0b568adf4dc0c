/*
 * Reads a text map from the streaming assets folder and turns each character into an ArrayItem in
 * a grid indexed [y, x]. "0" and "&" get a fresh one-cell item per cell; any other character
 * becomes a generated figure.
 */
using UnityEngine;
using System;
using System.Linq;

public class MapParser
{

    
    public static string[] singleKeys = new string[] {"0", "&"};

    public static ArrayItem[,] ParseMap(string mapName) {
        string mapFileName = Application.streamingAssetsPath + "/" + mapName + ".txt";
        string map = System.IO.File.ReadAllText(mapFileName);
        // CRLF and LF line endings both split the file into rows.
        var lines = map.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
        int mapRowLen = lines.Length;
        int mapLen = lines[0].Length;
        ArrayItem[,] items = new ArrayItem[mapRowLen, mapLen];
        for (int y = 0; y < lines.Length; y++) {
            var line = lines[y];
            var chars = line.ToCharArray();
            for (int x = 0; x < chars.Length; x++) {
                var c = chars[x];
                string key = c.ToString();
                // A cell shares the item above, or else the one to its left, when both hold the
                // same non-single character. For example, "a" at (2,0), (3,0) and (2,1) makes one
                // figure with xmin 2 and ymin 0.
                if (!singleKeys.Contains(key) && y > 0 && items[y - 1, x].key == key) {
                    items[y, x] = items[y - 1, x];
                } else if (!singleKeys.Contains(key) && x > 0 && items[y, x - 1].key == key) {
                    items[y, x] = items[y, x - 1];
                } else if (singleKeys.Contains(key)) {
                    var item = ArrayItem.Create(key);
                    item.xmin = x;
                    item.ymin = y;
                    items[y, x] = item;
                } else {
                    var item = ArrayItem.GenerateMan(key);
                    item.xmin = x;
                    item.ymin = y;
                    items[y, x] = item;
                }
            }
        }

        return items;
    }

}
