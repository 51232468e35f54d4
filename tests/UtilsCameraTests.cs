/*
 * Checks the Zenvania.Utils Camera: strafing, moving the camera and its target together, orbiting,
 * zooming, turning the view, and the matrices UpdateMatricies builds. Each test starts from an
 * 800×600 camera at (0, 0, −30) looking at the origin. Two tests show that an orbit or zoom
 * reaching or crossing the target is refused and leaves the position unchanged. A theory finds a
 * Camera type of the same full name in the game and editor assemblies through reflection and
 * checks its projection and strafe.
 */
using System;
using Microsoft.Xna.Framework;
using Xunit;
using Zenvania.Utils;

namespace Zenvania.Tests
{
    public class UtilsCameraTests
    {
        static Camera NewCamera()
        {
            // UpdateMatricies must run before any matrix is read.
            var camera = new Camera(new Vector2(800, 600), "test");
            camera.UpdateMatricies();
            return camera;
        }

        static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).Length() < 1e-3f, "expected " + expected + " but was " + actual);
        }

        [Fact]
        public void MovesOrbitsTurnsZoomsAndBuildsItsMatrices()
        {
            var camera = NewCamera();
            // Strafing right by 1 moves both the position and the target by −1 in X; strafing left
            // by 3 then moves them +3, to X = 2.
            camera.StrafeCameraRight(1);
            Near(new Vector3(-1, 0, -30), camera.Position);
            Near(new Vector3(-1, 0, 0), camera.Target);
            camera.StrafeCameraLeft(3);
            Near(new Vector3(2, 0, -30), camera.Position);
            // The vector is added to both the position and the target, which returns the camera to
            // the origin line.
            camera.MoveCameraAndLookat(new Vector3(-2, 0, 0));
            Near(new Vector3(0, 0, -30), camera.Position);
            Near(Vector3.Zero, camera.Target);

            camera.RotateCameraAroundLookAt(new Vector2(0, 30));
            // A 30° orbit on the 30-unit radius gives (−30·sin 30°, 0, −30·cos 30°) = (−15, 0,
            // −25.98).
            Near(new Vector3(-15, 0, -25.98f), camera.Position);

            camera = NewCamera();
            camera.ZoomCamera(10);
            // A zoom of 10 moves the camera 10 units toward the target, from −30 to −20; −10 takes
            // it back.
            Near(new Vector3(0, 0, -20), camera.Position);
            camera.ZoomCamera(-10);

            camera.RotateView(new Vector2(0, 90));
            Near(new Vector3(0, 0, -30), camera.Position);
            // The turn swings the target around the camera: 30 units ahead becomes 30 units along
            // +X.
            Near(new Vector3(30, 0, -30), camera.Target);
            camera.RotateView(new Vector2(0, -90));
            Near(Vector3.Zero, camera.Target);

            // The target maps to the centre of the view, 30 units in front of the camera.
            Vector3 target = Vector3.Zero, inView;
            Matrix view = camera.ViewMatrix, viewProj = camera.ViewProjMatrix;
            Vector3.Transform(ref target, ref view, out inView);
            Near(new Vector3(0, 0, -30), inView);
            Matrix product = camera.ViewMatrix * camera.ProjectionMatrix;
            // ViewProjMatrix is exactly the product of the view and projection matrices.
            Assert.Equal(product, viewProj);
            // M22 is 1/tan(22.5°) ≈ 2.414 for a 45° view, and M11 divides that by the aspect ratio
            // 800/600, giving ≈ 1.811.
            Assert.Equal(1f / (float)System.Math.Tan(System.Math.PI / 8), camera.ProjectionMatrix.M22, 4);
            Assert.Equal(camera.ProjectionMatrix.M22 * 600 / 800, camera.ProjectionMatrix.M11, 4);
        }

        [Fact]
        public void RefusesAnOrbitThatReachesOrCrossesTheTarget()
        {
            var camera = NewCamera();
            camera.RotateCameraAroundLookAt(new Vector2(0, 90));
            // An orbit of 90 is refused and the camera stays at (0, 0, −30).
            Near(new Vector3(0, 0, -30), camera.Position);
            // An orbit of 120 is refused as well.
            camera.RotateCameraAroundLookAt(new Vector2(120, 0));
            Near(new Vector3(0, 0, -30), camera.Position);
            // Back from the -X side, X would reach the target's 0.
            camera.RotateCameraAroundLookAt(new Vector2(0, 30));
            camera.RotateCameraAroundLookAt(new Vector2(0, -30));
            Near(new Vector3(-15, 0, -25.98f), camera.Position);
        }

        [Fact]
        public void RefusesAZoomOntoOrPastTheTarget()
        {
            var camera = NewCamera();
            Matrix before = camera.ViewMatrix;
            // A zoom of 30 would land exactly on the target and 40 would pass it; both are
            // refused.
            camera.ZoomCamera(30);
            Near(new Vector3(0, 0, -30), camera.Position);
            camera.ZoomCamera(40);
            Near(new Vector3(0, 0, -30), camera.Position);
            // The view matrix is unchanged to the bit.
            Assert.Equal(before, camera.ViewMatrix);
        }

        /// <summary>
        /// The game's and the editor's own Camera class, whose FieldOfView is in degrees.
        /// </summary>
        [Theory]
        [InlineData(typeof(Zenvania.Solar.ParticleEngineTest.Game1))]
        [InlineData(typeof(Zenvania.Solar.ParticleEffectEditor.MainForm))]
        public void TheProgramsOwnCameraSeesFortyFiveDegreesAtTheViewportsShapeAndStrafesOneStep(Type program)
        {
            // The type is found by full name in each program's assembly and then used only through
            // reflection.
            Type type = program.Assembly.GetType("Zenvania.Solar.ParticleEngineTest.Camera");
            object camera = Activator.CreateInstance(type, new Vector2(800, 600), "test");
            Func<string, object> get = name => type.GetProperty(name).GetValue(camera);
            type.GetMethod("UpdateMatricies").Invoke(camera, null);
            var projection = (Matrix)get("ProjectionMatrix");
            Assert.Equal(1f / (float)System.Math.Tan(System.Math.PI / 8), projection.M22, 4);
            Assert.Equal(projection.M22 * 600 / 800, projection.M11, 4);

            // With the camera at X = 5, a one-step strafe right goes to X = 4, and the target
            // moves with it.
            type.GetProperty("Position").SetValue(camera, new Vector3(5, 0, -30));
            type.GetProperty("Target").SetValue(camera, new Vector3(5, 0, 0));
            // The float overload is named explicitly so GetMethod finds exactly one
            // StrafeCameraRight.
            type.GetMethod("StrafeCameraRight", new[] { typeof(float) }).Invoke(camera, new object[] { 1f });
            Near(new Vector3(4, 0, -30), (Vector3)get("Position"));
            Near(new Vector3(4, 0, 0), (Vector3)get("Target"));
        }
    }
}
