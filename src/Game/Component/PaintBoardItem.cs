/*
 * A drawing board whose picture lives in a byte buffer of RGB triples, uploaded into a texture
 * that replaces the model's sprite. Touches on the board itself, or a brush calling PaintDown,
 * PaintMove and PaintUp, turn world positions into pixel coordinates and stamp filled circles into
 * the buffer. Points that are far apart are joined by a line of circles. Each change only marks
 * the texture dirty, and LateUpdate uploads the buffer at most once per frame. PackData saves the
 * buffer compressed, together with the paint color, and Init restores it or starts from a white
 * board.
 */
using Game.Component;
using Game.Core;
using Game.Const;
using Game.Main.View;
using Game.Main.Model;
using Game.Utils;
using UnityEngine;

namespace Game.Component {
    /// <summary>
    /// 画板
    /// </summary>
    public class PaintBoardItem : BaseItem {

        private Sprite sprite;
        /// <summary>
        /// Created in Init at the size of the model's original sprite texture; only this copy is
        /// drawn on.
        /// </summary>
        private Texture2D texture;
        private int texWidth;
        private int texHeight;
        /// <summary>
        /// Board size in texture pixels times the model's scale.
        /// </summary>
        private int boardWidth;
        private int boardHeight;
        /// <summary>
        /// Board size in world units, dividing by 100, the pixels-per-unit Sprite.Create uses by
        /// default.
        /// </summary>
        private float boardX;
        private float boardY;
        private float scaleX;
        private float scaleY;
        /// <summary>
        /// Raw RGB24 data of texWidth * texHeight * 3 bytes; pixel (x, y) starts at (texWidth * y +
        /// x) * 3.
        /// </summary>
        private byte[] pixels;
        /// <summary>
        /// Set whenever pixels change; cleared when UpdateTexture uploads them.
        /// </summary>
        private bool textureNeedsUpdate = false;
        public Color32 paintColor;
        /// <summary>
        /// Radius in texture pixels of each stamped circle.
        /// </summary>
        private int brushSize = 5;
        /// <summary>
        /// Previous and current stroke points in texture pixels; each drawn segment runs from oldUV
        /// to curUV.
        /// </summary>
        private Vector2 oldUV = new Vector2();
        private Vector2 curUV = new Vector2();

        public PaintBoardItem () {

        }

        public override void Init (ItemArchiveData data) {
            base.Init (data);

            var _render = model.GetComponent<SpriteRenderer> ();
            var _sprite = _render.sprite;
            texture = new Texture2D (_sprite.texture.width, _sprite.texture.height, TextureFormat.RGB24, false);
            texture.name = _sprite.texture.name;
            // The centred pivot is what the + boardX / 2 in the touch mapping relies on.
            _render.sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));

            texWidth = texture.width;
            texHeight = texture.height;
            scaleX = model.localScale.x;
            scaleY = model.localScale.y;
            boardWidth = (int) (texture.width * scaleX);
            boardHeight = (int) (texture.height * scaleY);
            boardX = boardWidth / 100f;
            boardY = boardHeight / 100f;

            if (!string.IsNullOrEmpty (data.pixels)) {
                // Saved pixels are discarded below if their length does not match the current
                // texture size.
                pixels = Compressor.UncompressToBytes (data.pixels);
            }

            if (pixels == null || pixels.Length != texWidth * texHeight * 3) {
                // White board: a 100 by 50 texture gives 15000 bytes, all set to 255. The nested
                // loops only count pixels, and index walks the buffer linearly.
                pixels = new byte[texWidth * texHeight * 3];
                int index = 0;
                for (int i = 0; i < texWidth; i++) {
                    for (int j = 0; j < texHeight; j++) {
                        pixels[index] = 255;
                        pixels[index + 1] = 255;
                        pixels[index + 2] = 255;
                        index += 3;
                    }
                }
                // Uploaded on the next LateUpdate rather than here.
                textureNeedsUpdate = true;
            } else {
                // Restored pixels are uploaded at once.
                textureNeedsUpdate = true;
                UpdateTexture ();
            }

            paintColor = data.color;
        }

        protected override void LateUpdate () {
            // Any number of stamps since the last frame become a single upload.
            UpdateTexture ();
        }

        // 更新贴图
        private void UpdateTexture () {
            if (textureNeedsUpdate) {
                textureNeedsUpdate = false;
                texture.LoadRawTextureData (pixels);
                // No mipmaps are updated; the texture was created without them.
                texture.Apply (false);
            }
        }

        public override void TouchDown (TouchEventData touchEventData) {
            PaintDown (touchEventData, paintColor);
        }

        /// <summary>
        /// Finger that owns the current stroke, -1 when none; other fingers are ignored until it
        /// lifts.
        /// </summary>
        private int clrFingerId = -1;

        public void PaintDown (TouchEventData touchEventData, Color32 color) {
            if (clrFingerId < 0) {
                clrFingerId = touchEventData.fingerId;
                // Maps a world position to a texture pixel. It takes the offset from the model,
                // adds half the board width, multiplies by 100 and divides by the scale. With a
                // 200 pixel wide texture at scale 1, boardX is 2, and a touch at the model's x
                // gives (0 + 1) * 100 / 1 = 100.
                curUV.x = CheckPixelX ((int) ((touchEventData.curPos.x - model.position.x + boardX / 2) * 100 / scaleX));
                curUV.y = CheckPixelY ((int) ((touchEventData.curPos.y - model.position.y + boardY / 2) * 100 / scaleY));
                // Start and end are the same point, so the first touch stamps a single circle.
                oldUV = curUV;
                Paint (oldUV, curUV, color);
            }
        }

        public override void TouchMove (TouchEventData touchEventData) {
            PaintMove (touchEventData, paintColor);
        }

        public void PaintMove (TouchEventData touchEventData, Color32 color) {
            if (clrFingerId == touchEventData.fingerId) {
                Paint (touchEventData, color);
            }
        }

        public override void TouchUp (TouchEventData touchEventData) {
            PaintUp (touchEventData, paintColor);
        }

        public void PaintUp (TouchEventData touchEventData, Color32 color) {
            if (clrFingerId == touchEventData.fingerId) {
                // The stroke is released first, then the last segment up to the lift point is
                // drawn.
                clrFingerId = -1;
                Paint (touchEventData, color);
            }
        }

        private void Paint (TouchEventData touchEventData, Color color) {
            // The previous point becomes the segment start, so consecutive moves draw connected
            // segments.
            oldUV = curUV;
            curUV.x = CheckPixelX ((int) ((touchEventData.curPos.x - model.position.x + boardX / 2) * 100 / scaleX));
            curUV.y = CheckPixelY ((int) ((touchEventData.curPos.y - model.position.y + boardY / 2) * 100 / scaleY));
            Paint (oldUV, curUV, color);
        }

        /// <summary>
        /// Paints white over the axis-aligned rectangle between the two world points. DrawRect only
        /// fills when the start is lower than the end on both axes. Only RGB is written, so the
        /// zero alpha has no effect.
        /// </summary>
        public void Eraser (Vector2 startPoint, Vector2 endPoint) {
            var oldUV = new Vector2 ();
            var curUV = new Vector2 ();
            oldUV.x = CheckPixelX ((int) ((startPoint.x - model.position.x + boardX / 2) * 100 / scaleX));
            oldUV.y = CheckPixelY ((int) ((startPoint.y - model.position.y + boardY / 2) * 100 / scaleY));
            curUV.x = CheckPixelX ((int) ((endPoint.x - model.position.x + boardX / 2) * 100 / scaleX));
            curUV.y = CheckPixelY ((int) ((endPoint.y - model.position.y + boardY / 2) * 100 / scaleY));
            DrawRect (oldUV, curUV, new Color32 (255, 255, 255, 0));

            textureNeedsUpdate = true;
        }

        private void Paint (Vector2 startPoint, Vector2 endPoint, Color32 color) {
            // Points within brushSize of each other are covered by one circle at the end point;
            // farther ones get a line of circles.
            if (Vector2.Distance (endPoint, startPoint) > brushSize) {
                DrawLine (startPoint, endPoint, color);
            } else {
                DrawCircle ((int) endPoint.x, (int) endPoint.y, color);
            }

            textureNeedsUpdate = true;
        }

        private void DrawRect (Vector2 start, Vector2 end, Color32 color) {
            var x0 = (int) start.x;
            var y0 = (int) start.y;
            var x1 = (int) end.x;
            var y1 = (int) end.y;

            for (int i = x0; i < x1; i++) {
                for (int j = y0; j < y1; j++) {
                    // The end column and row are excluded by the loop bounds.
                    int pixelIndex = (texWidth * j + i) * 3;
                    pixels[pixelIndex] = color.r;
                    pixels[pixelIndex + 1] = color.g;
                    pixels[pixelIndex + 2] = color.b;
                }
            }
        }

        /// <summary>
        /// Scratch state for DrawLine, kept in fields rather than locals.
        /// </summary>
        private int minDistance;
        private int pixelCount;

        /// <summary>
        /// Bresenham walk from start to end that stamps a circle every few steps instead of at
        /// every pixel.
        /// </summary>
        private void DrawLine (Vector2 start, Vector2 end, Color32 color) {
            var x0 = (int) start.x;
            var y0 = (int) start.y;
            var x1 = (int) end.x;
            var y1 = (int) end.y;
            var dx = Mathf.Abs (x1 - x0);
            var dy = Mathf.Abs (y1 - y0);

            int sx, sy;
            if (x0 < x1) {
                sx = 1;
            } else {
                sx = -1;
            }

            if (y0 < y1) {
                sy = 1;
            } else {
                sy = -1;
            }
            var err = dx - dy;
            bool loopDraw = true;
            // With brushSize 5 this is 2, so a circle is stamped on every third step, close enough
            // for radius-5 circles to overlap.
            minDistance = brushSize >> 1;
            pixelCount = 0;
            int e2 = 0;
            while (loopDraw) {
                pixelCount++;
                if (pixelCount > minDistance) {
                    pixelCount = 0;
                    DrawCircle (x0, y0, color);
                }

                // The loop still runs the step below once more and then ends; the end pixel is
                // stamped only if the counter fires there.
                if (x0 == x1 && y0 == y1) {
                    loopDraw = false;
                }
                // Bresenham error test: step in x, in y or both, whichever keeps the walk nearest
                // the line.
                e2 = 2 * err;
                if (e2 > -dy) {
                    err -= dy;
                    x0 += sx;
                }

                if (e2 < dx) {
                    err = err + dx;
                    y0 += sy;
                }
            }
        }

        /// <summary>
        /// Scratch values for DrawCircle.
        /// </summary>
        private int radiusSquared;
        private int area;
        private int diameter;
        private int tx;
        private int ty;
        private int pixel;
        /// <summary>
        /// Scans a square of side 2 * brushSize around (x, y) and fills the cells strictly inside
        /// the radius; for brushSize 5 that is 100 cells with offsets from -5 to 4. Cells outside
        /// the texture are skipped, so a circle at an edge is cut off rather than wrapping to the
        /// next row.
        /// </summary>
        public void DrawCircle (int x, int y, Color32 color) {
            pixel = 0;
            radiusSquared = brushSize * brushSize;
            area = radiusSquared << 2;
            diameter = brushSize << 1;
            for (int i = 0; i < area; i++) {
                tx = (i % diameter) - brushSize;
                ty = (i / diameter) - brushSize;
                if (tx * tx + ty * ty < radiusSquared) {
                    if (x + tx < 0 || y + ty < 0 || x + tx >= texWidth || y + ty >= texHeight) {
                        continue;
                    }
                    pixel = (texWidth * (y + ty) + x + tx) * 3;
                    pixels[pixel] = color.r;
                    pixels[pixel + 1] = color.g;
                    pixels[pixel + 2] = color.b;
                }
            }
        }

        /// <summary>
        /// Clamps to 0..texWidth, texWidth included; DrawCircle skips whatever still falls outside.
        /// </summary>
        private int CheckPixelX (int x) {
            if (x < 0) {
                return 0;
            } else if (x > texWidth) {
                return texWidth;
            }
            return x;
        }

        private int CheckPixelY (int y) {
            if (y < 0) {
                return 0;
            } else if (y > texHeight) {
                return texHeight;
            }
            return y;
        }

        public override void PackData (SimpleJSON.JSONObject obj) {
            base.PackData (obj);

            // The whole buffer is stored so Init can restore the drawing.
            obj[AttributeName.PIXELS] = Compressor.CompressToString (pixels);
            obj[AttributeName.COLOR_R] = (int) paintColor.r;
            obj[AttributeName.COLOR_G] = (int) paintColor.g;
            obj[AttributeName.COLOR_B] = (int) paintColor.b;
        }

    }
}
