/*
 * Engine readings: idle, maximum and current rpm, and whether it works.
 */
namespace VehicleDynamics
{
    public interface IEngine
    {
        float IdleRpm { get; }
        float MaxRpm { get; }

        float Rpm();
        bool IsWorking();
    }
}
