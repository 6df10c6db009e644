/*
 * Checks that cameras map screen points to world points and back, and that mouse gestures move the
 * view. TestViewer feeds synthetic mouse events to a CadViewer through its protected handlers. A
 * tool is armed by a viewer call, then driven by a down, move and up sequence, and the camera
 * centre and CurrentHover are checked. Hit testing is checked to keep the nearer of two shapes,
 * and PrimitiveBatch to put several triangles into one batch.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CyraVio;
using Xunit;

namespace MsfBlend.Tests
{
    public class ViewerTests
    {
        /// <summary>A viewer whose protected mouse handlers a test can call, as Windows Forms would.</summary>
        private class TestViewer : CadViewer
        {
            internal TestViewer()
            {
                // The 400 x 300 client area is the view that the pixel positions in the tests
                // refer to.
                ClientSize = new Size(400, 300);
            }

            internal void Mouse(string what, MouseButtons button, int x, int y)
            {
                // One click and zero wheel delta; any value of what other than "down" or "move" is
                // sent as a mouse-up.
                var e = new MouseEventArgs(button, 1, x, y, 0);
                if (what == "down") OnMouseDown(e);
                else if (what == "move") OnMouseMove(e);
                else OnMouseUp(e);
            }
        }

        private static void Near(Point2D expected, Point2D actual)
        {
            Assert.Equal(expected.X, actual.X, 6);
            Assert.Equal(expected.Y, actual.Y, 6);
        }

        [Fact]
        public void CamerasTurnScreenToWorldAndBack()
        {
            // Going by the code, ToNormalized turns a pixel into a world point and ProjectToWorld
            // turns it back into a pixel, so the round trip must return (600, 150) for both camera
            // types.
            foreach (CameraBase camera in new CameraBase[] { new MapCamera(), new OrbitCamera() })
            {
                camera.SetScreenSize(800, 600);
                // ZoomAll gives the camera a defined view before any conversion is made.
                camera.ZoomAll();
                Point3D world = camera.ToNormalized(new Point(600, 150));
                Point3D screen = camera.ProjectToWorld(world);
                Assert.Equal(600.0, screen.X, 6);
                Assert.Equal(150.0, screen.Y, 6);
            }
        }

        [Fact]
        public void RectangleZoomFitsTheDraggedBox()
        {
            using (var viewer = new TestViewer())
            {
                MapCamera camera = viewer.TwoDView;
                // The box corners are turned into world points before the zoom, so they keep the
                // old view's coordinates.
                Point3D first = camera.ToNormalized(new Point(100, 50));
                Point3D second = camera.ToNormalized(new Point(300, 200));
                viewer.ZoomToRect();
                viewer.Mouse("down", MouseButtons.Left, 100, 50);
                viewer.Mouse("move", MouseButtons.Left, 300, 200);
                viewer.Mouse("up", MouseButtons.Left, 300, 200);
                // The centre moves to the box midpoint. The first corner was 100 px left of that
                // midpoint; at twice the scale it ends up 200 px left of the 400-wide view's
                // middle, at x = 0.
                Near((Point2D)((first + second) / 2.0), camera.Center);
                // The box was half the width and height of the view, so the view now shows it at twice the size.
                Assert.Equal(0.0, camera.ProjectToWorld(first).X, 6);
                // Hover is back to Neutral once the rectangle drag is released.
                Assert.Equal(HoverTarget.Neutral, viewer.CurrentHover);
            }
        }

        [Fact]
        public void MiddleDragPansTheTwoDView()
        {
            using (var viewer = new TestViewer())
            {
                MapCamera camera = viewer.TwoDView;
                Point2D start = camera.Center;
                Point3D grabbed = camera.ToNormalized(new Point(100, 100));
                Point3D released = camera.ToNormalized(new Point(160, 140));
                viewer.Mouse("down", MouseButtons.Middle, 100, 100);
                viewer.Mouse("move", MouseButtons.Middle, 160, 140);
                // Dragging 60 px right and 40 px down moves the centre by grabbed minus released
                // in world terms, opposite to the drag.
                Near((Point2D)((Point3D)start + grabbed - released), camera.Center);
                // The grabbed point stays under the cursor.
                Point3D under = camera.ProjectToWorld(grabbed);
                Assert.Equal(160.0, under.X, 6);
                Assert.Equal(140.0, under.Y, 6);
                viewer.Mouse("up", MouseButtons.Middle, 160, 140);
                // Releasing the middle button leaves the hover at Neutral.
                Assert.Equal(HoverTarget.Neutral, viewer.CurrentHover);
            }
        }

        [Fact]
        public void MoveClickInOrbitModeCentresTheOrbitView()
        {
            using (var viewer = new TestViewer())
            {
                viewer.ChangeViewMode(ViewMode.Orbit, false);
                Point2D twoD = viewer.TwoDView.Center;
                Point3D clicked = viewer.OrbitView.ToNormalized(new Point(50, 60));
                viewer.ZoomByMove();
                viewer.Mouse("down", MouseButtons.Left, 50, 60);
                // The release is 2 px right and 1 px down from the press and still counts as a
                // click; the orbit centre goes to the pressed point.
                viewer.Mouse("up", MouseButtons.Left, 52, 61);
                Near((Point2D)clicked, viewer.OrbitView.Center);
                // Only the orbit camera moves; the 2D view's centre must stay where it was.
                Near(twoD, viewer.TwoDView.Center);
                // Unlike the rectangle tool, the move tool stays armed after the click.
                Assert.Equal(HoverTarget.ZoomMove, viewer.CurrentHover);
            }
        }

        [Fact]
        public void HitTestPicksTheNearerShape()
        {
            var camera = new MapCamera();
            camera.SetScreenSize(800, 600);
            camera.ZoomAll();
            // These points lie 5 px, about 2.24 px (√5) and 20 px from the test point (400, 300).
            Point3D far = camera.ToNormalized(new Point(405, 300));
            Point3D near = camera.ToNormalized(new Point(402, 301));
            Point3D outside = camera.ToNormalized(new Point(420, 300));
            var tester = new HitTester(camera, new Point(400, 300), 1);
            // At 20 px the point is out of reach for radius 3, so nothing is recorded.
            Assert.False(tester.TestPoint2D(outside.X, outside.Y, 3));
            Assert.True(tester.TestPoint2D(far.X, far.Y, 1));
            Assert.True(tester.TestPoint2D(near.X, near.Y, 2));
            Assert.False(tester.TestPoint2D(far.X, far.Y, 1));
            Assert.Equal(2, tester.HitId);
        }

        [Fact]
        public void TrianglesShareABatchUntilItIsFull()
        {
            // Three small triangles are added; all must share one batch.
            var batch = new PrimitiveBatch(new Point2D(0, 0));
            for (int i = 0; i < 3; i++)
            {
                batch.AddTriangle2D(0, 0, 1, 0, 0, 1);
            }
            // Reflection reads the private "batches" field, so renaming that field breaks this
            // test.
            var batches = (System.Collections.ICollection)typeof(PrimitiveBatch)
                .GetField("batches", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(batch);
            Assert.Single(batches);
        }
    }
}
