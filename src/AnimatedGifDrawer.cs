/*
 * Loads every frame of a GIF file into Unity textures once in Awake and plays them back in OnGUI.
 * Each frame is selected on the source image, drawn into a new bitmap and copied pixel by pixel
 * into a Texture2D kept in gifFrames. Playback advances with rendered frames scaled by speed, not
 * with elapsed time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

public class AnimatedGifDrawer : MonoBehaviour
{

    public string loadingGifPath;
    public Vector2 drawPosition;
    public float speed = 1;

    private List<Texture2D> gifFrames = new List<Texture2D>();

    void Awake()
    {

        Image gifImage = Image.FromFile(loadingGifPath);

        FrameDimension dimension = new FrameDimension(gifImage.FrameDimensionsList[0]);

        int frameCount = gifImage.GetFrameCount(dimension);
        for (int i = 0; i < frameCount; i++)
        {
            // Selecting a frame changes what gifImage draws, so this must come before DrawImage.
            gifImage.SelectActiveFrame(dimension, i);
            Bitmap frame = new Bitmap(gifImage.Width, gifImage.Height);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(frame))
                graphics.DrawImage(gifImage, Point.Empty);

            Texture2D frameTexture = new Texture2D(frame.Width, frame.Height);
            for (int x = 0; x < frame.Width; x++)
            {
                for (int y = 0; y < frame.Height; y++)
                {

                    System.Drawing.Color sourceColor = frame.GetPixel(x, y);
                    // Bitmap rows run top-down and texture rows bottom-up, so row y goes to
                    // Height - 1 - y.
                    frameTexture.SetPixel(x, frame.Height - 1 - y, new UnityEngine.Color32(sourceColor.R, sourceColor.G, sourceColor.B, sourceColor.A));
                }
            }
            frameTexture.Apply();
            gifFrames.Add(frameTexture);
            frame.Dispose();
        }
        gifImage.Dispose();

    }

    void OnGUI()
    {
        // With speed 0.5, frame 7 and 4 frames, (int)3.5 is 3, so index 3 is shown; every frame is
        // drawn at the first frame's size.
        GUI.DrawTexture(
          new Rect(drawPosition.x, drawPosition.y, gifFrames[0].width, gifFrames[0].height),
          gifFrames[(int)(Time.frameCount * speed) % gifFrames.Count]
        );
    }
}
