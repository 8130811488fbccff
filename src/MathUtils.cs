namespace VehicleDynamics
{
    public static class MathUtils
    {
        /// <summary>
        /// Maps value linearly from [min, max] onto [newMin, newMax], unclamped, e.g. halfway
        /// between min and max gives halfway between newMin and newMax.
        /// </summary>
        public static float Scale(float value, float min, float max, float newMin, float newMax)
        {
            return newMin + (value - min) * (newMax - newMin) / (max - min);
        }
    }
}
