// Stand-in for the XInputDotNetPure controller wrapper. Not the wrapper: no pad is driven; the last
// vibration asked for is kept.
namespace XInputDotNetPure
{
    public enum PlayerIndex { One, Two, Three, Four }

    public static class GamePad
    {
        /// <summary>Host side: the motors' last speeds.</summary>
        public static float leftMotor, rightMotor;
        public static void SetVibration(PlayerIndex playerIndex, float left, float right) { leftMotor = left; rightMotor = right; }
    }
}
