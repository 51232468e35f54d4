/*
 * Names the two camera modes, player and third-person, that a value can select.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Zenvania.Solar.ParticleEngineTest
{
    public enum CameraType
    {
        PlayerCamera,
        ThirdPersonCamera
    }
}
