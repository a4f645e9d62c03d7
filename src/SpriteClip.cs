/*
 * Describes one sprite-sheet animation: which cells of a texture grid it shows, in what order, how
 * many passes it runs and how long a pass lasts. It also turns a step index into the texture scale
 * and offset that pick out that cell.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteClip {
    public Texture2D texture;
    public string animName;

    public int[] frames;
    public int LoopTimes;
    public float Length;

    public int Width;
    private int Height;

    private int Rows;
    private int Columns;
    private int Offset;

    public bool Random;

    public SpriteClip(Texture2D tex, string name, int startframe, int endframe, int[] frameSequence, int rows, int columns, int numloops, int fps) {
        texture = tex;
        animName = name;
        LoopTimes = numloops;
        Rows = rows;
        Columns = columns;
        Width = tex.width;
        Height = tex.height;

        Offset = startframe;
        // A startframe of -1 takes the sequence as given. Otherwise frames run from start to end
        // inclusive, so 3 and 6 give 3, 4, 5, 6.
        if (startframe == -1) {
            frames = frameSequence;
        }
        else {
            frames = new int[endframe - startframe + 1];

            for (int i = 0; i < frames.Length; i++) {
                frames[i] = startframe + i;
            }
        }
        // Pass length in seconds: 12 frames at 24 fps give 0.5.
        Length = (float)frames.Length / fps;
        Random = false;
    }

    /// <summary>
    /// Cells count left to right and top to bottom, and v is flipped because offsets start at the
    /// bottom. With 4 columns, 2 rows and cell 5: scale (0.25, 0.5), column 1, row 1, offset (0.25,
    /// 0).
    /// </summary>
    public KeyValuePair<Vector2, Vector2> SetFrame(int currentframe) {
        Vector2 Scale = new Vector2(1.0f / Columns, 1.0f / Rows);

        float a = frames[currentframe] % Columns;
        float b = (int)((float)frames[currentframe] / Columns);
        Vector2 Offset = new Vector2((a * Scale.x), 1.0f - Scale.y - (b * Scale.y));

        return new KeyValuePair<Vector2, Vector2>(Scale, Offset);
    }

    public void SetFPS(int fps) {
        this.Length = (float)frames.Length / fps;
    }
}
