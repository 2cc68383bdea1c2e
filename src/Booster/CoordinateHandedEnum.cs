namespace Booster
{
    /// <summary>
    /// Handed Coordinates
    /// </summary>
    public enum CoordinateHandedEnum
    {
        /// <summary>
        /// LeftHanded, X to the right
        /// </summary>
        NormalHanded = 0,
        /// <summary>
        /// RightHanded, X to the right
        /// </summary>
        MirrorHanded,
    }

}
