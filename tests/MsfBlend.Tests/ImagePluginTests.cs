/*
 * Tests the image layer: a layer built over a picture file keeps its pixels and view settings
 * through Project.Save and Project.Open. It reports its pixel size as its view range, and it draws
 * or skips drawing depending on view, shader mode, transparency and render turn. Pictures are
 * written into the folder supplied by the base class. The drawing test runs DrawAllModes in a
 * second application domain, passing the folder in and the read-back colours out through domain
 * data.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using MsfBlend;
using MsfBlendCommon.Layer;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using Xunit;

namespace MsfBlend.Tests
{
    public class ImagePluginTests : TempFolderTests
    {
        /// <summary>
        /// Writes a PNG of the given size, colouring each pixel with colour(x, y). PNG is lossless,
        /// so the later pixel checks can be exact.
        /// </summary>
        private string WritePng(int width, int height, Func<int, int, Color> colour)
        {
            string path = Path.Combine(dir, "source.png");
            using (var bitmap = new Bitmap(width, height))
            {
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                        bitmap.SetPixel(x, y, colour(x, y));
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        /// <summary>
        /// Wraps the file in a new ImageDocument and sets it on a fresh layer named image.
        /// </summary>
        private static ImageViewPlugin LayerOf(string imagePath)
        {
            var layer = new ImageViewPlugin { Name = "image" };
            layer.SetDocument(ImageDocument.CreateNewData(imagePath, null));
            return layer;
        }

        [Fact]
        public void ImageAndSettingsSurviveProjectSaveAndOpen()
        {
            string png = WritePng(5, 3, (x, y) => Color.FromArgb(40 * x, 80 * y, 7));
            var layer = LayerOf(png);
            var face = (ImageViewSettingsFace)layer.GetViewSettingsFace();
            face.UseTransparency = false;
            face.Transparency = 0.25;

            // Saves the single layer, then opens the folder with only the image layer type
            // offered; the result must be exactly one image layer.
            Project.Save(Path.Combine(dir, "project"), new MbpData[] { layer });
            var opened = Assert.IsType<ImageViewPlugin>(Project.Open(Path.Combine(dir, "project"), new[] { typeof(ImageViewPlugin) }).Single());

            var openedFace = (ImageViewSettingsFace)opened.GetViewSettingsFace();
            Assert.False(openedFace.UseTransparency);
            Assert.Equal(0.25, openedFace.Transparency);
            using (Bitmap picture = opened.GetThumbnail())
            {
                Assert.Equal(new Size(5, 3), picture.Size);
                // Pixel (x, y) was written as (40x, 80y, 7), so the far corner (4, 2) must read
                // (160, 160, 7) and the origin must read (0, 0, 7).
                Assert.Equal(Color.FromArgb(160, 160, 7).ToArgb(), picture.GetPixel(4, 2).ToArgb());
                Assert.Equal(Color.FromArgb(0, 0, 7).ToArgb(), picture.GetPixel(0, 0).ToArgb());
            }
            var grid = new C1.Win.C1FlexGrid.C1FlexGrid();
            opened.ViewProperties(grid);
            // After ViewProperties fills the grid, the cell at row 4, column 1 must hold the image
            // size as text.
            Assert.Equal(new Size(5, 3).ToString(), grid[4, 1]);
        }

        [Fact]
        public void JpegLoadsAsImageLayer()
        {
            string jpeg = Path.Combine(dir, "source.jpg");
            using (var bitmap = new Bitmap(600, 20))
            {
                bitmap.Save(jpeg, ImageFormat.Jpeg);
            }
            var layer = LayerOf(jpeg);
            var range = new ViewRange();
            layer.CheckViewRange(range);
            // A blank 600 by 20 JPEG widens the view range to its size in pixels, so Max becomes
            // (600, 20).
            Assert.Equal(600.0, range.Max.X);
            Assert.Equal(20.0, range.Max.Y);
        }

        /// <summary>
        /// One red image over a blue background, drawn for each mode; the pixel read back tells
        /// whether it was drawn, and how see-through. OpenTK names its window after the entry
        /// assembly, which a test host lacks: the drawing runs in a domain named after this one.
        /// </summary>
        [Fact]
        public void DrawPathFollowsViewAndShaderMode()
        {
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory };
            // The domain is left to the end of the run, as in MainWindowViewTests: its window system
            // took over the X error handler, and an X error after an unload crashed Mono.
            AppDomain domain = AppDomain.CreateDomain(typeof(ImagePluginTests).Assembly.ManifestModule.Name, null, setup);
            // The callback is static and captures no locals, so the folder goes in, and the
            // results come out, as domain data.
            domain.SetData("folder", dir);
            domain.DoCallBack(DrawAllModes);
            var drawn = ((int[])domain.GetData("drawn")).Select(Color.FromArgb).ToArray();
            Color red = Color.FromArgb(255, 0, 0), blue = Color.FromArgb(0, 0, 255);
            Assert.Equal(red, drawn[0]);
            // Half transparency blends red over blue about evenly: 255 times 0.5 is about 127 in
            // both red and blue, hence the 120 to 135 window.
            Assert.InRange(drawn[1].R, 120, 135);
            Assert.InRange(drawn[1].B, 120, 135);
            // Greyscale draws opaque whatever the transparency.
            Assert.Equal(red, drawn[2]);
            Assert.Equal(red, drawn[3]);
            // Transparency off draws nothing, flat and in 3D.
            Assert.Equal(blue, drawn[4]);
            Assert.Equal(blue, drawn[5]);
            Assert.Equal(red, drawn[6]);
            // The 3D draw leaves depth testing off; other turns draw nothing.
            Assert.Equal(0, ((int[])domain.GetData("depth"))[0]);
            Assert.Equal(blue, drawn[7]);
        }

        private static void DrawAllModes()
        {
            // A GL control with a current context must exist before any of the GL calls below.
            using (var control = new OpenTK.GLControl(GraphicsMode.Default, 1, 0, GraphicsContextFlags.Default))
            {
                control.MakeCurrent();
                string png = Path.Combine((string)AppDomain.CurrentDomain.GetData("folder"), "red.png");
                using (var bitmap = new Bitmap(4, 4))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                        graphics.Clear(Color.Red);
                    bitmap.Save(png, ImageFormat.Png);
                }
                var layer = LayerOf(png);
                var face = (ImageViewSettingsFace)layer.GetViewSettingsFace();
                var camera = new MapCamera { Offset = default(CyraVio.Point3D) };

                // Sets the layer's transparency settings, resets a 4 by 4 viewport with a matching
                // orthographic projection, and clears to opaque blue. It then renders one turn and
                // reads pixel (1, 1) back as an ARGB integer; blue means nothing was drawn there.
                int Drawn(bool isFlat, int shaderCode, bool useTransparency, double transparency, int turn = 10)
                {
                    face.UseTransparency = useTransparency;
                    face.Transparency = transparency;
                    GL.Viewport(0, 0, 4, 4);
                    GL.MatrixMode(MatrixMode.Projection);
                    GL.LoadIdentity();
                    GL.Ortho(0, 4, 0, 4, -1, 1);
                    GL.MatrixMode(MatrixMode.Modelview);
                    GL.LoadIdentity();
                    GL.ClearColor(0f, 0f, 1f, 1f);
                    GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
                    layer.CadGLRendering(turn, new RenderArgs { gl = camera, isFlat = isFlat, shaderCode = shaderCode });
                    var pixel = new byte[4];
                    GL.ReadPixels(1, 1, 1, 1, OpenTK.Graphics.OpenGL.PixelFormat.Rgba, PixelType.UnsignedByte, pixel);
                    return Color.FromArgb(pixel[0], pixel[1], pixel[2]).ToArgb();
                }

                // Each entry is one mode: flat or 3D, shader code, transparency on or off, and its
                // amount. The last slot is filled in later.
                var drawn = new[]
                {
                    Drawn(true, 0, true, 0),
                    Drawn(true, 0, true, 0.5),
                    Drawn(true, RenderMode.cGrayscale, false, 0.5),
                    Drawn(false, RenderMode.cGrayscale, true, 0.5),
                    Drawn(true, 0, false, 0),
                    Drawn(false, 0, false, 0),
                    Drawn(false, 0, true, 0),
                    0,
                };
                // Depth testing is sampled right after the 3D draw in slot 6 and before the turn 9
                // draw that fills slot 7.
                AppDomain.CurrentDomain.SetData("depth", new[] { GL.IsEnabled(EnableCap.DepthTest) ? 1 : 0 });
                drawn[7] = Drawn(true, 0, true, 0, turn: 9);
                AppDomain.CurrentDomain.SetData("drawn", drawn);
            }
        }
    }
}
