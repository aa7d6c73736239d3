/*
 * Builds a texture the size of the element's rect, fills it with one colour, clears the pixels
 * outside a quarter circle in each corner, and assigns the result as the Image's sprite. Start
 * does this once and sets finish, so Update only repeats it while finish is false; the
 * context-menu entry reruns it in the editor. CornersTexture applies the same corner mask to the
 * pixels of an existing texture, and CalculateTexture keeps only the pixels inside one circle.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Corners : BaseMeshEffect
{
    /// <summary>
    /// Corner radii in pixels. Zero turns that corner's mask off, since no column can be negative.
    /// </summary>
    public float top_left = 0;
    public float top_right = 0;
    public float bot_right = 0;
    public float bot_left = 0;
    /// <summary>
    /// Set once Start has built the sprite; it stops Update from rebuilding the texture every
    /// frame.
    /// </summary>
    public bool finish = false;

    /// <summary>
    /// Fill colour for every pixel kept by the mask.
    /// </summary>
    public Color color = Color.white;

    protected override void Awake()
    {
        base.Awake();
        Debug.Log("Awake");
    }

    protected override void Start()
    {
        base.Start();
        ApplyCorners();
        finish = true;

        Debug.Log("Start");
    }

	// Update is called once per frame
	void Update () {
        if (finish)
        {
            return;
        }
        ApplyCorners();
        Debug.Log("Apply Corners");
    }

    public override void ModifyMesh(VertexHelper helper)
    {
        Debug.Log("ModifyMesh");

        List<UIVertex> vertexList = new List<UIVertex>();
        helper.GetUIVertexStream(vertexList);

        for (int i = 0; i < vertexList.Count; i++)
        {
            
            UIVertex v = vertexList[i];

            vertexList[i] = v;

        }
        
        helper.Clear();
        helper.AddUIVertexTriangleStream(vertexList);
    }

    [ContextMenu("Apply Corners")]
    public void ApplyCorners()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        // The texture's columns and rows, cut to whole pixels.
        int cols = (int)rectTransform.rect.width;
        int rows = (int)rectTransform.rect.height;
        Texture2D tex = new Texture2D(cols, rows);

        for (int i = 0; i < (rows * cols); i++)
        {
            // Walks the pixels in row-major order from the bottom: row is i divided by the column
            // count, and col is the remainder.
            int row = Mathf.FloorToInt((float)i / cols);
            int col = Mathf.FloorToInt(i - ((float)row * cols));

            // Top-left test: the pixel lies in the r-by-r square at the top-left and is kept only
            // if it is within r of the point (r, rows - r). Example with 100 rows and r 20: (0,99)
            // gives 400 + 361 = 761 > 400 and is cleared, while (10,85) gives 100 + 25 = 125 and
            // is kept. Where corners overlap, the earlier branch wins.
            if (col < top_left && (row > rows - top_left))
            {
                if (top_left * top_left >= (top_left - col) * (top_left - col) + (rows - top_left - row) * (rows - top_left - row))
                {
                    tex.SetPixel(col, row, color);
                }
                else
                {
                    tex.SetPixel(col, row, Color.clear);
                }
            }
            else if (col > cols - top_right && row > rows - top_right)
            {
                if (top_right * top_right >= (cols - top_right - col) * (cols - top_right - col) + (rows - top_right - row) * (rows - top_right - row))
                {
                    tex.SetPixel(col, row, color);
                }
                else
                {
                    tex.SetPixel(col, row, Color.clear);
                }
            }
            else if (col < bot_left && row < bot_left)
            {
                if (bot_left * bot_left >= (bot_left - col) * (bot_left - col) + (bot_left - row) * (bot_left - row))
                {
                    tex.SetPixel(col, row, color);
                }
                else
                {
                    tex.SetPixel(col, row, Color.clear);
                }
            }
            else if (col > cols - bot_right && row < bot_right)
            {
                if (bot_right * bot_right >= (cols - bot_right - col) * (cols - bot_right - col) + (bot_right - row) * (bot_right - row))
                {
                    tex.SetPixel(col, row, color);
                }
                else
                {
                    tex.SetPixel(col, row, Color.clear);
                }
            }
            else
            {
                // Pixels outside all four corner squares are always filled.
                tex.SetPixel(col, row, color);
            }
        }
        // Sends the SetPixel changes to the GPU; without this the sprite would show the texture's
        // old contents.
        tex.Apply();
        // The sprite covers the whole texture with a centred pivot.
        GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0, 0, cols, rows), new Vector2(0.5f, 0.5f));
    }

    public static Texture2D CalculateTexture(int h, int w, float r, float cx, float cy, Texture2D sourceTex)
    {
        // GetPixels returns rows from the bottom, left to right, so the source pixel at a row and
        // column is at row * source width + column.
        Color[] pixelarr = sourceTex.GetPixels(0, 0, sourceTex.width, sourceTex.height);
        Texture2D tex = new Texture2D(w, h);
        for (int i = 0; i < (w * h); i++)
        {
            int row = Mathf.FloorToInt((float)i / w);
            int col = Mathf.FloorToInt(i - ((float)row * w));
            // Keeps the source pixel if it lies within distance r of (cx, cy) and clears it
            // otherwise, which cuts the texture to a disc.
            if (r * r >= (col - cx) * (col - cx) + (row - cy) * (row - cy))
            {
                tex.SetPixel(col, row, pixelarr[row * sourceTex.width + col]);
            }
            else
            {
                tex.SetPixel(col, row, Color.clear);
            }

        }
        tex.Apply();

        return tex;
    }

    public static Texture2D CornersTexture(float top_left, float top_right, float bot_right, float bot_left, Texture2D sourceTex)
    {
        int cols = sourceTex.width;
        int rows = sourceTex.height;
        // The source is read in the same bottom-up, row-major order as the loop's index, so
        // pieceColor[i] is the pixel at (col, row). The mask tests then match ApplyCorners, but
        // they keep the source colours instead of one fill colour.
        Color[] pieceColor = sourceTex.GetPixels(0, 0, cols, rows);
        Texture2D tex = new Texture2D(cols, rows);

        for (int i = 0; i < (rows * cols); i++)
        {
            int row = Mathf.FloorToInt((float)i / cols);
            int col = Mathf.FloorToInt(i - ((float)row * cols));

            if (col < top_left && (row > rows - top_left))
            {
                if (top_left * top_left >= (top_left - col) * (top_left - col) + (rows - top_left - row) * (rows - top_left - row))
                {
                    tex.SetPixel(col, row, pieceColor[i]);
                }
                else
                {
                    tex.SetPixel(col, row, Color.clear);
                }
            }
            else if (col > cols - top_right && row > rows - top_right)
            {
                if (top_right * top_right >= (cols - top_right - col) * (cols - top_right - col) + (rows - top_right - row) * (rows - top_right - row))
                {
                    tex.SetPixel(col, row, pieceColor[i]);
                }
                else
                {
                    tex.SetPixel(col, row, Color.clear);
                }
            }
            else if (col < bot_left && row < bot_left)
            {
                if (bot_left * bot_left >= (bot_left - col) * (bot_left - col) + (bot_left - row) * (bot_left - row))
                {
                    tex.SetPixel(col, row, pieceColor[i]);
                }
                else
                {
                    tex.SetPixel(col, row, Color.clear);
                }
            }
            else if (col > cols - bot_right && row < bot_right)
            {
                if (bot_right * bot_right >= (cols - bot_right - col) * (cols - bot_right - col) + (bot_right - row) * (bot_right - row))
                {
                    tex.SetPixel(col, row, pieceColor[i]);
                }
                else
                {
                    tex.SetPixel(col, row, Color.clear);
                }
            }
            else
            {
                tex.SetPixel(col, row, pieceColor[i]);
            }
        }
        tex.Apply();

        return tex;
    }
}
